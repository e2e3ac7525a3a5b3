/*
 * Exposes text entries and binary entries from this assembly's embedded resource table as static
 * read-only properties. Every property forwards to one shared ResourceManager, created on first
 * use from the assembly that holds Resources, and passes the optional Culture override so all
 * lookups use the same culture. Text entries go through GetString; binary entries go through
 * GetObject with a cast to byte[]. No call order is required: the manager builds itself on demand,
 * and Culture can be set at any time, which affects every later lookup in the process.
 */
namespace WelviMex.Basic.Properties {
    # region Using Directives

using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;

    #endregion

    /// <summary>
    /// DebuggerNonUserCode lets the debugger step over these accessors when it shows only user
    /// code. The class holds no instance state, so every member is static and callers never need an
    /// object.
    /// </summary>
    [CompilerGenerated(), GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode()]
    public class Resources
    {

        /// <summary>
        /// Cached manager shared by all properties. It stays null until the ResourceManager getter
        /// first runs, then is reused for the life of the process.
        /// </summary>
        private static ResourceManager resourceMan;

        /// <summary>
        /// Culture passed to every lookup. While it is null, ResourceManager falls back to the
        /// calling thread's CurrentUICulture, so different threads can receive text for different
        /// cultures.
        /// </summary>
        private static CultureInfo resourceCulture;

        /// <summary>
        /// The internal constructor keeps other assemblies from creating instances. Nothing here
        /// reads instance data, so an instance would add nothing.
        /// </summary>
        internal Resources()
        {
        }

