/*
 * Stores color profiles as .icc files in a cache folder under the common application data
 * directory, reusing a cached file whose bytes equal the profile's. StoreInCache first compares
 * against the file named by profileName, then scans every cached .icc file, and only when none
 * matches writes a new file named from the profile description. profileName is passed by ref and
 * ends up holding the chosen file name without extension.
 */
using System;
using System.IO;
using System.Windows.Forms;
using WelviMex.Common;

namespace WelviMex.Basic
{
    class ColorProfileRepo
    {
        private static string GetCacheDirectory()
        {
            return System.IO.Path.Combine(HeMe.GetSpecialFolderPathShowExMB(Environment.SpecialFolder.CommonApplicationData), GlobalCnsts.ColympProfileCacheDir);
        }

        private static string GetProfilePath(string theFileName)
        {
            return System.IO.Path.Combine(GetCacheDirectory(), theFileName + ".icc");
        }

        private static bool IsSameFileContent(byte[] theNewArray, string theFileFullpath)
        {
            bool result = false;
            try
            {
                using (FileStream fs = new FileStream(theFileFullpath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] fsArray = HeMe.StreamToArray(fs);
                    result = HeMe.ValueEqual(theNewArray, fsArray);
                }
            }
            catch (Exception)
            {
                // Any exception while opening or reading, including a missing file, counts as
                // different content.
                result = false;
            }
            return result;
        }

        public static void StoreInCache(ColorProfileLB profile, ref string profileName)
        {
            HeMe.EnsureDirectory(GetCacheDirectory());
            byte[] byteArray = profile.GetByteArray();
            // A null or empty name skips straight to the directory scan.
            if (!string.IsNullOrEmpty(profileName) && IsSameFileContent(byteArray, GetProfilePath(profileName)))
                return;
            #region existing profile in directory?
            var files = System.IO.Directory.EnumerateFiles(GetCacheDirectory(), "*.icc");
            foreach (var file in files)
            {
                if (IsSameFileContent(byteArray, file))
                {
                    profileName = System.IO.Path.GetFileNameWithoutExtension(file);
                    return;
                }
            }
            #endregion
            string fileName = profile.GetDescription();
            fileName = fileName.Replace("_", "-");
            // The name stays inside the cache folder.
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '-');
            string postfix = HeMe.Left(fileName, 8);
            int i = 0;
            // On a name clash, the counter's digits are appended after HeMe.Left(fileName, 8 -
            // digits), so counters 0 to 9 keep seven characters and 10 onward keep six.
            while (File.Exists(GetProfilePath(postfix)))
            {
                string currNo = i.ToString();
                postfix = HeMe.Left(fileName, 8 - currNo.Length) + currNo;
                i++;
                if (i > 100)
                {
                    // After more than 100 clashes nothing is written and profileName keeps its
                    // incoming value.
                    MessageBox.Show(Properties.Resources.Error_unable_to_save_camera_pr, "Error");
                    return;
                }
            }
            profileName = postfix;
            using (FileStream fileStream = new FileStream(GetProfilePath(postfix), FileMode.Create, FileAccess.Write, FileShare.Write))
            {
                fileStream.Write(byteArray, 0, byteArray.Length);
            }
        }
    }
}
