using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using WelviMex.Basic;
using WelviMex.Basic.Properties;

namespace WelviMex.Common
{
    /// <summary>
    /// Base of the documents the suite saves; holds the licence snapshot of the running program.
    /// </summary>
    [Serializable]
    public class EdlDocument : EdlObject
    {
        public static LicInfo CurrentLicInfo;
    }

    /// <summary>
    /// A document stored with BinaryFormatter that keeps an entry in the recent-files list.
    /// </summary>
    [Serializable]
    public class EdlMRUDoc : EdlDocument
    {
        [NonSerialized]
        private MruList docMruList;

        public string FileName { get; set; }

        public bool HasName => !string.IsNullOrEmpty(FileName);

        public string Description { get; set; } = "";

        public MruList DocMruList
        {
            get => docMruList ?? (docMruList = MruList.Load());
            set => docMruList = value;
        }

        /// <summary>
        /// Returns the object stored in the file with its FileName set, or null when the file
        /// cannot be read as a stored object.
        /// </summary>
        public static object Load(string fileName)
        {
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    object doc = new BinaryFormatter().Deserialize(stream);
                    if (doc is EdlMRUDoc mruDoc)
                        mruDoc.FileName = fileName;
                    return doc;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the document to fileName and, if asked, enters it first in the recent-files list.
        /// </summary>
        public bool Save(string fileName, bool updateMru = true)
        {
            try
            {
                fileName.EnsureFolderInFileNamePath();
                using (FileStream stream = File.Create(fileName))
                {
                    new BinaryFormatter().Serialize(stream, this);
                }
                FileName = fileName;
                if (updateMru)
                {
                    DocMruList.AddOrUpdateMruItem(fileName, Description, true, true);
                    DocMruList.Save();
                }
                return true;
            }
            catch (Exception ex)
            {
                ex.ExceptionMessageBox(string.Format(Resources.Error_Unable_to_write_to_file, fileName), Resources.Error_colymp_Error);
                return false;
            }
        }

        public bool Save(bool updateMru) => Save(FileName, updateMru);

        public void UpdateMRUTimeUsage() => DocMruList.AddOrUpdateMruItem(FileName, Description, true, false);
    }

    [Serializable]
    public class MruItem
    {
        public string FullPathName { get; set; }

        public string Description { get; set; }

        public DateTime LastUsed { get; set; }

        public override string ToString() => FullPathName;
    }

    /// <summary>
    /// The recent-files list, kept under the user's application data (GlobalCnsts.ColympMruFilePath).
    /// </summary>
    [Serializable]
    public class MruList
    {
        public List<MruItem> Elements { get; } = new List<MruItem>();

        private static string FilePath => Path.Combine(
            HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.ApplicationData), GlobalCnsts.ColympMruFilePath);

        /// <summary>
        /// The stored list without the entries whose file is gone; an empty list when there is none.
        /// </summary>
        public static MruList Load()
        {
            MruList list = EdlMRUDoc.Load(FilePath) as MruList ?? new MruList();
            list.Elements.RemoveAll(e => !File.Exists(e.FullPathName));
            return list;
        }

        public void Save()
        {
            FilePath.EnsureFolderInFileNamePath();
            using (FileStream stream = File.Create(FilePath))
            {
                new BinaryFormatter().Serialize(stream, this);
            }
        }

