/*
 * Holds a bitmap and its source color profile, and produces copies converted to another ICC
 * profile through Little CMS native calls. CreateMonitorColorConvertedBitmap picks the display
 * profile, or sRGB, and passes it to CreateColorConvertedBitmap. That method copies pixels out of
 * a locked 32-bit clone, transforms them and writes them back. On failure the error is reported
 * and the unconverted bitmap is returned.
 */
using System;
using System.Drawing;
using WelviMex.Basic.Lcms;
using System.IO;
using System.Runtime.InteropServices;

namespace WelviMex.Basic
{
	public class ImageLB
	{
		public Bitmap CreateBitmap()
		{
			return this.bitmap;
		}

		public Bitmap CreateMonitorColorConvertedBitmap()
		{
			byte[] targetProfile;
			// If the monitor profile cannot be read, a generated sRGB profile is used instead.
			try
			{
				targetProfile = File.ReadAllBytes(IccProfileWCS.GetMonitorProfile());
			}
			catch (Exception exception)
			{
				targetProfile = new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB).GetByteArray();
			}
			return this.CreateColorConvertedBitmap(targetProfile);
		}

		public Bitmap CreateColorConvertedBitmap(byte[] targetProfile)
		{
			// Format32bppArgb stores each pixel as four bytes in BGRA order in memory, which
			// matches the TYPE_BGRA_8 format given to the transform.
			Bitmap bitmap = this.bitmap.Clone(new Rectangle(0, 0, this.bitmap.Width, this.bitmap.Height), System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			System.Drawing.Imaging.BitmapData bitmapData = bitmap.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bitmap.PixelFormat);
			IntPtr hInputProfile = IntPtr.Zero;
			IntPtr hTargetProfile = IntPtr.Zero;
			IntPtr hTransform = IntPtr.Zero;
			try
			{
				IntPtr scan = bitmapData.Scan0;
				// For example, a 100×50 image has stride 400, so 20000 bytes are copied. Math.Abs
				// covers bottom-up bitmaps, whose stride is negative.
				int byteCount = Math.Abs(bitmapData.Stride) * bitmap.Height;
				byte[] pixels = new byte[byteCount];
				Marshal.Copy(scan, pixels, 0, byteCount);
				byte[] pixelsConverted = pixels.Clone() as byte[];
				byte[] byteArray = this.ColorProfile.GetByteArray();
				hInputProfile = NativeMethods.cmsOpenProfileFromMem(byteArray, (uint)byteArray.Length);
				if (hInputProfile == IntPtr.Zero)
				{
					throw new Exception(Properties.Resources.Error_Unable_to_create_InputICCProfi);
				}
				// A target profile that fails to open is replaced by the built-in sRGB profile
				// instead of aborting the conversion.
				try
				{
					hTargetProfile = NativeMethods.cmsOpenProfileFromMem(targetProfile, (uint)targetProfile.Length);
					if (hTargetProfile == IntPtr.Zero)
					{
						throw new Exception(Properties.Resources.Error_monitor_profile);
					}
				}
				catch (Exception exception)
				{
					hTargetProfile = NativeMethods.cmsCreate_sRGBProfile();
				}
				uint inputFormat = WelviMex.Basic.Lcms.Format.TYPE_BGRA_8;
				hTransform = NativeMethods.cmsCreateTransform(hInputProfile, inputFormat, hTargetProfile, inputFormat, Intent.INTENT_RELATIVE_COLORIMETRIC, 0U);
				if (hTransform == IntPtr.Zero)
				{
					throw new Exception(Properties.Resources.Error_Unable_to_create_ICC_ColorTran);
				}
				// The count is in pixels, not bytes: 100×50 gives 5000.
				NativeMethods.cmsDoTransform(hTransform, pixels, pixelsConverted, (uint)(bitmap.Width * bitmap.Height));
				Marshal.Copy(pixelsConverted, 0, scan, byteCount);
				bitmap.UnlockBits(bitmapData);
			}
			catch (Exception ex)
			{
				// The locked clone is released and the original bitmap is returned.
				bitmap.UnlockBits(bitmapData);
				bitmap.Dispose();
				HeMe.ExceptionMessageBox(ex, Properties.Resources.Error_Unable_to_convert_image_to_col, Properties.Resources.Error_colymp_Error);
				bitmap = this.bitmap;
			}
			finally
			{
				// Each handle is closed only if it was opened, whether the conversion succeeded or
				// failed.
				if (hInputProfile != IntPtr.Zero)
				{
					NativeMethods.cmsCloseProfile(hInputProfile);
				}
				if (hTargetProfile != IntPtr.Zero)
				{
					NativeMethods.cmsCloseProfile(hTargetProfile);
				}
				if (hTransform != IntPtr.Zero)
				{
					NativeMethods.cmsDeleteTransform(hTransform);
				}
			}
			return bitmap;
		}

		public ColorProfileLB ColorProfile
		{
			get
			{
				return this.colorProfile;
			}
		}

		public bool IsFromRaw
		{
			get
			{
				return this.isFromRaw;
			}
		}

		private bool isFromRaw;

		private Bitmap bitmap;

		private ColorProfileLB colorProfile;
	}
}
