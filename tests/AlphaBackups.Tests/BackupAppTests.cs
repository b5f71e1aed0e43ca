/*
 * End-to-end tests that run the backup program as a separate mono process through ProgramaBackups,
 * then check the files, log and mail it leaves behind. Each test builds a fresh folder, writes
 * input databases into it and runs the program once with a generated connection list. It then
 * reads the .bak files or ACCESS zips from that folder. The SQL and mail checks first start helper
 * processes: a SqlServer.exe under mono and an SMTP listener. They kill those helpers before
 * reading their output, since ReadToEnd on a redirected stdout only returns once the process has
 * ended.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Alpha.Backups.Tests
{
    public class BackupAppTests
    {
        /// <summary>
        /// Opens the zip for one Access type, named ACCESS-{tipo}-{Dia}.zip in Carpeta, and returns
        /// the text of one entry; for tipo Sintia with Dia MONDAY that is ACCESS-Sintia-MONDAY.zip.
        /// </summary>
        static string Zip(ProgramaBackups programa, string tipo, string entrada)
        {
            using (var zip = new ZipFile(Path.Combine(programa.Carpeta, "ACCESS-" + tipo + "-" + ProgramaBackups.Dia + ".zip")))
            {
                // Fails unless exactly one entry has this name, so a missing or duplicated entry
                // is caught before reading.
                Assert.Equal(new[] { entrada }, zip.Cast<ZipEntry>().Where(e => e.Name == entrada).Select(e => e.Name));
                using (var lector = new StreamReader(zip.GetInputStream(zip.GetEntry(entrada))))
                    return lector.ReadToEnd();
            }
        }

        [Fact]
        public void SqlUnBakPorBaseDeDatosYLaQueNoExisteSeRegistraYSeAvisa()
        {
            var programa = new ProgramaBackups();
            // The Guid makes each file's contents unique, so each byte comparison below can only
            // match its own source.
            string ventas = programa.Archivo("datos/ventas.mdf", "ventas " + Guid.NewGuid());
            string compras = programa.Archivo("datos/compras.mdf", "compras " + Guid.NewGuid());
            int puerto = ProgramaBackups.PuertoLibre();
            // Arguments are the port, the folder holding the .mdf files, a login name and its
            // password; the password matches the one in the connection template below.
            var sqlServer = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServer.exe") + "\" " + puerto + " \"" + Path.GetDirectoryName(ventas) + "\" sintiaw secreto") { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the helper prints its first line, taken here as the sign that it is
            // listening before the program connects.
            sqlServer.StandardOutput.ReadLine();
            var servidorSmtp = programa.ServidorSmtp();
            // Template with {0} for the database name; the server uses the host,port form and
            // points at the helper.
            string conexion = "<conexion nombreDb=\"{0}\" servidor=\"127.0.0.1," + puerto + "\" autenticacionWindows=\"false\" password=\"secreto\" />";

            // noexiste sits between the two real databases, so the passing compras check shows
            // that one failed database does not stop the rest.
            programa.Ejecutar("<conexionesSql>" + string.Format(conexion, "ventas") + string.Format(conexion, "noexiste") + string.Format(conexion, "compras") + "</conexionesSql>");

            sqlServer.Kill();
            servidorSmtp.Kill();
            // Each .bak is named {nombreDb}-{Dia}.bak and must equal the source .mdf byte for
            // byte.
            Assert.Equal(File.ReadAllBytes(ventas), File.ReadAllBytes(Path.Combine(programa.Carpeta, "ventas-" + ProgramaBackups.Dia + ".bak")));
            Assert.Equal(File.ReadAllBytes(compras), File.ReadAllBytes(Path.Combine(programa.Carpeta, "compras-" + ProgramaBackups.Dia + ".bak")));
            Assert.Contains("ERROR Error al hacer backup en base de datos noexiste en servidor 127.0.0.1," + puerto + " System.Data.SqlClient.SqlException (0x80131904): Database 'noexiste' does not exist.", programa.Log);
            // servidorSmtp was killed above, so ReadToEnd returns everything the listener printed.
            Assert.Contains("Subject: Error al realizar backup de la base de datos en equipo EQUIPO-PRUEBA", servidorSmtp.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void AccessUnZipPorTipoConLaCopiaMasNuevaDeVirtualStore()
        {
            var programa = new ProgramaBackups();
            string sintia = programa.Archivo("datos/sintia.mdb", "original");
            string virtualStore = programa.Archivo("local/VirtualStore/Program Files (x86)/Sintia/DB/sintia.mdb", "virtualstore");
            // Backdating the original by an hour makes the VirtualStore copy the newer one, and
            // the test expects the program to pick that copy.
            File.SetLastWriteTime(sintia, DateTime.Now.AddHours(-1));
            string ventas = programa.Archivo("datos/ventas.mdb", "ventas");
            // otro has no tipo attribute; the assertions below expect it to land in the Otro zip.
            string otro = programa.Archivo("datos/otro.accdb", "otro");

            int salida = programa.Ejecutar("<conexionesAccess>"
                + "<conexion nombreDb=\"sintia\" rutaArchivo=\"" + sintia + "\" tipo=\"Sintia\" />"
                + "<conexion nombreDb=\"ventas\" rutaArchivo=\"" + ventas + "\" tipo=\"Sintia\" />"
                + "<conexion nombreDb=\"otro\" rutaArchivo=\"" + otro + "\" /></conexionesAccess>");

            Assert.Equal(0, salida);
            Assert.Equal("virtualstore", Zip(programa, "Sintia", "sintia.mdb"));
            Assert.Equal("ventas", Zip(programa, "Sintia", "ventas.mdb"));
            Assert.Equal("otro", Zip(programa, "Otro", "otro.accdb"));
            // sintia and ventas share one Sintia zip, so three databases give two zips.
            Assert.Equal(2, Directory.GetFiles(programa.Carpeta, "ACCESS-*.zip").Length);
        }

        [Fact]
        public void UnTipoQueFallaSeRegistraYSeAvisaPorCorreoSinDetenerLosDemas()
        {
            var programa = new ProgramaBackups();
            string otro = programa.Archivo("datos/otro.accdb", "otro");
            var servidorSmtp = programa.ServidorSmtp();

            programa.Ejecutar("<conexionesAccess>"
                + "<conexion nombreDb=\"factura\" rutaArchivo=\"" + Path.Combine(programa.Carpeta, "no-existe.mdb") + "\" tipo=\"Facturacion\" />"
                + "<conexion nombreDb=\"otro\" rutaArchivo=\"" + otro + "\" tipo=\"Otro\" /></conexionesAccess>");

            Assert.Equal("otro", Zip(programa, "Otro", "otro.accdb"));
            Assert.Contains("ERROR Error al crear backup de bases de datos Access con tipo Facturacion", programa.Log);
            servidorSmtp.Kill();
            string correo = servidorSmtp.StandardOutput.ReadToEnd();
            Assert.Contains("Subject: Error al realizar backup de la base de datos en equipo EQUIPO-PRUEBA", correo);
            Assert.Contains("To: errores@localhost", correo);
            // The body starts after the first blank line following the headers and ends at the
            // first MIME boundary marker. It is then decoded as base64 UTF-8 text, and CRLF ends
            // its first line.
            string cuerpo = correo.Substring(correo.IndexOf("\n\n") + 2);
            cuerpo = cuerpo.Substring(0, cuerpo.IndexOf("---"));
            Assert.StartsWith("Error al crear backup de bases de datos Access con tipo Facturacion\r\n", Encoding.UTF8.GetString(Convert.FromBase64String(cuerpo)));
        }

        [Fact]
        public void UnaConfiguracionIlegibleTerminaConErrorFatal()
        {
            var programa = new ProgramaBackups();

            // A root element the program does not know makes the configuration unreadable.
            int salida = programa.Ejecutar("<desconocido />");

            Assert.NotEqual(0, salida);
            Assert.Contains("FATAL Error al leer configuración", programa.Log);
        }
    }
}
