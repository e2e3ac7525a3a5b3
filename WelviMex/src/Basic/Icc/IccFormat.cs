using System;
using System.Linq;
using WelviMex.Basic;

namespace WelviMex.Basic.Icc


{
		public class IccFormat
		{
			/// <summary>
			/// Public static fields rather than const, so any code can reassign them at run time;
			/// read them as stored values, not as fixed literals.
			/// </summary>
			public static uint icMagicWelviMex = 1162103891u;
			/// <summary>
			/// Header.magic is compared against this value to accept a file as a profile, so
			/// changing it breaks reading of every existing profile.
			/// </summary>
			public static uint icMagicNumber = 1633907568u;
			/// <summary>
			/// Header.version holds one of these two values, and the version decides which tag
			/// types are expected.
			/// </summary>
			public static uint icVersionNumber = 34603008u;
			public static uint icVersionNumberV4 = 67108864u;
			/// <summary>
			/// Bit 0 of icScreening.screeningFlag, so the True and False values differ only in that
			/// bit.
			/// </summary>
			public static uint icPrtrDefaultScreensFalse = 0u;
			public static uint icPrtrDefaultScreensTrue = 1u;
			/// <summary>
			/// Bit 1 of screeningFlag, so LinesPerCm is just that bit cleared. For example, a flag
			/// of 3 means printer default screens, in lines per inch.
			/// </summary>
			public static uint icLinesPerInch = 2u;
			public static uint icLinesPerCm = 0u;
			/// <summary>
			/// Bit 0 of header.attributes, and icGlossy/icMatte below use bit 1. These values are
			/// OR-ed together, so Transparency with Matte gives 3.
			/// </summary>
			public static uint icReflective = 0u;
			public static uint icTransparency = 1u;
			public static uint icGlossy = 0u;
			public static uint icMatte = 2u;
			/// <summary>
			/// Bits 0 and 1 of header.flags, which combine the same way. For example, 3 means
			/// embedded and used with embedded data only.
			/// </summary>
			public static uint icEmbeddedProfileFalse = 0u;
			public static uint icEmbeddedProfileTrue = 1u;
			public static uint icUseAnywhere = 0u;
			public static uint icUseWithEmbeddedDataOnly = 2u;
			/// <summary>
			/// Values for icData.dataFlag.
			/// </summary>
			public static uint icAsciiData = 0u;
			public static uint icBinaryData = 1u;
			/// <summary>
			/// Shares its value with several of the flags above, so a raw value of 1 cannot say
			/// which constant was meant.
			/// </summary>
			public static uint icAny = 1u;
       
