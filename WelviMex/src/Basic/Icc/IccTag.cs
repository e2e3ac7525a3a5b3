/*
 * Reads and writes ICC profile tags held as raw bytes, and exports lookup-table tags as TIFF
 * images or as lists of gamut-surface colours. CreateTagFromBin reads the tag type signature and
 * builds a typed subclass. That subclass's constructor stores the bytes and calls the virtual
 * ParseBinData, which starts from ParseTagBase and reads the type body from the returned reader.
 * Writing goes the other way: CreateBinData calls GenerateTagBase, writes its body to the returned
 * writer, then CloseCreateBinData copies the written bytes into BinData. Parsed values live in
 * subclass fields, so a change made through their properties reaches BinData only after
 * CreateBinData runs.
 */
using System;
using System.Linq;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using Matrix = MathNet.Numerics.LinearAlgebra.Matrix;
using System.IO;

using System.Security.Cryptography;
using Lp = WelviMex.Basic.Lcms.NativeMethods;
using MathNet.Numerics.LinearAlgebra;
using System.Collections.Generic;


namespace WelviMex.Basic.Icc
{
	#region ICC TAG

	/// <summary>
	/// Base for all tags; a tag whose type has no subclass keeps only its signature and raw bytes,
	/// because its ParseBinData and CreateBinData do nothing.
	/// </summary>
	[Serializable]
	public class IccTag : EdlObject
	{
		/// <summary>
		/// Filled by ParseTagBase or GenerateTagBase; carries the type signature of the tag's data.
		/// </summary>
		protected IccFormat.icTagBase tagBase;
		IccFormat.icTagSignature sigTagName;
		byte[] binData;
		public IccTag(IccFormat.icTagSignature sigTagName)
		{
			this.SigTagName = sigTagName;
		}
		public IccTag(IccFormat.icTagSignature sigTagName, byte[] binData)
		{
			this.SigTagName = sigTagName;
			this.BinData = binData;
			// ParseBinData is virtual, so the subclass override runs before the subclass
			// constructor body; any subclass field it touches must already exist through a field
			// initialiser, as in IccTagXYZ and IccTagLut8.
			this.ParseBinData();
		}
		#region OnlyForDesigner
		/// <summary>
		/// Reads the tag base structure from the start of BinData and returns the reader positioned
		/// just after it, so callers continue with the type-specific body.
		/// </summary>
		protected StructReader ParseTagBase()
		{
			StructReader stream = new StructReader(new MemoryStream(binData));
			tagBase = new IccFormat.icTagBase();
			object objTagBase = tagBase;
			stream.ReadObject(ref objTagBase);
			return stream;
		}
		protected StructWriter GenerateTagBase(IccFormat.icTagTypeSignature sig)
		{
			// The number is only the initial capacity; the MemoryStream grows past it, and ToArray
			// later returns only the bytes actually written.
			StructWriter stream = new StructWriter(new MemoryStream(100000));
			tagBase = new IccFormat.icTagBase();
			tagBase.sig = sig;
			object objTagBase = tagBase;
			stream.WriteObject(ref objTagBase);
			return stream;
		}
		protected void CloseCreateBinData(StructWriter writer)
		{
			// Must run after the whole body is written; ToArray copies the stream up to its length
			// and drops spare capacity.
			this.BinData = (writer.BaseStream as MemoryStream).ToArray();
		}
		#endregion

		#region VIRTUAL METHODS
		public virtual void ParseBinData()
		{
		}
		public virtual void CreateBinData()
		{
		}
#endregion
		public byte[] BinData { get => binData; 
			protected set => binData = value; }
		public IccFormat.icTagSignature SigTagName { get => sigTagName; 
			set => sigTagName = value; }
		internal IccFormat.icTagBase TagBase { get => tagBase; private set => tagBase = value; }

