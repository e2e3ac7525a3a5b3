using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using WelviMex.Basic;
using WelviMex.Common;
using WelviMex.ProfilerBasic;
using Res = WelviMex.EdlProf.Properties.Resources;

namespace WelviMex.EdlProf
{
    /// <summary>
    /// The profiler's main window: edits a printer configuration (.pcf), prints the chart on its
    /// printer, measures an image of the printed chart and stores the profile made from it.
    /// </summary>
    public class FormEdlProf : Form
    {
        /// <summary>Height of the title band that EdlChart.CreateBitmap draws above the patches.</summary>
        const int ChartTitleRows = 75;

        readonly PrintConfigBoxed configBoxed = new PrintConfigBoxed();
        readonly ChartMeasurement chartMeasurement = new ChartMeasurement();
        readonly LiPo liPo = new LiPo();
        readonly TextBox textDescription = new TextBox { Width = 300 };
        readonly ComboBox comboRendIntent = new ComboBox { Width = 300, DropDownStyle = ComboBoxStyle.DropDownList };
        readonly Label labelPrinter = new Label { Dock = DockStyle.Top, AutoSize = true };
        readonly Label labelStatus = new Label { Dock = DockStyle.Top, AutoSize = true };
        readonly PictureBox pictureMeasurement = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        /// <summary>
        /// Opens the .pcf given as the first command-line argument, else a new configuration; the
        /// window shows it once loaded.
        /// </summary>
        public FormEdlProf()
        {
            InitializeComponent();
            liPo.Init2();
            string[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1 && CommonMethods.IsPcfFile(args[1]))
                OpenConfig(args[1]);
        }

        public PrintConfigBoxed ConfigBoxed => configBoxed;

        public ChartMeasurement ChartMeasurement => chartMeasurement;

        void InitializeComponent()
        {
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            AddButton(buttons, Res.Open, () => OpenConfig(null));
            AddButton(buttons, Res.Save, () => SaveConfig(false));
            AddButton(buttons, Res.SaveAs, () => SaveConfig(true));
            AddButton(buttons, Res.Printer, ChoosePrinter);
            AddButton(buttons, Res.PrintChart, PrintChart);
            AddButton(buttons, Res.LoadMeasurement, ChooseMeasurement);
            AddButton(buttons, Res.About, () => new AboutBoxEdl(liPo).ShowDialog(this));

            var fields = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            fields.Controls.Add(new Label { Text = Res.Description, AutoSize = true });
            fields.Controls.Add(textDescription);
            fields.Controls.Add(new Label { Text = Res.RenderingIntent, AutoSize = true });
            fields.Controls.Add(comboRendIntent);
            CommonMethodsWin.InitCoboRendIntent(comboRendIntent);
            textDescription.TextChanged += (s, e) => configBoxed.Pc.Description = textDescription.Text;
            comboRendIntent.SelectionChangeCommitted += (s, e) =>
                configBoxed.Pc.RendIntent = (PrintConfig.enmRendIntent)comboRendIntent.SelectedValue;

            Controls.Add(pictureMeasurement);
            Controls.Add(labelStatus);
            Controls.Add(labelPrinter);
            Controls.Add(fields);
            Controls.Add(buttons);
            ClientSize = new Size(800, 600);
            FormClosing += (s, e) => e.Cancel = !CommonUI.IsOkToChange(configBoxed);
            // The combo box's data binding is live only once the window has loaded.
            Load += (s, e) => ShowConfig();
        }

        static void AddButton(Control parent, string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true };
            button.Click += (s, e) => click();
            parent.Controls.Add(button);
        }

        /// <summary>Shows the configuration's name, printer, description and rendering intent.</summary>
        void ShowConfig()
        {
            PrintConfig pc = configBoxed.Pc;
            Text = string.Format(Res.Title_0, pc.HasName ? pc.FileName : Res.Untitled);
            textDescription.Text = pc.Description;
            comboRendIntent.SelectedValue = pc.RendIntent;
            labelPrinter.Text = string.Format(Res.Printer_0_Paper_1_Dpi_2, pc.MyPrinterSettings.PrinterName,
                pc.EdlPrinterPaperInfo.PaperName, pc.EdlPrinterPaperInfo.Dpi.width);
        }

        /// <summary>Opens fileName, or the file the user chooses when it is null.</summary>
        public void OpenConfig(string fileName)
        {
            CommonUI.DoOpen(configBoxed, fileName);
            ShowConfig();
        }

