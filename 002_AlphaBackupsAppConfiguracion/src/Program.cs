/*
 * Starts the Windows Forms application only when the current Windows user is in the built-in
 * Administrators role, otherwise showing an error and exiting. Any exception raised here is shown
 * to the user and logged as fatal.
 */
using System.Windows.Forms;
using System.Security.Principal;
using System.Threading;
using System;
using Alpha.Util.Log;

namespace Alpha.Backups.AppConfiguracion
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada principal para la aplicación.
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // Setting the policy before reading Thread.CurrentPrincipal makes it a
                // WindowsPrincipal, so the cast below works.
                Thread.GetDomain().SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                WindowsPrincipal principal = (WindowsPrincipal)Thread.CurrentPrincipal;
                if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                {
                    MessageBox.Show("Esta aplicacion debe ejecutarse como administrador", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Blocks until the main form closes.
                Application.Run(new Alpha.Backups.AppConfiguracion.Form1());
            }
            catch (Exception ex)
            {
                MessageBox.Show("Hubo un error al ejecutar la aplicación.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logger
                    .Fatal("Hubo un error al ejecutar la aplicación", ex);
            }

        }
    }

    public enum TipoConexion
    {
        SQL,
        Access
    }
}