			/// <summary>
			/// Each value is four ASCII characters packed big-endian into a uint, as the trailing
			/// comments show. Here is a worked example: 'XYZ ' is 0x58,0x59,0x5A,0x20.
			/// </summary>
			public enum icColorSpaceSignature : uint
			{
				icSigXYZData = 0x58595A20,	// 'XYZ '
				icSigLabData = 0x4C616220,	// 'Lab '
				icSigLuvData = 0x4C757620,	// 'Luv '
				icSigYCbCrData = 0x59436272,	// 'YCbr'
				icSigYxyData = 0x59787920,	// 'Yxy '
				icSigRgbData = 0x52474220,	// 'RGB '
				icSigGrayData = 0x47524159,	// 'GRAY'
				icSigHsvData = 0x48535620,	// 'HSV '
				icSigHlsData = 0x484C5320,	// 'HLS '
				icSigCmykData = 0x434D594B,	// 'CMYK'
				icSigCmyData = 0x434D5920,	// 'CMY '
				icSigMCH1Data = 0x31434C52,	// '1CLR'
				icSigMCH2Data = 0x32434C52,	// '2CLR'
				icSigMCH3Data = 0x33434C52,	// '3CLR'
				icSigMCH4Data = 0x34434C52,	// '4CLR'
				icSigMCH5Data = 0x35434C52,	// '5CLR'
				icSigMCH6Data = 0x36434C52,	// '6CLR'
				icSigMCH7Data = 0x37434C52,	// '7CLR'
				icSigMCH8Data = 0x38434C52,	// '8CLR'
				icSigMCH9Data = 0x39434C52,	// '9CLR'
				icSigMCHAData = 0x41434C52,	// 'ACLR'
				icSigMCHBData = 0x42434C52,	// 'BCLR'
				icSigMCHCData = 0x43434C52,	// 'CCLR'
				icSigMCHDData = 0x44434C52,	// 'DCLR'
				icSigMCHEData = 0x45434C52,	// 'ECLR'
				icSigMCHFData = 0x46434C52,	// 'FCLR'
				icSigMCHGData = 0x47434C52,	// 'GCLR'
				icSigNamedData = 0x6e6d636c,// 'nmcl' /* yuck */
				/// <summary>
				/// These names repeat the values of icSigMCH1Data through icSigMCHGData. Because
				/// they alias, Enum.ToString and Enum.GetName may return either name for the same
				/// value, so code that round-trips through names must not depend on which one it
				/// gets.
				/// </summary>
				icSig1colorData = 0x31434C52,	// '1CLR' /* WARNING PCS DEP */
				icSig2colorData = 0x32434C52,	// '2CLR' /* WARNING PCS DEP */
				icSig3colorData = 0x33434C52,	// '3CLR' /* WARNING PCS DEP */
				icSig4colorData = 0x34434C52,	// '4CLR' /* WARNING PCS DEP */
				icSig5colorData = 0x35434C52,	// '5CLR' /* WARNING PCS DEP */
				icSig6colorData = 0x36434C52,	// '6CLR' /* WARNING PCS DEP */
				icSig7colorData = 0x37434C52,	// '7CLR' /* WARNING PCS DEP */
				icSig8colorData = 0x38434C52,	// '8CLR' /* WARNING PCS DEP */
				icSig9colorData = 0x39434C52,	// '9CLR' /* WARNING PCS DEP */
				icSig10colorData = 0x41434C52,	// 'ACLR' /* WARNING PCS DEP */
				icSig11colorData = 0x42434C52,	// 'BCLR' /* WARNING PCS DEP */
				icSig12colorData = 0x43434C52,	// 'CCLR' /* WARNING PCS DEP */
				icSig13colorData = 0x44434C52,	// 'DCLR' /* WARNING PCS DEP */
				icSig14colorData = 0x45434C52,	// 'ECLR' /* WARNING PCS DEP */
				icSig15colorData = 0x46434C52,	// 'FCLR' /* WARNING PCS DEP */
				icSig16colorData = 0x47434C52,	// 'GCLR' /* WARNING PCS DEP */
				/// <summary>
				/// The all-ones sentinel covers the full uint range, so any 32-bit value read from
				/// a file still fits the enum even when it has no name.
				/// </summary>
				icMaxEnumData = 0xFFFFFFFF
			}

			public enum icProfileClassSignature : uint
			{
				icSigInputClass = 0x73636E72,	// 'scnr' /* Device profiles */
				icSigDisplayClass = 0x6D6E7472,	// 'mntr'
				icSigOutputClass = 0x70727472,	// 'prtr'

				icSigLinkClass = 0x6C696E6B,	// 'link' /* Abstract profiles */
				icSigAbstractClass = 0x61627374,// 'abst'

				icSigColorSpaceClass = 0x73706163,// 'spac' /* ColorSpace profiles */

				/// <summary>
				/// Same value as icColorSpaceSignature.icSigNamedData.
				/// </summary>
				icSigNamedColorClass = 0x6e6d636C,// 'nmcl' /* Named color profiles */
				icMaxEnumClass = 0xFFFFFFFF
			}

			public enum icPlatformSignature : uint
			{
				icSigMacintosh = 0x4150504C,//APPL
				icSigMicrosoft = 0x4D534654,//MSFT
				icSigSolaris = 0x53554E57,//SUNW
				icSigSGI = 0x53474920,//SGI
				icSigTaligent = 0x54474E54,//TGNT

				icMaxEnumPlatform = 0xFFFFFFFF
			}

			[Serializable]
			public class icInt8Array
			{
				public sbyte[] data;
			}
			[Serializable]
			public class icUInt8Array
			{
				public byte[] data;
			}
			[Serializable]
			public class icUInt16Array
			{
				public ushort[] data;
			}
			[Serializable]
			public class icInt16Array
			{
				public Int16[] data;
			}
			[Serializable]
			public class icUInt32Array
			{
				public UInt32[] data;
			}
			[Serializable]
			public class icInt32Array
			{
				public Int32[] data;
			}
			[Serializable]
			public class icUInt64Array
			{
				public UInt64[] data;
			}
			[Serializable]
			public class icInt64Array
			{
				public Int64[] data;
			}
			[Serializable]
			public class icU16Fixed16Array
			{
				/// <summary>
				/// Each uint is a u16Fixed16 value, so 1.0 is stored as 0x00010000 = 65536.
				/// </summary>
				public UInt32[] data;
			}
			[Serializable]
			public class icS15Fixed16Array
			{
				/// <summary>
				/// Each int is an s15Fixed16 value: 1.0 = 65536 and -0.5 = -32768.
				/// </summary>
				public Int32[] data;
			}

