/*
 * Tests the COM print-configuration interface against .pcf files that
 * PrintConfigTests.SavedPdfConfig writes and enters in the stored recent-files list. Each test
 * finds a file's index in that list and then reads or changes the configuration at that index
 * through ICOMPrintConfig. Several checks use a second, fresh COMPrintConfig, so what one instance
 * saves is seen only through what another reads.
 */
using System.IO;
using WelviMex.ComServer;
using WelviMex.Common;
using Xunit;

namespace Colymp.Tests
{
    public class ComServerTests
    {
        /// <summary>
        /// The interface takes area, paper, dpi and orientation as ref parameters, so they are
        /// seeded here. Orientation starts at -1 so that a refused call can be recognised by the
        /// value staying -1.
        /// </summary>
        static bool GetData(ICOMPrintConfig config, int index, out string path, out string description, out string icc,
            out structRectCom area, out structSizeCom paper, out structSizeCom dpi, out int orientation)
        {
            area = new structRectCom();
            paper = dpi = new structSizeCom();
            orientation = -1;
            return config.GetData(index, out path, out description, out icc, ref area, ref paper, ref dpi, ref orientation);
        }

        [Fact]
        public void DriverFindsListsAndReadsAConfiguration()
        {
            string fileName = PrintConfigTests.TempPcf();
            PrintConfig saved = PrintConfigTests.SavedPdfConfig(fileName).Pc;
            ICOMPrintConfig config = new COMPrintConfig();

            // SavedPdfConfig has just saved the file, and saving puts it first in the stored list,
            // so its index is 0.
            int index = config.GetMRUIndexOfFileName(fileName);
            Assert.Equal(0, index);
            Assert.Equal(fileName, config.GetMRUList()[index]);
            Assert.True(GetData(config, index, out string path, out string description, out string icc,
                out structRectCom area, out structSizeCom paper, out structSizeCom dpi, out int orientation));
            Assert.Equal(fileName, path);
            Assert.Equal("PDF test configuration", description);
            Assert.Equal(saved.IccFileNameInCache, icc);
            Assert.Equal(saved.EdlPrinterPaperInfo.Paper.width, paper.width);
            Assert.Equal(saved.EdlPrinterPaperInfo.Margin.bottom, area.bottom);
            // The dpi of 600 and orientation 1 come from SavedPdfConfig: it sets landscape, and
            // under Mono the paper-format update keeps 600 dpi.
            Assert.Equal(600, dpi.width);
            Assert.Equal(1, orientation);
        }

        [Fact]
        public void OrientationSetByTheDriverIsSavedInTheFile()
        {
            string fileName = PrintConfigTests.TempPcf();
            PrintConfigTests.SavedPdfConfig(fileName);
            ICOMPrintConfig config = new COMPrintConfig();
            int index = config.GetMRUIndexOfFileName(fileName);

            // Orientation 0 is portrait: it reaches the file, as loading it again gives Landscape
            // false.
            Assert.True(config.SetOrientation(index, 0));
            GetData(config, index, out _, out _, out _, out _, out _, out _, out int orientation);
            Assert.Equal(0, orientation);
            Assert.False(PrintConfig.Load(fileName).MyPrinterSettings.DefaultPageSettings.Landscape);
            Assert.True(config.SetOrientation(index, 1));
            GetData(config, index, out _, out _, out _, out _, out _, out _, out orientation);
            Assert.Equal(1, orientation);
        }

        [Fact]
        public void SavedRecentFilesListIsReadByANewInstance()
        {
            string fileName = PrintConfigTests.TempPcf();
            PrintConfigTests.SavedPdfConfig(fileName);
            // The stored list is saved before the copy exists, so it cannot hold the copy.
            PrintConfig.LoadMruList().Save();
            string known = PrintConfigTests.TempPcf();
            File.Copy(fileName, known);

            ICOMPrintConfig first = new COMPrintConfig();
            // A file that loads but is not in the list is appended, so it gets the last index of
            // this instance's list.
            int index = first.GetMRUIndexOfFileName(known);
            Assert.Equal(first.GetMRUList().Length - 1, index);
            // A new instance reads the stored list, which lacks the file until the first instance
            // saves its own.
            Assert.DoesNotContain(known, new COMPrintConfig().GetMRUList());
            first.SaveMRUList();
            Assert.Equal(known, new COMPrintConfig().GetMRUList()[index]);
        }

        [Fact]
        public void ShowPrintPreviewReadsWhatWasSet()
        {
            ICOMPrintConfig config = new COMPrintConfig();
            config.SetShowPrintPreview(false);
            Assert.False(new COMPrintConfig().GetShowPrintPreview());
            config.SetShowPrintPreview(true);
            Assert.True(new COMPrintConfig().GetShowPrintPreview());
        }

        [Fact]
        public void IndexesOutOfRangeAndFilesThatCannotLoadAreRefused()
        {
            string junk = PrintConfigTests.TempPcf();
            File.WriteAllText(junk, "no configuration");
            ICOMPrintConfig config = new COMPrintConfig();
            Assert.Equal(-1, config.GetMRUIndexOfFileName(junk));
            Assert.Equal(-1, config.GetMRUIndexOfFileName(PrintConfigTests.TempPcf()));
            int count = config.GetMRUList().Length;
            // The list count is one past the last valid index. The refused call sets path to ""
            // and leaves orientation at its seed.
            Assert.False(GetData(config, count, out string path, out _, out _, out _, out _, out _, out int orientation));
            Assert.Equal("", path);
            Assert.Equal(-1, orientation);
            Assert.False(GetData(config, -1, out _, out _, out _, out _, out _, out _, out _));
            Assert.False(config.SetOrientation(count, 1));
        }
    }
}
