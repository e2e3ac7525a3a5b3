/*
 * Declares chart contracts: a patch type enum, a layout source that yields patch layouts for a
 * relative size, a patch read exposing printed and measured RGB vectors, and a colour simulation
 * converting vectors between Lab, native, RGB and XYZ spaces.
 */
using System.Collections.Generic;

namespace WelviMex.ProfilerBasic
{
    public enum ChartPatchType { Normal, White, FillWhite };


    public interface IChartLayoutInfo
    {

        IEnumerable<ChartPatchLayoutInfo> AllPatchesLayout(double relSize);

    }

    public interface IChartPatchRead
    {

        MathNet.Numerics.LinearAlgebra.Vector PrintRGB { get; }
        MathNet.Numerics.LinearAlgebra.Vector MeasureRGB { get; }

        ChartPatchType PatchType { get; }

    }

    public interface IColorSim
    {

        WelviMex.Basic.ColorCalcLab LabCalc { get; }


        MathNet.Numerics.LinearAlgebra.Vector LabToNative(
              MathNet.Numerics.LinearAlgebra.Vector lab);


        MathNet.Numerics.LinearAlgebra.Vector NativeToLab(
              MathNet.Numerics.LinearAlgebra.Vector native);


        /// <summary>
        /// The three Simulate members take the same rgb01 input and differ only in the space of the
        /// returned vector.
        /// </summary>
        MathNet.Numerics.LinearAlgebra.Vector SimulateLabAt(
              MathNet.Numerics.LinearAlgebra.Vector rgb01);


        MathNet.Numerics.LinearAlgebra.Vector SimulateNativeAt(
              MathNet.Numerics.LinearAlgebra.Vector rgb01);


        MathNet.Numerics.LinearAlgebra.Vector SimulateXYZAt(
              MathNet.Numerics.LinearAlgebra.Vector rgb01);


        MathNet.Numerics.LinearAlgebra.Vector FindBlackPointLAB();

    }


}
