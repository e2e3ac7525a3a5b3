/*
 * Prints an XPS job whose path is the first command-line argument, colour-managing its images with
 * a printer calibration first. AsyncStuff drives startup: licence check, reading the job's print
 * ticket and calibration path, loading the calibration into fields, then preparePreview on a
 * worker thread, which writes a colour-converted temp copy to print and optionally a second copy
 * converted for the monitor. Depending on the user setting, the window either opens a preview
 * whose print callback is printSlot, or prints at once and closes. The fields filled by
 * initFromIni must be set before preparePreview and printSlot read them. Closing disposes the
 * window, which deletes the temp files and the input job.
 */
using WelviMex.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

namespace WelviMex.ColymPrinterApp
{
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Open preview window; printSlot and Dispose both close or dispose it and then null it, so
        /// each is done once.
        /// </summary>
        private WindPrintPreview m_printPreview = null;

        /// <summary>
        /// Licence and settings object; IsDV is read after Init2 and PartOfTrafo feeds every
        /// ColorManageImages call.
        /// </summary>
        private LiPo PrintAppSettings = null;

        /// <summary>
        /// Null until AsyncStuff creates it, so addMessage drops any message sent earlier.
        /// Progress&lt;string&gt; posts reports to the context it was created on, which lets
        /// preparePreview add notes to lbNotes from its worker thread.
        /// </summary>
        IProgress<string> progressNot;

        /// <summary>
        /// True only when the job names a calibration; preparePreview clears it on failure. It
        /// gates both the Print button and automatic printing.
        /// </summary>
        private bool isEnabledAtStart = false;
        /// <summary>
        /// Set only after the demo-licence dialog has closed; it decides whether the print-ticket
        /// window is shown.
        /// </summary>
        private bool demoVersionWaitFinished = false;
        private string fnInput;
        /// <summary>
        /// fnPrintTicketPathCal is the calibration config path taken from the job, or the text "not
        /// defined"; the other three are working files deleted in Dispose.
        /// </summary>
        private string fnToPrint, fnToPreview, fnPrintTicketCopyDst, fnPrintTicketPathCal;

        /// <summary>
        /// csOut, profile, useCalib, printerName, printTicket and rendInt are filled only by
        /// initFromIni and keep their defaults when the calibration file is missing.
        /// </summary>
        private WelviMex.Basic.ColorProfileLB csOut;
        private byte[] profile;
        private bool useCalib;
        private string printerName;
        private PrintTicket printTicket = null;

        private WelviMex.Common.PrintConfig.enmRendIntent rendInt;
        /// <summary>
        /// Print ticket read from the job itself; only its page orientation is carried into
        /// printing.
        /// </summary>
        private PrintTicket fixedDocPrintTicket;

        private bool showPreviewFromUserconfig;
        /// <summary>
        /// Set when colour calculation fails, so Dispose keeps the input job on disk.
        /// </summary>
        private bool errorColCalc;

        private bool disposedValue = false;

