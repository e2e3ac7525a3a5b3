/*
 * Declares P/Invoke entry points into the native Little CMS 2 library for creating or opening
 * colour profiles, building transforms between them and running those transforms over pixel
 * buffers.
 */
#region Namespace

using System;
using System.Windows.Media;

using System.Runtime.InteropServices;

#endregion

namespace WelviMex.Basic.Lcms
{
	public static class NativeMethods
	{

		#region FIELDS
		/// <summary>
		/// Loaded by name on first call, so the DLL must be on the process's search path.
		/// </summary>
		public const string lcmsLib = "lcms2.dll";
		#endregion
		#region METHODS
		[DllImport(lcmsLib, EntryPoint = "cmsCreateXYZProfile")]
		public static extern IntPtr cmsCreateXYZProfile();

		/// <summary>
		/// The file name and mode are marshalled as ANSI strings.
		/// </summary>
		[DllImport(lcmsLib, EntryPoint = "cmsOpenProfileFromFile")]
		public static extern IntPtr cmsOpenProfileFromFile([MarshalAs(UnmanagedType.LPStr)] string fileName, [MarshalAs(UnmanagedType.LPStr)] string mode);

		[DllImport(lcmsLib, EntryPoint = "cmsOpenProfileFromMem")]
		public static extern IntPtr cmsOpenProfileFromMem([In] byte[] data, [In] uint size);

		[DllImport(lcmsLib, EntryPoint = "cmsCreate_sRGBProfile")]
		public static extern IntPtr cmsCreate_sRGBProfile();

		/// <summary>
		/// Profile and transform handles are plain IntPtr values, so each must be released with
		/// cmsCloseProfile or cmsDeleteTransform.
		/// </summary>
		[DllImport(lcmsLib, EntryPoint = "cmsCreateTransform")]
		public static extern IntPtr cmsCreateTransform([In] IntPtr Input, [In] UInt32 InputFormat, [In] IntPtr Output, [In] UInt32 OutputFormat, [In] Intent Intent, [In] Flags dwFlags);

		[DllImport(lcmsLib, EntryPoint = "cmsCloseProfile")]
		public static extern UInt32 cmsCloseProfile([In] IntPtr hProfile);

		[DllImport(lcmsLib, EntryPoint = "cmsDeleteTransform")]
		public static extern void cmsDeleteTransform([In] IntPtr hTransform);

		/// <summary>
		/// All three overloads bind to the same native function; the formats given to
		/// cmsCreateTransform must match the buffer element type, and Size is a pixel count, not a
		/// byte count.
		/// </summary>
		[DllImport(lcmsLib, EntryPoint = "cmsDoTransform")]
		public static extern void cmsDoTransform([In] IntPtr Transform, [In] byte[] InputBuffer, [Out] byte[] OutputBuffer, [In] UInt32 Size);

		[DllImport(lcmsLib, EntryPoint = "cmsDoTransform")]
		public static extern void cmsDoTransform([In] IntPtr Transform, [In] UInt16[] InputBuffer, [Out] UInt16[] OutputBuffer, [In] UInt32 Size);

		[DllImport(lcmsLib, EntryPoint = "cmsDoTransform")]
		public static extern void cmsDoTransform([In] IntPtr Transform, [In] double[] InputBuffer, [Out] double[] OutputBuffer, [In] UInt32 Size);
#endregion
	}
}
