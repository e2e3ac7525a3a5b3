// The profiler's work without its window: lay out and draw a chart, take the chart's own bitmap
// as the measured image (a perfect print), measure it, build the calibration, the simulation and
// the ICC profile, write the .icc and print what it holds.
using System;
using System.IO;
using System.Threading;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using WelviMex.Basic.Lcms;
using WelviMex.Basic.Properties;
using WelviMex.Common;
using WelviMex.ProfilerBasic;

namespace ProfileExample
{
    public static class Program
    {
        /// <summary>Height of the title band that EdlChart.CreateBitmap draws above the patches (150 dpi).</summary>
        const int TitleRows = 75;

        public static void Main(string[] args)
        {
            string outDir = args.Length > 0 ? args[0] : ".";
            string iccFile = Path.Combine(outDir, "example.icc");

            var chart = new EdlChart();
            chart.CreateEquiRGBLayout(args.Length > 1 ? int.Parse(args[1]) : MySettings.chartGridPoints);
            string tiff = Path.Combine(outDir, "chart.tif");
            chart.CreateBitmap(iccFile).SaveAsTiff(tiff);
            Console.WriteLine("chart: " + tiff);

            byte[] icc = MakeProfile(chart, tiff, iccFile, out GenIccProfile gen);
            File.WriteAllBytes(iccFile, icc);
            Console.WriteLine("profile: " + iccFile);
            Console.WriteLine("description: " + IccHelper.GetICCDesc(new MemoryStream(icc)));
            Console.WriteLine("gamut volume: " + gen.GamutVolume.ToString("P1"));
            foreach (double[] rgb in new[] { new[] { 1.0, 1.0, 1.0 }, new[] { 0.0, 0.0, 0.0 }, new[] { 1.0, 0.0, 0.0 }, new[] { 0.5, 0.5, 0.5 } })
            {
                Console.WriteLine("RGB {0} -> Lab {1}", string.Join(" ", rgb), LcmsLab(icc, rgb).ToStringPlainNoFinTab());
            }
        }

        /// <summary>
        /// Measures the image of the printed chart with the grid aligned on its patches, as the user
        /// aligns it in the profiler, and generates the profile from the measurement.
        /// </summary>
        public static byte[] MakeProfile(EdlChart chart, string imageFile, string iccFile, out GenIccProfile gen)
        {
            LBBitmap image;
            using (FileStream stream = File.OpenRead(imageFile))
            {
                image = new LBBitmap(stream, false);
            }
            var measurement = new ChartMeasurement { Chart = chart };
            double top = (double)TitleRows / image.Height;
            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 2; x++)
                {
                    measurement.Morph.GetGridElement(new[] { x, y })[1] = top + y * (1 - top);
                }
            }
            chart.MeasureChart(image, measurement.FieldSizeRel, measurement.Morph, new ProgressItem(100),
                new ColorCalcRGBToXYZ(Resources.WPF_sRGB));
            measurement.IsMeasured = true;

            var calibration = new ColorCalibration(3, chart.NPerDim);
            calibration.ExtractFromChart(chart);
            gen = new GenIccProfile();
            return gen.GenIccProfileBytes(new ColorSim(calibration), () => Thread.Sleep(50), iccFile);
        }

        /// <summary>The Lab (D50) that lcms gives for an RGB input of the profile.</summary>
        public static MathNet.Numerics.LinearAlgebra.Vector LcmsLab(byte[] icc, double[] rgb)
        {
            var xyz = new double[3];
            IntPtr hProfile = NativeMethods.cmsOpenProfileFromMem(icc, (uint)icc.Length);
            IntPtr hXyz = NativeMethods.cmsCreateXYZProfile();
            IntPtr transform = NativeMethods.cmsCreateTransform(hProfile, Format.TYPE_RGB_DBL, hXyz, Format.TYPE_XYZ_DBL, Intent.INTENT_RELATIVE_COLORIMETRIC, Flags.None);
            NativeMethods.cmsDoTransform(transform, rgb, xyz, 1);
            NativeMethods.cmsDeleteTransform(transform);
            NativeMethods.cmsCloseProfile(hXyz);
            NativeMethods.cmsCloseProfile(hProfile);
            return new ColorCalcLab(new WhitePoint(WhitePoint.WPType.D50White).Xyz).XyzToLab(new MathNet.Numerics.LinearAlgebra.Vector(xyz));
        }
    }
}
