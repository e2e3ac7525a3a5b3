/*
 * Holds the application's fixed settings: names, registry value names, folder paths, MRU limits,
 * helper tool arguments and file dialog filter strings. Constants are compiled into callers. The
 * static readonly paths are computed once, when the class is first initialised. The filter
 * properties are rebuilt from localized resource text on every read, and the larger filters are
 * the smaller ones joined by a pipe.
 */
using WelviMex.Basic.Properties;
using System;
using System.IO;

namespace WelviMex.Common
{
    public class GlobalCnsts
    {
        #region Constantes
        public const string CompanyName = "welviMex";
        public const string SolutionName = "colymp";

        //------------
        // Name of the component we are responsible for
        //-----------
        public const string ProfName = "colymProfiler";
        public const string ProfNameExe = "colymProfiler.exe";
        public const string PrinterName = "colymPrinterXPS";
        public const string PrinterNameOld = "colymPrinter";

        public enum enmPlatform
        {
            eWin,
            eMac
        };

        /// <summary>
        /// Being const, this value is copied into each caller at compile time, so changing it needs
        /// those callers rebuilt.
        /// </summary>
        public const enmPlatform platform = enmPlatform.eWin;

        public const int licenseProductID = 1;
        //-----------
        // paths
        //-----------

        public static readonly string ColympProtFilePath = Path.Combine(WelviMex.Basic.HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.CommonApplicationData), CompanyName, SolutionName, "colymp");

        /// <summary>
        /// Uses the same common application data base as the path above but ends in a welviMex
        /// folder; both are evaluated once during static initialisation, so the helper call runs at
        /// that moment.
        /// </summary>
        public static readonly string ColympProtFilePathLB = Path.Combine(WelviMex.Basic.HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.CommonApplicationData), CompanyName, SolutionName, "welviMex");

        /// <summary>
        /// Unlike the two paths above, this and the MRU path have no root: on Windows this one
        /// reads welviMex\colymp\cache, a full location only once combined with a base folder.
        /// </summary>
        public static readonly string ColympProfileCacheDir = Path.Combine(CompanyName, SolutionName, "cache");

        public static readonly string ColympMruFilePath = Path.Combine(CompanyName, SolutionName, "mru");

        /// <summary>
        /// Three MRU counts in descending order, 40, 25 and 15; nothing here ties them together, so
        /// changing one does not adjust the others.
        /// </summary>
        public const int EdlMaxMruItems = 40;
        public const int EdlMaxMruItemsDef = 25;
        public const int EdlMaxMruInMenu = 15;
        //-----------
        // registry
        //-----------
        public const string ColympRegBaseKey = @"Software\welviMex\colymp";
        public const string ColympDocPathKey = @"colympDocPath";
        public const string ColympIccPathKey = @"colympIccPath";
        public const string ColympImgPathKey = @"colympImgPath";
        public const string ColympTempPathKey = @"TempDir";
        public const string ColympAppDataKey = @"AppDataPath";
        public const string showPrintPreviewKey = @"showPrintPreview";
        public const string languageSettingKey = "languageSetting";
        public const string languageManualKey = "languageManual";
        public const string activationDateKey = "dateOfActivation";
        public const string serialNumberKey = "serialNumber";
        public const string offlineActReqDoneKey = "offlineActReqDone";
        public const string languageDocKey = "languageSettingDoc";

        //------------
        // Extension of printer profiles
        //------------
        public const string PrinterConfigExt = ".pcf";

        /// <summary>
        /// The extension keeps its leading dot, so "*" plus PrinterConfigExt gives the pattern
        /// *.pcf; the result is one description|pattern pair after the localized prefix.
        /// </summary>
        public static string PrinterConfigFilter => Resources.Filter_CalibrationFiles + "Printer Config Files (*" + GlobalCnsts.PrinterConfigExt + ")|*" + GlobalCnsts.PrinterConfigExt;

        //------------
        // Print From
        //------------
        public const string ColympTempFolder = "colympTemp";
        /// <summary>
        /// Built with the running platform's separator, so on Windows it reads
        /// Library\ColorSync\Profiles.
        /// </summary>
        public static readonly string IccSubDirMac = Path.Combine("Library", "ColorSync", "Profiles");

        //------------
        // Email address
        //------------
        public const string SupportEmailAddress = "support@product.example";
        public const string RegisterEmailAddress = "register2@product.example";
        public const string WelviMexFax = "+00 000 0000001";
        public const string WelviMexTelephone = "+00 000 0000000";
        public const string ColympURL = "https://www.product.example";

        public const string NameManualDE = "Manual_de.pdf";
        public const string NameManualEN = "Manual_en.pdf";
        public const string NameManualFR = "Manual_fr.pdf";

        public const string DocSubfolder = "Documentation";

        //------------
        // dcrawName
        //------------
        public const string dcrawName = "dcraw.exe";
        /// <summary>
        /// Composite format string with a single {0} slot for the input file; the slot sits inside
        /// double quotes so a path with spaces stays one argument after string.Format.
        /// </summary>
        public const string dcrawOptionsFormat = "-c 0 -Z - -T -t 0 -w -W -h -o 3 -g 2.2 0 \"{0}\"";

        //------------
        // Filter strings
        //------------
        public static string IccFilter => Resources.Filter_ICCFiles  + "ICC Files (*.icc, *.icm)|*.icc;*.icm"; 
        public static string FilterTiff => Resources.Filter_SaveImgTiff + "Tiff Image (*.tif)|*.tif";
        public static string FilterJpeg => Resources.Filter_SaveImgJpeg + "Jpeg Image (*.jpg)|*.jpg";
        public static string FilterAllImg => Resources.Filter_SaveImgAll + "All Image Files (*.tif,*.jpg)|*.tif;*.jpg";
        /// <summary>
        /// Joins three description|pattern pairs with a pipe, so a file dialog lists TIFF, JPEG and
        /// all images in that order, filter indices 1 to 3.
        /// </summary>
        public static string ImageFilterSave => FilterTiff + "|" + FilterJpeg + "|" + FilterAllImg;
        public static string ImageFilterOpen => FilterAllImg;

        public static string FilterAllImgIncRaw => Resources.Filter_RawImgAll + "All Images (TIFF, JPEG, RAW)|*.tif;*.tiff;*.jpg;*.jpeg;*.crw;*.cr2;*.nef;*.nrw;*.dng;*.arw;*.orf;*.raw";
        public static string FilterAllRaw => Resources.Filter_RawImgAllRaw + "Raw Files (*.crw;*.cr2;*.nef;*.nrw;*.dng;*.arw;*.orf;*.raw)|*.crw;*.cr2;*.nef;*.nrw;*.dng;*.arw;*.orf;*.raw";
        public static string FilterImgNonRaw => Resources.Filter_RawImgAllNonRaw + "Regular Images (*.tif,*.jpg)|*.tif;*.jpg";
        public static string FilterAll => Resources.Filter_RawImgAllFiles + "All files (*.*)|*.*";
        /// <summary>
        /// Four entries in order: all images including raw, raw only, regular images and every
        /// file; the raw extensions match those in FilterAllRaw.
        /// </summary>
        public static string ImageFilterInclRaw => FilterAllImgIncRaw + "|" + FilterAllRaw + "|" + FilterImgNonRaw + "|" + FilterAll;


        #endregion
    }
}
