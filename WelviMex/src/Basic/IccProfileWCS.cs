/*
 * Finds the file path of the default ICC color profile for the primary monitor through Windows
 * Color System calls. GetMonitorProfile first walks the display adapters with EnumDisplayDevices
 * to find one that is attached and primary. It then walks the monitors under that adapter and
 * takes the DeviceKey of the first attached one with the MultiDriver flag. That key goes to the
 * WCS calls, which pick the scope, report the name size and return the profile name.
 * GetColorDirectory supplies the folder the name is joined to, and each failing call is thrown as
 * a Win32Exception built from the last Win32 error.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace WelviMex.Basic
{
    /// <summary>
    /// WCS (Windows Color System) related functions, imported from Mscms.dll.
    /// </summary>
    public class IccProfileWCS
    {
        private const UInt32 DISPLAY_DEVICE_ATTACHED = 0x00000001;

        [Flags]
        private enum DisplayDeviceStateFlags : uint
        {
            AttachedToDesktop = 0x1,
            MultiDriver = 0x2,
            PrimaryDevice = 0x4
        }

        private enum ColorProfileClass : uint
        {
            Monitor = 0x6D6E7472
        }

        private enum WcsProfileManagementScope : uint
        {
            SystemWide = 0,
            CurrentUser = 1
        }

        private enum ColorProfileType : uint
        {
            Icc = 0
        }

        private enum ColorProfileSubType : uint
        {
            RgbWorkingSpace = 5
        }

        /// <summary>
        /// Mirrors the Win32 DISPLAY_DEVICE layout, so the fixed character counts and the Unicode
        /// charset must match the native structure or the marshaller copies fields at the wrong
        /// offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DISPLAY_DEVICE
        {
            /// <summary>
            /// Must hold the structure's marshalled size before each EnumDisplayDevices call;
            /// GetMonitorProfile sets it once from Marshal.SizeOf and reuses the same instance for
            /// both enumerations.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public Int32 cb;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public String DeviceName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public String DeviceString;
            [MarshalAs(UnmanagedType.U4)]
            public DisplayDeviceStateFlags StateFlags;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public String DeviceID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public String DeviceKey;
        }

        /// <summary>
        /// SetLastError = true lets callers read the failure code through
        /// Marshal.GetLastWin32Error; the StringBuilder receives the path and pdwSize carries the
        /// buffer size in and out.
        /// </summary>
        [DllImport("Mscms.dll", EntryPoint = "GetColorDirectory", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool GetColorDirectory(IntPtr pMachineName, StringBuilder pBuffer, ref UInt32 pdwSize);

        [DllImport("user32.dll", EntryPoint = "EnumDisplayDevices", CharSet = CharSet.Unicode)]
        private static extern UInt32 EnumDisplayDevices(String lpDevice, UInt32 iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, UInt32 dwFlags);

        [DllImport("Mscms.dll", EntryPoint = "WcsGetUsePerUserProfiles", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 WcsGetUsePerUserProfiles(String pDeviceName, ColorProfileClass dwDeviceClass, out UInt32 pUsePerUserProfiles);

        [DllImport("Mscms.dll", EntryPoint = "WcsGetDefaultColorProfileSize", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 WcsGetDefaultColorProfileSize(WcsProfileManagementScope scope, String pDeviceName, ColorProfileType cptColorProfileType, ColorProfileSubType cpstColorProfileSubType, UInt32 dwProfileID, out UInt32 pcbProfileName);

        [DllImport("Mscms.dll", EntryPoint = "WcsGetDefaultColorProfile", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern UInt32 WcsGetDefaultColorProfile(WcsProfileManagementScope scope, String pDeviceName, ColorProfileType cptColorProfileType, ColorProfileSubType cpstColorProfileSubType, UInt32 dwProfileID, UInt32 cbProfileName, StringBuilder pProfileName);

        /// <summary>
        /// Gets the system color profile directory (C:\Windows\System32\spool\drivers\color)
        /// </summary>
        /// <returns></returns>
        public static String GetColorDirectory()
        {
            // Starts with room for 260 characters and passes the same number as the size; if the
            // call fails, no retry with a larger buffer is made and the error is thrown as a
            // Win32Exception.
            UInt32 uiSize = 260;
            StringBuilder stringBuilder = new StringBuilder((Int32)uiSize);
            if (GetColorDirectory(IntPtr.Zero, stringBuilder, ref uiSize))
            {
                return stringBuilder.ToString();
            }
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// Gets the monitor profile for the selected monitor (primary monitor in this case).
        /// </summary>
        /// <returns></returns>
        public static String GetMonitorProfile()
        {
            DISPLAY_DEVICE displayDevice = new DISPLAY_DEVICE();
            displayDevice.cb = Marshal.SizeOf(displayDevice);

            String displayDeviceName = null;
            UInt32 devNum = 0;
            // Get primary display name first
            while (EnumDisplayDevices(null, devNum++, ref displayDevice, 1) != 0)
            {
                // The post-increment passes the current index and then advances, so indexes 0, 1,
                // 2 and on are tried until the call returns 0; the first adapter that is both
                // attached to the desktop and primary is kept.
                if ((displayDevice.StateFlags & DisplayDeviceStateFlags.AttachedToDesktop) != 0 && (displayDevice.StateFlags & DisplayDeviceStateFlags.PrimaryDevice) != 0)
                {
                    displayDeviceName = displayDevice.DeviceName;
                    break;
                }
            }

            String monitorName = null;
            // Resets the index so the second walk starts at 0; passing the adapter name makes
            // EnumDisplayDevices list the monitors under that adapter instead of the adapters
            // themselves.
            devNum = 0;
            // Get the monitor device name attached to the display
            while (EnumDisplayDevices(displayDeviceName, devNum++, ref displayDevice, 1) != 0)
            {
                if ((displayDevice.StateFlags & DisplayDeviceStateFlags.AttachedToDesktop) != 0 && (displayDevice.StateFlags & DisplayDeviceStateFlags.MultiDriver) != 0)
                {
                    // DeviceKey, not DeviceName, is what the WCS calls below receive as the device
                    // name.
                    monitorName = displayDevice.DeviceKey;
                    break;
                }
            }

            UInt32 cbProfile = 0;

            // Check is per user profile is enabled or not
            if (WcsGetUsePerUserProfiles(monitorName, ColorProfileClass.Monitor, out cbProfile) == 0)
            {
                // A zero return means failure, so the last Win32 error is wrapped and thrown.
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }
            // cbProfile holds the per-user flag here, not a size; any nonzero value becomes 1,
            // which the casts below turn into WcsProfileManagementScope.CurrentUser, while 0
            // becomes SystemWide.
            Int32 uPerUserProfiles = cbProfile != 0 ? 1 : 0;

            // Get the profile name size
            cbProfile = 0;
            // The size query must come before the name query because its byte count sizes the
            // buffer; both calls use the same scope, type, subtype and profile ID 0 so they
            // describe the same profile.
            if (WcsGetDefaultColorProfileSize((WcsProfileManagementScope)uPerUserProfiles, monitorName, ColorProfileType.Icc, ColorProfileSubType.RgbWorkingSpace, 0, out cbProfile) == 0)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            // Get the profile name
            StringBuilder stringBuilder = new StringBuilder((Int32)(cbProfile / 2));
            // The size arrives in bytes and UTF-16 characters take two bytes each, so the builder
            // gets half of it as capacity; 40 bytes give room for 20 characters, and the byte
            // count itself is passed to the call.
            if (WcsGetDefaultColorProfile((WcsProfileManagementScope)uPerUserProfiles, monitorName, ColorProfileType.Icc, ColorProfileSubType.RgbWorkingSpace, 0, cbProfile, stringBuilder) == 0)
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            // The profile name is joined to the system color directory with Path.Combine, so a
            // name like sRGB.icm yields that directory, a separator and then sRGB.icm.
            return Path.Combine(IccProfileWCS.GetColorDirectory(), stringBuilder.ToString());
        }
    }
}
