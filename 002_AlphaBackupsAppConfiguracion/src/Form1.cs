using System;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alpha.Backups.Configuracion;
using Alpha.Util.Log;

namespace Alpha.Backups.AppConfiguracion
{
    /// <summary>
    /// Edits the ConfiguracionBackups section of AlphaBackupsApp.exe.config: the five settings and
    /// the SQL and Access connections, shown together in one list by NombreDB.
    /// </summary>
    public partial class Form1 : Form
    {
        private readonly Configuration archivoConfiguracion;
        private readonly ConfiguracionBackups configuracion;
        // Items raise PropertyChanged on a rename, so the list shows the new name.
        private readonly BindingList<IConexion> conexiones = new BindingList<IConexion>();
        /// <summary>
        /// True while a selection fills the fields. Filling txtNombreDB raises Editar, which would
        /// otherwise copy values still left from the previous connection into the newly selected
        /// one.
        /// </summary>
        private bool cargando;

        /// <summary>
        /// Edits the configuration of the backup program installed beside this one.
        /// </summary>
        public Form1() : this(Path.Combine(Application.StartupPath, "AlphaBackupsApp.exe"))
        {
        }

        public Form1(string rutaAppBackups)
        {
            InitializeComponent();
            archivoConfiguracion = ConfigurationManager.OpenExeConfiguration(rutaAppBackups);
            // GetSection returns null when the file has no such section, and the next line then
            // throws.
            configuracion = (ConfiguracionBackups)archivoConfiguracion.GetSection("ConfiguracionBackups");
            txtMinutosTimeout.Text = configuracion.MinutosTimeout.ToString();
            txtRutaArchivosBackup.Text = configuracion.RutaArchivosBackup;
            txtDireccionEmailDesde.Text = configuracion.DireccionEmailDesde;
            txtDireccionEmailErrores.Text = configuracion.DireccionEmailErrores;
            txtNombreEquipo.Text = configuracion.NombreEquipo;
            // The list holds the section's own objects, SQL first and then Access, so edits made
            // in Editar are what Save writes.
            foreach (ConexionSql conexionSql in configuracion.ConexionesSql) conexiones.Add(conexionSql);
            foreach (ConexionAccess conexionAccess in configuracion.ConexionesAccess) conexiones.Add(conexionAccess);
            // Bound before the list: binding the list can select its first item, and filling an
            // Access item sets cmbTipo.SelectedItem, which needs these values present.
            cmbTipoConexion.DataSource = Enum.GetValues(typeof(TipoConexion));
            cmbTipo.DataSource = Enum.GetValues(typeof(TipoConexionAccess));
            lstConexiones.DataSource = conexiones;
        }

        private void lstConexiones_SelectedIndexChanged(object sender, EventArgs e)
        {
            cargando = true;
            var conexion = lstConexiones.SelectedItem as IConexion;
            var conexionSql = conexion as ConexionSql;
            var conexionAccess = conexion as ConexionAccess;
            txtNombreDB.Text = conexion == null ? "" : conexion.NombreDB;
            // Both groups share one position, so only the one for the selected type is shown. With
            // nothing selected, both are hidden.
            grpSql.Visible = conexionSql != null;
            grpAccess.Visible = conexionAccess != null;
            if (conexionSql != null)
            {
                txtServidor.Text = conexionSql.Servidor;
                chkAutenticacionWindows.Checked = conexionSql.AutenticacionWindows;
                txtPassword.Text = conexionSql.Password;
            }
            if (conexionAccess != null)
            {
                txtRutaArchivo.Text = conexionAccess.RutaArchivo;
                cmbTipo.SelectedItem = conexionAccess.Tipo;
            }
            cargando = false;
        }

        /// <summary>
        /// Writes the edited fields to the selected connection.
        /// </summary>
        private void Editar(object sender, EventArgs e)
        {
            // One handler for every field: any change rewrites all fields of the selected
            // connection's type.
            var conexion = lstConexiones.SelectedItem as IConexion;
            if (cargando || conexion == null) return;
            // Assigned only on a real change, so typing in another field raises no rename.
            if (conexion.NombreDB != txtNombreDB.Text) conexion.NombreDB = txtNombreDB.Text;
            var conexionSql = conexion as ConexionSql;
            if (conexionSql != null)
            {
                conexionSql.Servidor = txtServidor.Text;
                conexionSql.AutenticacionWindows = chkAutenticacionWindows.Checked;
                conexionSql.Password = txtPassword.Text;
            }
            var conexionAccess = conexion as ConexionAccess;
            if (conexionAccess != null)
            {
                conexionAccess.RutaArchivo = txtRutaArchivo.Text;
                conexionAccess.Tipo = (TipoConexionAccess)cmbTipo.SelectedItem;
            }
        }

        private void btnAgregar_Click(object sender, EventArgs e)
        {
            // NombreDB is the key in its collection, so a new connection gets an unused name.
            string nombre;
            // Names are compared case-sensitively across both types. Numbering starts above the
            // count: with 3 connections, NuevaBD4 is tried first, then NuevaBD5 if taken.
            int numero = conexiones.Count;
            do nombre = "NuevaBD" + ++numero; while (conexiones.Any(c => c.NombreDB == nombre));
            if ((TipoConexion)cmbTipoConexion.SelectedItem == TipoConexion.SQL)
            {
                var conexionSql = new ConexionSql { NombreDB = nombre, Servidor = "", AutenticacionWindows = false };
                // Added to the section and the list together, so the two stay in step.
                configuracion.ConexionesSql.Add(conexionSql);
                conexiones.Add(conexionSql);
            }
            else
            {
                var conexionAccess = new ConexionAccess { NombreDB = nombre, RutaArchivo = "", Tipo = TipoConexionAccess.Otro };
                configuracion.ConexionesAccess.Add(conexionAccess);
                conexiones.Add(conexionAccess);
            }
            // Selecting the new item fills the fields and shows its group, so the next edits go to
            // it.
            lstConexiones.SelectedIndex = conexiones.Count - 1;
        }

        private void btnQuitar_Click(object sender, EventArgs e)
        {
            var conexion = lstConexiones.SelectedItem as IConexion;
            if (conexion is ConexionSql) configuracion.ConexionesSql.Remove((ConexionSql)conexion);
            if (conexion is ConexionAccess) configuracion.ConexionesAccess.Remove((ConexionAccess)conexion);
            // With nothing selected, conexion is null and nothing is removed.
            conexiones.Remove(conexion);
        }

        private void btnGuardar_Click(object sender, EventArgs e)
        {
            try
            {
                // Parsed first: text such as "media hora" throws here, nothing is saved, and the
                // error is logged and shown. Connection edits stay in memory for the next save.
                configuracion.MinutosTimeout = int.Parse(txtMinutosTimeout.Text);
                configuracion.RutaArchivosBackup = txtRutaArchivosBackup.Text;
                configuracion.DireccionEmailDesde = txtDireccionEmailDesde.Text;
                configuracion.DireccionEmailErrores = txtDireccionEmailErrores.Text;
                configuracion.NombreEquipo = txtNombreEquipo.Text;
                // Full, so that connections left unchanged are written too.
                archivoConfiguracion.Save(ConfigurationSaveMode.Full);
                lblEstado.Text = "Configuración guardada";
            }
            catch (Exception ex)
            {
                Logger.Error("Error al guardar la configuración", ex);
                lblEstado.Text = "Error al guardar la configuración: " + ex.Message;
            }
        }
    }
}
