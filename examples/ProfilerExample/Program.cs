// Starts the profiler's window behind the licence checks, as Startup.Main does once they pass:
// UI culture from the language setting, visual styles, then the main window, which opens the
// .pcf given as the first argument.
using System;
using System.Threading;
using System.Windows.Forms;
using WelviMex.Basic;
using WelviMex.EdlProf;

namespace ProfilerExample
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Thread.CurrentThread.CurrentUICulture = LanguageSettings.CultureInfoFromLangSetting(LanguageSettings.UserSettLangUI);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormEdlProf());
        }
    }
}
