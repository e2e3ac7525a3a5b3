/*
 * Tests saving, loading and the stored recent-files list of printer configurations. SavedPdfConfig
 * builds a configuration for the printer named "PDF" and saves it through CommonUI.Save, which
 * also enters it in the stored list; ComServerTests uses it too. TempPcf gives a fresh random name
 * in the temp folder, so no two tests share a file.
 */
using System.IO;
using WelviMex.Basic;
using WelviMex.Basic.Properties;
using WelviMex.Common;
using Xunit;

namespace Colymp.Tests
{
    public class PrintConfigTests
    {
        /// <summary>A configuration for the CUPS PDF printer, saved through CommonUI as the profiler saves it.</summary>
        internal static PrintConfigBoxed SavedPdfConfig(string fileName)
        {
            var boxed = new PrintConfigBoxed();
            PrintConfig pc = boxed.Pc;
            pc.MyPrinterSettings.PrinterName = "PDF";
            pc.MyPrinterSettings.DefaultPageSettings.Landscape = true;
            // Mono cannot make measurement graphics: the code shows that error and keeps 600 dpi.
            Dialogs.CloseAll(() => PaperFormatTools.UpdatesPaperFormatInfo(boxed));
            pc.Description = "PDF test configuration";
            pc.IccProfileData = Resources.WPF_sRGB;
            pc.RendIntent = PrintConfig.enmRendIntent.eINTENT_RELATIVE_COLORIMETRIC;
            pc.FileName = fileName;
            Assert.True(CommonUI.Save(pc, false));
            // After the save the backup is made equal to the configuration, so IsBackupDifferent
            // starts out false.
            boxed.UpdateBackup();
            return boxed;
        }

        /// <summary>
        /// Only a name is made here, with no file behind it, so loading it is loading a missing
        /// file.
        /// </summary>
        internal static string TempPcf() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pcf");

        [Fact]
        public void SavedConfigurationLoadsBackWithItsSettings()
        {
            string fileName = TempPcf();
            PrintConfig saved = SavedPdfConfig(fileName).Pc;

            PrintConfig loaded = CommonUI.Load(fileName);
            Assert.Equal("PDF test configuration", loaded.Description);
            Assert.Equal(Resources.WPF_sRGB, loaded.IccProfileData);
            Assert.Equal(PrintConfig.enmRendIntent.eINTENT_RELATIVE_COLORIMETRIC, loaded.RendIntent);
            Assert.Equal("PDF", loaded.MyPrinterSettings.PrinterName);
            Assert.True(loaded.MyPrinterSettings.IsValid);
            Assert.True(loaded.MyPrinterSettings.DefaultPageSettings.Landscape);
            Assert.Equal(saved.EdlPrinterPaperInfo.Paper, loaded.EdlPrinterPaperInfo.Paper);
            Assert.True(loaded.EdlPrinterPaperInfo.Paper.width > 0);
            Assert.False(string.IsNullOrEmpty(loaded.IccFileNameInCache));
            Assert.False(loaded.IsNew);

            // A file whose saved version is no version number loads, with no note.
            var latin1 = System.Text.Encoding.GetEncoding(28591);
            // The file is read as Latin-1 so that each byte becomes one char and writes back
            // unchanged. The version is stored as a length char followed by its text, so putting
            // "x" in place of its first digit keeps the length but makes it no number.
            string file = latin1.GetString(File.ReadAllBytes(fileName)), version = (char)HeMe.ExeVersion.Length + HeMe.ExeVersion;
            Assert.Contains(version, file);
            File.WriteAllBytes(fileName, latin1.GetBytes(file.Replace(version, version.Substring(0, 1) + "x" + version.Substring(2))));
            // Empty means no dialog was shown while the altered file loaded.
            Assert.Empty(Dialogs.CloseAll(() => Assert.Equal("PDF test configuration", CommonUI.Load(fileName).Description)));
        }

        [Fact]
        public void SavingEntersTheFileFirstInTheStoredRecentFilesList()
        {
            string first = TempPcf(), second = TempPcf();
            SavedPdfConfig(first);
            SavedPdfConfig(second);

            MruList stored = PrintConfig.LoadMruList();
            // The newest save goes first and the earlier one moves to index 1; each entry keeps
            // its description.
            Assert.Equal(0, stored.GetIndexOfItem(second));
            Assert.Equal(1, stored.GetIndexOfItem(first));
            Assert.Equal("PDF test configuration", stored.Elements[0].Description);

            File.Delete(second);
            // Loading the list drops files that no longer exist, so the remaining file is first
            // again.
            Assert.Equal(0, PrintConfig.LoadMruList().GetIndexOfItem(first));
        }

        [Fact]
        public void RecentFilesListKeepsItsSizeAndDropsTheOldest()
        {
            var list = new MruList();
            // Thirty additions overflow the list, which keeps its maximum size with the newest
            // first. The lookup of "F29" shows that names match without regard to case, and f4 has
            // been dropped.
            for (int i = 0; i < 30; i++)
                list.AddOrUpdateMruItem("f" + i, "", false, true);
            Assert.Equal(GlobalCnsts.EdlMaxMruItemsDef, list.Elements.Count);
            Assert.Equal(0, list.GetIndexOfItem("F29"));
            Assert.Equal(-1, list.GetIndexOfItem("f4"));
            // With false as the last argument, "g" goes into the last place instead of the first,
            // and f5 is no longer found.
            Assert.Equal(GlobalCnsts.EdlMaxMruItemsDef - 1, list.AddOrUpdateMruItem("g", "", false, false));
            Assert.Equal(-1, list.GetIndexOfItem("f5"));
            // Adding a name already present with true as the third argument replaces its
            // description and keeps it first.
            Assert.Equal(0, list.AddOrUpdateMruItem("f29", "again", true, false));
            Assert.Equal("again", list.Elements[0].Description);
        }

        [Fact]
        public void ChangedConfigurationDiffersFromItsBackup()
        {
            PrintConfigBoxed boxed = SavedPdfConfig(TempPcf());
            Assert.False(boxed.IsBackupDifferent());
            // With nothing changed since the backup, changing the configuration is allowed.
            Assert.True(CommonUI.IsOkToChange(boxed));

            // A single changed page setting makes the configuration differ from its backup.
            boxed.Pc.MyPrinterSettings.DefaultPageSettings.Landscape = false;
            Assert.True(boxed.IsBackupDifferent());
            Assert.Empty(Dialogs.CloseAll(() => Assert.True(HeMe.ValueEqual((object)null, null))));
        }

        [Fact]
        public void FilesThatAreNoConfigurationOrLackTheirPrinterAreRefused()
        {
            string junk = TempPcf();
            File.WriteAllText(junk, "no configuration");
            // Text that is no configuration and a missing file both load as null.
            Assert.Null(CommonUI.Load(junk));
            Assert.Null(CommonUI.Load(TempPcf()));

            string otherPrinter = TempPcf();
            PrintConfigBoxed boxed = SavedPdfConfig(otherPrinter);
            try
            {
                boxed.Pc.MyPrinterSettings.PrinterName = "NoSuchPrinter";
            }
            catch (System.NullReferenceException)
            {
                // Mono throws for a printer that is not installed, and keeps the name.
            }
            Assert.True(boxed.Pc.Save(false));
            // Saved with a printer that is not installed, the file still loads, but its printer
            // settings are not valid.
            Assert.False(CommonUI.Load(otherPrinter).MyPrinterSettings.IsValid);
        }
    }
}
