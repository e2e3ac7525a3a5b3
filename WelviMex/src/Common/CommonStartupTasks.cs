using System;
using System.IO;
using WelviMex.Basic;

namespace WelviMex.Common
{
    /// <summary>
    /// The start-up work the colymp programs share.
    /// </summary>
    public static class CommonStartupTasks
    {
        /// <summary>
        /// Makes the program's temporary folder and records it and the user's application data
        /// folder in the user settings.
        /// </summary>
        public static void StartNet4_7_1()
        {
            string tempFolder = Path.Combine(Path.GetTempPath(), GlobalCnsts.ColympTempFolder);
            HeMe.EnsureDirectory(tempFolder);
            CommonMethods.UserSettingsWrite(GlobalCnsts.ColympTempPathKey, tempFolder);
            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            if (Directory.Exists(appData))
                CommonMethods.UserSettingsWrite(GlobalCnsts.ColympAppDataKey, appData);
        }
    }
}