		#region OTHER METHODS
		/// <summary>
		/// Reads only the tag base to choose a subclass by type signature, then hands the full byte
		/// array to that subclass, which parses the base again. A type without a case comes back as
		/// a plain IccTag holding the unparsed bytes.
		/// </summary>
		public static IccTag CreateTagFromBin(IccFormat.icTagSignature sigTagName, byte[] tagData)
		{
			StructReader stream = new StructReader(new MemoryStream(tagData));
			IccFormat.icTagBase tagBase = new IccFormat.icTagBase();
			object objTagBase = tagBase;
			stream.ReadObject(ref objTagBase);
			switch (tagBase.sig)
			{
				case IccFormat.icTagTypeSignature.icSigLut16Type:
					return new IccTagLut16(sigTagName, tagData);
				case IccFormat.icTagTypeSignature.icSigLut8Type:
					return new IccTagLut8(sigTagName, tagData);
				case IccFormat.icTagTypeSignature.icSigXYZType:
					return new IccTagXYZ(sigTagName, tagData);
				case IccFormat.icTagTypeSignature.icSigTextType:
					return new IccTagText(sigTagName, tagData);
				case IccFormat.icTagTypeSignature.icSigTextDescriptionType:
					return new IccTagDesc(sigTagName, tagData);
				default:
					break;
			}
			return new IccTag(sigTagName, tagData);
		}

		#region LUTToBMP
		/// <summary>
		/// Writes the colour table of a three-input 16-bit lut as TIFF images, clutSqr pixels wide
		/// and clutPoints high: column cy*clutPoints+L, row clutPoints-c-1, so the last input runs
		/// bottom to top. With 17 points the image is 289 by 17, and grid point cy=1, L=2, c=0
		/// lands at column 19, row 16. The gamut table is used only when it has the same grid size
		/// and input count.
		/// </summary>
		public static void LutTagToBmp(IccTagLut16 tag, IccTagLut16 gamut, string fileName)
		{
			bool useGamut = gamut != null;
			useGamut = useGamut && (tag.ClutPoints == gamut.ClutPoints && tag.InputTables.Length == gamut.InputTables.Length);
			int outChan = tag.OutputTables.Length;
			int clutPoints = tag.ClutPoints;
			// nItems counts grid points for three inputs; the CLUT holds outChan 16-bit values per
			// point, ordered cy, L, c with c varying fastest.
			int nItems = clutPoints * clutPoints * clutPoints;
			bool applyAlpha = useGamut && outChan == 3;
			int gamutChan = outChan + (applyAlpha ? 1 : 0);
			int clutSqr = clutPoints * clutPoints;
			byte[] gamutSigma = new byte[nItems];
			// Up to four output channels fit in one 32-bit pixel per grid point; more channels are
			// written as one grayscale image each.
			if (outChan <= 4)
			{
				// Both pixel formats used here take four bytes per pixel, so gamutChan is set to 4
				// and stride is one row of clutSqr pixels.
				gamutChan = 4;
				int stride = clutSqr * gamutChan;
				byte[] data = new byte[nItems * gamutChan];
				for (int cy = 0; cy < clutPoints; cy++)
				{
					for (int L = 0; L < clutPoints; L++)
					{
						for (int c = 0; c < clutPoints; c++)
						{
							int iRaw = cy * clutPoints * clutPoints + L * clutPoints + c;
							int iMap = cy * clutPoints + L;
							int index = iMap * gamutChan + (clutPoints - c - 1) * stride;
							int indexGamut = iMap + (clutPoints - c - 1) * clutSqr;
							if (outChan == 4)
							{
								for (int ch = 0; ch < 4; ch++)
								{
									// Dividing by 256 keeps the high byte: 65535 becomes 255 and
									// 32768 becomes 128.
									data[index + ch] = (byte)(tag.Clut[iRaw * outChan + ch] / 256);
								}
								if (useGamut)
								{
									// The gamut value is read at grid index iRaw without a channel
									// factor, so one gamut value is taken per grid point.
									gamutSigma[indexGamut] = (byte)(gamut.Clut[iRaw] / 256);
								}
							}
							else
							{
								// Bgra32 stores blue first, so output channels 2, 1 and 0 fill
								// bytes 0, 1 and 2.
								data[index] = (byte)(tag.Clut[iRaw * outChan + 2] / 256);
								data[index + 1] = (byte)(tag.Clut[iRaw * outChan + 1] / 256);
								data[index + 2] = (byte)(tag.Clut[iRaw * outChan] / 256);
								if (useGamut)
								{
									// The gamut value becomes the alpha byte and is also kept for
									// the separate gamut image; without a gamut every pixel is
									// opaque.
									data[index + 3] = (byte)(gamut.Clut[iRaw] / 256);
									gamutSigma[indexGamut] = data[index + 3];
								}
								else
								{
									data[index + 3] = 255;
								}
							}
						}
					}
				}
				PixelFormat pixelFormat;
				if (outChan == 4)
				{
					pixelFormat = PixelFormats.Cmyk32;
				}
				else
				{
					pixelFormat = PixelFormats.Bgra32;
				}
				WriteTiff(clutSqr, clutPoints, pixelFormat, data, stride, fileName + ".tif");
			}
			else
			{
				byte[][] mches = new byte[outChan][];
				for (int g = 0; g < outChan; g++)
				{
					mches[g] = new byte[nItems * gamutChan];
				}
				for (int cy = 0; cy < clutPoints; cy++)
				{
					for (int L = 0; L < clutPoints; L++)
					{
						for (int c = 0; c < clutPoints; c++)
						{
							int iRaw = cy * clutPoints * clutPoints + L * clutPoints + c;
							// Same pixel position as in the packed case, but at one byte per
							// pixel, so there is no channel factor.
							int indexGamut = cy * clutPoints + L + (clutPoints - c - 1) * clutSqr; ;
							for (int h = 0; h < outChan; h++)
							{
								mches[h][indexGamut] = (byte)(tag.Clut[iRaw * outChan + h] / 256);
							}
							if (useGamut)
							{
								gamutSigma[indexGamut] = (byte)(gamut.Clut[iRaw] / 256);
							}
						}
					}
				}

				for (int g = 0; g < outChan; g++)
				{
					// Each file name gets the channel number appended, so channel 0 of "out" goes
					// to out0.tif.
					WriteTiff(clutSqr, clutPoints, PixelFormats.Gray8, mches[g], clutSqr, fileName + g.ToString() + ".tif");
				}
			}
			if (useGamut)
			{
				// gamutSigma is filled in both branches, so the gamut image is written for any
				// output channel count.
				WriteTiff(clutSqr, clutPoints, PixelFormats.Gray8, gamutSigma, clutSqr, fileName + "_gamut.tif");
			}
		}