			[Serializable]
			public class icDateTimeNumber
			{
				public UInt16 year;
				public UInt16 month;
				public UInt16 day;
				public UInt16 hours;
				public UInt16 minutes;
				public UInt16 seconds;
			}
			[Serializable]
			public class icXYZNumber
			{
				/// <summary>
				/// These are s15Fixed16 like icS15Fixed16Array, so a Y of 1.0 is 65536. Three of
				/// them make 12 bytes.
				/// </summary>
				public Int32 X;
				public Int32 Y;
				public Int32 Z;
			}
			[Serializable]
			public class icXYZArray
			{
				public icXYZNumber[] data;
			}

			[Serializable]
			public class icCurve
			{
				/// <summary>
				/// Held separately from data.Length, so the two can disagree. Any writer must keep
				/// them equal.
				/// </summary>
				public uint count;	// Number of entries
				public ushort[] data;
			}
			[Serializable]
			public class icParametricCurve
			{
				public ushort funcType;
				public ushort pad;
				public int gamma;
			}

			[Serializable]
			public class icParametricCurveFull
			{
				public ushort funcType;
				public ushort pad;
				public int gamma;
				public int a;
				public int b;
				public int c;
				public int d;
				public int e;
				public int f;
			}

			[Serializable]
			public class icData
			{
				public uint dataFlag;	/* 0 = ASCII, 1 = Binary */
				public sbyte[] data;	/* Data */
			}

			/// <summary>
			/// The fixed part here is 4 bytes of counts and padding plus nine 4-byte matrix
			/// entries, which makes 40 bytes, followed by two ushorts. The e00..e22 fields are the
			/// 3x3 matrix in row-major order.
			/// </summary>
			[Serializable]
			public class icLut16
			{
				public byte inputChan;	/* Num of input channels */
				public byte outputChan;/* Num of output channels */
				public byte clutPoints;/* Num of grid points */
				public sbyte pad;		/* Padding for byte alignment */
				public int e00;		/* e00 in the 3 * 3 * Array */
				public int e01;		/* e01... */
				public int e02;
				public int e10;
				public int e11;
				public int e12;
				public int e20;
				public int e21;
				public int e22;
				public ushort inputEnt;		/* Input LUT with 256 * inputChan */
				public ushort outputEnt;	/* Output LUT with 256 * outputChan */
			}

			[Serializable]
			public class icLut8
			{
				public byte inputChan;	/* Num of input channels */
				public byte outputChan;/* Num of output channels */
				public byte clutPoints;/* Num of grid points */
				public sbyte pad;		/* Padding for byte alignment */
				public int e00;		/* e00 in the 3 * 3 * Array */
				public int e01;		/* e01... */
				public int e02;
				public int e10;
				public int e11;
				public int e12;
				public int e20;
				public int e21;
				public int e22;
				/* Followed by other structures */
			}

			[Serializable]
			public class icCLutStruct
			{
				[ArraySize(16)]
				public byte[] gridPoints;
				/// <summary>
				/// The precision is in bytes, so the size of the grid data depends on it.
				/// </summary>
				public byte prec;	/* 1 or 2 bytes per sample */
				public byte pad1;
				public byte pad2;
				public byte pad3;
				/* Followed by other structures */
			};
			[Serializable]
			public class icLutAtoB
			{
				public byte inputChan;	    /* Num of input channels */
				public byte outputChan;    /* Num of output channels */
				public byte pad1;		    /* Padding */
				public byte pad2;		   /* Padding */
				/// <summary>
				/// These offsets count from the start of the tag, the icTagBase, not from the start
				/// of this record. Zero is how an element is left out.
				/// </summary>
				public uint offsetB;	    /* Offsets from the start of the tag to the data elements */
				public uint offsetMat;	    /* ditto */
				public uint offsetM;	    /* ditto */
				public uint offsetC;	    /* ditto */
				public uint offsetA;	    /* ditto */
			}

			[Serializable]
			public class icLutBtoA
			{
				public byte inputChan;	    /* Num of input channels */
				public byte outputChan;    /* Num of output channels */
				public byte pad1;		    /* byte alignment */
				public byte pad2;		   /* byte alignment */
				public uint offsetB;	    /* Offsets from the start of the tag to the data elements */
				public uint offsetMat;	    /* ditto */
				public uint offsetM;	    /* ditto */
				public uint offsetC;	    /* ditto */
				public uint offsetA;	    /* ditto */
				/* Followed by other structures */
			}

