using System;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// One patch of an EdlChart: its grid cell, the RGB printed and the RGB measured. A patch made
    /// without a cell has Row and Column int.MaxValue until FinalizeLayout places it; patches are
    /// placed in the order of their sort key.
    /// </summary>
    [Serializable]
    public class ChartPatch : IChartPatchRead, IComparable<ChartPatch>
    {
        private readonly int sortKey;

        public ChartPatch() : this(0)
        {
        }

        public ChartPatch(int sortKey)
        {
            this.sortKey = sortKey;
            Row = int.MaxValue;
            Column = int.MaxValue;
            PatchType = ChartPatchType.Normal;
        }

        public int Row { get; set; }

        public int Column { get; set; }

        public Vector PrintRGB { get; set; }

        public Vector MeasureRGB { get; set; }

        public ChartPatchType PatchType { get; set; }

        public int CompareTo(ChartPatch other)
        {
            return sortKey.CompareTo(other.sortKey);
        }

        /// <summary>
        /// The four corners, in order round the outline, of a width x height rectangle centred on
        /// (centerX, centerY).
        /// </summary>
        public static Vector[] GetCorners(double width, double height, double centerX, double centerY)
        {
            double x0 = centerX - width / 2;
            double x1 = centerX + width / 2;
            double y0 = centerY - height / 2;
            double y1 = centerY + height / 2;
            return new[] { HeMe.NewVect2(x0, y0), HeMe.NewVect2(x1, y0), HeMe.NewVect2(x1, y1), HeMe.NewVect2(x0, y1) };
        }
    }

    /// <summary>
    /// A patch with its outline on the chart and the smaller outline that is measured.
    /// </summary>
    public class ChartPatchLayoutInfo
    {
        public ChartPatchLayoutInfo(ChartPatch patch, Vector[] outline, Vector[] measureOutline)
        {
            Patch = patch;
            Outline = outline;
            MeasureOutline = measureOutline;
        }

        public ChartPatch Patch { get; }

        public Vector[] Outline { get; }

        public Vector[] MeasureOutline { get; }
    }
}
