/*
 * Reads and writes per-user settings under one fixed key in HKEY_CURRENT_USER through
 * RegistryUtils, and sorts file names into image kinds by extension. The print-preview flag is
 * stored as the integer 1 or 0. IsImageFile tests the lowercased extension against two lists from
 * GlobalCnsts: the wider image filter and the raw filter.
 */
using System;
using WelviMex.ZenmeLia.Codebook.Application;

namespace WelviMex.Common
{
    public class CommonMethods
    {
        /// <summary>
        /// ImageInclRaw matches the wider filter with raw formats, ImageRaw its raw formats and
        /// ImageNoRaw the rest of it.
        /// </summary>
        public enum ImageFileType
        {
            ImageNoRaw,
            ImageInclRaw,
            ImageRaw
        }

        /// <summary>
        /// The key path is created when it is missing, so the first write of any setting also
        /// creates its key.
        /// </summary>
        public static void UserSettingsWrite(string key, object o)
        {
            RegistryUtils.WriteValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\Northwind Soft\\Colymp", key, o, createIfNotExist: true);
        }

        public static object UserSettingsRead(string key, object defaultVal)
        {
            return RegistryUtils.ReadValue(RegistryRootKeys.HKEY_CURRENT_USER, "Software\\Northwind Soft\\Colymp", key, defaultVal);
        }

        public static void UserSettingsSetShowPrintPreview(bool showPrintPreview)
        {
            UserSettingsWrite("ShowPrintPreview", showPrintPreview ? 1 : 0);
        }

        public static bool UserSettingsGetShowPrintPreview()
        {
            // A missing value gives null, the as-cast also gives null for a value that is not an
            // int, and both fall back to 1, so the preview is shown by default.
            int valueOrDefault = (UserSettingsRead("ShowPrintPreview", null) as int?).GetValueOrDefault(1);
            return valueOrDefault != 0;
        }

        public static bool IsImageFile(string fileName, ImageFileType imgFileType)
        {
            string extension = System.IO.Path.GetExtension(fileName).ToLower();
            // Rejects an empty extension or one with a single character after the dot, such as
            // ".c".
            if (extension.Length < 3)
            {
                return false;
            }
            bool isImage = GlobalCnsts.ImageFilterInclRaw.Contains(extension);
            // Regular images are those of the wider filter that are no raw format, .jpeg and .tiff
            // too.
            bool isRegularImage = isImage && !GlobalCnsts.FilterAllRaw.Contains(extension);
            switch (imgFileType)
            {
                case ImageFileType.ImageNoRaw:
                    return isRegularImage;
                case ImageFileType.ImageInclRaw:
                    return isImage;
                case ImageFileType.ImageRaw:
                    // Raw means the extension is in the wider filter and also in the raw filter.
                    return isImage && !isRegularImage;
                default:
                    return false;
            }
        }

        public static bool IsPcfFile(string fileName)
        {
            return System.IO.Path.GetExtension(fileName).ToLower() == ".pcf";
        }
    }
}