			public enum icStandardObserver : uint
			{
				icStdObsUnknown = 0x00000000,	/* unknown */
				icStdObs1931TwoDegrees = 0x00000001,	/* 1931 */
				icStdObs1964TenDegrees = 0x00000002,	/* 1964 */
				icMaxStdObs = 0xFFFFFFFF
			}

			[Serializable]
			public class icMeasurement
			{
				/// <summary>
				/// Each of these enums has a uint underlying type, so each takes 4 bytes in the
				/// serialized record, matching the uInt32Number notes.
				/// </summary>
				public icStandardObserver stdObserver; //uInt32Number
				public icXYZNumber backing; //XYZNumber
				public icMeasurementGeometry geometry; //uInt32Number
				public icMeasurementFlare flare; //uInt32Number
				public icIlluminant illuminant; //uInt32Number
			}
			public enum icIlluminant : uint
			{
				icIlluminantUnknown = 0x00000000,
				icIlluminantD50 = 0x00000001,
				icIlluminantD65 = 0x00000002,
				icIlluminantD93 = 0x00000003,
				icIlluminantF2 = 0x00000004,
				icIlluminantD55 = 0x00000005,
				icIlluminantA = 0x00000006,
				icIlluminantEquiPowerE = 0x00000007,
				icIlluminantF8 = 0x00000008,
				icMaxEnumIluminant = 0xFFFFFFFF
			}
			public enum icMeasurementGeometry : uint
			{
				icGeometryUnknown = 0x00000000,	/* unknown */
				icGeometry045or450 = 0x00000001,	/* 0/45, 45/0 */
				icGeometry0dord0 = 0x00000002,	/* 0/d or d/0 */
				icMaxGeometry = 0xFFFFFFFF
			}
			public enum icMeasurementFlare : uint
			{
				icFlare0 = 0x00000000,	/* 0% flare */
				icFlare100 = 0x00000001,	/* 100% flare */
				icMaxFlare = 0xFFFFFFFF
			}
			[Serializable]
			public class icNamedColor2
			{
				public uint vendorFlag;	/* Device manufacturer specific */
				public uint count;	    /* # colors */
				public uint nDeviceCoords;	/* # channels */
                /// <summary>
                /// The fixed length sets a byte count independent of the name text. Shorter names
                /// are padded and longer ones cut to 32.
                /// </summary>
                [ArraySize(32)]
				public sbyte[] prefix;            // Prefix for names
                [ArraySize(32)]
                public sbyte[] suffix;            // Suffix for names
                public sbyte[] data;	// Dynamic array
			};

			[Serializable]
			public class icDescStruct
			{
				public uint deviceMfg;	/* Device Manufacturer */
				public uint deviceModel;	/* Device Model */
				public ulong attributes;	/* Device attributes */
				public icTechnologySignature technology;	/* Technology signature */
				public sbyte[] data;	/* ASCII followed by unicode */
			};

			[Serializable]
			public class icProfileSequenceDesc
			{
				/// <summary>
				/// The ArrayCount attribute marks a field that carries the length of the array that
				/// follows it.
				/// </summary>
				[ArrayCount]
				public uint count;
				public byte[] data;
			};

			[Serializable]
			public class icTextDescription
			{
				[ArrayCount]
				public uint count;  // Description length
				public byte[] desc; // NULL terminated ascii string
				public uint ucLangCode; // UniCode language code
				/// <summary>
				/// The ArraySizeExtensible fields follow the ASCII block. They are listed in
				/// on-disk order, so reordering them changes the layout.
				/// </summary>
				[ArraySizeExtensible]
				[ArrayCount]
				public uint ucCount;       // UniCode description length
				[ArraySizeExtensible]
                public Int16[] ucDesc = new Int16[0]; // The UniCode description
				[ArraySizeExtensible]
				public ushort scCode;  // ScriptCode code (actually a Microsoft Unicode Font Ordinal)
				[ArraySizeExtensible]
				public byte scCount;   // ScriptCode count
                [ArraySize(67)]
                [ArraySizeExtensible] public byte[] scDesc = new byte[67];
			};

			public enum icSpotShape : uint
			{
				icSpotShapeUnknown = 0,
				icSpotShapePrinterDefault = 1,
				icSpotShapeRound = 2,
				icSpotShapeDiamond = 3,
				icSpotShapeEllipse = 4,
				icSpotShapeLine = 5,
				icSpotShapeSquare = 6,
				icSpotShapeCross = 7,

