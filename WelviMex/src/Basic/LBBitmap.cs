/*
 * Wraps a GDI+ bitmap so that pixel colours go in and out as three-element vectors with each
 * channel scaled to 0..1, while drawing, resolution and saving are passed through to the wrapped
 * bitmap. GetPixel and FillRectangle convert through the two static helpers, and each drawing call
 * opens and disposes its own Graphics on the bitmap.
 */
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.Basic
{
	public class LBBitmap
	{
		/// <summary>
		/// Exposed unchanged through NativeBitmap, so outside code that draws on it changes this
		/// same image.
		/// </summary>
		private System.Drawing.Bitmap innerBitmap;
		public LBBitmap(Stream stream, bool useICC)
		{
			this.innerBitmap = new System.Drawing.Bitmap(stream, useICC);
		}

		public LBBitmap(int width, int height)
		{
			this.innerBitmap = new System.Drawing.Bitmap(width, height);
		}

		public LBBitmap(LBBitmap other, int width, int height)
		{
			this.innerBitmap = new System.Drawing.Bitmap(other.innerBitmap, width, height);
		}
		public int Width
		{
			get { return innerBitmap.Width; }
		}

		public int Height
		{
			get { return innerBitmap.Height; }
		}

		public void SetResolution(float xDpi, float yDpi)
		{
			innerBitmap.SetResolution(xDpi, yDpi);
		}

		public Vector GetPixel(int x, int y)
		{
			return CreateVectFromColor(innerBitmap.GetPixel(x, y));
		}

		public void FillRectangle(Vector color, int x, int y, int width, int height)
		{
			using (Graphics drwGr = Graphics.FromImage(innerBitmap))
			{
				using (SolidBrush brush = new SolidBrush(CreateColorFrom01(color)))
					drwGr.FillRectangle(brush, x, y, width, height);
			}
		}
		public void DrawString(string sText, int x, int y, int fontSizePixel)
		{
			using (Graphics drwGr = Graphics.FromImage(innerBitmap))
			{
				using Font font = new Font(FontFamily.GenericSansSerif, fontSizePixel, GraphicsUnit.Pixel);
				// Text is always drawn in black; the font size is given in pixels rather than
				// points.
				drwGr.DrawString(sText, font, Brushes.Black, x, y);
			}
		}

		public void SaveAsTiff(string fileName)
		{
			innerBitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Tiff);
		}

		public static Color CreateColorFrom01(Vector rgb01)
		{
			// Each channel is scaled to 0..255, rounded by adding 0.5 before the int cast
			// truncates, and passed through Bound(0, 255); for example 0.5 gives 128.0, which
			// becomes 128. Alpha is 255 because the three-argument Color.FromArgb is used.
			return Color.FromArgb(((int)(rgb01[0] * 255.0 + 0.5)).Bound( 0, 255),
				((int)(rgb01[1] * 255.0 + 0.5)).Bound( 0, 255),
				((int)(rgb01[2] * 255.0 + 0.5)).Bound( 0, 255));
		}
		public static Vector CreateVectFromColor(Color c)
		{
			// Alpha is dropped, and each byte is divided by 255 so that 0..255 maps back to 0..1.
			return new Vector(3) { [0] = c.R / 255.0, [1] = c.G / 255.0, [2] = c.B / 255.0 };
		}

		public Bitmap NativeBitmap { get { return innerBitmap; } }
	}
}
