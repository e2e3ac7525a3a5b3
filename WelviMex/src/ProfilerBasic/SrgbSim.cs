/*
 * Native colour here is XYZ, so SimulateNativeAt and SimulateXYZAt return the same value, and
 * every Lab method converts through one ColorCalcLab built once in the constructor.
 */
using System.Net.Http.Headers;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Reference model: the standard sRGB conversion to XYZ with a D65 white, without measured
    /// data.
    /// </summary>
    public class SrgbSim : IColorSim
    {
        private ColorCalcLab labCalc;

        public SrgbSim()
        {
            // The white point is fixed to D65 rather than taken from a simulation of RGB (1,1,1).
            labCalc = new ColorCalcLab(new WhitePoint(WhitePoint.WPType.D65White).Xyz);
        }
        public Vector LabToNative(Vector lab)
        {
            return LabCalc.LabToXyz(lab);
        }

        public Vector NativeToLab(Vector native)
        {
            return LabCalc.XyzToLab(native);
        }

        public Vector SimulateLabAt(Vector rgb01)
        {
            return NativeToLab(SimulateNativeAt(rgb01));
        }

        public Vector SimulateNativeAt(Vector rgb01)
        {
            return SimulateXYZAt(rgb01);
        }

        public Vector SimulateXYZAt(Vector rgb01)
        {
            return ColorCalc.SrgbToXYZ(rgb01);
        }

        public ColorCalcLab LabCalc
        {
            get
            {
                return labCalc;
            }
        }

        public Vector FindBlackPointLAB()
        {
            // Black is the simulated Lab of RGB (0,0,0), with no measured black point involved.
            return SimulateLabAt(new Vector(3));
        }
    }
}
