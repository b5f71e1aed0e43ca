/*
 * Backs up every configured SQL Server database to a .bak file and packs the configured Access
 * database files into one zip per connection type, all written to the configured backup folder.
 * Each file name carries the current weekday, so a given day's backup replaces the one from the
 * same weekday a week earlier. Every SQL database and every Access group runs in its own try
 * block, so one failure is logged, printed and sent by e-mail while the remaining backups
 * continue. Only errors outside those blocks, such as reading the configuration, end the process.
 */
using System;
using System.Linq;
using Alpha.Backups.Configuracion;
using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;
using System.Security.Principal;
using Alpha.Util.Log;

namespace Alpha.Backups.App
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                var config = ConfiguracionBackups.Configuracion;

                // Configured in minutes and converted to seconds for the command timeout below.
                int minutosTimeout = config.MinutosTimeout;
                bool mostrarFechaCompleta = false;
                string nombreBackupFecha;
                if (mostrarFechaCompleta)
                {
                    nombreBackupFecha = DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                else
                {
                    // The "dddd" format gives the weekday name in the current culture,
                    // upper-cased, for example MONDAY.
                    nombreBackupFecha = DateTime.Now.ToString("dddd").ToUpper();
                }

                foreach (ConexionSql conexionSql in config.ConexionesSql)
                {
                    try
                    {
                        Console.WriteLine("Haciendo backup de base de datos SQL " + conexionSql.NombreDB + " en servidor " + conexionSql.Servidor);
                        var connBldr = new SqlConnectionStringBuilder();
                        connBldr.DataSource = conexionSql.Servidor;
                        // Covers only opening the connection; the backup command has its own
                        // longer timeout.
                        connBldr.ConnectTimeout = 30; //segundos
                        connBldr.InitialCatalog = conexionSql.NombreDB;
                        // With Windows authentication the process's own account is used; otherwise
                        // a SQL login with the configured password is set.
                        connBldr.IntegratedSecurity = conexionSql.AutenticacionWindows;
                        if (!conexionSql.AutenticacionWindows)
                        {
                            connBldr.UserID = "sintiaw";
                            connBldr.Password = conexionSql.Password;
                        }
                        using (var conexion = new SqlConnection(connBldr.ConnectionString))
                        using (var comando = conexion.CreateCommand())
                        {
                            conexion.Open();
                            // For example, 10 minutes becomes 600 seconds; a value of 0 lets
                            // SqlCommand wait without limit.
                            comando.CommandTimeout = minutosTimeout * 60;
                            // The database name cannot be passed as a parameter, so any ']' is
                            // doubled to keep it inside the bracketed identifier. The path is
                            // passed as a parameter, and WITH INIT overwrites any earlier backup
                            // sets in that file.
                            comando.CommandText = "BACKUP DATABASE [" + conexionSql.NombreDB.Replace("]", "]]") + "] TO DISK=@NombreArchivo WITH INIT";
                            comando.Parameters.AddWithValue("@NombreArchivo", Path.Combine(config.RutaArchivosBackup, conexionSql.NombreDB + "-" + nombreBackupFecha + ".bak"));
                            comando.ExecuteNonQuery();
                        }
                        Logger.Info("Backup completado exitosamente para base de datos " + conexionSql.NombreDB + " en servidor " + conexionSql.Servidor);
                    }
                    catch (Exception ex)
                    {
                        string mensaje = "Error al hacer backup en base de datos "+conexionSql.NombreDB+" en servidor " + conexionSql.Servidor;
                        Logger.Error(mensaje, ex);
                        Console.WriteLine(mensaje);
                        MandarEmailAlerta(mensaje, ex);
                    }
                }

                // OfType keeps only ConexionAccess items, and grouping by Tipo yields one zip
                // archive per type holding all of that type's files.
                foreach (var conexionesPath in config.ConexionesAccess.OfType<ConexionAccess>().GroupBy(c => c.Tipo))
                {
                    try
                    {
                        string archivoZip = Path.Combine(config.RutaArchivosBackup, "ACCESS-" + conexionesPath.Key.ToString() + "-" + nombreBackupFecha + ".zip");
                        Console.WriteLine("Creando archivo zip " + archivoZip);
                        // Under UAC virtualization, writes to Program Files by legacy programs are
                        // redirected to this per-user folder. The x86 folder is tried first, then
                        // the plain one.
                        string rutaVirtualStore = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VirtualStore", "Program Files (x86)");
                        if (!Directory.Exists(rutaVirtualStore))
                        {
                            rutaVirtualStore = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VirtualStore", "Program Files");
                        }
                        using (var fileStream = File.Open(archivoZip, FileMode.Create, FileAccess.ReadWrite))
                        using (ICSharpCode.SharpZipLib.Zip.ZipOutputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fileStream))
                        {
                            // Disposing the zip stream also closes the underlying file stream,
                            // which completes the archive.
                            zipStream.IsStreamOwner = true;
                            // Level 3 on SharpZipLib's 0–9 scale favours speed over size.
                            zipStream.SetLevel(3);
                            zipStream.UseZip64 = ICSharpCode.SharpZipLib.Zip.UseZip64.Off;
                            foreach (var conexion in conexionesPath)
                            {
                                string rutaDB = conexion.RutaArchivo;
                                if (conexionesPath.Key == TipoConexionAccess.Sintia)
                                {
                                    string rutaVS = Path.Combine(rutaVirtualStore, "Sintia", "DB", Path.GetFileName(conexion.RutaArchivo));
                                    // The VirtualStore copy is used when the original is missing,
                                    // or when both exist and the copy was written later. For
                                    // example, an original from 08:00 and a copy from 17:00 means
                                    // the copy is zipped.
                                    if (!File.Exists(rutaDB) || (File.Exists(rutaVS) && File.GetLastWriteTime(rutaDB) < File.GetLastWriteTime(rutaVS)))
                                    {
                                        rutaDB = rutaVS;
                                    }
                                }
                                else if (conexionesPath.Key == TipoConexionAccess.Facturacion)
                                {
                                    string rutaVS = Path.Combine(rutaVirtualStore, "Facturacion", "db", Path.GetFileName(conexion.RutaArchivo));
                                    if (!File.Exists(rutaDB) || (File.Exists(rutaVS) && File.GetLastWriteTime(rutaDB) < File.GetLastWriteTime(rutaVS)))
                                    {
                                        rutaDB = rutaVS;
                                    }
                                }

                                // The entry is named by file name only, with no folder part.
                                ICSharpCode.SharpZipLib.Zip.ZipEntry zipEntry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(rutaDB));
                                zipStream.PutNextEntry(zipEntry);
                                using (var fileStreamDB = File.OpenRead(rutaDB))
                                {
                                    // Streams the database through a 4096-byte buffer instead of
                                    // loading the whole file into memory.
                                    ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(fileStreamDB, zipStream, new byte[4096]);
                                }
                                zipStream.CloseEntry();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string mensaje = "Error al crear backup de bases de datos Access con tipo " + conexionesPath.Key.ToString();
                        Logger.Error(mensaje, ex);
                        Console.WriteLine(mensaje);
                        MandarEmailAlerta(mensaje, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Fatal("Error al leer configuración", ex);
                Console.WriteLine("Error al leer configuración");
                // Rethrows after logging, so the process ends with the original exception.
                throw;
            }
        }

        /// <summary>
        /// Sends an alert with the message plus the exception text and stack trace. A parameterless
        /// SmtpClient reads its host settings from the application's configuration.
        /// </summary>
        private static void MandarEmailAlerta(string mensaje, Exception excepcion)
        {
            try
            {
                using (var cliente = new System.Net.Mail.SmtpClient())
                {
                    var mail = new System.Net.Mail.MailMessage(ConfiguracionBackups.Configuracion.DireccionEmailDesde, ConfiguracionBackups.Configuracion.DireccionEmailErrores);
                    mail.Subject = "Error al realizar backup de la base de datos en equipo " + ConfiguracionBackups.Configuracion.NombreEquipo;
                    mail.Body = mensaje + "\r\nExcepción:\r\n" + excepcion.Message + "\r\n" + excepcion.StackTrace;
                    cliente.Send(mail);
                }
            }
            catch (Exception ex)
            {
                // A failed send is only logged, so the calling backup loop goes on to the next
                // database or group.
                Logger.Error("Error al mandar e-mail de alerta", ex);
            }
        }
    }
}
