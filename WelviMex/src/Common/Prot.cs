/*
 * Sets up a LicProtector licensing object supplied by the caller, then runs its prepare-and-check
 * step against a shared licence folder. The one static method applies language, viewer,
 * custom-text and registration settings in place, and only then calls PrepareAndCheck. Results go
 * back to the caller through the ref parameters.
 */
using System;
using System.IO;
using WelviMex.Basic;
using WelviMex.Basic.Properties;
using LicProtector;

namespace WelviMex.Common
{
    public class Prot
    {
        /// <summary>
        /// The caller creates and owns lic. iRes ends up holding only the PrepareAndCheck status,
        /// because that call overwrites the SetNewsletter result.
        /// </summary>
        public static void PrepProt(
            ref LicProtectorEXE500 lic, 
            ref LPStatusEXE500 iRes, 
            ref string sTagValueModule)
        {
            lic.SecurityLevel = 1;

            // The "ger;Default;" form set here is the same key that SetCustomText and
            // SetEasyGoProperty use further down.
            lic.SetLanguage("ger;Default;");
            lic.SetRegisterLanguages("ger;eng");

            lic.CheckSysdateChanged = false;

            iRes = lic.SetNewsletter(1, Resources.Activation_RequestNewsletter_multiInline);

            lic.SetLicViewerButton(1, 0);
            lic.SetLicViewerButton(2, 0);
            lic.SetLicViewerButton(3, 0);
            lic.SetLicViewerButton(4, 2);
            lic.SetLicViewerButton(5, 0);
            lic.SetLicViewerButton(6, 0);
            
            // Each of the two text ids gets a German and an English text, matching the two
            // register languages set above.
            lic.SetCustomText("ger;Default;", 1741, Resources.Activation_useWOActivation_ger);
            lic.SetCustomText("ger;Default;", 1742, Resources.Activation_HintUsageWoActivation_ger);
            lic.SetCustomText("eng;Default;", 1741, Resources.Activation_useWOActivation_eng);
            lic.SetCustomText("eng;Default;", 1742, Resources.Activation_HintUsageWoActivation_eng);

            lic.SetEasyGoProperty("62", "", "ger;Default;");

            lic.SetRegisterSettings(
                "0", 
                true, 
                true,
                "0",
                "0", 
                true, 
                true,
                "0",
                "",
                true,
                "203.0.113.10",
                true,
                "/Laser_Test/Laser_Test.php",
                Resources.Activation_sendingActivRequest_multi,
                0, 
                "200",
                "200",
                "",
                1,
                0,
                "0",
                false);

            string NLSiteFolder, LicFolder;
            // Licence data lives in a "WelviMex" folder under the machine-wide common application
            // data path, so every user shares it.
            NLSiteFolder = Path.Combine(HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.CommonApplicationData), "WelviMex");
            // The licence folder is the same path as NLSiteFolder.
            LicFolder = NLSiteFolder;
            // This call comes last so every setting above is already applied; sTagValueModule is
            // passed by ref and may be written by it.
            iRes = lic.PrepareAndCheck(
                LicFolder, "https://license.example/Welvimex/licensecheck2.php", "YOUR_PROJECT_ID", "", true,
                false, ref sTagValueModule);
        }
    }
}
