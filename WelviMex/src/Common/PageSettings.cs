using WelviMex.Basic;
using WelviMex.Basic.Properties;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;

namespace WelviMex.Common
{
	// a bitmap size in dpi
	[Serializable, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public struct structSize
	{
		public int width;
		public int height;

		public structSize(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public structSize(PrinterResolution printerResolution)
		{
			width = printerResolution.X;
			height = printerResolution.Y;
		}
	}

	// rectangle as left top right bottom in dpi
	[Serializable, System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public struct structRect
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	public class PaperFormatTools
	{
		const int FORM_KEYBASED = 0;      // pName denotes PaperName
		const int FORM_BUILTIN = 1;       // pName denotes the name of a standard paper format
		const int FORM_USERDEFINED = 2;   // pName denotes a user-defined paper format

		public struct FormInfo1
		{
			public uint Flags;
			public string pName;        /* A zero-terminated name for the paper form,
                                     * if Flags is either FORM_KEYBASED or FORM_USERDEFINED */
			public structSize Size;
			public structRect ImageableArea;
		}

		public static FormInfo1 PageSettingsToFormInfo(PageSettings page)
		{
			FormInfo1 formInfo = new FormInfo1();

			RectangleF r = page.PrintableArea;

			// PrintableArea and PaperSize are in hundredths of an inch, so multiplying by 254
			// gives thousandths of a millimetre, with +.5 rounding positive values. Example: 827
			// (A4 width) * 254 = 210058.
			formInfo.ImageableArea.bottom = (int)(r.Bottom * 254f + .5);
			formInfo.ImageableArea.top = (int)(r.Top * 254f + .5);
			formInfo.ImageableArea.left = (int)(r.Left * 254f + .5);
			formInfo.ImageableArea.right = (int)(r.Right * 254f + .5);

			// unloads page.PaperSize.Width etc. (not printer dependent)
			formInfo.Size.width = (int)(page.PaperSize.Width * 254f + .5);
			formInfo.Size.height = (int)(page.PaperSize.Height * 254f + .5);

			return formInfo;
		}

		/// <summary>
		/// Initializes the paper and page format data 
		/// by the current printer setting from printer driver
		/// </summary>
		public static void UpdatesPaperFormatInfo(PrintConfigBoxed configBoxed)
		{
			PageSettings page = configBoxed.Pc.MyPrinterSettings.DefaultPageSettings;
			FormInfo1 formInfo = PageSettingsToFormInfo(page);

			// get the current printer resolution in DPI (e.g. 600 x 600)
			structSize dpi = Dpi(configBoxed.Pc);

			// Both the active config and its backup get the same paper data so that they agree
			// after a printer change.
			configBoxed.Pc.EdlPrinterPaperInfo.Set(
					"",
					page.PaperSize.PaperName,
					formInfo.Size,
					formInfo.ImageableArea,
					dpi
				);

			configBoxed.PcBackup.EdlPrinterPaperInfo.Set(
					"",
					page.PaperSize.PaperName,
					formInfo.Size,
					formInfo.ImageableArea,
					dpi
				);
		}

		private static structSize Dpi(PrintConfig config)
		{
			// 600 x 600 is the fallback used when no measurement graphics can be created for the
			// printer.
			structSize dpi = new structSize(600, 600);
			PrinterSettings pst = config.MyPrinterSettings;
			try
			{
				// Creating measurement graphics can throw if the printer is missing or
				// unavailable; the error is shown and the default value is kept.
				using Graphics hDC = pst.CreateMeasurementGraphics();
				// DpiX and DpiY are floats; adding .5 before truncation rounds to the nearest
				// whole dot.
				dpi.width = (int)(hDC.DpiX + .5);
				dpi.height = (int)(hDC.DpiY + .5);
			}
			catch (Exception e)
			{
				HeMe.ExceptionMessageBox(e, Resources.Error_Cannot_access_printer, string.Format(Resources.Error_Printer_0, pst.PrinterName));
			}

			return dpi;
		}

		public static void UpdatesDPIForOldVersionsAfterDeserialization(PrintConfig config)
		{
			// A negative width marks data deserialized without a valid resolution; only then is
			// the printer queried, so stored values are otherwise kept.
			if (config.EdlPrinterPaperInfo.Dpi.width < 0)
			{
				config.EdlPrinterPaperInfo.Dpi = Dpi(config);
			}
		}
	}
}
