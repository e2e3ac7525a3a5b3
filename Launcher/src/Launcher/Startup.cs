/*
 * Starts the desktop application behind license checks. The static constructor hashes the
 * assembly's public key token and compares it with a fixed value before Main runs. Main then
 * stores a temp folder and the roaming application-data folder in user settings. It returns early
 * when the first argument contains a given string, and otherwise applies the saved UI culture and
 * opens the main form.
 */
using WelviMex.Basic;
using WelviMex.Common;
using WelviMex.EdlProf;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Launcher
{
    internal static class Startup
    {
        #region Methods

        [STAThread]
        private static void Main()
        {
            // If this check fails, Main does nothing and the process exits.
            if (LicenseGuard.CheckLicense(112))
            {
                // Folder errors are shown to the user but do not stop the launch.
                try
                {
                    var tempFolder = Path.Combine(Path.GetTempPath(), LicenseGuard.GetString(5918));
                    HeMe.EnsureDirectory(tempFolder);
                    CommonMethods.UserSettingsWrite(LicenseGuard.GetString(5942), tempFolder);
                    var roaming = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                    if (Directory.Exists(roaming))
                    {
                        CommonMethods.UserSettingsWrite(LicenseGuard.GetString(5960), roaming);
                    }
                }
                catch (Exception e)
                {
                    HeMe.ExceptionMessageBox(e, WelviMex.EdlProf.Properties.Resources.Error_Could_not_access_temp_folder, WelviMex.EdlProf.Properties.Resources.colymp_Error);
                }

                var args = Environment.GetCommandLineArgs();

                // args[0] is the executable path, so args[1] is the first user argument.
                if (args.Length > 1 && args[1].Contains(LicenseGuard.GetString(5986)))
                {
                    return;
                }
                var userInterfaceLanguage = LanguageSettings.CultureInfoFromLangSetting(LanguageSettings.UserSettLangUI);
                // This is set before the form is built so its resources load in the chosen
                // language.
                Thread.CurrentThread.CurrentUICulture = userInterfaceLanguage;
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FormEdlProf());
            }
        }
        /// <summary>
        /// This runs before Main, so a failed check blocks all startup.
        /// </summary>
        static Startup()
        {
            if (LicenseGuard.ComputeHash(Convert.ToBase64String(typeof(Startup).Assembly.GetName().GetPublicKeyToken()), "q8UP2ZA0C") != "vx/xsCpWbg1jbYyY6vLAa4wrz39L03BzhpbzrfyBGgw=")
            {
                // Halt is called in an endless loop, so a hash mismatch never returns to Main.
                while(true)
                {
                    LicenseGuard.Halt();
                }
            }
        }
        #endregion
    }
}
