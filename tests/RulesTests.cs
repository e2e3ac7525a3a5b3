/*
 * These tests check the numerical pieces under the profiling chain in isolation. They cover grid
 * interpolation, quantisation and flat indexing in MultiDim, and filling masked cells with
 * FillIsotropic. They also cover the round trips between sRGB, XYZ and Lab, and the corner and
 * intersection geometry of chart patches. The last two check the inverse search over a simulated
 * device and the way ICC records are read and written.
 */
using System.IO;
using MathNet.Numerics.LinearAlgebra;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using WelviMex.ProfilerBasic;
using Xunit;

namespace Colymp.Tests
{
    /// <summary>The maths the profiling chain rests on.</summary>
    public class RulesTests
    {
        /// <summary>
        /// The function is affine, so interpolating between grid samples of it must give it back to
        /// within rounding.
        /// </summary>
        static Vector Linear(Vector p) => HeMe.NewVect3(2 * p[0] + p[1], p[1] - p[2], 3 * p[2] + 1);

        [Fact]
        public void MultiDimInterpolatesLinearDataExactlyAndQuantisesToTheNearestGridPoint()
        {
            // Three inputs with 5 points each give a grid step of 0.25, which is why each index is
            // divided by 4.0.
            var md = new MultiDim(3, 5);
            int[] index = new int[3];
            // The walk starts from the all-zero index and ends when IncrementIndex returns false.
            do
            {
                md[index] = Linear(index.CreateVectFromArray() / 4.0);
            } while (md.IncrementIndex(index));

            foreach (Vector p in new[] { HeMe.NewVect3(0.1, 0.7, 0.33), HeMe.NewVect3(1, 1, 1), HeMe.NewVect3(0, 0.5, 1) })
            {
                Assert.True((md.CalcInterpol(p) - Linear(p)).Norm() < 1e-9);
            }
            // Each coordinate is scaled by 4 and rounded: 0.48 gives 0, 2.52 gives 3, and 2.0
            // gives 2.
            Assert.Equal(new[] { 0, 3, 2 }, md.QuantizeToGridRound(HeMe.NewVect3(0.12, 0.63, 0.5)));
            // A two-component point passed to a three-input grid is rejected.
            Assert.Throws<MultiDimDimMismatchException>(() => md.CalcInterpol(HeMe.NewVect2(0.5, 0.5)));

            // A changed corner reaches the next interpolation: at 0.45 the corner (2,2,2) weighs 0.8.
            Vector p45 = new Vector(3, 0.45);
            // On each axis p45 lies at 1.8 grid steps, so it falls in the cell from (1,1,1) to
            // (2,2,2).
            md[new[] { 2, 2, 2 }] = md[new[] { 2, 2, 2 }] + HeMe.NewVect3(1, 0, 0);
            Assert.Equal(Linear(p45)[0] + 0.8, md.CalcInterpol(p45)[0], 9);
            var planes = new System.Text.StringBuilder();
            md.GetRGBPlanes(0, 0, 0, planes);
            // The first line of the planes text has 5 fields, one per grid point.
            Assert.Equal(5, planes.ToString().Split('\n')[0].Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Length);

            var md4 = new MultiDim(4, 2);
            md4[1, 0, 1, 1] = HeMe.NewVect3(1, 2, 3);
            // With 2 points per dimension, (1,0,1,1) flattens to 8 + 0 + 2 + 1 = 11, with the
            // first index as the most significant. Both indexers must return the same object.
            Assert.Same(md4[11], md4[new[] { 1, 0, 1, 1 }]);
        }

        [Fact]
        public void FillIsotropicFillsMaskedCellsFromTheirNeighbours()
        {
            var data = new MultiDim(2, 5);
            var mask = new MultiDim(2, 5);
            for (int i = 0; i < data.Lut.Length; i++)
            {
                // Each value is its flat index mod 5, so it rises by 1 along the last index. At
                // the masked centre, cell 12 holds 2.
                data[i] = new Vector(1, i % 5);
                mask[i] = new Vector(1, 0);
            }
            mask[2, 2] = new Vector(1, 1);
            mask[0, 0] = new Vector(1, 1);
            // The value 99 is far off, so any cell the fill does not replace fails the asserts.
            data[2, 2] = new Vector(1, 99);
            data[0, 0] = new Vector(1, 99);

            new FillIsotropic(data, mask).DoFill(new ProgressItem(100));

            Assert.Equal(2.0, data[2, 2][0], 6);
            Assert.InRange(data[0, 0][0], 0.0, 1.0);
            // An unmasked cell keeps its value, here 13 mod 5 = 3.
            Assert.Equal(3.0, data[2, 3][0]);
        }

