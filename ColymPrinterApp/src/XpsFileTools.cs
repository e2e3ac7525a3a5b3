/*
 * Reads print settings out of XPS files and color-manages the images inside them in place.
 * GetPrintTicketAndExtractConfigPath takes the print ticket from the document, turns it into a
 * devmode and reads a path string from a signed block at the devmode's end;
 * PrinterSettingsToPrintTicket goes the other way, from PrinterSettings to a print ticket.
 * ColorManageImages walks every image on every page, runs its pixels through cms* native
 * transforms from its source profile to the output profile, and writes the re-encoded image back
 * into the same stream. When a feedback list is given, it also uses CalcRGBAverage to record each
 * image's average color and a monitor-transformed thumbnail. Transforms are cached for one call,
 * keyed by source profile bytes and pixel format.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.Printing;
using System.Printing.Interop;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using WelviMex.Common;
using System.Runtime.InteropServices;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using MathNet.Numerics.LinearAlgebra;

using System.Windows.Documents.Serialization;
using WelviMex.Basic.Lcms;
using WelviMex.Basic;
using WelviMex.Basic.Icc;



namespace WelviMex.ColymPrinterApp
{
    public class  XpsFileTools
    {
        /// <summary>
        /// Used both as the distance of the extra header from the devmode's end and as the size
        /// that header must report in dwSize.
        /// </summary>
        const int OFFSETTODEVMODE = 648;
        /// <summary>
        /// Any other value in dwSignature makes GetPrintTicketAndExtractConfigPath throw.
        /// </summary>
        const uint XMLGUID = 0x504D5943;

        /// <summary>
        /// Sequential layout of three uints makes Marshal.SizeOf give the header length that
        /// GetPrintTicketAndExtractConfigPath copies out of the devmode and then skips.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct OEM_DMEXTRAHEADER
        {
            public uint dwSize;
            public uint dwSignature;
            public uint dwVersion;
        }
        /// <summary>
        /// Dictionary key for cached transforms: two keys are equal when the pixel formats match
        /// and the profile arrays have the same contents, not the same reference, so images with
        /// identical embedded profiles share one transform.
        /// </summary>
        private class ColorTransKey : IEquatable<ColorTransKey>
        {
            byte[] profileBytes;
            PixelFormat pixelFormat;

            public ColorTransKey(byte[] profile, PixelFormat format)
            {
                // A null profile becomes an empty array, so null and empty profiles give equal
                // keys and GetProfile never returns null.
                profileBytes = profile != null ? profile : new byte[0];
                pixelFormat = format;
            }
            public byte[] GetProfile()
            {
                return profileBytes;
            }
            bool IEquatable<ColorTransKey>.Equals(ColorTransKey other)
            {
                return this.Equals((Object)other);
            }

            public override bool Equals(Object other)
            {
                if (other == null) return false;
                if (other is ColorTransKey)
                {
                    var otherV = (ColorTransKey)other;
                    return otherV.pixelFormat == this.pixelFormat
                        && StructuralComparisons.StructuralEqualityComparer.Equals(this.profileBytes, otherV.profileBytes);
                }
                else return false;
            }

            /// <summary>
            /// XORs the content-based hash of the bytes with the format's hash, so equal keys
            /// always hash alike, as Dictionary lookups require.
            /// </summary>
            public override int GetHashCode()
            {
                return StructuralComparisons.StructuralEqualityComparer.GetHashCode(profileBytes)
                    ^ pixelFormat.GetHashCode();
            }
            /// <summary>
            /// Both operators call Equals on the left operand.
            /// </summary>
            public static bool operator ==(ColorTransKey x, ColorTransKey y)
            {
                return x.Equals(y);
            }

            public static bool operator !=(ColorTransKey x, ColorTransKey y)
            {
                return false == (x.Equals(y));
            }
        }
        /// <summary>
        /// Native handles built for one ColorTransKey: the transform to the output profile and,
        /// when feedback is wanted, the transform to the monitor profile and the RGB-to-XYZ
        /// calculator. The finalizer deletes whichever transforms were created, so the handles stay
        /// valid while the object is reachable, including while it sits in the dictionary.
        /// </summary>
        public class ColorTransValue
        {
            public IntPtr colorTransOutput;
            public IntPtr colorTransMonitor;
            public ColorCalcRGBToXYZ colorCalcRGBToXYZ;
            /// <summary>
            /// Only non-zero handles are deleted, which is why the constructor starts both at
            /// IntPtr.Zero.
            /// </summary>
            ~ColorTransValue()
            {
                if (colorTransOutput != IntPtr.Zero) NativeMethods.cmsDeleteTransform(colorTransOutput);
                if (colorTransMonitor != IntPtr.Zero) NativeMethods.cmsDeleteTransform(colorTransMonitor);
            }
            public ColorTransValue()
            {
                colorTransOutput = IntPtr.Zero;
                colorTransMonitor = IntPtr.Zero;
            }
        }
        /// <summary>
        /// Feedback for one image. rgbValues holds the average red, green and blue in 0 to 255, and
        /// labValues the Lab value derived from that average. sColorSpace holds the embedded
        /// profile's description or an empty string, and img holds a preview thumbnail.
        /// </summary>
        public class ImageDetailsItem
        {
            public Vector rgbValues;
            public Vector labValues;
            public string sColorSpace;
            public ImageSource img;
            // ColorSpace, LabVals, RgbVals, dE

            public ImageDetailsItem()
            {
                rgbValues = new Vector(3);
                labValues = new Vector(3);
                sColorSpace = "";
            }
        }
        /// <summary>
        /// Returns false and leaves printTicket null when no devmode can be obtained from ps;
        /// otherwise the devmode is converted for the printer named in ps and true is returned.
        /// </summary>
        public static bool PrinterSettingsToPrintTicket(PrinterSettings ps, out PrintTicket printTicket)
        {
            printTicket = null;
            bool bSuccess = false;
            byte[] bytesDevMode;
            if (PrinterSettingToolsW32.GetDevModeFromPrinterSettings(ps, out bytesDevMode))
            {
                PrintTicketConverter pc = new PrintTicketConverter(ps.PrinterName, 1); // version 1
                printTicket = pc.ConvertDevModeToPrintTicket(bytesDevMode);
                bSuccess = true;
            }
            return bSuccess;

        }
        /*
        number of notes from MSDN:
            Conversion from devmode to print ticket always drops the device private area. print ticket to dev mode always includes device.
            no private dev mode area in xps.
            exception: For a given print ticket, the driver should match all elements of the print ticket first.If there is an unmatched portion of the print ticket, 
            the driver should append it them together after the devmode, 
            Older windows apps do not look for print tickets on print devices, but look for print ticket first in XPS, then in devmode
            Alternatively, drivers may store the devmode in the trailing DEVMODEOEMEXTRAHEADER
            find devmode near the end of the .xps file, extract printer settings from devmode
            */
        public static void GetPrintTicketAndExtractConfigPath(string fileName, ref string configPathname, ref PrintTicket printTicketXPS)
        {
            XpsDocument doc;
            byte[] devmode;
            PrintTicketConverter pConverter;

            doc = new XpsDocument(fileName, FileAccess.ReadWrite);
            try
            {
                IXpsFixedDocumentSequenceReader fixedDocSeqReader;
                fixedDocSeqReader = doc.FixedDocumentSequenceReader;
                // The sequence-level ticket is used unless it has no CopyCount. In that case the
                // fixed documents are searched in order and the first ticket with a CopyCount
                // wins; if none has one, the last document's ticket is kept.
                printTicketXPS = fixedDocSeqReader.PrintTicket;
                if (printTicketXPS.CopyCount == null)
                {
                    foreach (IXpsFixedDocumentReader fdReader in fixedDocSeqReader.FixedDocuments)
                    {
                        printTicketXPS = fdReader.PrintTicket;
                        if (printTicketXPS.CopyCount != null)
                        {
                            break;
                        }
                    }
                }
                pConverter = new PrintTicketConverter("Device", 1); // version 1
                // The devmode is built against user defaults; only its byte array is needed from
                // here on.
                devmode = pConverter.ConvertPrintTicketToDevMode(printTicketXPS, BaseDevModeType.UserDefault);
            }
            finally
            {
                // The document is closed before the devmode is parsed, since the parsing works on
                // the byte array alone.
                doc.Close();
            }
            {
                // The extra header sits OFFSETTODEVMODE bytes before the end. Example: a 1000-byte
                // devmode puts the header at 352 and the path text at 364 through 623, which is
                // 260 bytes or 130 UTF-16 characters.
                int offsetExtra = devmode.Length - OFFSETTODEVMODE;
                int lenSignature = Marshal.SizeOf(typeof(OEM_DMEXTRAHEADER));
                byte[] extraHeader = new byte[lenSignature];
                Array.Copy(devmode, offsetExtra, extraHeader, 0, lenSignature);
                OEM_DMEXTRAHEADER signature = BinaryTools.ByteToStruct<OEM_DMEXTRAHEADER>(extraHeader);
                // Both the size and the signature must match; otherwise the block is rejected with
                // an exception and configPathname is left unchanged.
                if (signature.dwSize != OFFSETTODEVMODE || signature.dwSignature != XMLGUID)
                {
                    throw new Exception(Properties.Resources.Error_Devmode_in_xps_file_does_not_f);
                }

                // profile path follows the 12 byte extra header, as unicode.
                configPathname = Encoding.Unicode.GetString(devmode, offsetExtra + lenSignature, 260);
                // The field is a fixed 260 bytes whatever the path's length, so the decoded string
                // goes through HeMe.StripZeroTrailing before it is returned.
                configPathname = HeMe.StripZeroTrailing(configPathname);
            }
        }
        /// <summary>
        /// Averages the blue, green and red bytes of every pixel and returns them in red, green,
        /// blue order, each in 0 to 255; the alpha byte of Bgra32 is stepped over. The pixel count
        /// comes from the whole buffer, so rows are taken as tightly packed.
        /// </summary>
        public static bool CalcRGBAverage(BitmapSource bs, ref Vector rgb)
        {
            // Calculate stride of source
            double sumRed = 0, sumGreen = 0, sumBlue = 0;
            PixelFormat pxFormat = bs.Format;
            int bytesPerPixel = pxFormat.BitsPerPixel / 8;
            int stride = bs.PixelWidth * bytesPerPixel;
            int cBytesSource = stride * bs.PixelHeight;

            // Allocate buffer memory
            byte[] DataSource = new byte[cBytesSource];

            // Copy image data to source buffer
            bs.CopyPixels(DataSource, stride, 0);

            int cPixels = cBytesSource / bytesPerPixel;

            // Only Bgr24 and Bgra32 are averaged; any other format, or an image with no pixels,
            // gives a zero vector and false. The pixels have already been copied at this point,
            // whatever the format.
            if (cPixels == 0 || (pxFormat != PixelFormats.Bgr24 && pxFormat != PixelFormats.Bgra32))
            {
                {
                    rgb = HeMe.NewVect3(0, 0, 0);
                    return false;
                }
            }
            // check for max 32 bit per pixel pixelformats
            for (int i = 0; i < cPixels; i++)
            {
                int iSrc = i * bytesPerPixel;
                sumBlue += DataSource[iSrc];
                sumGreen += DataSource[iSrc + 1];
                sumRed += DataSource[iSrc + 2];
            }
            // Example: Bgr24 pixels stored as (10,20,30) and (30,40,50) give blue 20, green 30 and
            // red 40, so rgb becomes (40,30,20).
            rgb = HeMe.NewVect3(sumRed / cPixels, sumGreen / cPixels, sumBlue / cPixels);
            return true;
        }

        /// <summary>
        ///  assumes 3 component images
        /// </summary>
        /// <param name="fileName"></param>
        public static void ColorManageImages(
            string fileName,
            byte[] inputProfileDefault,
            byte[] outputProfile,
            PrintConfig.enmRendIntent renderingIntent,
            double dWFactor,
            byte[] monitorProfile,
            List<ImageDetailsItem> feedback
            )
        {
            XpsDocument doc;
            // The file is opened for writing because each image stream is overwritten with its
            // converted version.
            doc = new XpsDocument(fileName, FileAccess.ReadWrite);
            IntPtr profileTo = IntPtr.Zero;
            IntPtr profileMonitor = IntPtr.Zero;

            try
            {
                IXpsFixedDocumentSequenceReader fixedDocSeqReader = doc.FixedDocumentSequenceReader;

                // Output.
                if (HeMe.LengthOrZero(outputProfile) > 0)
                {
                    // The output profile comes from the given bytes when there are any, otherwise
                    // from the built-in sRGB profile; a zero handle from either path stops the run
                    // with an exception.
                    profileTo = NativeMethods.cmsOpenProfileFromMem(outputProfile, (uint)outputProfile.Length);
                }
                else
                {
                    profileTo = NativeMethods.cmsCreate_sRGBProfile();
                }
                if (profileTo == IntPtr.Zero) throw new Exception(Properties.Resources.Error_Unable_create_OutputICCh);
                // The monitor profile is opened only when feedback is asked for, since it serves
                // just the preview transform.
                if (feedback != null && HeMe.LengthOrZero(monitorProfile) > 0) profileMonitor = NativeMethods.cmsOpenProfileFromMem(monitorProfile, (uint)monitorProfile.Length);
                // An empty or unreadable monitor profile gives sRGB, as the output does.
                if (feedback != null && profileMonitor == IntPtr.Zero) profileMonitor = NativeMethods.cmsCreate_sRGBProfile();


                // Unknown rendering intents fall back to perceptual, the same as the explicit
                // perceptual case.
                Intent intent = 0;
                switch (renderingIntent)
                {
                    case PrintConfig.enmRendIntent.eINTENT_ABSOLUTE_COLORIMETRIC: intent = Intent.INTENT_ABSOLUTE_COLORIMETRIC; break;
                    case PrintConfig.enmRendIntent.eINTENT_PERCEPTUAL: intent = Intent.INTENT_PERCEPTUAL; break;
                    case PrintConfig.enmRendIntent.eINTENT_RELATIVE_COLORIMETRIC: intent = Intent.INTENT_RELATIVE_COLORIMETRIC; break;
                    case PrintConfig.enmRendIntent.eINTENT_SATURATION: intent = Intent.INTENT_SATURATION; break;
                    default: intent = Intent.INTENT_PERCEPTUAL; break;
                }

                // Holds the transforms built in this call, reused by every later image with the
                // same source profile bytes and pixel format. The dictionary is dropped at the
                // end, and its native transforms are deleted by their values' finalizers once
                // collected.
                Dictionary<ColorTransKey, ColorTransValue> dictColorTrans = new Dictionary<ColorTransKey, ColorTransValue>();
                int nImage = 0;
                foreach (IXpsFixedDocumentReader fdReader in fixedDocSeqReader.FixedDocuments)
                {
                    foreach (IXpsFixedPageReader fpReader in fdReader.FixedPages)
                    {
                        IEnumerable<XpsImage> imageCollection = fpReader.Images;
                        foreach (XpsImage xpsimage in imageCollection)
                        {
                            ImageDetailsItem imgDetail;
                            imgDetail = new ImageDetailsItem();

                            Stream stream = xpsimage.GetStream();
                            // IgnoreColorProfile keeps the decoder from converting colors itself,
                            // so the raw pixels reach the transform. PreservePixelFormat keeps the
                            // stored format so it can be matched to a cms byte layout. Only the
                            // first frame is processed.
                            BitmapDecoder bitmapDecoder = BitmapDecoder.Create(stream, BitmapCreateOptions.PreservePixelFormat | BitmapCreateOptions.IgnoreColorProfile, BitmapCacheOption.None);
                            BitmapFrame bitmapFrame = bitmapDecoder.Frames[0];


                            PixelFormat pxFormat = bitmapFrame.Format;
                            BitmapSource bs = bitmapFrame;
                            uint formatLcms2 = 0;
                            // Bgra32 and Bgr24 map straight to cms byte layouts. Any other format
                            // is converted to Bgra32 first, so the transform, stride and output
                            // bitmap all use 4 bytes per pixel. Example: a Gray8 image 100 pixels
                            // wide gets a stride of 400.
                            if (pxFormat == PixelFormats.Bgra32)
                            {
                                formatLcms2 = Format.TYPE_BGRA_8;
                            }
                            else if (pxFormat == PixelFormats.Bgr24)
                            {
                                formatLcms2 = Format.TYPE_BGR_8;
                            }
                            else
                            {
                                pxFormat = PixelFormats.Bgra32;
                                formatLcms2 = Format.TYPE_BGRA_8;
                                bs = new FormatConvertedBitmap(bitmapFrame, pxFormat, null, 0);
                                if (bs == null)
                                    throw new Exception(Properties.Resources.Error_Unable_create_FormatConvert);
                            }
                            ColorTransValue colorTransValue;
                            ColorTransKey tag;
                            // With a color context, the first one's description is recorded and
                            // its full bytes become part of the key; without one, the key carries
                            // an empty profile.
                            if (bitmapFrame.ColorContexts != null)
                            {
                                using Stream profileStream = bitmapFrame.ColorContexts[0].OpenProfileStream();
                                imgDetail.sColorSpace = IccHelper.GetICCDesc(profileStream);
                                // Rewinds so the whole profile is copied into the key, however far
                                // reading the description moved the stream.
                                profileStream.Seek(0, SeekOrigin.Begin);
                                tag = new ColorTransKey(HeMe.StreamToArray(profileStream),  pxFormat);
                            }
                            else
                            {
                                imgDetail.sColorSpace = "";// sRGB ", "LAB" , or undefined.
                                tag = new ColorTransKey(new Byte[0],  pxFormat);
                            }
                            if (!dictColorTrans.TryGetValue(tag, out colorTransValue))
                            {
                                colorTransValue = new ColorTransValue();
                                IntPtr profileFrom = IntPtr.Zero;
                                byte[] sourceProfile;
                                // The source profile is the embedded profile, then
                                // inputProfileDefault, then a generated sRGB profile. The key
                                // keeps the empty profile in the last two cases, so images without
                                // a profile share one transform per pixel format.
                                if (tag.GetProfile().Length > 0)
                                {
                                    sourceProfile = tag.GetProfile();
                                }
                                else if (inputProfileDefault != null && inputProfileDefault.Length > 0)
                                {
                                    sourceProfile = inputProfileDefault;
                                }
                                else
                                {
                                    ColorProfileLB cp = new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB);
                                    sourceProfile = cp.GetByteArray();
                                }
                                profileFrom = NativeMethods.cmsOpenProfileFromMem(sourceProfile, (uint)sourceProfile.Length);
                                if (profileFrom == IntPtr.Zero) throw new Exception(Properties.Resources.Error_Unable_create_InputICCh);

                                try
                                {
                                    // Input and output use the same byte layout, so each pixel
                                    // keeps its size and the output buffer can start as a copy of
                                    // the input.
                                    colorTransValue.colorTransOutput = NativeMethods.cmsCreateTransform(profileFrom, formatLcms2, profileTo, formatLcms2, intent, Flags.cmsFLAGS_NOOPTIMIZE);
                                    if (colorTransValue.colorTransOutput == IntPtr.Zero) throw new Exception(Properties.Resources.Error_Unable_create_ICC_ColorTran);

                                    if (feedback != null)
                                    {
                                        colorTransValue.colorCalcRGBToXYZ = new ColorCalcRGBToXYZ(sourceProfile);
                                        // The monitor transform always uses the perceptual intent,
                                        // whatever intent the print output uses.
                                        colorTransValue.colorTransMonitor = NativeMethods.cmsCreateTransform(profileFrom, formatLcms2, profileMonitor, formatLcms2, Intent.INTENT_PERCEPTUAL, Flags.cmsFLAGS_NOOPTIMIZE);
                                    }
                                    // The entry is added only after its transforms exist, so a
                                    // failure leaves no half-built value in the cache.
                                    dictColorTrans.Add(tag, colorTransValue);
                                }
                                finally
                                {
                                    // The profile is closed, also on failure; the transforms made
                                    // from it no longer need it.
                                    NativeMethods.cmsCloseProfile(profileFrom);
                                }
                            }
                            if (feedback != null)
                            {
                                CalcRGBAverage(bs, ref imgDetail.rgbValues);
                                Vector vectXYZ = HeMe.NewVect3(0, 0, 0);
                                // The average is scaled to 0 to 1 before the XYZ step, and Lab is
                                // then taken against the D50 white point. Example: an average red
                                // of 255 becomes 1.0.
                                colorTransValue.colorCalcRGBToXYZ.DoRGBToXYZ(imgDetail.rgbValues.Scale(1 / 255.0), vectXYZ);
                                ColorCalcLab cLab = new ColorCalcLab(new WhitePoint(WhitePoint.WPType.D50White).Xyz);
                                imgDetail.labValues = cLab.XyzToLab(vectXYZ);
                                feedback.Add(imgDetail);
                            }




                            // Calculate stride of source
                            int stride = bitmapFrame.PixelWidth * pxFormat.BitsPerPixel / 8;

                            // Create input bitmap
                            byte[] bits = new byte[stride * bitmapFrame.PixelHeight];
                            // Copy image data to source and destination buffers
                            bs.CopyPixels(bits, stride, 0);
                            // Do Transfomrm.
                            byte[] transformed = bits.Clone() as byte[];
                            // The pixel count passed is width times height, and the output buffer
                            // starts as a copy of the input, so its size matches.
                            NativeMethods.cmsDoTransform(colorTransValue.colorTransOutput, bits, transformed, (uint)(bitmapFrame.PixelWidth * bitmapFrame.PixelHeight));
                            // Every byte from the rounded fraction dWFactor of the buffer to its
                            // end is set to 255. Example: with 1000 bytes and dWFactor 0.8 the
                            // loop starts at 800, so bytes 800 to 999 become 255; a factor of 1 or
                            // more changes nothing. The preview pixels below get the same
                            // treatment.
                            for (int i = (int)(dWFactor * transformed.Length + 0.5); i < transformed.Length; i++)
                            {
                                transformed[i] = 255;
                            }
                            BitmapSource image;
                            image = BitmapSource.Create(
                         bitmapFrame.PixelWidth,
                         bitmapFrame.PixelHeight,
                         bitmapFrame.DpiX,
                         bitmapFrame.DpiY,
                         pxFormat,
                         null,
                         transformed,
                         stride);

                            // The preview runs the original pixels through the monitor transform,
                            // not the print result.
                            if (feedback != null)
                            {
                                // This bitmap is used for preview.
                                byte[] previewPixels = bits.Clone() as byte[];
                                NativeMethods.cmsDoTransform(colorTransValue.colorTransMonitor, bits, previewPixels, (uint)(bitmapFrame.PixelWidth * bitmapFrame.PixelHeight));
                                for (int i = (int)(dWFactor * previewPixels.Length + 0.5); i < previewPixels.Length; i++)
                                {
                                    previewPixels[i] = 255;
                                }

                                BitmapSource image1;
                                image1 = BitmapSource.Create(
                             bitmapFrame.PixelWidth,
                             bitmapFrame.PixelHeight,
                             bitmapFrame.DpiX,
                             bitmapFrame.DpiY,
                             pxFormat,
                             null,
                             previewPixels,
                             stride);
                                double dLargest = Math.Max(image1.Width, image1.Height);
                                // Scales the preview so its larger side becomes 50 units; the Max
                                // with 1 avoids dividing by zero. Example: a 200 by 100 image gets
                                // a scale of 0.25 and a 50 by 25 thumbnail.
                                double dscale = 50.0 / Math.Max(dLargest, 1);
                                imgDetail.img = new TransformedBitmap(image1, new ScaleTransform(dscale, dscale));

                            }
                            // The encoder matches the decoder's type so the image keeps its file
                            // format; decoders not listed get PNG.
                            BitmapEncoder bitmapEncoder;
                            // Encoder.
                            if (bitmapDecoder is PngBitmapDecoder)
                            {
                                bitmapEncoder = new PngBitmapEncoder();
                            }
                            else if (bitmapDecoder is WmpBitmapDecoder)
                            {
                                bitmapEncoder = new WmpBitmapEncoder();
                            }
                            else if (bitmapDecoder is JpegBitmapDecoder)
                            {
                                bitmapEncoder = new JpegBitmapEncoder();
                            }
                            else if (bitmapDecoder is TiffBitmapDecoder)
                            {
                                bitmapEncoder = new TiffBitmapEncoder();
                            }
                            else if (bitmapDecoder is GifBitmapDecoder)
                            {
                                bitmapEncoder = new GifBitmapEncoder();
                            }
                            else if (bitmapDecoder is BmpBitmapDecoder)
                            {
                                bitmapEncoder = new BmpBitmapEncoder();
                            }
                            else
                            {
                                bitmapEncoder = new PngBitmapEncoder();
                            }

                            // Only the print-transformed image is written back; the preview lives
                            // on in the feedback list.
                            bitmapEncoder.Frames.Add(BitmapFrame.Create(image));

                            // The new encoding replaces the original image stream, which is cut
                            // to its length.
                            stream.Position = 0;
                            bitmapEncoder.Save(stream);
                            stream.SetLength(stream.Position);
                            stream.Close();
                            nImage++;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The profiles and the document are closed whether the loop succeeds or throws.
                if (profileTo != IntPtr.Zero) NativeMethods.cmsCloseProfile(profileTo);
                if (profileMonitor != IntPtr.Zero) NativeMethods.cmsCloseProfile(profileMonitor);
                doc.Close();
            }
        }
        /// <summary>
        /// Rewinds both streams, copies the whole source in 64 KiB blocks and returns the number of
        /// bytes copied; both streams must support seeking. Bytes already in the destination beyond
        /// that count are left in place.
        /// </summary>
        public static int CopyStream(Stream sourceStream, Stream destStream)
        {
            byte[] buffer = new byte[65536]; // arbitrary
            int read;
            int count = 0;
            sourceStream.Seek(0, SeekOrigin.Begin);
            destStream.Seek(0, SeekOrigin.Begin);

            while ((read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                destStream.Write(buffer, 0, read);
                count += read;
            }
            return count;
        }
    }
}
