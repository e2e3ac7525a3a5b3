using System.Net.Http.Headers;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Diese Klass ist in der Funktion ein <see cref="IColorSim"/>, welches die Skala eines anderen
    /// <see cref="IColorSim"/>'s im XYZ-Raum linear so anpasst, dass dessen Schwarzpunkt auf Null abgebildet wird.
    /// </summary>
    public class BPScaleLinXYZSim : BPScaleSim
    {
        private ColorCalcLab xyzCalc;
        private double xyzYBlackPt;
        private IColorSim colorSim;

        public BPScaleLinXYZSim(IColorSim originalSim) : base(originalSim) {
            // Lab with a white of (1,1,1), so Y in 0..1 and the offset below lie on the same
            // scale.
            xyzCalc = new ColorCalcLab(new Vector(3,1.0));

            colorSim = originalSim;
            xyzYBlackPt = xyzCalc.LabToXyz(originalSim.FindBlackPointLAB())[1];
            // Guard against dividing by zero in 1 / (1 - Y).
            if (xyzYBlackPt == 1)
                xyzYBlackPt = 0.99;
        }


        protected override Vector LabBPScaleToLab(Vector labBPScale)
        {
            Vector target = xyzCalc.LabToXyz(labBPScale);

            // Compresses the range 0..1 to Y_black..1, applied equally to X, Y and Z.
            target.ScaleInplace(1 - xyzYBlackPt);
            target.AddInplace( xyzYBlackPt);

            return xyzCalc.XyzToLab(target);
        }

        protected override Vector LabToLabBPScale(Vector lab)
        {
            Vector temp = xyzCalc.LabToXyz(lab);
            temp.AddInplace(-xyzYBlackPt);
            temp.ScaleInplace(1 / (1 - xyzYBlackPt));
            return xyzCalc.XyzToLab(temp);
        }

    }

}
