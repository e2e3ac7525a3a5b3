/*
 * Tests licence handling in LiPo, the user-settings and registry helpers, file-type filters, the
 * about box and the progress form. Each licence test writes or deletes the licence file at
 * GlobalCnsts.ColympProtFilePathLB before a new LiPo runs Init2. The tests delete that file again
 * at their end, so the next test starts without one.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using WelviMex.Basic;
using WelviMex.Basic.Properties;
using WelviMex.Common;
using WelviMex.ZenmeLia.Codebook.Application;
using Xunit;
using R = WelviMex.Common.LicenseResponseCl.eLicServerResponse;

namespace Colymp.Tests
{
    public class LicenceSettingsDialogsTests
    {
        /// <summary>
        /// A licence in the XML shape that Standard.Licensing loads, with a hardware-id attribute
        /// but no signature, so it never verifies.
        /// </summary>
        const string UnsignedLicence = "<License><Id>1</Id><LicenseAttributes><Attribute name=\"colymp:HWID\">00000000</Attribute></LicenseAttributes></License>";

        /// <summary>
        /// Null deletes the licence file, and any other text is written as is. Init2 runs inside
        /// Dialogs.CloseAll because it may show message boxes.
        /// </summary>
        static LiPo InitWithLicenceFile(string content)
        {
            string file = GlobalCnsts.ColympProtFilePathLB;
            file.EnsureFolderInFileNamePath();
            if (content == null)
                File.Delete(file);
            else
                File.WriteAllText(file, content);
            var liPo = new LiPo();
            Dialogs.CloseAll(liPo.Init2);
            return liPo;
        }

        [Fact]
        public void LicenceStaysDemoWithoutAVerifiedLicenceFile()
        {
            LiPo none = InitWithLicenceFile(null);
            // Without a file the program stays demo, PartOfTrafo is 0, activation reads as not yet
            // done, and English is not allowed.
            Assert.True(none.IsDV);
            Assert.Equal(0, none.PartOfTrafo);
            Assert.Equal(Resources.Activation_notYet, none.ActivationTime);
            Assert.False(none.IsLanguageAllowed("en"));

            LiPo unsigned = InitWithLicenceFile(UnsignedLicence);
            Assert.True(unsigned.IsDV);
            // The unsigned licence parses but is not verified: the program stays demo, yet
            // PartOfTrafo becomes 10. With no file or unparsable text it stays 0.
            Assert.Equal(10, unsigned.PartOfTrafo);

            LiPo broken = InitWithLicenceFile("not a licence");
            Assert.True(broken.IsDV);
            Assert.Equal(0, broken.PartOfTrafo);
            InitWithLicenceFile(null);
        }

        [Fact]
        public void OfflineActivationMapsEachServerAnswerAndStaysDemo()
        {
            var liPo = InitWithLicenceFile(null);
            // The offline request is JSON holding product 1, the serial as given and an 8-digit
            // uppercase hex hardware id.
            JObject request = JObject.Parse(liPo.GenerateOfflineRequest("SER-123"));
            Assert.Equal(1, (int)request["Product"]);
            Assert.Equal("SER-123", (string)request["SerialNumber"]);
            Assert.Matches("^[0-9A-F]{8}$", (string)request["HardwareID"]);

            // Codes 3, 4 and 5 map to their refusals, while 0 and an unknown code such as 42 give
            // eDummy. No answer ends the demo.
            foreach (var (answer, expected) in new[] { (3, R.eCodeInvalid), (4, R.eCodeExhausted), (5, R.eWrongProduct), (0, R.eDummy), (42, R.eDummy) })
            {
                LicenseResponseCl refused = liPo.ProcessOfflineResponse("{\"LicResult\":" + answer + ",\"License\":\"\"}");
                Assert.Equal(expected, refused.LicResult);
                Assert.True(liPo.IsDV);
            }

            foreach (string malformed in new[] { "", "{not json" })
            {
                // Empty text and broken JSON both give eInvalidResponseFile and leave an error
                // message.
                LicenseResponseCl bad = liPo.ProcessOfflineResponse(malformed);
                Assert.Equal(R.eInvalidResponseFile, bad.LicResult);
                Assert.False(string.IsNullOrEmpty(liPo.ErrorMessages));
            }

            var json = new JObject { ["LicResult"] = 1, ["License"] = UnsignedLicence }.ToString();
            // A success code with the unsigned licence is answered with eInvalidLicense, but the
            // licence file is still written. Loading that file afterwards gives PartOfTrafo 10, as
            // in the first test.
            LicenseResponseCl unverified = liPo.ProcessOfflineResponse(json);
            Assert.Equal(R.eInvalidLicense, unverified.LicResult);
            Assert.True(liPo.IsDV);
            Assert.True(File.Exists(GlobalCnsts.ColympProtFilePathLB));
            Assert.Equal(10, InitWithLicenceFile(File.ReadAllText(GlobalCnsts.ColympProtFilePathLB)).PartOfTrafo);
            InitWithLicenceFile(null);
        }

        [Fact]
        public void UserSettingsReadTheirDefaultsWhenAbsentOrOfAnotherType()
        {
            CommonMethods.UserSettingsWrite("TestValue", "text");
            Assert.Equal("text", CommonMethods.UserSettingsRead("TestValue", null));

            // With the value deleted, the getter returns its default true. The string "0" also
            // gives true, because a value of another type falls back to the default.
            RegistryUtils.DeleteValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\Northwind Soft\\Colymp", "ShowPrintPreview");
            Assert.True(CommonMethods.UserSettingsGetShowPrintPreview());
            CommonMethods.UserSettingsWrite("ShowPrintPreview", "0");
            Assert.True(CommonMethods.UserSettingsGetShowPrintPreview());

            // "fr" written as a string is not read as a language, so the setting stays eAuto.
            CommonMethods.UserSettingsWrite(GlobalCnsts.languageSettingKey, "fr");
            Assert.Equal(LanguageSettings.LanguageUI.eAuto, LanguageSettings.UserSettLangUI);
            LanguageSettings.UserSettLangUI = LanguageSettings.LanguageUI.efrFR;
            Assert.Equal("fr-FR", LanguageSettings.CultureInfoFromLangSetting(LanguageSettings.UserSettLangUI).Name);
            LanguageSettings.UserSettLangUI = LanguageSettings.LanguageUI.eAuto;
            // With no manual-language value the German manual is chosen; setting EN switches the
            // path to the English one.
            RegistryUtils.DeleteValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\Northwind Soft\\Colymp", GlobalCnsts.languageManualKey);
            Assert.Equal(Path.Combine("doc", "manual_DE.zip"), LanguageSettings.GetManualFilePath("doc"));
            LanguageSettings.UserSettLangManual = LanguageSettings.LanguageManual.eEN;
            Assert.Equal(Path.Combine("doc", "manual_EN.zip"), LanguageSettings.GetManualFilePath("doc"));

            // WriteValue with true creates the missing subkey. After DeleteKey, ReadValue returns
            // the default it is given, and DeleteValue on the missing key throws.
            RegistryUtils.WriteValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\colymp-test\\sub", "v", 3, true);
            Assert.Equal(3, RegistryUtils.ReadValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\colymp-test\\sub", "v", null));
            RegistryUtils.DeleteKey(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\colymp-test\\sub");
            Assert.Equal("gone", RegistryUtils.ReadValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\colymp-test\\sub", "v", "gone"));
            Assert.ThrowsAny<System.Exception>(() => RegistryUtils.DeleteValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\colymp-test\\sub", "v"));
        }

        [Fact]
        public void FileTypesFollowTheDialogFilters()
        {
            // Extensions match without regard to case. ImageNoRaw excludes raw files such as .nef,
            // ImageRaw takes only raw files, and a name without an extension matches no type.
            Assert.True(CommonMethods.IsImageFile("a.TIF", CommonMethods.ImageFileType.ImageNoRaw));
            Assert.False(CommonMethods.IsImageFile("a.nef", CommonMethods.ImageFileType.ImageNoRaw));
            Assert.True(CommonMethods.IsImageFile("a.nef", CommonMethods.ImageFileType.ImageRaw));
            Assert.False(CommonMethods.IsImageFile("a.jpg", CommonMethods.ImageFileType.ImageRaw));
            Assert.True(CommonMethods.IsImageFile("a.jpeg", CommonMethods.ImageFileType.ImageNoRaw));
            Assert.False(CommonMethods.IsImageFile("a.tiff", CommonMethods.ImageFileType.ImageRaw));
            Assert.False(CommonMethods.IsImageFile("a", CommonMethods.ImageFileType.ImageInclRaw));
            Assert.True(CommonMethods.IsPcfFile("x.PCF"));
            // Only the last extension counts, so .pcf.bak is not a configuration.
            Assert.False(CommonMethods.IsPcfFile("x.pcf.bak"));
            Assert.EndsWith("|*.pcf", GlobalCnsts.PrinterConfigFilter);
            // A WinForms filter alternates descriptions and patterns, so 12 parts are 6 entries.
            Assert.Equal(12, GlobalCnsts.ImageFilterSave.Split('|').Length);
        }

        [Fact]
        public void AboutBoxShowsVersionCompanyAndLicenceText()
        {
            // CloseAll closes the modal about box and returns its title followed by every
            // control's text. Exactly one window must have shown.
            var texts = Dialogs.CloseAll(() => new AboutBoxEdl(new LiPo()).ShowDialog());
            string about = Assert.Single(texts);
            Assert.StartsWith(string.Format(Resources.About_0, "WelviMex"), about);
            Assert.Contains(string.Format(Resources.Version_0_1, "2.0.0"), about);
            Assert.Contains("welviMex", about);
            Assert.Contains("Licence text placeholder", about);
        }

        [Fact]
        public void ProgressBarFollowsItsItemsAndCancelsThemWhenClosed()
        {
            var bar = new FormProgressBar();
            var items = new[] { new ProgressItem(5), new ProgressItem(30) };
            foreach (ProgressItem item in items)
                bar.AddProgressItem(item);
            // The bar's maximum is the sum of the items' maxima, 5 + 30, taken when they are
            // added.
            Assert.Equal(35, bar.Maximum);
            // MyShowDialog blocks, so the checks run from Shown while the dialog is open. Closing
            // it there must cancel every item.
            bar.Shown += (s, e) =>
            {
                items[1].Maximum = 10;
                items[1].Value = 5;
                bar.UpdateProgress();
                Assert.Equal(15, items[1].ParentValue);
                bar.Close();
            };
            bar.MyShowDialog();
            Assert.True(bar.IsClosedOrCanceled);
            Assert.All(items, item => Assert.True(item.IsCanceled));
        }
    }
}