				icMaxEnumSpot = 0xFFFFFFFF
			};

			[Serializable]
			public class icScreeningData
			{
				public Int32 frequency;      // Screen x line per inch or per mm
				public Int32 angle;          // Screen angle in degree or radians
				public icSpotShape spotShape;    // Spot shape type
			}
			[Serializable]
			public class icScreening
			{
				/// <summary>
				/// Only bits 0 and 1 are given meaning by the constants above.
				/// </summary>
				public uint screeningFlag;   // Bit 0 // PrtrDefaultScreensFalse/icPrtrDefaultScreensTrue 
											 // Bit 1 // LinesPerInch / icLinesPerCm
				[ArrayCount]
				public uint channels;        // Colorants
				/// <summary>
				/// The element count comes from the channels field.
				/// </summary>
				public icScreeningData[] data;	// variable size
			}
			[Serializable]
			public class icText
			{
				public sbyte[] data;	/* Variable sized string */
			}

			[Serializable]
			public class icUcrBgCurve
			{
				[ArrayCount]
				public uint count;	    // How many entries
				public ushort[] curve;
			}
			[Serializable]
			public class icUcrBg
			{
				public sbyte[] data;	/* Variable sized string */
			}

			/* View Condition - CIE ISO 3829 */
			public class icViewingCondition
			{
				public icXYZNumber illuminant;	/* In candelas per metre squared */
				public icXYZNumber surround;	/* In candelas per metre squared */
				public icIlluminant stdIluminant;	/* See icIlluminant defines */
			}

			public class icCrdInfo
			{
				[ArrayCount]
				public uint count;	    // Post-scriptlength
				public sbyte[] desc;	// Zero terminated ascii string
			}
			public class icColorantOrder
			{
				// Bit 15 of Layer 1 indicated 16 bits format/8 bits format
				[ArrayCount]
				public uint count;	// Number of channels
				public sbyte[] data;	// U16 ordering in memory
			}
			public class icColorantTableEntry
			{
				[ArraySize(32)]
				public sbyte[] name;		// 32 byte NULL terminated ascii string
				[ArraySize(3)]
				public Int16[] data;	// PCS values in encoded format
			}
			public class icColorantTable
			{
				[ArrayCount]
				public uint count;	// num colorants
				/// <summary>
				/// The number of entries should equal count, and a writer relies on it.
				/// </summary>
				public icColorantTableEntry[] entry;	// variable size
			}

			// ICC signature
			public enum icTagSignature : uint
			{
				icSigAToB0Tag = 0x41324230,	// 'A2B0'
				icSigAToB1Tag = 0x41324231,	// 'A2B1'
				icSigAToB2Tag = 0x41324232,	// 'A2B2'
				icSigBlueColorantTag = 0x6258595A,	// 'bXYZ'
				icSigBlueTRCTag = 0x62545243,	// 'bTRC'
				icSigBToA0Tag = 0x42324130,	// 'B2A0'
				icSigBToA1Tag = 0x42324131,	// 'B2A1'
				icSigBToA2Tag = 0x42324132,	// 'B2A2'
				icSigCalibrationDateTimeTag = 0x63616C74,	// 'calt'
				icSigCharTargetTag = 0x74617267,	// 'targ'
				icSigCopyrightTag = 0x63707274,	// 'cprt'
				icSigCrdInfoTag = 0x63726469,	// 'crdi'
				icSigDeviceMfgDescTag = 0x646D6E64,	// 'dmnd'
				icSigDeviceModelDescTag = 0x646D6464,	// 'dmdd'
				icSigGamutTag = 0x67616D74,	// 'gamt'
				icSigGrayTRCTag = 0x6B545243,	// 'kTRC'
				icSigGreenColorantTag = 0x6758595A,	// 'gXYZ'
				icSigGreenTRCTag = 0x67545243,	// 'gTRC'
				icSigLuminanceTag = 0x6C756D69,	// 'lumi'
				icSigMeasurementTag = 0x6D656173,	// 'meas'
				icSigMediaBlackPointTag = 0x626B7074,	// 'bkpt'
				icSigMediaWhitePointTag = 0x77747074,	// 'wtpt'
				icSigNamedColor2Tag = 0x6E636C32,	// 'ncl2'
				icSigPreview0Tag = 0x70726530,	// 'pre0'
				icSigPreview1Tag = 0x70726531,	// 'pre1'
				icSigPreview2Tag = 0x70726532,	// 'pre2'
				icSigProfileDescriptionTag = 0x64657363,	// 'desc'
				icSigProfileSequenceDescTag = 0x70736571,	// 'pseq'
				icSigPs2CRD0Tag = 0x70736430,	// 'psd0'
				icSigPs2CRD1Tag = 0x70736431,	// 'psd1'
				icSigPs2CRD2Tag = 0x70736432,	// 'psd2'
				icSigPs2CRD3Tag = 0x70736433,	// 'psd3'
				icSigPs2CSATag = 0x70733273,	// 'ps2s'
				icSigPs2RenderingIntentTag = 0x70733269,	// 'ps2i'
				icSigRedColorantTag = 0x7258595A,	// 'rXYZ'
				icSigRedTRCTag = 0x72545243,	// 'rTRC'
				icSigScreeningDescTag = 0x73637264,	// 'scrd'
				icSigScreeningTag = 0x7363726E,	// 'scrn'
				icSigTechnologyTag = 0x74656368,	// 'tech'
				icSigUcrBgTag = 0x62666420,	// 'bfd '
				icSigViewingCondDescTag = 0x76756564,	// 'vued'
				icSigViewingConditionsTag = 0x76696577,	// 'view'
				icSigColorantOrderTag = 0x636C726F,	// 'clro'
				icSigColorantTableTag = 0x636C7274,	// 'clrt'
				icSigChromaticAdaptationTag = 0x63686164,	// 'chad'
				icSigColorantTableOutTag = 0x636C6F74,	// 'clot'
				icSigEsr3Tag = 0x45737233,	// 'Esr3'
				icMaxEnumTag = 0xFFFFFFFF
			};


