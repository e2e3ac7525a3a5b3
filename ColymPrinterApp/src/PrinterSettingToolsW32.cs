using System;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace WelviMex.ColymPrinterApp
{
    /// <summary>
    /// Printer settings as Windows holds them.
    /// </summary>
    public static class PrinterSettingToolsW32
    {
        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        static extern IntPtr GlobalFree(IntPtr hMem);

        /// <summary>
        /// The DEVMODE of the settings: its public part (dmSize bytes, read at offset 68) and the
        /// driver's private part after it (dmDriverExtra bytes, at offset 70). False when Windows
        /// gives none.
        /// </summary>
        public static bool GetDevModeFromPrinterSettings(PrinterSettings settings, out byte[] devMode)
        {
            devMode = null;
            try
            {
                IntPtr hDevMode = settings.GetHdevmode();
                IntPtr pDevMode = GlobalLock(hDevMode);
                try
                {
                    devMode = new byte[Marshal.ReadInt16(pDevMode, 68) + Marshal.ReadInt16(pDevMode, 70)];
                    Marshal.Copy(pDevMode, devMode, 0, devMode.Length);
                }
                finally
                {
                    GlobalUnlock(hDevMode);
                    GlobalFree(hDevMode);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