        [Fact]
        public void ColourConversionsRoundTrip()
        {
            // sRGB white mapped to XYZ must land within 0.002 of the D50 white point.
            Vector white = ColorCalc.SrgbToXYZ(new Vector(3, 1.0));
            Assert.True((white - new WhitePoint(WhitePoint.WPType.D50White).Xyz).Norm() < 0.002);
            Vector rgb = HeMe.NewVect3(0.9, 0.02, 0.4);
            Assert.True((ColorCalc.XyzToSrgb(ColorCalc.SrgbToXYZ(rgb)) - rgb).Norm() < 1e-4);

            var lab = new ColorCalcLab(white);
            Assert.True((lab.XyzToLab(white) - HeMe.NewVect3(100, 0, 0)).Norm() < 1e-9);
            // The second colour is small enough to test the dark, linear branch of the Lab
            // formula.
            foreach (Vector xyz in new[] { HeMe.NewVect3(0.3, 0.2, 0.1), HeMe.NewVect3(0.004, 0.003, 0.002) })
            {
                Assert.True((lab.LabToXyz(lab.XyzToLab(xyz)) - xyz).Norm() < 1e-9);
            }
        }

        [Fact]
        public void PatchCornersSurroundTheirCentre()
        {
            // A patch 0.2 wide and 0.1 high, centred at (0.5, 0.3), spans 0.4 to 0.6 in x and 0.25
            // to 0.35 in y.
            Vector[] corners = ChartPatch.GetCorners(0.2, 0.1, 0.5, 0.3);
            Assert.Equal(new[] { 0.4, 0.25 }, (double[])corners[0]);
            Assert.Equal(new[] { 0.6, 0.35 }, (double[])corners[2]);
            Assert.True(HeMe.IsInsidePolygon(HeMe.NewVect2(0.5, 0.3), corners));
            Assert.False(HeMe.IsInsidePolygon(HeMe.NewVect2(0.65, 0.3), corners));
            double left = 0, right = 0;
            // The line at y = 0.3 crosses the patch at its left and right edges.
            Assert.True(HeMe.Intersects(corners, 0.3, ref left, ref right));
            Assert.Equal(0.4, left, 9);
            Assert.Equal(0.6, right, 9);
        }

        [Fact]
        public void InverseSearchFindsDarkColours()
        {
            var sim = new SrgbSim();
            Vector rgb = HeMe.NewVect3(0.02, 0.02, 0.03);
            // The search result must lie within 0.1 of the target Lab, and the colour found within
            // 0.01 of the starting RGB.
            Assert.True(new InvertSim(sim).FindInverse(sim.SimulateLabAt(rgb), out Vector found) < 0.1);
            Assert.True((found - rgb).Norm() < 0.01);
        }

        [Fact]
        public void StructReaderAndWriterKeepTheIccRecordLayouts()
        {
            // The count of 3 does not match the 2 description bytes, so writing the record throws.
            var text = new IccFormat.icTextDescription { count = 3, desc = new byte[] { 65, 0 } };
            object obj = text;
            Assert.Throws<VariablesDoNotMatch>(() => new StructWriter(new MemoryStream()).WriteObject(ref obj));

            // A colour lookup table record: 16 grid point bytes, then the precision.
            byte[] clut = new byte[20];
            clut[0] = clut[1] = clut[2] = 17;
            clut[16] = 2;
            object record = new IccFormat.icCLutStruct();
            new StructReader(new MemoryStream(clut)).ReadObject(ref record);
            Assert.Equal(2, ((IccFormat.icCLutStruct)record).prec);
        }
    }
}
