/*
 * Finds a device vector in the 0..1 cube whose simulated colour matches a Lab target. FindInverse
 * runs up to 200 damped Newton steps in the simulation's native space. It uses a
 * forward-difference Jacobian from NumGradJacobian, a halving line search, and random step sizes
 * when a step fails to improve. It returns the Lab distance once that is under 0.1, or
 * double.MaxValue when the error ratio diverges or the iterations run out.
 */
using System;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    public class InvertSim : InvertSimBase
    {
        private IColorSim _simObject;

        /// <summary>
        /// The fixed seed makes each new instance draw the same sequence of random step sizes.
        /// </summary>
        private Random rand = new Random(0);

        private Vector _midVect;

        private Vector _midVectNative;

        public InvertSim(IColorSim simObject)
        {
            _simObject = simObject;
            // Start point of every search; its native value is computed once here.
            _midVect = HeMe.NewVect3(0.5, 0.4, 0.4);
            _midVectNative = simObject.SimulateLabAt(_midVect);
        }

        /// <summary>
        /// Forward-difference Jacobian in native space, with one column per device component. A
        /// zero step becomes 0.001, and a step that would leave 0..1 is flipped; at 0.95 with step
        /// 0.1 the probe goes to 0.85.
        /// </summary>
        private Matrix NumGradJacobian(Vector result, Vector h)
        {
            Matrix jacobian = new Matrix(3, result.Length);
            Vector nativeAtResult = _simObject.SimulateNativeAt(result);
            Vector probe = result.Clone();
            for (int i = 0; i < result.Length; i++)
            {
                double step = h[i];
                if (step == 0.0)
                {
                    step = 0.001;
                }
                if (result[i] + step > 1.0 || result[i] + step < 0.0)
                {
                    step = -step;
                }
                probe[i] += step;
                jacobian.SetColumnVector((_simObject.SimulateNativeAt(probe) - nativeAtResult) / step, i);
                probe[i] -= step;
            }
            return jacobian;
        }

        public override double FindInverse(Vector lab, out Vector result)
        {
            Vector targetNative = _simObject.LabToNative(lab);
            result = _midVect;
            Matrix rhs = new Matrix(3, 1);
            Vector steps = new Vector(3, 0.1);
            Vector candidate = new Vector(3, 0.0);
            Matrix jacobian = default(Matrix);
            Vector delta = new Vector(3, 0.0);
            int singularCount = 0;
            double errorRatio = 0.01;
            // The first lastError compares the start point's precomputed native value with the
            // target Lab.
            double lastError = (_midVectNative - lab).Norm();
            double error = lastError;
            for (int i = 0; i < 200; i++)
            {
                jacobian = NumGradJacobian(result, steps);
                Vector residual = targetNative - _simObject.SimulateNativeAt(result);
                // On a singular Jacobian, candidate keeps its previous value, which is the zero
                // vector on the first pass.
                if (jacobian.LUDecomposition.IsNonSingular)
                {
                    rhs.SetColumnVector(residual, 0);
                    delta = jacobian.Solve(rhs).GetColumnVector(0);
                    // Only 60% of the Newton step is taken.
                    candidate = result + 0.6 * delta;
                }
                else
                {
                    singularCount++;
                }
                HeMe.Bound(candidate, 0.0, 1.0);
                double candidateError = (targetNative - _simObject.SimulateNativeAt(candidate)).Norm();
                // Halves toward result up to five times, for as long as each halving lowers the
                // native error.
                for (int j = 0; j < 5; j++)
                {
                    Vector halfway = (result + candidate) * 0.5;
                    Vector halfwayResidual = targetNative - _simObject.SimulateNativeAt(halfway);
                    double halfwayError = halfwayResidual.Norm();
                    if (halfwayError < candidateError)
                    {
                        candidate = halfway;
                        candidateError = halfwayError;
                    }
                    else
                    {
                        break;
                    }
                }
                // A move is accepted only if it beats the current residual by more than 1e-5. The
                // next finite-difference steps are then 20% of that move, bounded to ±0.5.
                if (candidateError < residual.Norm() - 1E-05)
                {
                    steps = (candidate - result) * 0.2;
                    HeMe.Bound(steps, -0.5, 0.5);
                    result = candidate;
                    Vector labAtResult = _simObject.SimulateLabAt(result);
                    error = (lab - labAtResult).Norm();
                    if (error < 0.1)
                    {
                        return error;
                    }
                }
                else
                {
                    // With no improvement, the next Jacobian uses fresh random step sizes in
                    // 0..0.5.
                    for (int k = 0; k < steps.Length; k++)
                    {
                        steps[k] = rand.NextDouble() * 0.5;
                    }
                }
                // Running average of error ratios starting at 0.01; one pass with equal errors
                // gives (0.01 + 1) / 2 = 0.505. Above 10 the search gives up.
                errorRatio = (errorRatio + error / lastError) / 2.0;
                if (errorRatio > 10.0)
                {
                    return double.MaxValue;
                }
                lastError = error;
            }
            return double.MaxValue;
        }
    }
}