        public int GetIndexOfItem(string fileName) =>
            Elements.FindIndex(e => string.Equals(e.FullPathName, fileName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Adds fileName or updates its description; moveToTop puts it first, else a new entry goes
        /// last. The list keeps GlobalCnsts.EdlMaxMruItemsDef entries and drops the last one to make
        /// room. Returns the entry's index.
        /// </summary>
        public int AddOrUpdateMruItem(string fileName, string description, bool updateTimeUsage, bool moveToTop)
        {
            int index = GetIndexOfItem(fileName);
            MruItem item = index >= 0 ? Elements[index] : new MruItem { FullPathName = fileName, LastUsed = DateTime.Now };
            item.Description = description;
            if (updateTimeUsage)
                item.LastUsed = DateTime.Now;
            if (index >= 0 && moveToTop)
                Elements.RemoveAt(index);
            if (index < 0 || moveToTop)
            {
                if (Elements.Count >= GlobalCnsts.EdlMaxMruItemsDef)
                    Elements.RemoveAt(Elements.Count - 1);
                Elements.Insert(moveToTop ? 0 : Elements.Count, item);
            }
            return Elements.IndexOf(item);
        }
    }

    /// <summary>
    /// Paper, printable area (in thousandths of a millimetre) and resolution of the configured
    /// printer, as PaperFormatTools reads them.
    /// </summary>
    [Serializable]
    public class EdlPrinterPaperInfo
    {
        public string FormName { get; private set; } = "";

        public string PaperName { get; private set; } = "";

        public structSize Paper { get; private set; }

        public structRect Margin { get; private set; }

        public structSize Dpi { get; set; } = new structSize(-1, -1);

        public void Set(string formName, string paperName, structSize paper, structRect margin, structSize dpi)
        {
            FormName = formName;
            PaperName = paperName;
            Paper = paper;
            Margin = margin;
            Dpi = dpi;
        }
    }

    /// <summary>
    /// The printer configuration (.pcf): printer, paper, printer profile and how to print with it.
    /// The printer is stored by name, orientation and paper, so that it is kept where
    /// PrinterSettings cannot be serialized.
    /// </summary>
    [Serializable]
    public class PrintConfig : EdlMRUDoc
    {
        public enum enmRendIntent
        {
            eINTENT_PERCEPTUAL = 0,
            eINTENT_RELATIVE_COLORIMETRIC = 1,
            eINTENT_SATURATION = 2,
            eINTENT_ABSOLUTE_COLORIMETRIC = 3
        }

        [NonSerialized]
        private PrinterSettings myPrinterSettings;
        private string printerName;
        private bool landscape;
        private string paperName;
        private byte[] iccProfileData;
        private string iccFileNameInCache;

        public static string SWarnPrinterOfPCNotFound => Resources.Calib_PrinterMissing;

        public PrintConfig()
        {
            myPrinterSettings = new PrinterSettings();
        }

        /// <summary>
        /// True until the configuration is saved; a loaded one is not new.
        /// </summary>
        [field: NonSerialized]
        public bool IsNew { get; set; } = true;

        public DateTime Timestamp { get; private set; }

        public string VersionOfAppSave { get; private set; } = "";

        public EdlPrinterPaperInfo EdlPrinterPaperInfo { get; } = new EdlPrinterPaperInfo();

        public enmRendIntent RendIntent { get; set; } = enmRendIntent.eINTENT_PERCEPTUAL;

        public bool UseCalibrationOnPrinting { get; set; } = true;

        public bool IgnoreICC { get; set; }

        public string IccFileNameInCache => iccFileNameInCache;

        /// <summary>
        /// The printer profile; setting it stores it in the profile cache under IccFileNameInCache.
        /// </summary>
        public byte[] IccProfileData
        {
            get => iccProfileData;
            set
            {
                iccProfileData = value;
                ColorProfileRepo.StoreInCache(new ColorProfileLB(value, false), ref iccFileNameInCache);
            }
        }

        public PrinterSettings MyPrinterSettings
        {
            get
            {
                if (myPrinterSettings == null)
                {
                    myPrinterSettings = new PrinterSettings();
                    try
                    {
                        if (printerName != null)
                            myPrinterSettings.PrinterName = printerName;
                    }
                    catch (NullReferenceException)
                    {
                        // Mono throws for a printer that is not installed; the name stays and
                        // IsValid is false, as elsewhere.
                    }
                    if (myPrinterSettings.IsValid)
                    {
                        myPrinterSettings.DefaultPageSettings.Landscape = landscape;
                        PaperSize paper = myPrinterSettings.PaperSizes.Cast<PaperSize>().FirstOrDefault(p => p.PaperName == paperName);
                        if (paper != null)
                            myPrinterSettings.DefaultPageSettings.PaperSize = paper;
                    }
                }
                return myPrinterSettings;
            }
            set => myPrinterSettings = value;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            VersionOfAppSave = HeMe.ExeVersion;
            if (myPrinterSettings == null)
                return;
            printerName = myPrinterSettings.PrinterName;
            if (!myPrinterSettings.IsValid)
                return;
            landscape = myPrinterSettings.DefaultPageSettings.Landscape;
            paperName = myPrinterSettings.DefaultPageSettings.PaperSize.PaperName;
        }

        public static new PrintConfig Load(string fileName) => EdlMRUDoc.Load(fileName) as PrintConfig;

        public static MruList LoadMruList() => MruList.Load();

        public void SetFileDlgDefaults(FileDialog dlg) => CommonUI.SetFileDlgDefaults(dlg, FileName);

        public void UpdateTimestamp() => Timestamp = DateTime.Now;

        public ColorProfileLB IccGetInputColorspaceForPrinting() => new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB);
    }

    /// <summary>
    /// The configuration being edited with the copy it had when last opened or saved.
    /// </summary>
    public class PrintConfigBoxed
    {
        public PrintConfigBoxed()
        {
            Pc = new PrintConfig();
            UpdateBackup();
        }

        public PrintConfig Pc { get; set; }

        public PrintConfig PcBackup { get; private set; }

        public void UpdateBackup() => PcBackup = (PrintConfig)HeMe.DeepObjectCopy(Pc);

        public bool IsBackupDifferent() => !HeMe.ValueEqual(Pc, PcBackup);
    }
}
