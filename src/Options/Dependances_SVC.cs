/*
 * Runs the bundled Visual C++ 2015 x86 redistributable installer silently from the application's
 * _Redist folder and records the result through Monitoring.
 */
using LibTRANSVERSE.Helper;
using System;
using System.Diagnostics;

namespace LibSVC.Options
{
    public class Dependances_SVC
    {
        private const string nomClasse = "Dependances_SVC";
        #region Public Methodes
        public static void InstallerDependances(Boolean force = true)
        {
            try
            {
                // The installer path is the application path joined with a forward-slash relative
                // path, and the arguments ask for a quiet install with no reboot.
                var process = new Process { StartInfo = new ProcessStartInfo { FileName = Utils.RechercherLePathDeLApplication() + @"/_Redist/vscpp/2015/vc_redist_x86.exe", Arguments = "/install /quiet /norestart" } };
                process.Start();
                process.WaitForExit(30000); //wait for 30 seconds so the application does not hang if the installer waits for the user

                // This success message is logged whether or not the installer has finished or
                // succeeded, because the exit code is never read.
                LibTRANSVERSE.Helper.Monitoring.Exception(null, "Redist vsc++ 2015 installed");
            }
            catch (Exception ex)
            {
                LibTRANSVERSE.Helper.Monitoring.Exception(ex,
                    "Dependances_SVC > " + MethodInfoHelper.GetCurrentMethod("InstallerDependances"),
                    LibMEMOIRE.Partie.Partie_Memoire.DateActuelle);
            }
        }
        #endregion Public Methodes
    }
}
