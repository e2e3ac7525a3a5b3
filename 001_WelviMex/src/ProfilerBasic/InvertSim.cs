using System;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    public class InvertSim : InvertSimBase
    {
        private IColorSim _simObject;

        private Random rand = new Random(0);

        private Vector _midVect;

        private Vector _midVectNative;

        public InvertSim(IColorSim simObject)
        {
            _simObject = simObject;
            _midVect = HeMe.NewVect3(0.5, 0.4, 0.4);
            _midVectNative = simObject.SimulateLabAt(_midVect);
        }

        private Matrix NumGradJacobian(Vector result, Vector h)
        {
            Matrix matrix = new Matrix(3, result.Length);
            Vector vector = _simObject.SimulateNativeAt(result);
            Vector vector2 = result.Clone();
            for (int i = 0; i < result.Length; i++)
            {
                double num = h[i];
                if (num == 0.0)
                {
                    num = 0.001;
                }
                if (result[i] + num > 1.0 || result[i] + num < 0.0)
                {
                    num = 0.0 - num;
                }
                vector2[i] += num;
                matrix.SetColumnVector((_simObject.SimulateNativeAt(vector2) - vector) / num, i);
                vector2[i] -= num;
            }
            return matrix;
        }

        public override double FindInverse(Vector lab, out Vector result)
        {
            Vector vector = _simObject.LabToNative(lab);
            result = _midVect;
            Matrix matrix = new Matrix(3, 1);
            Vector vector2 = new Vector(3, 0.1);
            Vector vector3 = new Vector(3, 0.0);
            Matrix matrix2 = default(Matrix);
            Vector vector4 = new Vector(3, 0.0);
            int num = 0;
            double num2 = 0.01;
            double num3 = (_midVectNative - lab).Norm();
            double num4 = num3;
            for (int i = 0; i < 200; i++)
            {
                matrix2 = NumGradJacobian(result, vector2);
                Vector vector5 = vector - _simObject.SimulateNativeAt(result);
                if (matrix2.LUDecomposition.IsNonSingular)
                {
                    matrix.SetColumnVector(vector5, 0);
                    vector4 = matrix2.Solve(matrix).GetColumnVector(0);
                    vector3 = result + 0.6 * vector4;
                }
                else
                {
                    num++;
                }
                HeMe.Bound(vector3, 0.0, 1.0);
                double num5 = (vector - _simObject.SimulateNativeAt(vector3)).Norm();
                for (int j = 0; j < 5; j++)
                {
                    Vector result2 = (result + vector3) * 0.5;
                    Vector vector6 = vector - _simObject.SimulateNativeAt(result2);
                    double num6 = vector6.Norm();
                    if (num6 < num5)
                    {
                        vector3 = result2;
                        num5 = num6;
                    }
                    else
                    {
                        break;
                    }
                }
                if (num5 < vector5.Norm() - 1E-05)
                {
                    vector2 = (vector3 - result) * 0.2;
                    HeMe.Bound(vector2, -0.5, 0.5);
                    result = vector3;
                    Vector vector7 = _simObject.SimulateLabAt(result);
                    num4 = (lab - vector7).Norm();
                    if (num4 < 0.1)
                    {
                        return num4;
                    }
                }
                else
                {
                    for (int k = 0; k < vector2.Length; k++)
                    {
                        vector2[k] = rand.NextDouble() * 0.5;
                    }
                }
                num2 = (num2 + num4 / num3) / 2.0;
                if (num2 > 10.0)
                {
                    return double.MaxValue;
                }
                num3 = num4;
            }
            return double.MaxValue;
        }
    }
}
