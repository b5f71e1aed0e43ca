using System;
using System.IO;

namespace Alpha.Util.Log
{
    /// <summary>
    /// Appends one dated line per call (level, message and exception) to AlphaBackups.log beside
    /// the program.
    /// </summary>
    public static class Logger
    {
        private static readonly string rutaLog = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AlphaBackups.log");
        private static readonly object bloqueo = new object();

        public static void Info(string mensaje)
        {
            Escribir("INFO", mensaje, null);
        }

        public static void Error(string mensaje, Exception excepcion)
        {
            Escribir("ERROR", mensaje, excepcion);
        }

        public static void Fatal(string mensaje, Exception excepcion)
        {
            Escribir("FATAL", mensaje, excepcion);
        }

        private static void Escribir(string nivel, string mensaje, Exception excepcion)
        {
            // Serialises writes from threads of this process only. Other processes appending to
            // the same file are not covered.
            lock (bloqueo)
            {
                // The exception is appended as its ToString: type, message and stack trace, with
                // the trace on further lines.
                File.AppendAllText(rutaLog, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + nivel + " " + mensaje
                    + (excepcion == null ? "" : " " + excepcion) + Environment.NewLine);
            }
        }
    }
}