			// ICC tag type signature
			public enum icTagTypeSignature : uint
			{
				icSigCurveType = 0x63757276,	// 'curv'
				icSigDataType = 0x64617461,	// 'data'
				icSigDateTimeType = 0x6474696D,	// 'dtim'
				icSigLut16Type = 0x6D667432,	// 'mft2'
				icSigLut8Type = 0x6D667431,	// 'mft1'
				icSigMeasurementType = 0x6D656173,	// 'meas'
				icSigProfileSequenceDescType = 0x70736571,// 'pseq'
				icSigS15Fixed16ArrayType = 0x73663332,	// 'sf32'
				icSigScreeningType = 0x7363726E,	// 'scrn'
				icSigSignatureType = 0x73696720,	// 'sig '
				icSigTextType = 0x74657874,	// 'text'
				icSigTextDescriptionType = 0x64657363,	// 'desc'
				icSigU16Fixed16ArrayType = 0x75663332,	// 'uf32'
				icSigUcrBgType = 0x62666420,	// 'bfd '
				icSigUInt16ArrayType = 0x75693136,	// 'ui16'
				icSigUInt32ArrayType = 0x75693332,	// 'ui32'
				icSigUInt64ArrayType = 0x75693634,	// 'ui64'
				icSigUInt8ArrayType = 0x75693038,	// 'ui08'
				icSigViewingConditionsType = 0x76696577,	// 'view'
				/// <summary>
				/// The XYZ tag type and the XYZ array type share one signature, so the type
				/// signature alone cannot tell them apart. Callers must choose by context.
				/// </summary>
				icSigXYZType = 0x58595A20,	// 'XYZ '
				icSigXYZArrayType = 0x58595A20,	// 'XYZ '
				icSigNamedColor2Type = 0x6E636C32,  // 'ncl2'
				icSigCrdInfoType = 0x63726469,	// 'crdi'
				icSigColorantOrderType = 0x636C726f, // 'clro'
				icSigColorantTableType = 0x636C7274, // 'clrt'
				icSigChromaticAdaptationType = 0x63686164, // 'chad'
				icSiglutAtoBType = 0x6D414220,   // 'mAB '
				icSiglutBtoAType = 0x6D424120,   // 'mBA '
				icSigParametricCurveType = 0x70617261,   // 'para'
				icMaxEnumType = 0xFFFFFFFF
			};


			// Profile Header
			public enum icRenderingIntent : uint
			{
				icPerceptual = 0x00000000,
				icRelativeColorimetric = 0x00000001,
				icSaturation = 0x00000002,
				icAbsoluteColorimetric = 0x00000003,
				icMaxEnumIntent = 0xFFFFFFFF
			};

			[Serializable]
			public class icTagBase
			{
				public icTagTypeSignature sig;	/* Signature, indicating the type */
				[ArraySize(4)] 
                public byte[] reserved;	/* Pad to 32 bit */
			};

			/* Curve Type */
			[Serializable]
			public class icCurveType
			{
				public icTagBase tagBase;	/* Signature, indicating the type */
				public icCurve curve;
			}

