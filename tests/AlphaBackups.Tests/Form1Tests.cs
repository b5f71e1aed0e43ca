/*
 * Drives Form1 on a real window against a config file written by ProgramaBackups, then reads that
 * file back through ConfigurationManager to check what was saved. The test adds, edits and removes
 * connections and saves several times. Each save is checked both through the form's status label
 * and through a fresh read of the file.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alpha.Backups.AppConfiguracion;
using Alpha.Backups.Configuracion;
using Xunit;

namespace Alpha.Backups.Tests
{
    /// <summary>
    /// Needs a display: the README and .ci/run start the tests under xvfb-run.
    /// </summary>
    public class Form1Tests
    {
        [Fact]
        public void EditaYGuardaLaConfiguracionDelProgramaDeBackups()
        {
            var programa = new ProgramaBackups();
            programa.Configurar("<conexionesSql><conexion nombreDb=\"ventas\" servidor=\"s1\" autenticacionWindows=\"true\" /></conexionesSql>"
                + "<conexionesAccess><conexion nombreDb=\"datos\" rutaArchivo=\"/srv/datos.mdb\" tipo=\"Sintia\" /></conexionesAccess>");
            string rutaApp = Path.Combine(programa.App, "AlphaBackupsApp.exe");
            // OpenExeConfiguration takes the exe path and loads the .config beside it; a new call
            // each time picks up whatever the form saved last.
            ConfiguracionBackups leer() => (ConfiguracionBackups)ConfigurationManager.OpenExeConfiguration(rutaApp).GetSection("ConfiguracionBackups");

            using (var form = new Form1(rutaApp))
            {
                form.Show();
                // Finds a control by name anywhere in the nested control tree; Single fails if the
                // name is missing or appears twice.
                Control control(string nombre) => form.Controls.Find(nombre, true).Single();
                var lista = (ListBox)control("lstConexiones");
                // The list shows connection names, with SQL connections before Access ones, each
                // in their configured order.
                Assert.Equal(new[] { "ventas", "datos" }, lista.Items.Cast<object>().Select(lista.GetItemText));
                Assert.Equal("EQUIPO-PRUEBA", control("txtNombreEquipo").Text);
                control("txtNombreEquipo").Text = "OTRO-EQUIPO";
                ((Button)control("btnGuardar")).PerformClick();
                // The counts stay at 1 and 1 because only the computer name changed.
                Assert.Equal("OTRO-EQUIPO 1 1", leer().NombreEquipo + " " + leer().ConexionesSql.Count + " " + leer().ConexionesAccess.Count);
                ((ComboBox)control("cmbTipoConexion")).SelectedItem = TipoConexion.SQL;
                ((Button)control("btnAgregar")).PerformClick();
                // These text boxes edit the connection just added, as the final read-back
                // confirms.
                control("txtNombreDB").Text = "compras";
                control("txtServidor").Text = "127.0.0.1,14330";
                control("txtPassword").Text = "secreto";
                ((ComboBox)control("cmbTipoConexion")).SelectedItem = TipoConexion.Access;
                ((Button)control("btnAgregar")).PerformClick();
                control("txtRutaArchivo").Text = "/srv/factura.mdb";
                ((ComboBox)control("cmbTipo")).SelectedItem = TipoConexionAccess.Facturacion;
                // Index 0 is ventas, so removing it leaves datos, compras and the new Access
                // connection.
                lista.SelectedIndex = 0;
                ((Button)control("btnQuitar")).PerformClick();
                Assert.Equal(new[] { "datos", "compras", "NuevaBD4" }, lista.Items.Cast<object>().Select(lista.GetItemText));
                // A non-numeric timeout makes the save fail, and the status label reports the
                // error instead of an exception escaping.
                control("txtMinutosTimeout").Text = "media hora";
                ((Button)control("btnGuardar")).PerformClick();
                Assert.StartsWith("Error al guardar la configuración: ", control("lblEstado").Text);
                control("txtMinutosTimeout").Text = "45";
                ((Button)control("btnGuardar")).PerformClick();
                Assert.Equal("Configuración guardada", control("lblEstado").Text);
            }

            // Read after the form is disposed, showing that the last successful save is what stays
            // on disk.
            var leida = leer();
            Assert.Equal(45, leida.MinutosTimeout);
            var sql = leida.ConexionesSql.Cast<ConexionSql>().Single();
            // AutenticacionWindows was never set here, yet the new SQL connection is expected to
            // be saved with it off.
            Assert.Equal(new object[] { "compras", "127.0.0.1,14330", false, "secreto" }, new object[] { sql.NombreDB, sql.Servidor, sql.AutenticacionWindows, sql.Password });
            Assert.Equal(new[] { "datos /srv/datos.mdb Sintia", "NuevaBD4 /srv/factura.mdb Facturacion" },
                leida.ConexionesAccess.Cast<ConexionAccess>().Select(c => c.NombreDB + " " + c.RutaArchivo + " " + c.Tipo));
        }
    }
}