		/// <summary>
		/// Encodes one frame at 96 dpi with no palette; FileMode.Create overwrites an existing
		/// file.
		/// </summary>
		private static void WriteTiff(int nWidth, int nCount,
 PixelFormat pixelFormat, byte[] rawBitMap, int nStride, string fileName)
		{
			BitmapSource bmp = BitmapSource.Create(nWidth, nCount, 96d, 96d,
				 pixelFormat, null, rawBitMap, nStride);
			using (FileStream stream = new FileStream(fileName, FileMode.Create))
			{
				TiffBitmapEncoder encoder = new TiffBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bmp));
				encoder.Save(stream);
			}
		}

        /// <summary>
        /// Matches exact runtime types only, so a class derived from either lut type, or any other
        /// tag, yields null; a null input throws on GetType.
        /// </summary>
        public static IccTagLut16 Return16BitLutTagQuickNDirty(object inputTag)
        {
            IccTagLut16 lut16 = null;
            if (inputTag.GetType() == typeof(IccTagLut16))
            {
                lut16 = inputTag as IccTagLut16;
            }
            else if (inputTag.GetType() == typeof(IccTagLut8))
            {
                lut16 = Convert8to16LutTagQuickNDirty(inputTag as IccTagLut8);
            }
            return lut16;
        }
        /// <summary>
        /// Builds a new lut16 with the BToA1 tag signature whatever the source tag was, copying the
        /// grid size and CLUT but not the 8-bit tables or the matrix.
        /// </summary>
        private static IccTagLut16 Convert8to16LutTagQuickNDirty(IccTagLut8 lut8Bit)
        {
            IccTagLut16 lut16Bit = new IccTagLut16(IccFormat.icTagSignature.icSigBToA1Tag);
            lut16Bit.ClutPoints = lut8Bit.ClutPoints;
            ushort[] clut = new ushort[lut8Bit.Clut.Length];
            for (int i = 0; i < clut.Length; i++)
            {
                // Multiplying by 257 maps 0..255 onto the full 0..65535 range exactly: 255 becomes
                // 65535 and 128 becomes 32896.
                clut[i] = (ushort)(lut8Bit.Clut[i] * 257);
            }
            lut16Bit.Clut = clut;
            // The 8-bit input and output tables are replaced by default tables with the same
            // channel counts.
            lut16Bit.InputTables = IccTagLut16.GenDefaultTable(lut8Bit.InputTables.Length);
            lut16Bit.OutputTables = IccTagLut16.GenDefaultTable(lut8Bit.OutputTables.Length);
            return lut16Bit;
        }
        #endregion

        #region List
        /// <summary>
        /// A grid point is in gamut when its gamut CLUT value is 0. Coordinates outside the grid
        /// count as out of gamut and leave index at -1, which lets GamutToList find surface points
        /// by probing neighbours.
        /// </summary>
        private static bool IsInGamut(int L, int a, int b, IccTagLut8 gamut, out int index)
		{
			int ClutP = gamut.ClutPoints;
			index = -1;
			if (L < 0 || L >= ClutP || a < 0 || a >= ClutP || b < 0 || b >= ClutP)
			{
				return false;
			}
			// Flat index with b varying fastest, one gamut value per grid point.
			index = L * ClutP * ClutP + a * ClutP + b;
			return gamut.Clut[index] == 0;
		}
		/// <summary>
		/// Returns the in-gamut grid points on the gamut surface, each with its Lab position and
		/// the tag's colour at that point; allInGamut counts every in-gamut point, surface or not.
		/// A null gamut gives an empty list and a count of 0. The tag is indexed with the gamut's
		/// grid positions, so both tables must share one grid layout.
		/// </summary>
		public static List<GamutElement> GamutToList(IccTagLut8 gamut, IccTagLut16 tag, out int allInGamut)
		{
			List<GamutElement> list = new List<GamutElement>();
			allInGamut = 0;
			int nChans = tag.OutputTables.Length;
			if (gamut != null)
			{
				int clutP = gamut.ClutPoints;
				for (int L = 0; L < clutP; L++)
				{
					for (int a = 0; a < clutP; a++)
					{
						for (int b = 0; b < clutP; b++)
						{
							int index;
							bool currentIsGamut = IsInGamut(L, a, b, gamut, out index);
							if (!currentIsGamut)
							{
								continue;
							}
							allInGamut++;
							int neighbour;
							// A point whose six axis neighbours are all in gamut is interior and
							// skipped; a neighbour past the grid edge counts as out, so in-gamut
							// points on the grid faces are kept.
							if (IsInGamut(L + 1, a, b, gamut, out neighbour) &&
							IsInGamut(L - 1, a, b, gamut, out neighbour) &&
							IsInGamut(L, a + 1, b, gamut, out neighbour) &&
							IsInGamut(L, a - 1, b, gamut, out neighbour) &&
							IsInGamut(L, a, b + 1, gamut, out neighbour) &&
							IsInGamut(L, a, b - 1, gamut, out neighbour))
							{
								continue;
							}
							GamutElement element = new GamutElement();
							element.lab = new Vector(3);
							// Grid indices map to L 0..100 and to a, b -128..127. With 33 points
							// the a, b step is 255/32 = 7.97, so index 16 gives -0.5 and index 32
							// gives 127.
							element.lab[0] = 100 / ((double)(clutP - 1)) * L;
							element.lab[1] = 255 / ((double)(clutP - 1)) * a - 128;
							element.lab[2] = 255 / ((double)(clutP - 1)) * b - 128;
							// Takes the tag's first three output channels at this grid point and
							// scales them from 0..65535 to 0..1.
							int i = index * nChans;
							Vector rgb = HeMe.NewVect3(tag.Clut[i], tag.Clut[i + 1], tag.Clut[i + 2]);
							element.rgb = rgb / 65535;
							list.Add(element);
						}
					}
				}
			}
			return list;
		}
		#endregion
		#endregion
	}
	#endregion

	#region ICC TagDesc

	/// <summary>
	/// Text description tag: an ASCII string followed by a UTF-16 copy, both built from the same
	/// text.
	/// </summary>
	[Serializable]
	public class IccTagDesc : IccTag
	{
		string text;
		public IccTagDesc(IccFormat.icTagSignature sig, byte[] bin) : base(sig, bin)
		{
		}
		public IccTagDesc(IccFormat.icTagSignature sig) : base(sig)
		{
		}
		public override void ParseBinData()
		{
			StructReader stream = base.ParseTagBase();

			IccFormat.icTextDescription desc = new IccFormat.icTextDescription();
			object objdesc = desc;
			stream.ReadObject(ref objdesc);
			// Decodes only the ASCII part; the Unicode part of the structure is not used when
			// reading.
			text = System.Text.ASCIIEncoding.ASCII.GetString(desc.desc);
		}
		public override void CreateBinData()
		{
			StructWriter stream = base.GenerateTagBase(IccFormat.icTagTypeSignature.icSigTextDescriptionType);

			IccFormat.icTextDescription desc = new IccFormat.icTextDescription();
			// text carries the trailing NUL added by the Text setter, so count includes it: "abc"
			// gives count 4.
			desc.desc = System.Text.ASCIIEncoding.ASCII.GetBytes(text);
			desc.count = (uint)desc.desc.Length;

			byte[] uc = System.Text.Encoding.Unicode.GetBytes(text);
			// UTF-16 uses two bytes per code unit, so ucCount is the number of code units (4 for
			// "abc" plus NUL); BlockCopy moves the bytes into the short array unchanged.
			desc.ucCount = (uint)uc.Length / 2;
			desc.ucDesc = new short[desc.ucCount];
			System.Buffer.BlockCopy(uc, 0, desc.ucDesc, 0, uc.Length);

			object objdesc = desc;
			stream.WriteObject(ref objdesc);
			base.CloseCreateBinData(stream);
		}
		/// <summary>
		/// The setter keeps exactly one trailing NUL in the stored text, which CreateBinData writes
		/// out; the getter returns the text with it removed. A null value throws on EndsWith.
		/// </summary>
		public string Text { get => HeMe.StripZeroTrailing(text); set  {
				if (value.EndsWith("\0"))
				{
					text = value;
				}
				else
				{
					text = value + '\0';
				} } }
	}
	#endregion

	#region ICC TagText

	/// <summary>
	/// Text tag: every byte after the tag base belongs to the string.
	/// </summary>
	[Serializable]
	public class IccTagText : IccTag
	{
		string text;
		public IccTagText(IccFormat.icTagSignature sig, byte[] bin) : base(sig, bin)
		{
		}
		public IccTagText(IccFormat.icTagSignature sig) : base(sig)
		{
		}
		public override void ParseBinData()
		{
			StructReader stream = base.ParseTagBase();
			// Reads all bytes left after the tag base, so any padding or NUL ends up in text; the
			// Text getter removes trailing zeros.
			int leng = (int)(stream.BaseStream.Length - stream.BaseStream.Position);
			byte[] bin = stream.ReadBytes(leng);
			text = System.Text.ASCIIEncoding.ASCII.GetString(bin);
		}

		public override void CreateBinData()
		{
			StructWriter stream = base.GenerateTagBase(IccFormat.icTagTypeSignature.icSigTextType);

			byte[] bin = System.Text.ASCIIEncoding.ASCII.GetBytes(text);
			// Written with its trailing NUL and no count field; reading relies on the tag's length
			// instead.
			stream.Write(bin);

			base.CloseCreateBinData(stream);
		}
		public string Text
		{
			get => HeMe.StripZeroTrailing(text);
			set
			{
				if (value.EndsWith("\0"))
				{
					text = value;
				}
				else
				{
					text = value + '\0';
				}
			}
		}
	}
	#endregion

	#region ICC TagXYZ

	/// <summary>
	/// Single XYZ number tag, converted between three fixed-point values and doubles.
	/// </summary>
	[Serializable]
	public class IccTagXYZ : IccTag
	{
		// Initialised before the base constructor, which parses the tag.
		Vector xyz = new Vector(3);

		public IccTagXYZ(IccFormat.icTagSignature sig, byte[] bin) : base(sig, bin)
		{
		}

		public IccTagXYZ(IccFormat.icTagSignature sig) : base(sig)
		{
		}
		public override void ParseBinData()
		{
			StructReader stream = base.ParseTagBase();
			IccFormat.icXYZNumber xyzNumber = new IccFormat.icXYZNumber();
			object obj = xyzNumber;
			stream.ReadObject(ref obj);
			this.xyz[0] = IccProfile.S15f16toD(xyzNumber.X);
			this.xyz[1] = IccProfile.S15f16toD(xyzNumber.Y);
			this.xyz[2] = IccProfile.S15f16toD(xyzNumber.Z);
		}

		public override void CreateBinData()
		{
			StructWriter stream = base.GenerateTagBase(IccFormat.icTagTypeSignature.icSigXYZType);

			IccFormat.icXYZNumber xyzNumber = new IccFormat.icXYZNumber();
			object obj = xyzNumber;
			xyzNumber.X = IccProfile.DtoS15f16(xyz[0]);
			xyzNumber.Y = IccProfile.DtoS15f16(xyz[1]);
			xyzNumber.Z = IccProfile.DtoS15f16(xyz[2]);

			stream.WriteObject(ref obj);

			base.CloseCreateBinData(stream);
		}
		public Vector Xyz { get => xyz; set => xyz = value; }
	}
	#endregion

	#region ICC TagLut8Type

	/// <summary>
	/// Each color data element in the 8-bit lut tag is one byte in length. 
	/// Each device channel is padded to 256 bytes as required and the
	///  CLUT portion of the structure is padded until the next 4-byte boundary. 
	///  The result might look like below (N is the number of color channel):
	/// 8 bit structure: 
	///uInt8Number  inputChan       Input Channels (Number(1))
	///uInt8Number	 outputChan      Ouput Channels (Number(1))
	///uInt8Number  clutPoints		Number of grid points (Number(1))
	///uInt8Number  padding         Pad out to word (Number(1))
	/// </summary>
	[Serializable]
	public class IccTagLut8 : IccTag
	{
		/// <summary>
		/// One 256-entry table per input channel, stored in the tag ahead of the CLUT.
		/// </summary>
		byte[][] inputTables;
		byte[][] outputTables;
		/// <summary>
		/// Grid points per input dimension; the CLUT has clutPoints raised to the input count
		/// points.
		/// </summary>
		byte clutPoints;
		byte[] clut;
		// Identity 3x3 matrix, kept when nothing is parsed; initialised before the base
		// constructor, which parses the tag.
		Matrix eMatrix = new Matrix(3, 1.0);
		public IccTagLut8(IccFormat.icTagSignature sig, byte[] bin) : base(sig, bin)
		{
		}
		public IccTagLut8(IccFormat.icTagSignature sig) : base(sig)
		{
		}
		/// <summary>
		/// Reads in tag order: a header with channel counts, grid size and 3x3 matrix, then one
		/// 256-byte table per input, then the CLUT, then one 256-byte table per output. Each array
		/// is sized before it is passed to ReadObject.
		/// </summary>
		public override void ParseBinData()
		{
			StructReader stream = base.ParseTagBase();

			IccFormat.icLut8 lut8 = new IccFormat.icLut8();

			object objlut8 = lut8;
			stream.ReadObject(ref objlut8);

			this.clutPoints = lut8.clutPoints;
			byte inputChan = lut8.inputChan;
			byte outputChan = lut8.outputChan;
			eMatrix[0, 0] = IccProfile.S15f16toD(lut8.e00);
			eMatrix[0, 1] = IccProfile.S15f16toD(lut8.e01);
			eMatrix[0, 2] = IccProfile.S15f16toD(lut8.e02);
			eMatrix[1, 0] = IccProfile.S15f16toD(lut8.e10);
			eMatrix[1, 1] = IccProfile.S15f16toD(lut8.e11);
			eMatrix[1, 2] = IccProfile.S15f16toD(lut8.e12);
			eMatrix[2, 0] = IccProfile.S15f16toD(lut8.e20);
			eMatrix[2, 1] = IccProfile.S15f16toD(lut8.e21);
			eMatrix[2, 2] = IccProfile.S15f16toD(lut8.e22);

			this.inputTables = new byte[inputChan][];
			for (int i = 0; i < inputChan; i++)
			{
				this.inputTables[i] = new byte[256];
				objlut8 = inputTables[i];
				stream.ReadObject(ref objlut8);
			}
			// n = clutPoints^inputChan: 3 inputs with 17 points give 4913 points, and with 4
			// outputs the CLUT is 19652 bytes; 0 inputs give 1 point.
			int n = 1;
			for (int i = 0; i < inputChan; i++)
			{
				n = n * clutPoints;
			}
			this.clut = new byte[n * outputChan];
			objlut8 = this.clut;
			stream.ReadObject(ref objlut8);

			this.outputTables = new byte[outputChan][];
			for (int i = 0; i < outputChan; i++)
			{
				this.outputTables[i] = new byte[256];
				objlut8 = outputTables[i];
				stream.ReadObject(ref objlut8);
			}
		}

		/// <summary>
		/// Writes in the same order ParseBinData reads; channel counts come from the table array
		/// lengths cast to byte, so InputTables, OutputTables and Clut must all be set first.
		/// </summary>
		public override void CreateBinData()
		{
			StructWriter stream = base.GenerateTagBase(IccFormat.icTagTypeSignature.icSigLut8Type);

			IccFormat.icLut8 lut8 = new IccFormat.icLut8();
			lut8.inputChan = (byte)this.inputTables.Length;
			lut8.outputChan = (byte)this.outputTables.Length;
			lut8.clutPoints = this.clutPoints;
			lut8.e00 = IccProfile.DtoS15f16(eMatrix[0, 0]);
			lut8.e01 = IccProfile.DtoS15f16(eMatrix[0, 1]);
			lut8.e02 = IccProfile.DtoS15f16(eMatrix[0, 2]);
			lut8.e10 = IccProfile.DtoS15f16(eMatrix[1, 0]);
			lut8.e11 = IccProfile.DtoS15f16(eMatrix[1, 1]);
			lut8.e12 = IccProfile.DtoS15f16(eMatrix[1, 2]);
			lut8.e20 = IccProfile.DtoS15f16(eMatrix[2, 0]);
			lut8.e21 = IccProfile.DtoS15f16(eMatrix[2, 1]);
			lut8.e22 = IccProfile.DtoS15f16(eMatrix[2, 2]);

			object objlut8 = lut8;
			stream.WriteObject(ref objlut8);

			for (int i = 0; i < inputTables.Length; i++)
			{
				objlut8 = inputTables[i];
				stream.WriteObject(ref objlut8);
			}
			objlut8 = clut;
			stream.WriteObject(ref objlut8);

			for (int i = 0; i < outputTables.Length; i++)
			{
				objlut8 = outputTables[i];
				stream.WriteObject(ref objlut8);
			}
			base.CloseCreateBinData(stream);
		}

		public byte[][] InputTables { get => inputTables; set {
				CheckInOutTable(value);
				inputTables = value; } }
		public byte[][] OutputTables { get => outputTables; set {
				CheckInOutTable(value);
				outputTables = value;
			} }
		/// <summary>
		/// Not checked against the CLUT length; after changing it, Clut must be resized to match
		/// before CreateBinData, or the written table will not read back.
		/// </summary>
		public byte ClutPoints { get => clutPoints; set => clutPoints = value; }
		public byte[] Clut { get => clut; set => clut = value; }
		/// <summary>
		/// Every table must hold exactly 256 entries; an empty outer array passes, and a null one
		/// throws.
		/// </summary>
		private void CheckInOutTable(byte[][] tables)
		{
			for (int c = 0; c < tables.Length; c++)
			{
				if (tables[c].Length != 256)
				{
					throw new Exception(Properties.Resources.Error_In_lut8Type_we_need_256_items); ;
				}
			}
		}
		/// <summary>
		/// Builds an identity ramp per channel: entry i holds i, so 0 maps to 0 and 255 to 255.
		/// </summary>
		public static byte[][] GenDefaultTable(int nChannels)
		{
			byte[][] sas = new byte[nChannels][];
			for (int c = 0; c < nChannels; c++)
			{
				sas[c] = new byte[256];
				for (int i = 0; i < 256; i++)
				{
					sas[c][i] = (byte)i;
				}
			}
			return sas;
		}
	}
	#endregion
}