        /// <summary>
        /// EditorBrowsable Advanced keeps this out of default completion lists in editors that
        /// honour it. Callers that need an entry with no typed property can still call GetString or
        /// GetObject on it directly with the key.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            // Every property below calls this getter on each access, so the null check runs on
            // every lookup; after the first call it costs one reference comparison.
            get
            {
                // First access creates the manager. The check and the store run without a lock, so
                // two threads that arrive together may each build a manager; the field keeps
                // whichever was stored last, and both instances read the same embedded data.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the manifest name of the embedded .resources table
                    // in this assembly. If it does not, the failure surfaces at the first lookup
                    // as MissingManifestResourceException, not here, because ResourceManager opens
                    // resource sets lazily.
                    var temp = new ResourceManager("WelviMex.Basic.Properties.Resources", typeof(Resources).Assembly);
                    // The field is written only after the constructor returns, so if construction
                    // throws, the field stays null and the next access tries again.
                    resourceMan = temp;
                }
                // No path returns null here, because the branch above fills the field whenever it
                // is empty.
                return resourceMan;
            }
        }

        /// <summary>
        /// A static setting shared by every caller in the process. For example, setting it to a
        /// French CultureInfo makes all later getters look first in that culture's satellite
        /// resources and then fall back along the parent chain to the neutral resources.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get
            {
                // Returns null until a caller assigns a culture. Null is a valid state here and
                // selects the UI-culture fallback, not an error.
                return resourceCulture;
            }

            set
            {
                // There is no validation. Assigning null restores the per-thread CurrentUICulture
                // fallback described on the field.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// String getters like this one do a fresh lookup on every read, so changing Culture
        /// between two reads can return different text. GetString returns null when no entry of
        /// that name exists anywhere in the fallback chain, and throws InvalidOperationException if
        /// the stored entry is not a string.
        /// </summary>
        public static string About_0
        {
            get
            {
                // ResourceManager.IgnoreCase defaults to false, so keys are matched
                // case-sensitively, and this literal must match the stored entry name exactly.
                return ResourceManager.GetString("About_0", resourceCulture);
            }
        }

        /// <summary>
        /// Keys that differ only in their suffix are separate entries. The suffix plays no part in
        /// culture selection, which still comes only from resourceCulture, so both keys resolve
        /// through the same fallback chain.
        /// </summary>
        public static string Activation_HintUsageWoActivation_eng
        {
            get
            {
                return ResourceManager.GetString("Activation_HintUsageWoActivation_eng", resourceCulture);
            }
        }

        public static string Activation_HintUsageWoActivation_ger
        {
            get
            {
                return ResourceManager.GetString("Activation_HintUsageWoActivation_ger", resourceCulture);
            }
        }

        public static string Activation_notYet
        {
            get
            {
                return ResourceManager.GetString("Activation_notYet", resourceCulture);
            }
        }

        public static string Activation_RequestNewsletter_multiInline
        {
            get
            {
                return ResourceManager.GetString("Activation_RequestNewsletter_multiInline", resourceCulture);
            }
        }

        public static string Activation_sendingActivRequest_multi
        {
            get
            {
                return ResourceManager.GetString("Activation_sendingActivRequest_multi", resourceCulture);
            }
        }

        public static string Activation_useWOActivation_eng
        {
            get
            {
                return ResourceManager.GetString("Activation_useWOActivation_eng", resourceCulture);
            }
        }

        public static string Activation_useWOActivation_ger
        {
            get
            {
                return ResourceManager.GetString("Activation_useWOActivation_ger", resourceCulture);
            }
        }

        /// <summary>
        /// The key literal inside each getter, not the property name, decides which entry is
        /// fetched. A rename must change both, or the getter silently returns null for a missing
        /// key.
        /// </summary>
        public static string Ask_NeedToSaveChanges
        {
            get
            {
                return ResourceManager.GetString("Ask_NeedToSaveChanges", resourceCulture);
            }
        }

        /// <summary>
        /// Binary getters call GetObject and cast the result directly. A missing key makes
        /// GetObject return null, and the cast passes null through, so callers must check for it. A
        /// stored object of any other type throws InvalidCastException at this cast.
        /// </summary>
        public static byte[] btnPrecDec
        {
            get
            {
                return (byte[])ResourceManager.GetObject("btnPrecDec", resourceCulture);
            }
        }

        public static byte[] btnPrecInc
        {
            get
            {
                return (byte[])ResourceManager.GetObject("btnPrecInc", resourceCulture);
            }
        }

        public static string CalcTime
        {
            get
            {
                return ResourceManager.GetString("CalcTime", resourceCulture);
            }
        }

        public static string Calib_PrinterMissing
        {
            get
            {
                return ResourceManager.GetString("Calib_PrinterMissing", resourceCulture);
            }
        }

        public static string CalibrationPrint
        {
            get
            {
                return ResourceManager.GetString("CalibrationPrint", resourceCulture);
            }
        }

        /// <summary>
        /// Binary entries are also resolved through resourceCulture. A satellite assembly for the
        /// active culture that contains an entry of the same name replaces the neutral one for that
        /// culture only.
        /// </summary>
        public static byte[] CIELab_to_UPLab2
        {
            get
            {
                return (byte[])ResourceManager.GetObject("CIELab_to_UPLab2", resourceCulture);
            }
        }

        public static byte[] colymp_logo_white_srgb
        {
            get
            {
                return (byte[])ResourceManager.GetObject("colymp_logo_white_srgb", resourceCulture);
            }
        }

        public static byte[] colymp_srgb_175
        {
            get
            {
                return (byte[])ResourceManager.GetObject("colymp_srgb_175", resourceCulture);
            }
        }

        public static byte[] Cross
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Cross", resourceCulture);
            }
        }

        public static byte[] CrossBig
        {
            get
            {
                return (byte[])ResourceManager.GetObject("CrossBig", resourceCulture);
            }
        }

        public static byte[] CrossSmall
        {
            get
            {
                return (byte[])ResourceManager.GetObject("CrossSmall", resourceCulture);
            }
        }

        /// <summary>
        /// Properties that share a prefix are grouped only by naming. ResourceManager sees each key
        /// as an independent entry, so adding or removing one affects no other.
        /// </summary>
        public static string Error_AppDataFolderNotValid
        {
            get
            {
                return ResourceManager.GetString("Error_AppDataFolderNotValid", resourceCulture);
            }
        }

        public static string Error_Cannot_access_printer
        {
            get
            {
                return ResourceManager.GetString("Error_Cannot_access_printer", resourceCulture);
            }
        }

        public static string Error_ChartParameterConflict
        {
            get
            {
                return ResourceManager.GetString("Error_ChartParameterConflict", resourceCulture);
            }
        }

        public static string Error_colymp_Error
        {
            get
            {
                return ResourceManager.GetString("Error_colymp_Error", resourceCulture);
            }
        }

        /// <summary>
        /// Each read goes back to the ResourceManager, which keeps loaded resource sets internally.
        /// Repeated reads therefore do not reopen the assembly stream, but they do repeat the
        /// culture fallback walk.
        /// </summary>
        public static string Error_Could_not_access_Devmode
        {
            get
            {
                return ResourceManager.GetString("Error_Could_not_access_Devmode", resourceCulture);
            }
        }

        public static string Error_Deserialize_null
        {
            get
            {
                return ResourceManager.GetString("Error_Deserialize_null", resourceCulture);
            }
        }

        public static string Error_DocumentProperties_GetSize_Fail
        {
            get
            {
                return ResourceManager.GetString("Error_DocumentProperties_GetSize_Fail", resourceCulture);
            }
        }

        public static string Error_Embedded_object_not_initialize
        {
            get
            {
                return ResourceManager.GetString("Error_Embedded_object_not_initialize", resourceCulture);
            }
        }

        public static string Error_File_0_Invalid_RAW_Format
        {
            get
            {
                return ResourceManager.GetString("Error_File_0_Invalid_RAW_Format", resourceCulture);
            }
        }

        public static string Error_In_lut8Type_we_need_256_items
        {
            get
            {
                return ResourceManager.GetString("Error_In_lut8Type_we_need_256_items", resourceCulture);
            }
        }

        public static string Error_internal_colymp_Error
        {
            get
            {
                return ResourceManager.GetString("Error_internal_colymp_Error", resourceCulture);
            }
        }

        /// <summary>
        /// Nothing in these getters formats, trims or checks the text. Any structure the caller
        /// expects must already be present in the stored entry.
        /// </summary>
        public static string Error_Invalid_FormatUserSettings
        {
            get
            {
                return ResourceManager.GetString("Error_Invalid_FormatUserSettings", resourceCulture);
            }
        }

        public static string Error_Lut_has_incorrect_number_of_va
        {
            get
            {
                return ResourceManager.GetString("Error_Lut_has_incorrect_number_of_va", resourceCulture);
            }
        }

        public static string Error_Mismatch_of_Dimensions
        {
            get
            {
                return ResourceManager.GetString("Error_Mismatch_of_Dimensions", resourceCulture);
            }
        }

        public static string Error_monitor_profile
        {
            get
            {
                return ResourceManager.GetString("Error_monitor_profile", resourceCulture);
            }
        }

        public static string Error_multi_dim_look_up_table_is_not
        {
            get
            {
                return ResourceManager.GetString("Error_multi_dim_look_up_table_is_not", resourceCulture);
            }
        }

        public static string Error_Non_uniform_1DLUT
        {
            get
            {
                return ResourceManager.GetString("Error_Non_uniform_1DLUT", resourceCulture);
            }
        }

        public static string Error_not_found
        {
            get
            {
                return ResourceManager.GetString("Error_not_found", resourceCulture);
            }
        }

        public static string Error_NotSetDPI
        {
            get
            {
                return ResourceManager.GetString("Error_NotSetDPI", resourceCulture);
            }
        }

        public static string Error_Printer_0
        {
            get
            {
                return ResourceManager.GetString("Error_Printer_0", resourceCulture);
            }
        }

        public static string Error_Printer_settings_are_incorrect
        {
            get
            {
                return ResourceManager.GetString("Error_Printer_settings_are_incorrect", resourceCulture);
            }
        }

        public static string Error_reading_MRU_File
        {
            get
            {
                return ResourceManager.GetString("Error_reading_MRU_File", resourceCulture);
            }
        }

        public static string Error_RegKey_Key
        {
            get
            {
                return ResourceManager.GetString("Error_RegKey_Key", resourceCulture);
            }
        }

        public static string Error_SpecialFolderNotValid
        {
            get
            {
                return ResourceManager.GetString("Error_SpecialFolderNotValid", resourceCulture);
            }
        }

        public static string Error_Strings_are_not_yet_supportet_
        {
            get
            {
                return ResourceManager.GetString("Error_Strings_are_not_yet_supportet_", resourceCulture);
            }
        }

        public static string Error_Unable_to_convert_image_to_col
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_convert_image_to_col", resourceCulture);
            }
        }

        public static string Error_Unable_to_create_ICC_ColorTran
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_create_ICC_ColorTran", resourceCulture);
            }
        }

        public static string Error_Unable_to_create_InputICCProfi
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_create_InputICCProfi", resourceCulture);
            }
        }

        public static string Error_Unable_to_load_CIELab_to_UPLab
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_load_CIELab_to_UPLab", resourceCulture);
            }
        }

        /// <summary>
        /// The returned string is the stored text as is. Any substitution of values into it happens
        /// in the caller, not in this getter.
        /// </summary>
        public static string Error_Unable_to_load_file_0
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_load_file_0", resourceCulture);
            }
        }

        public static string Error_Unable_to_read_raw_file
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_read_raw_file", resourceCulture);
            }
        }

        public static string Error_unable_to_save_camera_pr
        {
            get
            {
                return ResourceManager.GetString("Error_unable_to_save_camera_pr", resourceCulture);
            }
        }

        public static string Error_Unable_to_write_to_file
        {
            get
            {
                return ResourceManager.GetString("Error_Unable_to_write_to_file", resourceCulture);
            }
        }

        public static string Error_UnsupportedSerializeSizeItem
        {
            get
            {
                return ResourceManager.GetString("Error_UnsupportedSerializeSizeItem", resourceCulture);
            }
        }

        public static string Error_Warn
        {
            get
            {
                return ResourceManager.GetString("Error_Warn", resourceCulture);
            }
        }

        public static string Error_Wrong_Array_Size
        {
            get
            {
                return ResourceManager.GetString("Error_Wrong_Array_Size", resourceCulture);
            }
        }

        public static string Error_Wrong_Dimensions_of_Matrix_and
        {
            get
            {
                return ResourceManager.GetString("Error_Wrong_Dimensions_of_Matrix_and", resourceCulture);
            }
        }

        /// <summary>
        /// These three keys are fetched independently. Each one also goes through resourceCulture,
        /// so a culture-specific satellite can override any of them without touching the others.
        /// </summary>
        public static byte[] Eula
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Eula", resourceCulture);
            }
        }

        public static byte[] Eula_en
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Eula_en", resourceCulture);
            }
        }

        public static byte[] Eula_fr
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Eula_fr", resourceCulture);
            }
        }

        /// <summary>
        /// The getters in this group return the raw stored text. If an entry is missing for the
        /// active culture and the neutral resources, the caller receives null, not an empty string.
        /// </summary>
        public static string Filter_CalibrationFiles
        {
            get
            {
                return ResourceManager.GetString("Filter_CalibrationFiles", resourceCulture);
            }
        }

        public static string Filter_ICCFiles
        {
            get
            {
                return ResourceManager.GetString("Filter_ICCFiles", resourceCulture);
            }
        }

        public static string Filter_ImgAll
        {
            get
            {
                return ResourceManager.GetString("Filter_ImgAll", resourceCulture);
            }
        }

        public static string Filter_RawImgAll
        {
            get
            {
                return ResourceManager.GetString("Filter_RawImgAll", resourceCulture);
            }
        }

        public static string Filter_RawImgAllFiles
        {
            get
            {
                return ResourceManager.GetString("Filter_RawImgAllFiles", resourceCulture);
            }
        }

        public static string Filter_RawImgAllNonRaw
        {
            get
            {
                return ResourceManager.GetString("Filter_RawImgAllNonRaw", resourceCulture);
            }
        }

        public static string Filter_RawImgAllRaw
        {
            get
            {
                return ResourceManager.GetString("Filter_RawImgAllRaw", resourceCulture);
            }
        }

        public static string Filter_SaveImgAll
        {
            get
            {
                return ResourceManager.GetString("Filter_SaveImgAll", resourceCulture);
            }
        }

        public static string Filter_SaveImgJpeg
        {
            get
            {
                return ResourceManager.GetString("Filter_SaveImgJpeg", resourceCulture);
            }
        }

        public static string Filter_SaveImgTiff
        {
            get
            {
                return ResourceManager.GetString("Filter_SaveImgTiff", resourceCulture);
            }
        }

        /// <summary>
        /// Like the other binary getters, this getter returns whatever array GetObject supplies.
        /// Code that needs to change the bytes should work on its own copy, so other callers of
        /// this property are not affected.
        /// </summary>
        public static byte[] FineCross
        {
            get
            {
                return (byte[])ResourceManager.GetObject("FineCross", resourceCulture);
            }
        }

        public static byte[] FineGrid
        {
            get
            {
                return (byte[])ResourceManager.GetObject("FineGrid", resourceCulture);
            }
        }

        public static string GamutVolume
        {
            get
            {
                return ResourceManager.GetString("GamutVolume", resourceCulture);
            }
        }

        public static byte[] Grid
        {
            get
            {
                return (byte[])ResourceManager.GetObject("Grid", resourceCulture);
            }
        }

        public static byte[] HandPan
        {
            get
            {
                return (byte[])ResourceManager.GetObject("HandPan", resourceCulture);
            }
        }

        /// <summary>
        /// The entry name contains digits and underscores, but the lookup treats it as an opaque
        /// case-sensitive key. No parsing of the name takes place.
        /// </summary>
        public static byte[] ISO22028_2_ROMM_RGB
        {
            get
            {
                return (byte[])ResourceManager.GetObject("ISO22028_2_ROMM_RGB", resourceCulture);
            }
        }

        public static string MeasurementAcq
        {
            get
            {
                return ResourceManager.GetString("MeasurementAcq", resourceCulture);
            }
        }

        /// <summary>
        /// The minus, minusminus, plus and plusplus getters are separate keys with no shared state
        /// beyond the manager and culture fields.
        /// </summary>
        public static byte[] minus
        {
            get
            {
                return (byte[])ResourceManager.GetObject("minus", resourceCulture);
            }
        }

        public static byte[] minusminus
        {
            get
            {
                return (byte[])ResourceManager.GetObject("minusminus", resourceCulture);
            }
        }

        public static string NewName
        {
            get
            {
                return ResourceManager.GetString("NewName", resourceCulture);
            }
        }

        public static string Note
        {
            get
            {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }

        public static string Note_OldPcfVersion
        {
            get
            {
                return ResourceManager.GetString("Note_OldPcfVersion", resourceCulture);
            }
        }

        public static string PartOfDegenTetra
        {
            get
            {
                return ResourceManager.GetString("PartOfDegenTetra", resourceCulture);
            }
        }

        public static byte[] plus
        {
            get
            {
                return (byte[])ResourceManager.GetObject("plus", resourceCulture);
            }
        }

        public static byte[] plusplus
        {
            get
            {
                return (byte[])ResourceManager.GetObject("plusplus", resourceCulture);
            }
        }

        /// <summary>
        /// Each PrinterSettings_ key is looked up on its own. A caller that combines several of
        /// them gets a consistent language only if Culture is not changed between the reads.
        /// </summary>
        public static string PrinterSettings_Comment
        {
            get
            {
                return ResourceManager.GetString("PrinterSettings_Comment", resourceCulture);
            }
        }

        public static string PrinterSettings_Driver
        {
            get
            {
                return ResourceManager.GetString("PrinterSettings_Driver", resourceCulture);
            }
        }

        public static string PrinterSettings_Location
        {
            get
            {
                return ResourceManager.GetString("PrinterSettings_Location", resourceCulture);
            }
        }

        public static string PrinterSettings_Port
        {
            get
            {
                return ResourceManager.GetString("PrinterSettings_Port", resourceCulture);
            }
        }

        public static string ProfileDescTagIsUndefined
        {
            get
            {
                return ResourceManager.GetString("ProfileDescTagIsUndefined", resourceCulture);
            }
        }

        public static string Raw
        {
            get
            {
                return ResourceManager.GetString("Raw", resourceCulture);
            }
        }

        /// <summary>
        /// The four RendIntent keys are independent entries. Any mapping from a value in other code
        /// to one of these strings is done by the caller, not here.
        /// </summary>
        public static string RendIntentAbsCol
        {
            get
            {
                return ResourceManager.GetString("RendIntentAbsCol", resourceCulture);
            }
        }

        public static string RendIntentPercept
        {
            get
            {
                return ResourceManager.GetString("RendIntentPercept", resourceCulture);
            }
        }

        public static string RendIntentRelCol
        {
            get
            {
                return ResourceManager.GetString("RendIntentRelCol", resourceCulture);
            }
        }

        public static string RendIntentSaturat
        {
            get
            {
                return ResourceManager.GetString("RendIntentSaturat", resourceCulture);
            }
        }

        /// <summary>
        /// TurnLeft and TurnRight follow the binary pattern, returning a byte[], or null when
        /// neither the active culture nor the neutral resources contain that key.
        /// </summary>
        public static byte[] TurnLeft
        {
            get
            {
                return (byte[])ResourceManager.GetObject("TurnLeft", resourceCulture);
            }
        }

        public static byte[] TurnRight
        {
            get
            {
                return (byte[])ResourceManager.GetObject("TurnRight", resourceCulture);
            }
        }

        public static string Version_0_1
        {
            get
            {
                return ResourceManager.GetString("Version_0_1", resourceCulture);
            }
        }

        public static string Warning_SettingsChanged
        {
            get
            {
                return ResourceManager.GetString("Warning_SettingsChanged", resourceCulture);
            }
        }

        /// <summary>
        /// WPF_aRGB and WPF_aRGB_inclDesc are distinct entries, so a lookup for one never falls
        /// back to the other, even though their names overlap.
        /// </summary>
        public static byte[] WPF_aRGB
        {
            get
            {
                return (byte[])ResourceManager.GetObject("WPF_aRGB", resourceCulture);
            }
        }

        public static byte[] WPF_aRGB_inclDesc
        {
            get
            {
                return (byte[])ResourceManager.GetObject("WPF_aRGB_inclDesc", resourceCulture);
            }
        }

        public static byte[] WPF_sRGB
        {
            get
            {
                return (byte[])ResourceManager.GetObject("WPF_sRGB", resourceCulture);
            }
        }

        public static byte[] ZoomIn
        {
            get
            {
                return (byte[])ResourceManager.GetObject("ZoomIn", resourceCulture);
            }
        }

        /// <summary>
        /// Adding an entry takes two matching steps: a key in the resource table, and a getter here
        /// whose literal and return type match it (string through GetString, byte[] through
        /// GetObject), or reads return null or throw InvalidCastException.
        /// </summary>
        public static byte[] ZoomOut
        {
            get
            {
                return (byte[])ResourceManager.GetObject("ZoomOut", resourceCulture);
            }
        }
    }
}
