/*
 * Builds a minimal RGB table profile with IccProfile, reads it back with the same classes, and
 * opens it in lcms. The round trip checks that the written bytes are a profile both readers accept
 * and that white comes out as white.
 */
using System.IO;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using WelviMex.Basic.Lcms;
using Xunit;

namespace Colymp.Tests
{
    public class IccProfileTests
    {
        /// <summary>An RGB-to-Lab table profile whose 2-point grid maps black to L 0 and white to L 100.</summary>
        internal static byte[] TwoPointProfile(string description)
        {
            var profile = new IccProfile();
            profile.Init();
            // The media white point is the D50 white of the profile connection space.
            profile.AddTag(new IccTagXYZ(IccFormat.icTagSignature.icSigMediaWhitePointTag) { Xyz = HeMe.NewVect3(0.9642, 1.0, 0.8249) });
            profile.AddTag(new IccTagDesc(IccFormat.icTagSignature.icSigProfileDescriptionTag) { Text = description });
            // Both directions get a table, AToB0 from RGB to Lab and BToA0 from Lab to RGB, each
            // on a grid of 2 points per channel.
            foreach (var sig in new[] { IccFormat.icTagSignature.icSigAToB0Tag, IccFormat.icTagSignature.icSigBToA0Tag })
            {
                var lut = new IccTagLut16(sig);
                var grid = new MultiDim(3, 2);
                int[] index = new int[3];
                // The loop fills one grid corner per pass and ends when IncrementIndex returns
                // false.
                do
                {
                    // For AToB0 the level is the mean of the three RGB indices, so corner (1,1,0)
                    // gives 2/3. For BToA0 it is the L index alone, so a and b have no effect.
                    double level = sig == IccFormat.icTagSignature.icSigAToB0Tag ? (index[0] + index[1] + index[2]) / 3.0 : index[0];
                    // Lab uses the 16-bit ICC encoding, in which L 100 is 65280 and a or b of 0 is
                    // 32768. Corner (1,1,0) therefore gets L of about 66.7 with neutral a and b.
                    grid[index] = sig == IccFormat.icTagSignature.icSigAToB0Tag
                        ? HeMe.NewVect3(level * 65280, 32768, 32768)
                        : HeMe.NewVect3(level * 65535, level * 65535, level * 65535);
                } while (grid.IncrementIndex(index));
                lut.ClutPoints = 2;
                lut.Clut = grid.CopyLutToUshortArray();
                lut.InputTables = IccTagLut16.GenDefaultTable(3);
                lut.OutputTables = IccTagLut16.GenDefaultTable(3);
                profile.AddTag(lut);
            }
            return profile.GenProfileBytes();
        }

        [Fact]
        public void ProfileWrittenByIccProfileReadsBackAndOpensInLcms()
        {
            byte[] bytes = TwoPointProfile("two point test");

            var readBack = new IccProfile();
            readBack.ReadProfile(new MemoryStream(bytes));
            // Four tags: the white point, the description and the two tables.
            Assert.Equal(4, readBack.Tags.Count);
            Assert.Equal("two point test", IccHelper.GetICCDesc(new MemoryStream(bytes)));
            var lut = (IccTagLut16)readBack.GetTag(IccFormat.icTagSignature.icSigAToB0Tag);
            // The last three Clut entries belong to the white corner (1,1,1), whose level is 3/3.
            // Clut.Length - 3 is its L, stored as 65280.
            Assert.Equal(65280, lut.Clut[lut.Clut.Length - 3]);

            var xyz = new double[3];
            var hProfile = NativeMethods.cmsOpenProfileFromMem(bytes, (uint)bytes.Length);
            Assert.NotEqual(System.IntPtr.Zero, hProfile);
            var hXyz = NativeMethods.cmsCreateXYZProfile();
            // The perceptual intent makes lcms use the AToB0 table.
            var transform = NativeMethods.cmsCreateTransform(hProfile, Format.TYPE_RGB_DBL, hXyz, Format.TYPE_XYZ_DBL, Intent.INTENT_PERCEPTUAL, Flags.None);
            Assert.NotEqual(System.IntPtr.Zero, transform);
            NativeMethods.cmsDoTransform(transform, new[] { 1.0, 1.0, 1.0 }, xyz, 1);
            NativeMethods.cmsDeleteTransform(transform);
            NativeMethods.cmsCloseProfile(hXyz);
            NativeMethods.cmsCloseProfile(hProfile);
            // White (L 100) must come out as Y 1.0 to two decimals.
            Assert.Equal(1.0, xyz[1], 2);
        }
    }
}
