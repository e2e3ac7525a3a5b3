/*
 * These tests run the profiling chain without a printer. ChartSavedAsTiff lays out a
 * four-per-channel RGB chart and saves its bitmap as a TIFF, which serves as a perfect print and
 * scan. The tests read pixels back from that file and feed it to MakeProfile as a measurement. The
 * resulting ICC bytes are then checked through IccProfile, through the gamut data of the
 * generator, and through lookups in lcms. Separate tests pin the sRGB default for untagged images
 * and the CMYK separation of white, grey and black.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using WelviMex.Basic.Properties;
using WelviMex.ProfilerBasic;
using Xunit;

namespace Colymp.Tests
{
    public class ProfilingChainTests
    {
        /// <summary>
        /// Pixel rows above the patch grid, so every patch y coordinate is offset by this amount.
        /// </summary>
        const int TitleRows = 75;

        /// <summary>A 4-per-dimension chart drawn and saved as TIFF, as the profiler prints it.</summary>
        static EdlChart ChartSavedAsTiff(out string tiff)
        {
            var chart = new EdlChart();
            // Four levels per channel give 4³ = 64 normal patches, which the first test asserts.
            chart.CreateEquiRGBLayout(4);
            tiff = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tif");
            chart.CreateBitmap(tiff).SaveAsTiff(tiff);
            return chart;
        }

        [Fact]
        public void ChartBitmapHasEachPatchColourInItsCell()
        {
            EdlChart chart = ChartSavedAsTiff(out string tiff);
            LBBitmap bmp = new LBBitmapCM(tiff).Bitmap;
            // Patches of every ChartPatchType are gathered, so the grid size includes extra rows
            // and columns beyond the normal patches.
            var all = Enum.GetValues(typeof(ChartPatchType)).Cast<ChartPatchType>().SelectMany(chart.AllPatches).ToList();
            int columns = all.Max(p => p.Column) + 1;
            // The cell size comes from integer division of the bitmap width by the column count.
            int size = bmp.Width / columns;
            Assert.Equal(64, chart.AllPatches(ChartPatchType.Normal).Count());
            // The height is the title rows plus one cell per row. For example, 10 rows of 40
            // pixels give 75 + 400 = 475.
            Assert.Equal(TitleRows + (all.Max(p => p.Row) + 1) * size, bmp.Height);
            foreach (ChartPatch patch in all)
            {
                // Sampling the centre of each cell keeps clear of the cell edges. For column 2
                // with a cell size of 40, x = 80 + 20 = 100.
                Vector pixel = bmp.GetPixel(patch.Column * size + size / 2, TitleRows + patch.Row * size + size / 2);
                Assert.True((pixel - patch.PrintRGB).Norm() < 0.01, $"patch at {patch.Column},{patch.Row}");
            }
        }

        [Fact]
        public void MeasuringThePerfectPrintGivesBackThePrintedColoursAndAProfileThatOpensInLcms()
        {
            EdlChart chart = ChartSavedAsTiff(out string tiff);
            // The saved TIFF is measured as the scan of the chart, and gen is kept so the gamut
            // results can be checked.
            byte[] icc = ProfileExample.Program.MakeProfile(chart, tiff, "chain test.icc", out GenIccProfile gen);
            Assert.All(chart.AllPatchesMeasurement(), patch => Assert.True((patch.MeasureRGB - patch.PrintRGB).Norm() < 0.02));

            var profile = new IccProfile();
            profile.ReadProfile(new MemoryStream(icc));
            // The description comes from the profile name without its extension.
            Assert.Equal("chain test", IccHelper.GetICCDesc(new MemoryStream(icc)));
            Assert.NotNull(profile.GetTag(IccFormat.icTagSignature.icSigBToA0Tag));
            Assert.NotNull(profile.GetTag(IccFormat.icTagSignature.icSigGamutTag));
            Assert.InRange(gen.GamutVolume, 0.05, 0.5);
            Assert.NotEmpty(gen.GamutElements);
            // The gamut progress reaching its maximum shows that generation ran to the end.
            Assert.Equal(gen.progress0InG.Maximum, gen.progress0InG.Value);

            // Through lcms, white must give L* near 100, black near 0, and mid grey between 50 and
            // 57.
            Assert.InRange(ProfileExample.Program.LcmsLab(icc, new[] { 1.0, 1.0, 1.0 })[0], 99, 101);
            Assert.InRange(ProfileExample.Program.LcmsLab(icc, new[] { 0.0, 0.0, 0.0 })[0], 0, 1);
            Assert.InRange(ProfileExample.Program.LcmsLab(icc, new[] { 0.5, 0.5, 0.5 })[0], 50, 57);
        }

        [Fact]
        public void UntaggedImageIsTakenAsSrgbAndConvertsToAdobeRgb()
        {
            string png = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");
            // A bitmap saved with no embedded profile.
            using (var bmp = new Bitmap(3, 1))
            {
                bmp.SetPixel(0, 0, Color.FromArgb(255, 0, 0));
                bmp.SetPixel(1, 0, Color.FromArgb(0, 255, 0));
                bmp.SetPixel(2, 0, Color.FromArgb(128, 128, 128));
                bmp.Save(png);
            }
            var image = new LBBitmapCM(png);
            Assert.Equal(new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB).GetDescription(), image.ColorProfile.GetDescription());
            Bitmap converted = image.CreateColorConvertedBitmap(Resources.WPF_aRGB);
            // Pure sRGB red lies inside the larger Adobe RGB gamut, so its red channel drops to
            // about 219.
            Assert.InRange(converted.GetPixel(0, 0).R, 215, 223);
            Assert.InRange(converted.GetPixel(0, 0).G, 0, 3);
            Assert.InRange(converted.GetPixel(1, 0).R, 140, 148);
            Assert.InRange(converted.GetPixel(1, 0).B, 56, 64);
            Assert.InRange(converted.GetPixel(2, 0).G, 126, 128);
        }

        [Fact]
        public void CmykSeparationOfWhiteGreyAndBlack()
        {
            // White needs no ink, so all four channels are zero.
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, (double[])ColorSeparator.CalcCMYK(HeMe.NewVect3(1, 1, 1)));
            Vector grey = ColorSeparator.CalcCMYK(HeMe.NewVect3(0.5, 0.5, 0.5));
            // Grey gives K of 0.25 with equal magenta and yellow, and the test pins the cyan value
            // exactly.
            Assert.Equal(0.25, grey[3], 6);
            Assert.Equal(0.25 / 0.751, grey[0], 4);
            Assert.Equal(grey[1], grey[2], 10);
            Vector black = ColorSeparator.CalcCMYK(HeMe.NewVect3(0, 0, 0));
            // Black gets full K plus set amounts of cyan and magenta.
            Assert.Equal(1.0, black[3], 6);
            Assert.Equal(1.8 / 2.32, black[0], 6);
            Assert.Equal(0.66 * 1.8 / 2.32, black[1], 6);
        }
    }
}
