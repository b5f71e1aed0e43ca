/*
 * Sets up one isolated run of the backup program in a temp folder, Carpeta, whose app subfolder
 * holds copies of the test's .dll and .exe files. A test first creates its input files with
 * Archivo and may start ServidorSmtp. It then calls Ejecutar, or only Configurar for the form
 * test, which writes the config and starts the program. Backups land in Carpeta because the config
 * names it as rutaArchivosBackup, and the log is read from the app folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Alpha.Backups.Tests
{
    /// <summary>
    /// Runs the built backup program under mono from a copy of its files in a new folder, with a
    /// config file written by the test. Backups and the log land there too.
    /// </summary>
    class ProgramaBackups
    {
        public readonly string Carpeta = Path.Combine(Path.GetTempPath(), "alpha-" + Guid.NewGuid().ToString("N"));
        public string App { get { return Path.Combine(Carpeta, "app"); } }
        /// <summary>
        /// Read from disk on each access, so it reflects the log as the last run left it.
        /// </summary>
        public string Log { get { return File.ReadAllText(Path.Combine(App, "AlphaBackups.log")); } }
        /// <summary>
        /// Weekday name in the current culture, upper-cased and computed once when the type loads;
        /// the tests expect it in backup file names.
        /// </summary>
        public static readonly string Dia = DateTime.Now.ToString("dddd").ToUpper();
        /// <summary>
        /// Each instance gets its own port, and Configurar writes it into the mail settings.
        /// </summary>
        public readonly int PuertoSmtp = PuertoLibre();

        public static int PuertoLibre()
        {
            // Port 0 lets the OS choose a free port; the listener is stopped right away so the
            // returned port can be taken by someone else.
            var escucha = new TcpListener(IPAddress.Loopback, 0);
            escucha.Start();
            int puerto = ((IPEndPoint)escucha.LocalEndpoint).Port;
            escucha.Stop();
            return puerto;
        }

        /// <summary>
        /// Starts Debian's aiosmtpd on PuertoSmtp; it prints each mail it receives.
        /// </summary>
        public Process ServidorSmtp()
        {
            // -u keeps python's output unbuffered, so each printed mail reaches the redirected
            // stdout.
            var servidor = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + PuertoSmtp) { UseShellExecute = false, RedirectStandardOutput = true });
            // Polls by connecting every 100 ms. The filter stops catching once intento reaches
            // 100, so after about 10 seconds the SocketException escapes.
            for (int intento = 0; ; intento++)
            {
                try
                {
                    new TcpClient("127.0.0.1", PuertoSmtp).Close();
                    return servidor;
                }
                catch (SocketException) when (intento < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public ProgramaBackups()
        {
            Directory.CreateDirectory(App);
            foreach (var archivo in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Only assemblies are copied; Configurar writes the config file later.
                if (archivo.EndsWith(".dll") || archivo.EndsWith(".exe"))
                    File.Copy(archivo, Path.Combine(App, Path.GetFileName(archivo)));
            }
        }

        public string Archivo(string ruta, string contenido)
        {
            ruta = Path.Combine(Carpeta, ruta);
            Directory.CreateDirectory(Path.GetDirectoryName(ruta));
            File.WriteAllText(ruta, contenido);
            return ruta;
        }

        public void Configurar(string conexiones)
        {
            // Sets minutosTimeout to 1, the backup folder, the mail addresses and the name
            // EQUIPO-PRUEBA that the tests check. It also points the SMTP host at ServidorSmtp's
            // port.
            File.WriteAllText(Path.Combine(App, "AlphaBackupsApp.exe.config"), @"<configuration>
  <configSections><section name=""ConfiguracionBackups"" type=""Alpha.Backups.Configuracion.ConfiguracionBackups, AlphaBackupsConfiguracion"" /></configSections>
  <ConfiguracionBackups minutosTimeout=""1"" rutaArchivosBackup=""" + Carpeta + @""" direccionEmailDesde=""desde@localhost"" direccionEmailErrores=""errores@localhost"" nombreEquipo=""EQUIPO-PRUEBA"">" + conexiones + @"</ConfiguracionBackups>
  <system.net><mailSettings><smtp><network host=""127.0.0.1"" port=""" + PuertoSmtp + @""" /></smtp></mailSettings></system.net>
</configuration>");
        }

        public int Ejecutar(string conexiones)
        {
            Configurar(conexiones);
            var inicio = new ProcessStartInfo("mono", "\"" + Path.Combine(App, "AlphaBackupsApp.exe") + "\"") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // Mono resolves the local application data folder from XDG_DATA_HOME, so this moves it
            // to Carpeta/local, where the VirtualStore test puts its copy of sintia.mdb.
            inicio.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(Carpeta, "local");
            using (var proceso = Process.Start(inicio))
            {
                // Stderr is drained asynchronously while stdout is read to the end, so neither
                // pipe can fill up and block the child.
                proceso.StandardError.ReadToEndAsync();
                proceso.StandardOutput.ReadToEnd();
                proceso.WaitForExit();
                return proceso.ExitCode;
            }
        }
    }
}
