/*
 * Inverts a colour simulation by feedback. It turns a guessed Lab into sRGB and simulates that
 * sRGB, then moves the guess by 0.4 of the residual until the simulated Lab is within 0.1 of the
 * target.
 */
using WelviMex.Basic;
using WelviMex.Common;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
	public class InvertSimByLabSearch : InvertSimBase
    {
        IColorSim simObject;

        public InvertSimByLabSearch(IColorSim simObject)
            : base()
        {
            this.simObject = simObject;
        }

        public override double FindInverse(Vector labTarget,
            out Vector rgb)
        {
            Vector labInit = labTarget.Clone();
            double dE = 50;
            double dE_prev = 5;
            int loopGuard = 0;

            for (; ; )
            {
                rgb = ColorCalc.XyzToSrgb(simObject.LabCalc.LabToXyz(labInit * 0.9));
                rgb.Bound(0, 1);
                Vector rgbSim = simObject.SimulateLabAt(rgb);
                dE = (labTarget - rgbSim).Norm();

                // The smoothed error starts at 5. A first residual of 65 gives (5+65)/2 = 35 and
                // the loop goes on; anything larger fails at once.
                dE_prev = (dE_prev + dE) / 2;

                loopGuard = loopGuard + 1;
                if (loopGuard > 200 || dE_prev > 35)
                    return double.MaxValue;  // unstable
                labInit += (labTarget - rgbSim) * 0.4;

                if (dE <= 0.1)
                    break;
            }

            return dE;
        }
    }
}
