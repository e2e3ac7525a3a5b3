/*
 * These tests drive the profiler window against a PDF printer queue. Each test first builds a
 * window through WindowWithPdfConfig, which writes a saved PDF print configuration to a temporary
 * file and opens it. From there the tests check what loads from that file and from its printer.
 * They also print the chart, polling lpstat until the queue records the job. A TIFF of the chart
 * is measured back into a profile, which must then be read back through the COM server.
 * Dialogs.CloseAll runs an action, dismisses the dialogs it raises and returns their texts for the
 * assertions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WelviMex.ComServer;
using WelviMex.Common;
using WelviMex.EdlProf;
using Xunit;

namespace Colymp.Tests
{
    public class ProfilerTests
    {
        /// <summary>
        /// The configuration has to be saved into the temporary file before OpenConfig reads it.
        /// The form comes back not yet shown, and the caller owns and disposes it.
        /// </summary>
        static FormEdlProf WindowWithPdfConfig(out string fileName)
        {
            fileName = PrintConfigTests.TempPcf();
            PrintConfigTests.SavedPdfConfig(fileName);
            var form = new FormEdlProf();
            form.OpenConfig(fileName);
            return form;
        }

        static int CompletedPdfJobs()
        {
            // UseShellExecute must be false for standard output to be redirected. The count covers
            // completed jobs on the PDF destination only.
            var lpstat = Process.Start(new ProcessStartInfo("lpstat", "-W completed -o PDF") { RedirectStandardOutput = true, UseShellExecute = false });
            // Reading all output before WaitForExit keeps lpstat from blocking on a full pipe.
            string output = lpstat.StandardOutput.ReadToEnd();
            lpstat.WaitForExit();
            // Job lines begin with the destination name, as in "PDF-12 …", so each completed job
            // adds one.
            return output.Split('\n').Count(line => line.StartsWith("PDF-"));
        }

        [Fact]
        public void WindowOpensTheConfigurationAndTakesPaperAndDpiFromItsPrinter()
        {
            using (FormEdlProf form = WindowWithPdfConfig(out string fileName))
            {
                Assert.Equal(fileName, form.ConfigBoxed.Pc.FileName);
                Assert.Equal("PDF test configuration", form.ConfigBoxed.Pc.Description);
                Assert.Contains(fileName, form.Text);
                form.Show();
                // Single throws unless the form has exactly one TableLayoutPanel holding exactly
                // one ComboBox.
                ComboBox intents = form.Controls.OfType<TableLayoutPanel>().Single().Controls.OfType<ComboBox>().Single();
                Assert.Equal(PrintConfig.enmRendIntent.eINTENT_RELATIVE_COLORIMETRIC, intents.SelectedValue);

                // Blank names, zero sizes and a -1 DPI clear the paper info. PrinterChanged then
                // has to refill it from the printer, so the asserts below cannot pass on the
                // values loaded from the file.
                form.ConfigBoxed.Pc.EdlPrinterPaperInfo.Set("", "", new structSize(), new structRect(), new structSize(-1, -1));
                // Dialogs raised by the printer change are closed, so the test does not stop
                // waiting for input.
                Dialogs.CloseAll(form.PrinterChanged);
                EdlPrinterPaperInfo paper = form.ConfigBoxed.Pc.EdlPrinterPaperInfo;
                Assert.Equal(form.ConfigBoxed.Pc.MyPrinterSettings.DefaultPageSettings.PaperSize.PaperName, paper.PaperName);
                Assert.True(paper.Paper.width > 0);
                Assert.Equal(600, paper.Dpi.width);
                // The backup configuration is expected to hold the same paper size as the working
                // one.
                Assert.Equal(paper.Paper, form.ConfigBoxed.PcBackup.EdlPrinterPaperInfo.Paper);
            }
        }

        [Fact]
        public void PrintingTheChartPrintsAPageOnThePdfPrinter()
        {
            using (FormEdlProf form = WindowWithPdfConfig(out _))
            {
                // Counting before printing lets jobs already on the queue be ignored.
                int before = CompletedPdfJobs();
                form.PrintChart();
                Assert.True(form.ChartMeasurement.IsPrinted);
                Assert.Equal(ChartPatchCount(), form.ChartMeasurement.Chart.AllPatchesMeasurement().Count());
                // Polls at most 60 times at 500 ms, about 30 seconds, and stops as soon as a new
                // job appears.
                for (int i = 0; i < 60 && CompletedPdfJobs() == before; i++)
                    Thread.Sleep(500);
                Assert.Equal(before + 1, CompletedPdfJobs());
            }
        }

        /// <summary>
        /// A chart with n grid points per channel has n³ patches; with 5 points that is 125.
        /// </summary>
        static int ChartPatchCount() => (int)Math.Pow(WelviMex.Basic.MySettings.chartGridPoints, 3);

        [Fact]
        public void MeasuringThePrintedChartStoresAProfileThatTheComServerReads()
        {
            using (FormEdlProf form = WindowWithPdfConfig(out string fileName))
            {
                form.PrintChart();
                string tiff = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
                // Saving the chart's own bitmap as TIFF stands in for a scan of the print, so
                // every patch should measure as its print colour.
                form.ChartMeasurement.Chart.CreateBitmap(fileName).SaveAsTiff(tiff);

                form.LoadMeasurement(tiff);
                Assert.True(form.ChartMeasurement.IsMeasured);
                Assert.All(form.ChartMeasurement.Chart.AllPatchesMeasurement(), patch => Assert.True((patch.MeasureRGB - patch.PrintRGB).Norm() < 0.02));
                string profileName = form.ConfigBoxed.Pc.IccFileNameInCache;
                // The profile name starts with the configuration's file name, underscores turned
                // to hyphens. For example "tmp_ab12cd" gives the prefix "tmp-ab12". Math.Min keeps
                // a short profile name from throwing.
                Assert.Equal(Path.GetFileNameWithoutExtension(fileName).Replace("_", "-").Substring(0, 8), profileName.Substring(0, Math.Min(8, profileName.Length)));
                // Measuring leaves the configuration different from its backup, and only the save
                // brings them back in line.
                Assert.True(form.ConfigBoxed.IsBackupDifferent());
                Assert.True(form.SaveConfig(false));
                Assert.False(form.ConfigBoxed.IsBackupDifferent());

                ICOMPrintConfig driver = new COMPrintConfig();
                var area = new structRectCom();
                structSizeCom paper = new structSizeCom(), dpi = new structSizeCom();
                int orientation = 0;
                // The COM server finds the configuration by its file name's MRU index and must
                // report the profile name just saved.
                Assert.True(driver.GetData(driver.GetMRUIndexOfFileName(fileName), out _, out _, out string icc, ref area, ref paper, ref dpi, ref orientation));
                Assert.Equal(profileName, icc);
            }
        }

        [Fact]
        public void ClosingWithUnsavedChangesAsksFirst()
        {
            // No using block here, because closing the shown form disposes it, as the last assert
            // checks.
            FormEdlProf form = WindowWithPdfConfig(out _);
            form.Show();
            form.ConfigBoxed.Pc.Description = "changed";
            var asked = Dialogs.CloseAll(form.Close);
            Assert.Contains(asked, text => text.StartsWith(WelviMex.Basic.Properties.Resources.Warning_SettingsChanged));
            Assert.True(form.IsDisposed);

            FormEdlProf unchanged = WindowWithPdfConfig(out _);
            unchanged.Show();
            // An unchanged configuration closes without raising any dialog.
            Assert.Empty(Dialogs.CloseAll(unchanged.Close));
        }
    }
}