        /// <summary>
        /// The app is started with the print job file as its first argument.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            PrintAppSettings = new LiPo();
            string[] args = Environment.GetCommandLineArgs();
            fnInput = args.Length > 1 ? args[1] : null;
        }

        /// <summary>
        /// Skipped entirely in a beta build. Otherwise the licence is initialised and, in demo
        /// mode, a modal Eto dialog is shown; only the appLic result ends the process, every other
        /// result continues.
        /// </summary>
        void Init2()
        {
            if (!WelviMex.Common.LiPo.IsBetaTestVersion)
            {
                PrintAppSettings.Init2();
                if (PrintAppSettings.IsDV)
                {
                    var fDV = new MultiPlatformUI.FormEtoDemoVersion(PrintAppSettings);
                    // The WPF window is wrapped as the Eto owner, which needs the Eto application
                    // App attaches in its constructor.
                    fDV.ShowModal(Eto.Forms.WpfHelpers.ToEtoWindow(this));
                    demoVersionWaitFinished = true;
                    switch (fDV.dialogResult)
                    {
                        case MultiPlatformUI.FormEtoDemoVersion.enmDialogResult.appLic:
                            System.Environment.Exit(0);
                            break;
                        case MultiPlatformUI.FormEtoDemoVersion.enmDialogResult.dvLic:
                        case MultiPlatformUI.FormEtoDemoVersion.enmDialogResult.PreRelLic:
                        default:
                            break;
                    }
                }

                // Demo mode uses 0.63 instead of 1 for the value passed on to every colour
                // conversion.
                PrintAppSettings.PartOfTrafo = PrintAppSettings.IsDV ? 0.63 : 1d;
            }
        }

        private void Exit()
        {
            System.Environment.Exit(0);
        }

        private void addMessage(string aMsg)
        {
            progressNot?.Report(aMsg);
        }

        private void addNote(string aMsg)
        {
            lbNotes.Items.Add(aMsg);
        }

        private async void AsyncStuff(object sender, RoutedEventArgs e)
        {
            {
                try
                {
                    // Init2 runs first so the demo dialog appears before any job processing.
                    Init2();

                    string jobFolder = System.IO.Path.GetDirectoryName(fnInput);
                    // Both variables point to the job's folder before settings or the calibration
                    // are read.
                    System.Environment.SetEnvironmentVariable("LBMyDocuments", jobFolder);
                    System.Environment.SetEnvironmentVariable("LBAppData", jobFolder);

                    showPreviewFromUserconfig = WelviMex.Common.CommonMethods.UserSettingsGetShowPrintPreview();

                    XpsFileTools.GetPrintTicketAndExtractConfigPath(fnInput, ref fnPrintTicketPathCal, ref fixedDocPrintTicket);

                    progressNot = new Progress<string>(addNote);
                    // "not defined" is the value the extraction leaves when the job carries no
                    // calibration path; printing then stays disabled.
                    if (fnPrintTicketPathCal == "not defined")
                    {
                        addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_CreateCaliBeforeUsingPrinter);
                        isEnabledAtStart = false;
                        this.Title = "ColymPrinterApp";
                    }
                    else
                    {
                        this.Title = "ColymPrinterApp - " + Path.GetFileNameWithoutExtension(fnPrintTicketPathCal);
                        isEnabledAtStart = true;
                    }

                    if (PrintAppSettings.IsDV)
                        addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_DemoLicWhiteStripes);
                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_CMOnlyBitmap);

                    initFromIni();

                    // Copying and colour conversion run off the UI thread; after the await,
                    // btnPrint sees any isEnabledAtStart change preparePreview made on failure.
                    await System.Threading.Tasks.Task.Run(() => preparePreview());

                    btnPrint.IsEnabled = isEnabledAtStart;

                    if (demoVersionWaitFinished && fixedDocPrintTicket != null)
                    {
                        // GetTempFileName creates an empty file, which is deleted right away; the
                        // path is then replaced by the job name with .ptconfig in the job folder,
                        // e.g. job\a.xps gives job\a.ptconfig.
                        fnPrintTicketCopyDst = Path.GetTempFileName();
                        deleteTmpFile(fnPrintTicketCopyDst);
                        fnPrintTicketCopyDst = Path.Combine(Path.GetDirectoryName(fnInput), Path.GetFileNameWithoutExtension(fnInput) + ".ptconfig");
                        var s = new FileStream(fnPrintTicketCopyDst, FileMode.Create);
                        XpsFileTools.CopyStream(fixedDocPrintTicket.GetXmlStream(), s);
                        s.Close();
                        new WindPrintTicket() { Owner = this, PrintTicketBrowser = { Source = new Uri(fnPrintTicketCopyDst, UriKind.Absolute) } }.Show();
                    }

                    // The details button is enabled only together with the preview.
                    btnShowDetails.IsEnabled = false;
                    labShowDetails.IsEnabled = false;
                    if (showPreviewFromUserconfig && isEnabledAtStart)
                    {
                        btnShowDetails.IsEnabled = true;
                        labShowDetails.IsEnabled = true;
                        showPrintPreview(fnToPreview);
                    }
                    else
                    {
                        // Without a preview, a calibrated job is printed and the window closed at
                        // once; an uncalibrated one leaves the window open showing its notes.
                        if (isEnabledAtStart)
                        {
                            printSlot();
                            Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WelviMex.Basic.HeMe.ExceptionMessageBox(ex, WelviMex.ColymPrinterApp.Properties.Resources.Error_Could_not_start_colymPrinterAp, WelviMex.ColymPrinterApp.Properties.Resources.Error_colymp_error);
                }
            }


        }

        private void initFromIni()
        {


            // "not defined" fails File.Exists, so the fields keep their defaults and
            // preparePreview skips colour management because useCalib stays false.
            if (fnPrintTicketPathCal != null && File.Exists(fnPrintTicketPathCal))
            {
                WelviMex.Common.PrintConfig printConf = WelviMex.Basic.CommonUI.Load(fnPrintTicketPathCal);

                profile = printConf.IccProfileData;
                XpsFileTools.PrinterSettingsToPrintTicket(printConf.MyPrinterSettings, out printTicket);
                printerName = printConf.MyPrinterSettings.PrinterName;
                rendInt = printConf.RendIntent;
                csOut = printConf.IccGetInputColorspaceForPrinting();
                // Calibration is applied only if enabled and the ICC profile is not ignored.
                useCalib = printConf.UseCalibrationOnPrinting && !printConf.IgnoreICC;

                // Records this use in the most-recently-used list and saves that list.
                printConf.UpdateMRUTimeUsage();
                printConf.DocMruList.Save();
            }
        }

        private void showPrintPreview(string filenameToShowPreview)
        {
            // printSlot is handed over so the preview's print action uses the same printing path
            // as the Print button.
            m_printPreview = new WindPrintPreview(filenameToShowPreview, printSlot);
            m_printPreview.Owner = this;
            m_printPreview.Show();
        }


        private void printClick(object sender, RoutedEventArgs e)
        {
            printSlot();
        }


        /// <summary>
        /// Closes any preview, then writes the colour-managed temp file fnToPrint to the queue
        /// named by the calibration, using the calibration's print ticket. On success the window
        /// closes; on an error a message box is shown and the window stays open.
        /// </summary>
        private void printSlot()
        {
            try
            {
                if (m_printPreview != null)
                {
                    m_printPreview.Close();
                    m_printPreview.Dispose();
                    m_printPreview = null;
                }

                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_StartPrinting);

                using (LocalPrintServer printServer = new LocalPrintServer())
                {
                    using (PrintQueue curPrintQueue = printServer.GetPrintQueue(printerName))
                    {
                        using (XpsDocument xpsDocument = new XpsDocument(fnToPrint, FileAccess.Read))
                        {
                            XpsDocumentWriter xpsdw = PrintQueue.CreateXpsDocumentWriter(curPrintQueue);
                            FixedDocumentSequence fds = xpsDocument.GetFixedDocumentSequence();
                            // Orientation comes from the job, every other ticket setting from the
                            // calibration.
                            this.printTicket.PageOrientation = fixedDocPrintTicket.PageOrientation;
                            xpsdw.Write(fds, this.printTicket);

                            addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_PrintingDone);
                        }
                    }
                }

                // Closing raises Closed, whose handler MainWindow_Closed calls Dispose and so
                // removes the temp files.
                Close();
            }
            catch (Exception ex)
            {
                WelviMex.Basic.HeMe.ExceptionMessageBox(ex);
            }
        }


        private void deleteTmpFile(string afn)
        {
            // Null, empty and already missing paths are ignored.
            if (!string.IsNullOrEmpty(afn) && File.Exists(afn))
                File.Delete(afn);
        }


        #region IDisposable Support

        /// <summary>
        /// Dispose (this) MainWindow
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing, since disposedValue stays true.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Exceptions during cleanup are swallowed so that closing is not interrupted.
                    try
                    {
                        if (m_printPreview != null)
                        {
                            m_printPreview.Dispose();
                            m_printPreview = null;
                        }

                        deleteTmpFile(fnToPrint);
                        deleteTmpFile(fnToPreview);
                        deleteTmpFile(fnPrintTicketCopyDst);
                        // After a failed colour calculation the input job is kept.
                        if (!errorColCalc)
                            deleteTmpFile(fnInput);
                    }
                    catch (Exception) { };
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        private void MainWindow_Closed(object sender, EventArgs e)
        {
            Dispose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Works on a temp copy of the unconverted input and converts it with the proof profile
        /// while collecting one detail item per image, then shows them in a modal dialog.
        /// </summary>
        private void btnShowDetails_Click(object sender, RoutedEventArgs e)
        {
            addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_StartAnalyze);

            string fnToAnalyze = Path.GetTempFileName();
            try
            {
                File.Copy(fnInput, fnToAnalyze, true);
                string colorSpaceOut = csOut.GetDescription();

                var list = new List<XpsFileTools.ImageDetailsItem>();
                XpsFileTools.ColorManageImages(fnToAnalyze, csOut.GetByteArray(), profile, rendInt, PrintAppSettings.PartOfTrafo, getProofProfile(), list);
                List<WindDetails.DetailItem> li = new List<WindDetails.DetailItem>();

                bool warnMissingInt = false;
                foreach (var ite in list)
                {
                    WindDetails.DetailItem dI = new WindDetails.DetailItem();

                    // dE is the Euclidean distance between the image's Lab values and the
                    // reference test Lab; a difference of (3, 4, 0) gives "5.00".
                    dI.dE = string.Format("{0:F2}", (ite.labValues - new MathNet.Numerics.LinearAlgebra.Vector(WelviMex.Basic.MySettings.colympICCtestLab)).Norm());
                    // Images without their own colour space are described with the output colour
                    // space and raise the warning flag for the dialog.
                    if (string.IsNullOrWhiteSpace(ite.sColorSpace))
                    {
                        warnMissingInt = true;
                        dI.ColorSpace = string.Format(WelviMex.ColymPrinterApp.Properties.Resources.NoImageColorSpace, colorSpaceOut);

                    }
                    else
                    {
                        dI.ColorSpace = ite.sColorSpace;
                    }
                    dI.RgbVals = string.Format("{0}, {1}, {2}", ite.rgbValues[0], ite.rgbValues[1], ite.rgbValues[2]);
                    dI.LabVals = string.Format("{0:F2}, {1:F2}, {2:F2}", ite.labValues[0], ite.labValues[1], ite.labValues[2]);
                    dI.Img = ite.img;

                    li.Add(dI);
                }
                var win = new WindDetails(li, colorSpaceOut, warnMissingInt);

                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_AnalyzeDone);

                win.ShowDialog();
            }
            catch (Exception ex)
            {
                WelviMex.Basic.HeMe.ExceptionMessageBox(ex);
            }

            // Runs after the dialog closes or after an error, so the temp copy is always removed
            // at this point.
            deleteTmpFile(fnToAnalyze);
        }

        /// <summary>
        /// Runs on a worker thread. fnToPrint is a copy of the input, converted in place from csOut
        /// to the printer profile only when calibration is enabled and the profile has bytes;
        /// otherwise notes say which condition failed. With preview enabled, fnToPreview is a copy
        /// of that result converted again from the printer profile to the monitor or sRGB profile
        /// with perceptual intent.
        /// </summary>
        private void preparePreview()
        {
            try
            {
                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Calibration + fnPrintTicketPathCal);
                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Printer + printerName);

                fnToPrint = Path.GetTempFileName();
                File.Copy(fnInput, fnToPrint, true);

                if (useCalib && WelviMex.Basic.HeMe.LengthOrZero(profile) > 0)
                {
                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_StartColorTrans);
                    XpsFileTools.ColorManageImages(fnToPrint, csOut.GetByteArray(), profile, rendInt, PrintAppSettings.PartOfTrafo, null, null);
                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_ColorTransDone);
                }
                else
                {
                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Farbmanagement_wird_nicht_durc);
                    if (!useCalib)
                        addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_UseCalibrationDeactivated);
                    if (WelviMex.Basic.HeMe.LengthOrZero(profile) == 0)
                        addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_CalibrationIsIncomplete);
                }

                if (showPreviewFromUserconfig)
                {
                    fnToPreview = Path.GetTempFileName();
                    File.Copy(fnToPrint, fnToPreview, true);

                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_StartPreview);

                    byte[] proof = getProofProfile();
                    XpsFileTools.ColorManageImages(fnToPreview, profile, proof, PrintConfig.enmRendIntent.eINTENT_PERCEPTUAL, PrintAppSettings.PartOfTrafo, null, null);

                    addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Progress_PreviewDone);
                }
            }
            catch (Exception ex)
            {
                WelviMex.Basic.HeMe.ExceptionMessageBox(ex, WelviMex.ColymPrinterApp.Properties.Resources.Error_Could_not_calculate_colors, WelviMex.ColymPrinterApp.Properties.Resources.Error_colymp_error);
                // A failure here blocks both automatic printing and the Print button, and keeps
                // the input job.
                isEnabledAtStart = false;
                errorColCalc = true;
            }

        }

        /// <summary>
        /// Returns the monitor profile's bytes; any failure in finding or reading it falls back to
        /// a generated sRGB profile.
        /// </summary>
        private byte[] getProofProfile()
        {
            byte[] retOut;
            try
            {
                string monitorProfilePath = WelviMex.Basic.IccProfileWCS.GetMonitorProfile();
                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.MonitorProfile + monitorProfilePath);
                retOut = File.ReadAllBytes(monitorProfilePath);
            }
            catch (Exception)
            {
                addMessage(WelviMex.ColymPrinterApp.Properties.Resources.Note_NoMonitorProfileUseSrgb);
                retOut = new WelviMex.Basic.ColorProfileLB(WelviMex.Basic.ColorProfileLB.eColorSpace.sRGB).GetByteArray();
                // no monitor prifle - then use sRGB
            }

            return retOut;
        }

        
    }
}
