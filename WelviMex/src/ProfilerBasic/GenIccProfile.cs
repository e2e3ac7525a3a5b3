using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using MathNet.Numerics.LinearAlgebra;
using Math = System.Math;

namespace WelviMex.ProfilerBasic
{
    public class GenIccProfile
    {
        /// <summary>
        /// Grid points per axis for the RGB forward CLUTs and for both B2A helpers' Lab grids; it
        /// is written to ClutPoints as a byte.
        /// </summary>
        private int _lutSize = 33;

        private List<GamutElement> _gamutElements;

        /// <summary>
        /// Fraction of gamut-tag grid nodes counted valid. It stays 1.0 until a profile has been
        /// generated, and the setter lets callers override it.
        /// </summary>
        private double _gamutVolume = 1.0;

        /// <summary>
        /// Fraction of Lab grid nodes whose B2A0 inverse error was below 0.1.
        /// </summary>
        private double _gamutB2A0ExactVolume;

        public List<GamutElement> GamutElements => _gamutElements;

        public double GamutVolume
        {
            get
            {
                return _gamutVolume;
            }
            set
            {
                _gamutVolume = value;
            }
        }

        public double GamutB2A0ExactVolume => _gamutB2A0ExactVolume;

        /// <summary>
        /// Progress items come in pairs: the 0 set goes to the B2A0 helper and the 1 set to the
        /// B2A1 helper, with one item per phase (preparation, in-gamut search, gamut mapping,
        /// post).
        /// </summary>
        public ProgressItem progress0Prep = new ProgressItem(5);

        public ProgressItem progress1Prep = new ProgressItem(5);

        public ProgressItem progress0InG = new ProgressItem(10);

        public ProgressItem progress1InG = new ProgressItem(10);

        public ProgressItem progress0GM = new ProgressItem(30);

        public ProgressItem progress1GM = new ProgressItem(30);

        public ProgressItem progress0Post = new ProgressItem(2);

        public ProgressItem progress1Post = new ProgressItem(2);

        /// <summary>
        /// Encodes Lab as 16-bit ICC Lab. L 0..100 maps to 0..65280, and a and b map as (v + 128) *
        /// 256, so a = 0 becomes 32768 and a = -128 becomes 0; results are clamped to 0..65535.
        /// </summary>
        private static Vector ScaleLFrom100To255(Vector labVect)
        {
            Vector scaled = new Vector(3);
            scaled[0] = labVect[0] * 65280.0 / 100.0;
            scaled[1] = ((labVect[1] + 128.0) * 32768.0) / 128.0;
            scaled[2] = ((labVect[2] + 128.0) * 32768.0) / 128.0;
            HeMe.Bound(scaled, 0.0, 65535.0);
            return scaled;
        }

