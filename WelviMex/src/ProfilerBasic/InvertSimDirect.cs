/*
 * Inverts a colour simulation by a table lookup followed by a random search. The constructor
 * samples the simulation on an even RGB grid and keeps, for each quantized Lab cell, the sample
 * lying closest to that cell's Lab. FindInverse starts from the target cell's sample and lets
 * Tweak refine the RGB by random steps. A cell that no sample fell into gives double.MaxValue.
 */
using WelviMex.Basic;
using WelviMex.Common;
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Linq;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Copies of this struct share their rgb and lab Vector objects, so a copy's RGB must be cloned
    /// before it is changed, as Tweak does.
    /// </summary>
    public struct ColorItem
    {
        public Vector rgb;
        public Vector lab;
        public double dE;
    }
    public class InvertSimDirect : InvertSimBase
    {
        private Vector dL;
        private Vector[] dLSign;
        private Vector dA;
        private Vector[] dASign;
        private Vector dB;
        private Vector[] dBSign;
        private IColorSim simObject;
        int divLabStep;

        ColorItem[] lutColorForSim;

        private const int dRangeDiv = 20;

        private const int divLab = 2;

        /// <summary>
        /// Iteration statistics over FindInverse calls that stopped before the 500-step cap: the
        /// largest count, the running total, the number of calls and their mean.
        /// </summary>
        private int loopGuardMaxRetainedValue;
        private int loopGuardTotal;
        private int loopGuardCount;
        private double loopGuardAverage;

        /// <summary>
        /// Fills the Lab cell table (lutSize cells per axis) from the simulation sampled on an RGB
        /// grid of divLab * lutSize points per axis.
        /// </summary>
        public InvertSimDirect(IColorSim simObject, int lutSize, ProgressItem progress)
        {
            this.simObject = simObject;
            divLabStep = lutSize;
            lutColorForSim = new ColorItem[MultiDim.CalcLutLength(3, divLabStep)];
            // Each RGB axis gets divLab * lutSize points spread evenly over [0,1]. For example,
            // lutSize 16 gives 32 points per axis, steps of 1/31 and 32768 simulated samples.
            int nRgb = divLab * lutSize;
            progress.Maximum = nRgb;
            int[] index = new int[3];
            do
            {
                ColorItem item;
                item.rgb = index.CreateVectFromArray() / (nRgb - 1);
                item.lab = simObject.SimulateLabAt(item.rgb);
                item.dE = 0;
                SetColorForSimLut(item.lab, item);
                // Progress is set only when the other two indices are zero. A cancel returns at
                // once, and cells not yet reached keep a null lab, which FindInverse treats as out
                // of gamut.
                if (index[1] == 0 && index[2] == 0)
                {
                    progress.Value = index[0] + 1;
                    if (progress.IsCanceled)
                        return;
                }
            } while (MultiDim.IncrementIndex(index, 0, nRgb));
        }

        private void SetColorForSimLut(Vector v, ColorItem insideColor)
        {
            int[] index = FillLabLut.QuantizeLabToIndex(v, divLabStep);
            insideColor.dE = (FillLabLut.CalcLabFromIndex(index, divLabStep) - insideColor.lab).Norm();
            int linIndex = MultiDim.CalcLinIndex(index, 3, divLabStep);
            // A default entry has a null lab and takes any sample; otherwise only a strictly
            // closer sample replaces it, so ties keep the first. insideColor is a by-value copy,
            // so the dE set above goes only into the stored entry.
            if (  lutColorForSim[linIndex].lab == null ||
                  lutColorForSim[linIndex].dE > insideColor.dE)
            {
                lutColorForSim[linIndex] = insideColor;
            }
        }

        private double DRange(Vector lab, Vector v, Vector[] labDir)
        {
            Vector t = new Vector(4);
            for (int i = 0; i < 4; i++)
            {
                t[i] = (
                    simObject.SimulateLabAt((lab + labDir[i]) / dRangeDiv) 
                    - simObject.SimulateLabAt((lab + labDir[i] + v) / dRangeDiv)).Norm();
            }
            return t.Max();
        }

        public override double FindInverse(Vector lab, out Vector result)
        {
            int linIndex = MultiDim.CalcLinIndex(FillLabLut.QuantizeLabToIndex(lab, divLabStep), 3, divLabStep);

            // do not interpolate, because we are at the marginal or out of the gamut.
            if (lutColorForSim[linIndex].lab == null )
            {
                result = new Vector(3,1);
                return double.MaxValue;
            }
            ColorItem currentColor = lutColorForSim[linIndex];
            // The stored dE was measured against the cell's Lab, so it is recomputed against the
            // actual target. Working on a copy leaves the table entry unchanged.
            currentColor.dE = (lab-currentColor.lab).Norm();
            ColorItem currentColorCorr = currentColor;

            int iter = 0;
            // don't enter loop if we are already close enough.
            {
                // dRangeRND is initialized to the step size.
                double dRangeRND = 1.0/(divLabStep * 6);
                int maxIteration = 500;

                // For example, lutSize 16 gives a starting step of 1/96 ≈ 0.0104; Tweak resizes it
                // as it goes.
                Tweak(lab, ref currentColorCorr, simObject, ref dRangeRND, maxIteration, null,
                    out iter);
            }
            // Tweak stops below 500 iterations only once dE is at most 0.1, so the statistics
            // count converged searches only.
            if( iter < 500)
            {
                if (iter > loopGuardMaxRetainedValue)
                {
                    loopGuardMaxRetainedValue = iter;
                }
                loopGuardTotal += iter;
                loopGuardCount++;
                loopGuardAverage = (double)loopGuardTotal / (double)loopGuardCount;
            }
            result = currentColorCorr.rgb;
            return currentColorCorr.dE;
        }

        public static void Tweak(Vector labTarget, ref ColorItem currentColor, IColorSim simObject,
            ref double dRangeRND, int maxIteration, Vector weightLCh, out int iter)
        {
            // The fixed seed makes every call draw the same sequence, so equal inputs give equal
            // results.
            Random rnd = new Random(0);
            iter = 0;

            while ((iter < maxIteration) && (currentColor.dE > 0.1))
            {
                ColorItem c;
                // Cloning keeps the trial step from changing currentColor's vector, which may
                // still be shared with the table entry.
                c.rgb = currentColor.rgb.Clone();

                for (int i = 0; i < 3; i++)
                {
                    c.rgb[i] = (c.rgb[i] + dRangeRND * (rnd.NextDouble() - 0.5) * 2).Bound(0, 1);
                }

                c.lab = simObject.SimulateLabAt(c.rgb);

                if (weightLCh != null)
                {
                    Vector diff;
                    FillLabLut.CalcDiffLch(labTarget, c.lab, out diff, out bool isPhSame);

                    c.dE = diff * weightLCh;
                }
                else
                {
                    c.dE = (c.lab - labTarget).Norm();
                }

                // Only a strictly better trial is kept. Success widens the step by 1.5 and failure
                // narrows it by 0.9, e.g. 0.01 → 0.015 → 0.0135. The final step reaches the caller
                // through ref.
                if (c.dE < currentColor.dE)
                {
                    // good.
                    currentColor = c;
                    dRangeRND = dRangeRND* 1.5;
                }
                else
                {
                    dRangeRND = dRangeRND* 0.9;
                    // try again if loop not completed.
                }
                iter++;
            }
        }
    }
}