			/* Parametric Curve Type */
			[Serializable]
			public class icParametricCurveType
			{
				public icTagBase tagBase;
				public icParametricCurve curve;
			}

			/* Parametric Full Curve Type */
			[Serializable]
			public class icParametricCurveFullType
			{
				public icTagBase tagBase;
				public icParametricCurveFull curve;
			}

			/* Data Type */
			[Serializable]
			public class icDataType
			{
				public icTagBase tagBase;
				public icData data;
			}

			/* Date Time Type  */
			[Serializable]
			public class icDateTimeType
			{
				public icTagBase tagBase;
				public icDateTimeNumber date;
			}

			/* Lut16 Structure */
			[Serializable]
			public class icLut16Type
			{
				public icTagBase tagBase;	/* Signature */
				public icLut16 lut;
			};

			/* Lut8 Structure */
			[Serializable]
			public class icLut8Type
			{
				public icTagBase tagBase;	/* Signature */
				public icLut8 lut;
			};

			/* LutAtoB Type */
			[Serializable]
			public class icLutAtoBType
			{
				public icTagBase tagBase;
				public icLutAtoB lut;
			};

			/* LutBtoA Type */
			[Serializable]
			public class icLutBtoAType
			{
				public icTagBase tagBase;
				public icLutBtoA lut;
			};

			/* Measurement Type */
			[Serializable]
			public class icMeasurementType
			{
				public icTagBase tagBase;
				public icMeasurement measurement;
			}

			/* Named Color Type - Device Links */
			[Serializable]
			public class icNamedColor2Type
			{
				public icTagBase tagBase;
				public icNamedColor2 ncolor;
			};

			/* Profile Sequence Desc Type */
			[Serializable]
			public class icProfileSequenceDescType
			{
				public icTagBase tagBase;
				public icProfileSequenceDesc desc;
			};

			/* Text Description Type - deprecated */
			[Serializable]
			public class icTextDescriptionType
			{
				public icTagBase tagBase;
				public icTextDescription desc;
			}

			/* s15Fixed16 Array type */
			[Serializable]
			public class icS15Fixed16ArrayType
			{
				public icTagBase tagBase;
				public icS15Fixed16Array data;
			}

			/* Screening Type - Device Profile */
			[Serializable]
			public class icScreeningType
			{
				public icTagBase tagBase;
				public icScreening screen;
			}

			/* Signature Type */
			[Serializable]
			public class icSignatureType
			{
				public icTagBase tagBase;
				public UInt32 signature;
			}

			/* Text Type - Deprecated */
			[Serializable]
			public class icTextType
			{
				public icTagBase tagBase;
				public icText data;
			}

			/* U16Fixed16 Array Type */
			[Serializable]
			public class icU16Fixed16ArrayType
			{
				public icTagBase tagBase;
				public icU16Fixed16Array data;
			}

			/* UCR BG Type */
			[Serializable]
			public class icUcrBgType
			{
				public icTagBase tagBase;
				public icUcrBg data;
			}

			/* UInt16Array Type */
			[Serializable]
			public class icUInt16ArrayType
			{
				public icTagBase tagBase;
				public icUInt16Array data;
			}

			/* UInt32Array Type */
			[Serializable]
			public class icUInt32ArrayType
			{
				public icTagBase tagBase;
				public icUInt32Array data;
			}

			/* UInt64Array Type */
			[Serializable]
			public class icUInt64ArrayType
			{
				public icTagBase tagBase;
				public icUInt64Array data;
			}

			/* UInt8Array Type */
			[Serializable]
			public class icUInt8ArrayType
			{
				public icTagBase tagBase;
				public icUInt8Array data;
			}

			/* Viewing Condition Type */
			[Serializable]
			public class icViewingConditionType
			{
				public icTagBase tagBase;
				public icViewingCondition view;
			}

			/* XYZ Type - Abs Colorimetric Measurement*/
			[Serializable]
			public class icXYZType
			{
				public icTagBase tagBase;
				public icXYZArray data;
			}

			/* Crd Info Type */
			[Serializable]
			public class icCrdInfoType
			{
				public icTagBase tagBase;
				public icCrdInfo info;
			}

			/* Colorant Order Type */
			[Serializable]
			public class icColorantOrderType
			{
				public icTagBase tagBase;
				public icColorantOrder order;
			}

			/* Colorant Table Type */
			[Serializable]
			public class icColorantTableType
			{
				public icTagBase tagBase;
				public icColorantTable table;
			}

