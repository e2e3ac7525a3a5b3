using System.Net.Http.Headers;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Diese Klass ist in der Funktion ein <see cref="IColorSim"/>, welches die L-Skala eines anderen
    /// <see cref="IColorSim"/>'s linear so anpasst, dass dessen Schwarz (RGB 0,0,0) die Helligkeit 0 hat.
    /// </summary>
    public class BPScaleLinLSim : BPScaleSim
    {
        private IColorSim colorSim;
        private double srcLBlackPt;

        /// <summary>
        /// L of RGB (0,0,0) in the wrapped model becomes 0. L = 100 stays fixed.
        /// </summary>
        public BPScaleLinLSim(IColorSim originalSim) : base(originalSim) {
            colorSim = originalSim;
            Vector originalBlackLAB = originalSim.SimulateLabAt(new Vector(3, 0.0));
            srcLBlackPt = originalBlackLAB[0];
        }


        protected override Vector LabBPScaleToLab(Vector labBPScale)
        {
            Vector ret = labBPScale.Clone();
            // Example: black L 20 gives scaled 50 mapped to 0.8 * 50 + 20 = 60.
            ret[0] = ((100.0 - srcLBlackPt) / 100.0) * labBPScale[0] + srcLBlackPt;
            return ret;
        }

        protected override Vector LabToLabBPScale(Vector lab)
        {
            Vector ret = lab.Clone();
            // Inverse of the above. The denominator is zero if black already has L = 100.
            ret[0] = (lab[0] - srcLBlackPt) * 100.0 / (100.0 - srcLBlackPt);
            return ret;
        }

    }

}