        /// <summary>Saves under the configuration's name, asking for one when it has none or when asked.</summary>
        public bool SaveConfig(bool askForNewName)
        {
            // DoSaveAs updates the backup itself.
            bool saved = askForNewName ? CommonUI.DoSaveAs(configBoxed) : CommonUI.Save(configBoxed.Pc, false);
            if (saved && !askForNewName)
                configBoxed.UpdateBackup();
            ShowConfig();
            return saved;
        }

        void ChoosePrinter()
        {
            using (var dialog = new PrintDialog { PrinterSettings = configBoxed.Pc.MyPrinterSettings })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    PrinterChanged();
            }
        }

        /// <summary>Takes paper, printable area and resolution from the configuration's printer.</summary>
        public void PrinterChanged()
        {
            PaperFormatTools.UpdatesPaperFormatInfo(configBoxed);
            ShowConfig();
        }

        /// <summary>
        /// Lays out the chart with the profiler's settings and prints it, as large as the page's
        /// margins allow, on the configuration's printer.
        /// </summary>
        public void PrintChart()
        {
            var chart = new EdlChart();
            chart.CreateEquiRGBLayout(MySettings.chartGridPoints);
            Bitmap bitmap = chart.CreateBitmap(configBoxed.Pc.FileName ?? "").NativeBitmap;
            using (var document = new PrintDocument { PrinterSettings = configBoxed.Pc.MyPrinterSettings })
            {
                document.PrintPage += (s, e) =>
                {
                    Rectangle area = e.MarginBounds;
                    float scale = Math.Min((float)area.Width / bitmap.Width, (float)area.Height / bitmap.Height);
                    e.Graphics.DrawImage(bitmap, area.X, area.Y, bitmap.Width * scale, bitmap.Height * scale);
                };
                document.Print();
            }
            chartMeasurement.Chart = chart;
            chartMeasurement.Morph = new Morphing();
            // The grid starts on the patch area of the chart as printed, below its title band.
            double top = (double)ChartTitleRows / bitmap.Height;
            for (int y = 0; y < 2; y++)
                for (int x = 0; x < 2; x++)
                    chartMeasurement.Morph.GetGridElement(new[] { x, y })[1] = top + y * (1 - top);
            chartMeasurement.TimeOfLastPrint = DateTime.Now;
            labelStatus.Text = string.Format(Res.ChartPrinted_0, chartMeasurement.TimeOfLastPrint);
        }

        void ChooseMeasurement()
        {
            using (var dialog = new OpenFileDialog { Filter = GlobalCnsts.ImageFilterOpen })
            {
                if (chartMeasurement.IsPrinted && dialog.ShowDialog(this) == DialogResult.OK)
                    LoadMeasurement(dialog.FileName);
            }
        }

        /// <summary>
        /// Shows the image of the printed chart colour-managed, measures it and stores the profile
        /// made from the measurement in the configuration, with the progress window while it is made.
        /// </summary>
        public void LoadMeasurement(string imageFile)
        {
            var image = new LBBitmapCM(imageFile);
            pictureMeasurement.Image = image.CreateMonitorColorConvertedBitmap();
            EdlChart chart = chartMeasurement.Chart;
            chart.MeasureChart(image.Bitmap, chartMeasurement.FieldSizeRel, chartMeasurement.Morph, new ProgressItem(100),
                new ColorCalcRGBToXYZ(image.ColorProfile.GetByteArray()));
            chartMeasurement.FileNameMeasure = imageFile;
            chartMeasurement.IsMeasured = true;

            var calibration = new ColorCalibration(3, chart.NPerDim);
            calibration.ExtractFromChart(chart);
            var sim = new ColorSim(calibration);
            var generator = new GenIccProfile();
            byte[] icc = null;
            using (var progress = new FormProgressBar())
            {
                foreach (ProgressItem item in new[] { generator.progress0Prep, generator.progress0InG, generator.progress0GM, generator.progress0Post,
                    generator.progress1Prep, generator.progress1InG, generator.progress1GM, generator.progress1Post })
                {
                    progress.AddProgressItem(item);
                }
                progress.Shown += (s, e) =>
                {
                    icc = generator.GenIccProfileBytes(sim, () => { progress.UpdateProgress(); Application.DoEvents(); },
                        configBoxed.Pc.FileName ?? configBoxed.Pc.MyPrinterSettings.PrinterName);
                    progress.Close();
                };
                progress.MyShowDialog();
            }
            if (icc == null)
                return;
            configBoxed.Pc.IccProfileData = icc;
            labelStatus.Text = string.Format(Res.ProfileBuilt_0_1, configBoxed.Pc.IccFileNameInCache, generator.GamutVolume);
        }
    }
}