        /// <summary>
        /// Builds a forward device-to-Lab lut16 by sampling the simulation at each grid node. In
        /// RGB mode, node index i on an axis is device value i / (_lutSize - 1), so with 33 points
        /// index 16 gives 0.5. In CMYK mode a 2-point, four-input grid is filled. On the first
        /// three inputs, index 0 samples device 1.0 and index 1 samples 0.0, and every node with
        /// the fourth index at 1 samples device (0,0,0).
        /// </summary>
        private IccTagLut16 Genb2AXformTagLut16(IccFormat.icTagSignature tagName, IColorSim colorSim)
        {
            IccTagLut16 iccTagLut = new IccTagLut16(tagName);
            MultiDim multiDim;
            if (MySettings.isCMYK)
            {
                multiDim = new MultiDim(4, 2);

                multiDim[0, 0, 0, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(1.0, 1.0, 1.0)));
                multiDim[1, 0, 0, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 1.0, 1.0)));
                multiDim[0, 1, 0, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(1.0, 0.0, 1.0)));
                multiDim[1, 1, 0, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 1.0)));
                multiDim[0, 0, 1, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(1.0, 1.0, 0.0)));
                multiDim[1, 0, 1, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 1.0, 0.0)));
                multiDim[0, 1, 1, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(1.0, 0.0, 0.0)));
                multiDim[1, 1, 1, 0] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[0, 0, 0, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[1, 0, 0, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[0, 1, 0, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[1, 1, 0, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[0, 0, 1, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[1, 0, 1, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[0, 1, 1, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
                multiDim[1, 1, 1, 1] = ScaleLFrom100To255(colorSim.SimulateLabAt(HeMe.NewVect3(0.0, 0.0, 0.0)));
            }
            else
            {
                multiDim = new MultiDim(3, _lutSize);
                int[] mDimIndex = new int[3];
                do
                {
                    Vector device = HeMe.CreateVectFromArray(mDimIndex) / (_lutSize - 1);
                    multiDim[mDimIndex] = ScaleLFrom100To255(colorSim.SimulateLabAt(device));
                }
                while (multiDim.IncrementIndex(mDimIndex));
            }
            // Must match the grid built above: 2 for the CMYK corner grid, otherwise _lutSize.
            iccTagLut.ClutPoints = (byte)(MySettings.isCMYK ? 2 : _lutSize);
            iccTagLut.Clut = multiDim.CopyLutToUshortArray();
            // Identity curves; the output count is the length of one CLUT entry.
            iccTagLut.InputTables = IccTagLut16.GenDefaultTable(multiDim.InputDim);
            iccTagLut.OutputTables = IccTagLut16.GenDefaultTable(multiDim.Lut[0].Length);
            return iccTagLut;
        }

        /// <summary>
        /// Returns null when progress0Prep reports cancellation; otherwise it returns the
        /// serialized profile. It blocks the calling thread until both helper threads finish,
        /// calling uiCallback repeatedly meanwhile.
        /// </summary>
        public byte[] GenIccProfileBytes(IColorSim simObject, Action uiCallback, string fileName)
        {
            IccProfile iccProfile = new IccProfile();
            iccProfile.DevColorSpace = MySettings.isCMYK ? IccFormat.icColorSpaceSignature.icSigCmykData : IccFormat.icColorSpaceSignature.icSigRgbData;
            iccProfile.Init();
            IccTagXYZ iccTagXYZ = new IccTagXYZ(IccFormat.icTagSignature.icSigMediaWhitePointTag);
            // Media white point is the simulation's XYZ at device (1,1,1).
            iccTagXYZ.Xyz = simObject.SimulateXYZAt(new Vector(3, 1.0));
            iccProfile.AddTag(iccTagXYZ);
            IccTagDesc iccTagDesc = new IccTagDesc(IccFormat.icTagSignature.icSigProfileDescriptionTag);
            iccTagDesc.Text = Path.GetFileNameWithoutExtension(fileName);
            iccProfile.AddTag(iccTagDesc);
            IccTagText iccTagText = new IccTagText(IccFormat.icTagSignature.icSigCopyrightTag);
            iccTagText.Text = "Generated by ProfileMaker Pro, " + DateTime.Today;
            iccProfile.AddTag(iccTagText);
            IccTagLut16 tagB2A0 = new IccTagLut16(IccFormat.icTagSignature.icSigBToA0Tag);
            IccTagLut8 gamutLutB2A0 = new IccTagLut8(IccFormat.icTagSignature.icSigGamutTag);
            IColorSim linearXYZSim;
            // Only B2A0, A2B0 and A2B2 use the scaled simulation; B2A1 and A2B1 always use
            // simObject. Unlisted scaling modes fall back to simObject.
            switch (MySettings.perceptScaling)
            {
            default:
                linearXYZSim = simObject;
                break;
            case MySettings.PerceptScaling.LinearLScaling:
                linearXYZSim = new BPScaleLinLSim(simObject);
                break;
            case MySettings.PerceptScaling.LinearYScaling:
                linearXYZSim = new BPScaleLinXYZSim(simObject);
                break;
            }
            // Each helper writes into the tag objects passed here; they are read only after the
            // polling loop below sees both threads end.
            IccTag2A2BHelper helperB2A0 = new IccTag2A2BHelper(tagB2A0, gamutLutB2A0, linearXYZSim, _lutSize, true, progress0Prep, progress0InG, progress0GM, progress0Post);
            Thread threadB2A0 = new Thread(helperB2A0.CalcIccTag2A2B);
            threadB2A0.Start();
            IccTagLut16 tagB2A1 = new IccTagLut16(IccFormat.icTagSignature.icSigBToA1Tag);
            IccTagLut8 gamutLutB2A1 = new IccTagLut8(IccFormat.icTagSignature.icSigGamutTag);
            IccTag2A2BHelper helperB2A1 = new IccTag2A2BHelper(tagB2A1, gamutLutB2A1, simObject, _lutSize, false, progress1Prep, progress1InG, progress1GM, progress1Post);
            Thread threadB2A1 = new Thread(helperB2A1.CalcIccTag2A2B);
            threadB2A1.Start();
            // Polls without sleeping: uiCallback runs at least once, then again on each pass until
            // neither thread is alive.
            do
            {
                uiCallback();
            }
            while (threadB2A0.IsAlive || threadB2A1.IsAlive);
            byte[] result = null;
            if (!progress0Prep.IsCanceled)
            {
                // B2A2 is a deep copy of the finished B2A0 with only its signature changed, so the
                // two tables hold the same data.
                IccTagLut16 tagB2A2 = (IccTagLut16)HeMe.DeepObjectCopy(tagB2A0);
                tagB2A2.SigTagName = IccFormat.icTagSignature.icSigBToA2Tag;
                iccProfile.AddTag(tagB2A0);
                iccProfile.AddTag(tagB2A1);
                iccProfile.AddTag(tagB2A2);
                // Gamut elements come from the B2A1 gamut table together with the B2A0 device
                // table. For example, 20000 valid nodes out of 35937 (33^3) gives a volume of
                // about 0.557.
                _gamutElements = IccTag.GamutToList(gamutLutB2A1, tagB2A0, out var validCount);
                _gamutVolume = (double)validCount / gamutLutB2A1.Clut.Count();
                iccProfile.AddTag(gamutLutB2A1);
                // cntExactGamut was written on the B2A0 thread and is read here only after that
                // thread has ended.
                _gamutB2A0ExactVolume = (double)helperB2A0.cntExactGamut / gamutLutB2A1.Clut.Count();
                IccTagLut16 tagA2B0 = Genb2AXformTagLut16(IccFormat.icTagSignature.icSigAToB0Tag, linearXYZSim);
                // Built with the A2B0 signature like tagA2B0, then renamed to A2B1 below before it
                // is added.
                IccTagLut16 tagA2B1 = Genb2AXformTagLut16(IccFormat.icTagSignature.icSigAToB0Tag, simObject);
                IccTagLut16 tagA2B2 = (IccTagLut16)HeMe.DeepObjectCopy(tagA2B0);
                tagA2B1.SigTagName = IccFormat.icTagSignature.icSigAToB1Tag;
                tagA2B2.SigTagName = IccFormat.icTagSignature.icSigAToB2Tag;
                iccProfile.AddTag(tagA2B0);
                iccProfile.AddTag(tagA2B1);
                iccProfile.AddTag(tagA2B2);
                result = iccProfile.GenProfileBytes();
            }
            return result;
        }

        /// <summary>
        /// Worker that fills one B2A lut16 tag and an 8-bit gamut tag by inverting a simulation
        /// over a regular Lab grid. CalcIccTag2A2B is its thread entry point.
        /// </summary>
        private class IccTag2A2BHelper
        {
            private IccTagLut16 _tagLut;

            private IccTagLut8 _gamutLut;

            private IColorSim _simObject;

            private int _lutSize;

            /// <summary>
            /// True for the B2A0 helper; in RGB mode it enables the forced black point.
            /// </summary>
            private bool _is2A0;

            private ProgressItem _progressPrep;

            private ProgressItem _progressInGamut;

            private ProgressItem _progressGamutMap;

            private ProgressItem _progressPost;

            /// <summary>
            /// Counts grid nodes whose inverse error is below 0.1; it is written only by this
            /// helper's thread.
            /// </summary>
            internal int cntExactGamut;

            public IccTag2A2BHelper(IccTagLut16 tagLut, IccTagLut8 gamutLut, IColorSim simObject, int lutSize, bool is2A0, ProgressItem progressPrep, ProgressItem progressInGamut, ProgressItem progressGamutMap, ProgressItem progressPost)
            {
                _tagLut = tagLut;
                _gamutLut = gamutLut;
                _simObject = simObject;
                _is2A0 = is2A0;
                _lutSize = lutSize;
                _progressPrep = progressPrep;
                _progressInGamut = progressInGamut;
                _progressGamutMap = progressGamutMap;
                _progressPost = progressPost;
            }

            /// <summary>
            /// Pulls flagged grid nodes (gamut value above 0) toward the sRGB rendering of their
            /// target Lab under a D65 white. Targets outside sRGB get weight 1 and gamut value 128;
            /// others get distSim / (distBetween + distSrgb). The weight is then capped at min(1,
            /// distSim / 25). A node whose simulated colour is 10 away from its target therefore
            /// moves at most 40% toward sRGB, and a node already on target does not move.
            /// </summary>
            internal void BlendTowardsSrgb(MultiDim deviceLut, MultiDim gamutLut)
            {
                int[] index = new int[3];
                ColorCalcLab colorCalcLab = new ColorCalcLab(new WhitePoint(WhitePoint.WPType.D65White).Xyz);
                do
                {
                    if (gamutLut[index][0] > 0.0)
                    {
                        Vector lab = FillLabLut.CalcLabFromIndex(index, _lutSize);
                        Vector simLab = _simObject.SimulateLabAt(deviceLut[index]);
                        Vector srgb = ColorCalc.XyzToSrgb(colorCalcLab.LabToXyz(lab));
                        bool outOfSrgb = false;
                        // This out-of-range test must run before the projection and clamping
                        // below, which bring srgb into 0..1.
                        foreach (double value in (IEnumerable<double>)srgb)
                        {
                            if (value < 0.0 || value > 1.0)
                            {
                                outOfSrgb = true;
                                break;
                            }
                        }
                        HeMe.ProjectVector01(srgb);
                        HeMe.Bound(srgb, 0.0, 1.0);
                        Vector srgbLab = colorCalcLab.XyzToLab(ColorCalc.SrgbToXYZ(srgb));
                        double distSim = (lab - simLab).Norm();
                        double distSrgb = (lab - srgbLab).Norm();
                        double distBetween = (srgbLab - simLab).Norm();
                        double weight;
                        if (outOfSrgb)
                        {
                            gamutLut[index][0] = 128.0;
                            weight = 1.0;
                        }
                        else
                        {
                            weight = distSim / (distBetween + distSrgb);
                        }
                        double maxWeight = Math.Min(1.0, distSim / 25.0);
                        weight = Math.Min(weight, maxWeight);
                        // Blends in place: device = (1 - weight) * device + weight * srgb.
                        deviceLut[index].ScaleInplace(1.0 - weight);
                        deviceLut[index].AddInplace(srgb * weight);
                    }
                }
                while (deviceLut.IncrementIndex(index));
            }

            /// <summary>
            /// Sets device black at the grid node for Lab (0,0,0) and at its neighbours one step
            /// away in the second and third index. The first index is never offset, so 9 nodes are
            /// written.
            /// </summary>
            private void ForceBlackPoint(MultiDim deviceLut)
            {
                int[] blackIndex = FillLabLut.QuantizeLabToIndex(new Vector(3, 0.0), _lutSize);
                int[] offset = new int[3];
                offset[1] = -1;
                while (offset[1] < 2)
                {
                    offset[2] = -1;
                    while (offset[2] < 2)
                    {
                        deviceLut[HeMe.Add(blackIndex, offset)] = new Vector(3, 0.0);
                        offset[2]++;
                    }
                    offset[1]++;
                }
            }

            /// <summary>
            /// Works in three phases. It inverts the simulation at each Lab grid node and flags
            /// unreachable ones, then fills and optionally blurs through FillLabLutMunsell, then
            /// encodes the device values into the tags. It returns without writing any tag if
            /// canceled in the first loop or after the post phase.
            /// </summary>
            internal void CalcIccTag2A2B()
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                IInvertSim invertSim = new InvertSimDirect(_simObject, _lutSize, _progressPrep);
                MultiDim deviceLut = new MultiDim(3, _lutSize);
                MultiDim gamutLut = new MultiDim(3, _lutSize);
                _progressInGamut.Maximum = deviceLut.CalcLutLength();
                int[] index = new int[3];
                int lutLength = deviceLut.CalcLutLength();
                for (int i = 0; i < lutLength; i++)
                {
                    // Node i is turned into its multi-index and then into the Lab colour that node
                    // stands for.
                    index = deviceLut.CalcMDimIndex(i);
                    Vector lab = FillLabLut.CalcLabFromIndex(index, _lutSize);
                    double inverseError = invertSim.FindInverse(lab, out Vector device);
                    Vector diff = _simObject.SimulateLabAt(device) - lab;
                    // Scaling L by 2.55 measures the distance with L on a 0..255 range.
                    diff[0] *= 2.55;
                    double distance = diff.Norm();
                    if (inverseError < 0.1)
                    {
                        cntExactGamut++;
                    }
                    // 255 / _lutSize is integer division. With 33 points it is 7, so the threshold
                    // is 7 * 1.74 = 12.18.
                    bool inGamut = distance < 255 / _lutSize * 1.74;
                    if (!inGamut)
                    {
                        // Unreachable nodes get device (1,1,1) and gamut value 255; reachable
                        // nodes get gamut value 0.
                        device = new Vector(3, 1.0);
                    }
                    deviceLut[index] = device;
                    gamutLut[index] = new Vector(1, inGamut ? 0.0 : 255.0);
                    _progressInGamut.Value++;
                    if (_progressInGamut.IsCanceled)
                    {
                        return;
                    }
                }
                stopwatch.Stop();
                Stopwatch fillStopwatch = Stopwatch.StartNew();
                FillLabLut fillLabLut = new FillLabLutMunsell(deviceLut, gamutLut, new MunselSim(_simObject, MunselSim.LoadMunsellLut()));
                fillLabLut.DoFill(_progressGamutMap);
                // Applied after DoFill, so the fill's values at these nodes are replaced by black.
                if (_is2A0 && !MySettings.isCMYK)
                {
                    ForceBlackPoint(deviceLut);
                }
                if (MySettings.blurWeightNeighbor > 0.0)
                {
                    fillLabLut.DoBlur3d(_progressPost);
                }
                fillStopwatch.Stop();
                // Checked after the post phase even when the blur was skipped.
                if (_progressPost.IsCanceled)
                {
                    return;
                }
                // In CMYK mode each device triple first goes through ColorSeparator.CalcCMYK.
                // Every entry is then scaled from 0..1 to 0..65535 and clamped.
                for (int j = 0; j < deviceLut.CalcLutLength(); j++)
                {
                    if (MySettings.isCMYK)
                    {
                        deviceLut.Lut[j] = ColorSeparator.CalcCMYK(deviceLut.Lut[j]);
                    }
                    deviceLut.Lut[j] = deviceLut.Lut[j] * 65535.0;
                    HeMe.Bound(deviceLut.Lut[j], 0.0, 65535.0);
                }
                _tagLut.ClutPoints = (byte)_lutSize;
                _tagLut.Clut = deviceLut.CopyLutToUshortArray();
                _tagLut.InputTables = new ushort[][]
                {
                    new ushort[256],
                    new ushort[256],
                    new ushort[256]
                };
                // Channels 1 and 2 map k to k * 257, so 255 gives 65535. Channel 0 uses a larger
                // factor and is capped: k = 254 already reaches 65535, and k = 255 (about 65793)
                // is clamped.
                for (int k = 0; k < 256; k++)
                {
                    _tagLut.InputTables[0][k] = (ushort)Math.Min(65535.0, Math.Round(k * 258.01181102362204));
                    _tagLut.InputTables[1][k] = (ushort)(k * 257);
                    _tagLut.InputTables[2][k] = (ushort)(k * 257);
                }
                _tagLut.OutputTables = IccTagLut16.GenDefaultTable(deviceLut.Lut[0].Length);
                // The gamut grid is stored as an 8-bit table with identity curves and a single
                // output channel.
                if (_gamutLut != null)
                {
                    _gamutLut.ClutPoints = (byte)_lutSize;
                    _gamutLut.Clut = gamutLut.CopyLutToByteArray();
                    _gamutLut.InputTables = IccTagLut8.GenDefaultTable(gamutLut.InputDim);
                    _gamutLut.OutputTables = IccTagLut8.GenDefaultTable(1);
                }
            }
        }
    }
}
