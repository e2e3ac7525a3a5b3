/*
 * Loads an image together with a colour profile and makes colour-converted copies of it through
 * Little CMS calls on NativeMethods. The constructor takes the profile from the image's ICC
 * property or falls back to sRGB. CreateMonitorColorConvertedBitmap picks the monitor profile, or
 * sRGB, as the target and hands off to CreateColorConvertedBitmap. That method copies the pixels
 * out, transforms them and writes them back into a new Bitmap, and it closes the native profiles
 * and the transform in its finally block.
 */
using System;
using WelviMex.Basic.Lcms;
using WelviMex.Basic.Properties;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace WelviMex.Basic
{
	public class LBBitmapCM
	{
		private bool isFromRaw;
		private LBBitmap bitmap;
		private ColorProfileLB profile;

		/// <summary>
		/// Loads the image with its embedded ICC profile; an image without one is taken as sRGB.
		/// </summary>
		public LBBitmapCM(string fileName)
		{
			// GDI+ reads the bitmap from its stream later on, so the stream is kept.
			bitmap = new LBBitmap(new MemoryStream(File.ReadAllBytes(fileName)), true);
			const int PropertyTagICCProfile = 0x8773;
			profile = Array.IndexOf(bitmap.NativeBitmap.PropertyIdList, PropertyTagICCProfile) >= 0
				? new ColorProfileLB(bitmap.NativeBitmap.GetPropertyItem(PropertyTagICCProfile).Value, true)
				: new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB);
		}

		public LBBitmap Bitmap { get { return bitmap; } }

		public Bitmap CreateMonitorColorConvertedBitmap()
		{
			byte[] targetProfile;
			// Any failure to read the monitor profile, such as a missing path or file, makes sRGB
			// the target.
			try
			{
				targetProfile = File.ReadAllBytes(IccProfileWCS.GetMonitorProfile());
			}
			catch (Exception)
			{
				targetProfile = (new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB)).GetByteArray();
			}

			return CreateColorConvertedBitmap(targetProfile, Intent.INTENT_RELATIVE_COLORIMETRIC);
		}

		public Bitmap CreateColorConvertedBitmap(byte[] targetProfile, Intent lcmsIntent = Intent.INTENT_RELATIVE_COLORIMETRIC)
		{
			// Conversion works on a copy, so the loaded bitmap stays unchanged when it succeeds.
			Bitmap bmp = new Bitmap(bitmap.NativeBitmap);
			Rectangle bmpRect = new Rectangle(0, 0, bmp.Width, bmp.Height);
			BitmapData bmpData = bmp.LockBits(bmpRect, ImageLockMode.ReadWrite, bmp.PixelFormat);
			IntPtr inputProfile = IntPtr.Zero;
			IntPtr outputProfile = IntPtr.Zero;
			IntPtr transform = IntPtr.Zero;
			try
			{
				IntPtr bmpPixel = bmpData.Scan0;
				// Stride can be negative for bottom-up images, hence Abs; for example, with 32-bit
				// pixels a width of 100 gives stride 400, and a height of 50 gives 20000 bytes.
				int ByteLength = Math.Abs(bmpData.Stride) * bmp.Height;
				byte[] pixelValues = new byte[ByteLength];
				Marshal.Copy(bmpPixel, pixelValues, 0, ByteLength);
				// Input and output are separate buffers of equal length, and the output starts as
				// a copy of the input.
				byte[] pixelValuesOutput = pixelValues.Clone() as byte[];
				byte[] arrOfInputProf = profile.GetByteArray();
				inputProfile = NativeMethods.cmsOpenProfileFromMem(arrOfInputProf, (uint)arrOfInputProf.Length);
				if (inputProfile == IntPtr.Zero)
				{
					throw new Exception(Resources.Error_Unable_to_create_InputICCProfi);
				}
				// A target profile that cannot be opened is replaced at once by the built-in sRGB
				// profile, so a bad target never aborts the conversion.
				try
				{
					outputProfile = NativeMethods.cmsOpenProfileFromMem(targetProfile, (uint)targetProfile.Length);
					if (outputProfile == IntPtr.Zero)
					{
						throw new Exception(Resources.Error_monitor_profile);
					}
				}
				catch (Exception)
				{
					outputProfile = NativeMethods.cmsCreate_sRGBProfile();
				}

				// Input and output use the same 4-byte BGRA layout, and the result is written
				// straight back into the bitmap.
				uint inputFormat = Format.TYPE_BGRA_8;
				transform = NativeMethods.cmsCreateTransform(inputProfile, inputFormat, outputProfile, inputFormat, lcmsIntent, Flags.None);
				if (transform == IntPtr.Zero)
				{
					throw new Exception(Resources.Error_Unable_to_create_ICC_ColorTran);
				}

				// The pixel count is width times height, which fits the buffer only when rows
				// carry no padding.
				NativeMethods.cmsDoTransform(transform, pixelValues, pixelValuesOutput, (uint)(bmp.Width * bmp.Height));
				Marshal.Copy(pixelValuesOutput, 0, bmpPixel, ByteLength);
				bmp.UnlockBits(bmpData);
			}
			catch (Exception ex)
			{
				// The bits are unlocked before the copy is disposed, and the error is reported
				// through ExceptionMessageBox.
				bmp.UnlockBits(bmpData);
				bmp.Dispose();
				ex.ExceptionMessageBox(Resources.Error_Unable_to_convert_image_to_col,Resources.Error_colymp_Error);
				// On failure the copy is released and the original native bitmap is returned, so
				// callers may get a shared instance.
				bmp = bitmap.NativeBitmap;
			}
			finally
			{
				// Each handle is released only if it was actually created, since a failure can
				// occur before any of them exists.
				if (inputProfile != IntPtr.Zero) NativeMethods.cmsCloseProfile(inputProfile);
				if (outputProfile != IntPtr.Zero) NativeMethods.cmsCloseProfile(outputProfile);
				if (transform != IntPtr.Zero) NativeMethods.cmsDeleteTransform(transform);
			}
			return bmp;
		}

		public ColorProfileLB ColorProfile { get { return profile; } }

		public bool IsFromRaw { get { return isFromRaw; } }
	}
}
