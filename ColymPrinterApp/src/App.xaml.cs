/*
 * Starts the WPF application: the instance constructor runs shared startup tasks, sets the default
 * UI culture from the user's language setting and attaches an Eto application to WPF, while the
 * static constructor checks a value derived from the MyPrintDialog assembly's public key token
 * against a fixed string before any instance is created.
 */
using WelviMex.Basic;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Windows;

namespace WelviMex.ColymPrinterApp
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {

        public App()
        {

            WelviMex.Common.CommonStartupTasks.StartNet4_7_1();

            CultureInfo.DefaultThreadCurrentUICulture = LanguageSettings.CultureInfoFromLangSetting(LanguageSettings.UserSettLangUI);

            // Eto's application on its WPF platform, before MainWindow makes the demo-licence dialog.
            new Eto.Forms.Application(Eto.Platforms.Wpf).Attach();
        }

        static App()
        {
            string x1 = System.Convert.ToBase64String(typeof(MyPrintDialog).Assembly.GetName().GetPublicKeyToken());
            string enc = WelviMex.Common.Obfuscator.Deobfuscate(x1, "o8fwvLDu5");
            if (enc != "8Y7AMdgKDg3D9imZttlBERRyiXq5CMkvTgZqFOw3MCk=")
            {
                // On a mismatch the type initializer never returns, so the application never
                // reaches a window.
                while (true)
                { }
            }

        }

    }
}
