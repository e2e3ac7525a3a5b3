namespace WelviMex.ColymPrinterApp.Properties {
    /// <summary>
    ///   Stark typisierte Ressourcenklasse zum Suchen von lokalisierten Zeichenfolgen usw.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder automatisch generiert
    // -Klasse über ein Tool wie ResGen oder Visual Studio automatisch generiert.
    // Um Änderungen hinzuzufügen oder zu entfernen, bearbeiten Sie die ResX-Datei und führen Sie ResGen
    // mit der /str-Option erneut aus, oder Sie erstellen Ihr VS-Projekt neu.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }

        /// <summary>
        ///   Gibt die zwischengespeicherte ResourceManager-Instanz zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("WelviMex.ColymPrinterApp.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Überschreibt die CurrentUICulture-Eigenschaft des aktuellen
        ///   Threads für alle Ressourcenfallunterbrechungen, die diese stark typisierte Ressourcenklasse verwenden.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AverageRGBValue {
            get {
                return ResourceManager.GetString("AverageRGBValue", resourceCulture);
            }
        }
        
        public static string btnCancelText {
            get {
                return ResourceManager.GetString("btnCancelText", resourceCulture);
            }
        }
        
        public static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        public static string btnPrintText {
            get {
                return ResourceManager.GetString("btnPrintText", resourceCulture);
            }
        }
        
        public static string btnShowDetails {
            get {
                return ResourceManager.GetString("btnShowDetails", resourceCulture);
            }
        }
        
        public static string Calibration {
            get {
                return ResourceManager.GetString("Calibration", resourceCulture);
            }
        }
        
        public static string CantBeCalledDirectly {
            get {
                return ResourceManager.GetString("CantBeCalledDirectly", resourceCulture);
            }
        }
        
        public static string chkBoxShowDetails {
            get {
                return ResourceManager.GetString("chkBoxShowDetails", resourceCulture);
            }
        }
        
        public static string colymPrinterXPS {
            get {
                return ResourceManager.GetString("colymPrinterXPS", resourceCulture);
            }
        }
        
        public static string DefaultColorSpaceIs {
            get {
                return ResourceManager.GetString("DefaultColorSpaceIs", resourceCulture);
            }
        }
        
        public static string DefaultColorSpaceIsSrgb {
            get {
                return ResourceManager.GetString("DefaultColorSpaceIsSrgb", resourceCulture);
            }
        }
        
        public static string Error_colymp_error {
            get {
                return ResourceManager.GetString("Error_colymp_error", resourceCulture);
            }
        }
        
        public static string Error_Could_not_calculate_colors {
            get {
                return ResourceManager.GetString("Error_Could_not_calculate_colors", resourceCulture);
            }
        }
        
        public static string Error_Could_not_start_colymPrinterAp {
            get {
                return ResourceManager.GetString("Error_Could_not_start_colymPrinterAp", resourceCulture);
            }
        }
        
        public static string Error_Devmode_in_xps_file_does_not_f {
            get {
                return ResourceManager.GetString("Error_Devmode_in_xps_file_does_not_f", resourceCulture);
            }
        }
        
        public static string Error_Unable_create_FormatConvert {
            get {
                return ResourceManager.GetString("Error_Unable_create_FormatConvert", resourceCulture);
            }
        }
        
        public static string Error_Unable_create_ICC_ColorTran {
            get {
                return ResourceManager.GetString("Error_Unable_create_ICC_ColorTran", resourceCulture);
            }
        }
        
        public static string Error_Unable_create_InputICCh {
            get {
                return ResourceManager.GetString("Error_Unable_create_InputICCh", resourceCulture);
            }
        }
        
        public static string Error_Unable_create_OutputICCh {
            get {
                return ResourceManager.GetString("Error_Unable_create_OutputICCh", resourceCulture);
            }
        }
        
        public static string Farbmanagement_wird_nicht_durc {
            get {
                return ResourceManager.GetString("Farbmanagement_wird_nicht_durc", resourceCulture);
            }
        }
        
        public static string ImageColorSpaceIs {
            get {
                return ResourceManager.GetString("ImageColorSpaceIs", resourceCulture);
            }
        }
        
        public static string labShowDetails {
            get {
                return ResourceManager.GetString("labShowDetails", resourceCulture);
            }
        }
        
        public static string labWinDetailsHeader {
            get {
                return ResourceManager.GetString("labWinDetailsHeader", resourceCulture);
            }
        }
        
        public static string labWinDetailsNoUndefColorSpace {
            get {
                return ResourceManager.GetString("labWinDetailsNoUndefColorSpace", resourceCulture);
            }
        }
        
        public static string labWinDetailsUndefColorSpace {
            get {
                return ResourceManager.GetString("labWinDetailsUndefColorSpace", resourceCulture);
            }
        }
        
        public static string LicenceError {
            get {
                return ResourceManager.GetString("LicenceError", resourceCulture);
            }
        }
        
        public static string MonitorProfile {
            get {
                return ResourceManager.GetString("MonitorProfile", resourceCulture);
            }
        }
        
        public static string NoCM_ShowOriginalXPS {
            get {
                return ResourceManager.GetString("NoCM_ShowOriginalXPS", resourceCulture);
            }
        }
        
        public static string NoImageColorSpace {
            get {
                return ResourceManager.GetString("NoImageColorSpace", resourceCulture);
            }
        }
        
        public static string Note_CalibrationIsIncomplete {
            get {
                return ResourceManager.GetString("Note_CalibrationIsIncomplete", resourceCulture);
            }
        }
        
        public static string Note_CMOnlyBitmap {
            get {
                return ResourceManager.GetString("Note_CMOnlyBitmap", resourceCulture);
            }
        }
        
        public static string Note_CreateCaliBeforeUsingPrinter {
            get {
                return ResourceManager.GetString("Note_CreateCaliBeforeUsingPrinter", resourceCulture);
            }
        }
        
        public static string Note_DemoLicWhiteStripes {
            get {
                return ResourceManager.GetString("Note_DemoLicWhiteStripes", resourceCulture);
            }
        }
        
        public static string Note_NoMonitorProfileUseSrgb {
            get {
                return ResourceManager.GetString("Note_NoMonitorProfileUseSrgb", resourceCulture);
            }
        }
        
        public static string Note_UseCalibrationDeactivated {
            get {
                return ResourceManager.GetString("Note_UseCalibrationDeactivated", resourceCulture);
            }
        }
        
        public static string Printer {
            get {
                return ResourceManager.GetString("Printer", resourceCulture);
            }
        }
        
        public static string PrintTicket {
            get {
                return ResourceManager.GetString("PrintTicket", resourceCulture);
            }
        }
        
        public static string Progress_AnalyzeDone {
            get {
                return ResourceManager.GetString("Progress_AnalyzeDone", resourceCulture);
            }
        }
        
        public static string Progress_ColorTransDone {
            get {
                return ResourceManager.GetString("Progress_ColorTransDone", resourceCulture);
            }
        }
        
        public static string Progress_PreviewDone {
            get {
                return ResourceManager.GetString("Progress_PreviewDone", resourceCulture);
            }
        }
        
        public static string Progress_PrintingDone {
            get {
                return ResourceManager.GetString("Progress_PrintingDone", resourceCulture);
            }
        }
        
        public static string Progress_StartAnalyze {
            get {
                return ResourceManager.GetString("Progress_StartAnalyze", resourceCulture);
            }
        }
        
        public static string Progress_StartColorTrans {
            get {
                return ResourceManager.GetString("Progress_StartColorTrans", resourceCulture);
            }
        }
        
        public static string Progress_StartPreview {
            get {
                return ResourceManager.GetString("Progress_StartPreview", resourceCulture);
            }
        }
        
        public static string Progress_StartPrinting {
            get {
                return ResourceManager.GetString("Progress_StartPrinting", resourceCulture);
            }
        }
        
        public static string TableTitleColorSpace {
            get {
                return ResourceManager.GetString("TableTitleColorSpace", resourceCulture);
            }
        }
        
        public static string TableTitleDeltaE {
            get {
                return ResourceManager.GetString("TableTitleDeltaE", resourceCulture);
            }
        }
        
        public static string TableTitleLabVal {
            get {
                return ResourceManager.GetString("TableTitleLabVal", resourceCulture);
            }
        }
        
        public static string TableTitleRGBVal {
            get {
                return ResourceManager.GetString("TableTitleRGBVal", resourceCulture);
            }
        }
        
        public static string TitleDetails {
            get {
                return ResourceManager.GetString("TitleDetails", resourceCulture);
            }
        }
        
        public static string WindPrintPreview {
            get {
                return ResourceManager.GetString("WindPrintPreview", resourceCulture);
            }
        }
    }
}
