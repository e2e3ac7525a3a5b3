/*
 * Serves the profiler's localized texts. Each static property looks up its own key in the embedded
 * resource table through one ResourceManager, which is created on first use and then shared, in
 * the culture set in Culture. Keys ending in _0, _1 or _2 are format strings with that many
 * placeholders, and FormEdlProf fills them with string.Format.
 */
using System.Globalization;
using System.Resources;

namespace WelviMex.EdlProf.Properties
{
    /// <summary>
    /// The profiler's texts, read by key from its embedded resource table.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// Stays null until the ResourceManager property is first read, and is then reused by every
        /// text property.
        /// </summary>
        private static ResourceManager resourceMan;

        internal Resources()
        {
        }

        /// <summary>
        /// The base name must match the embedded resource's name, or every GetString call throws
        /// MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("WelviMex.EdlProf.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// When this is null, GetString uses the thread's current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// If a key is missing from the table, the property returns null, and string.Format on that
        /// value throws.
        /// </summary>
        public static string colymp_Error => ResourceManager.GetString("colymp_Error", Culture);

        public static string Error_Could_not_access_temp_folder => ResourceManager.GetString("Error_Could_not_access_temp_folder", Culture);

        public static string Title_0 => ResourceManager.GetString("Title_0", Culture);

        public static string Untitled => ResourceManager.GetString("Untitled", Culture);

        public static string Open => ResourceManager.GetString("Open", Culture);

        public static string Save => ResourceManager.GetString("Save", Culture);

        public static string SaveAs => ResourceManager.GetString("SaveAs", Culture);

        public static string Printer => ResourceManager.GetString("Printer", Culture);

        public static string PrintChart => ResourceManager.GetString("PrintChart", Culture);

        public static string LoadMeasurement => ResourceManager.GetString("LoadMeasurement", Culture);

        public static string About => ResourceManager.GetString("About", Culture);

        public static string Description => ResourceManager.GetString("Description", Culture);

        public static string RenderingIntent => ResourceManager.GetString("RenderingIntent", Culture);

        public static string Printer_0_Paper_1_Dpi_2 => ResourceManager.GetString("Printer_0_Paper_1_Dpi_2", Culture);

        public static string ChartPrinted_0 => ResourceManager.GetString("ChartPrinted_0", Culture);

        public static string ProfileBuilt_0_1 => ResourceManager.GetString("ProfileBuilt_0_1", Culture);
    }
}