			/* ChromaticAdaptationType Type */
			[Serializable]
			public class icChromaticAdaptationType
			{
				public icTagBase tagBase;
				/// <summary>
				/// Nine s15Fixed16 entries form a 3x3 matrix. The identity matrix is 65536, 0, 0,
				/// 0, 65536, 0, 0, 0, 65536.
				/// </summary>
				[ArraySize(9)]
				public Int32[] matrix;
			};


			[Serializable]
			public class icTag
			{
				public icTagSignature sig;	/* The tag signature */
				/// <summary>
				/// Offsets and sizes count from the first byte of the profile file.
				/// </summary>
				public uint offset;	    /* Start of tag relative to start of header, % 4 = 0 */
				public uint size;	        /* Size in bytes */
			}

			[Serializable]
			public class icTagList
			{
				[ArrayCount]
				public uint count;	//Number of tags
				/// <summary>
				/// Each entry takes 12 bytes, so the tag table takes 4 + 12 × count bytes after the
				/// header. For 10 tags that is 124 bytes.
				/// </summary>
				public icTag[] tags;	/* Variable sized */
			}
			/* ICC Profile Header */
			[Serializable]
			public class icHeader
			{
				/// <summary>
				/// Must stay first, because the total length is read before the rest of the
				/// profile.
				/// </summary>
				public uint size;			/* Must be first, profile size */
				public uint cmmId;			/* CMM for this profile */
				public uint version;			/* Format version number */
				public icProfileClassSignature deviceClass;	/* Type of profile */
				public icColorSpaceSignature colorSpace;	/* Color space of data */
				/// <summary>
				/// Only XYZ or Lab is valid for the PCS.
				/// </summary>
				public icColorSpaceSignature pcs;			/* PCS, XYZ or Lab only */
				public icDateTimeNumber date;			/* Date profile was created */
				public uint magic;			/* Magic # to identify profiles */
				public icPlatformSignature platform;	        /* Primary Platform */
				public uint flags;			/* UseEmbFalse, UseEmbTrue, UseOnlyEmbTrue */
				public uint manufacturer;	        /* Dev manufacturer */
				public uint model;			/* Dev model */
				public ulong attributes;	        /* Device attributes */
				/// <summary>
				/// Holds one of the icRenderingIntent values, but is stored as a plain uint.
				/// </summary>
				public uint renderingIntent;	        /* Preferred rendering intent */
				public icXYZNumber illuminant;	/* Profile illuminant */
				public uint creator;			/* Profile creator */
				[ArraySize(44)]
				public byte[] reserved;		/* For future expansion */
			}

			/* ICC Profile */
			[Serializable]
			public class icProfile
			{
				/// <summary>
				/// The header comes first, then the tag list. Tag data follows at the offsets given
				/// in each icTag.
				/// </summary>
				public icHeader header;
				public icTagList tagList;
			}

			public enum icTechnologySignature : uint
			{
				icSigDigitalCamera = 0x6463616d,	// 'dcam'
				icSigFilmScanner = 0x6673636e,	// 'fscn'
				icSigReflectiveScanner = 0x7273636e,	// 'rscn'
				icSigInkJetPrinter = 0x696A6574,	// 'ijet'
				icSigThermalWaxPrinter = 0x74776178,	// 'twax'
				icSigElectrophotographicPrinter = 0x6570686f,	// 'epho'
				icSigElectrostaticPrinter = 0x65737461,	// 'esta'
				icSigDyeSublimationPrinter = 0x64737562,	// 'dsub'
				icSigPhotographicPaperPrinter = 0x7270686f,	// 'rpho'
				icSigFilmWriter = 0x6670726e,	// 'fprn'
				icSigVideoMonitor = 0x7669646d,	// 'vidm'
				icSigVideoCamera = 0x76696463,	// 'vidc'
				icSigProjectionTelevision = 0x706a7476,	// 'pjtv'
				icSigCRTDisplay = 0x43525420,	// 'CRT '
				icSigPMDisplay = 0x504D4420,	// 'PMD '
				icSigAMDisplay = 0x414D4420,	// 'AMD '
				icSigPhotoCD = 0x4B504344,	// 'KPCD'
				icSigPhotoImageSetter = 0x696D6773,	// 'imgs'
				icSigGravure = 0x67726176,	// 'grav'
				icSigOffsetLithography = 0x6F666673,	// 'offs'
				icSigSilkscreen = 0x73696C6B,	// 'silk'
				icSigFlexography = 0x666C6578,	// 'flex'
				icMaxEnumTechnology = 0xFFFFFFFF
			}
		}

}
