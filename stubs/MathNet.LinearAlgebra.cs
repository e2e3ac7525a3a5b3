// Stand-in for the old non-generic MathNet.Numerics.LinearAlgebra Vector and Matrix API, which no
// package registry serves. Only the members the colymp files call, written from those callers;
// the linear solve is handed to the served MathNet.Numerics package.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dense = MathNet.Numerics.LinearAlgebra.Matrix<double>;

namespace MathNet.Numerics.LinearAlgebra
{
    [Serializable]
    public class Vector : IEnumerable<double>
    {
        private readonly double[] data;

        public Vector(int length) : this(length, 0.0) { }

        public Vector(int length, double value)
        {
            data = Enumerable.Repeat(value, length).ToArray();
        }

        public Vector(double[] values)
        {
            data = (double[])values.Clone();
        }

        public double this[int index]
        {
            get => data[index];
            set => data[index] = value;
        }

        public int Length => data.Length;

        public Vector Clone() => new Vector(data);

        public double Norm() => Math.Sqrt(ScalarProduct(this, this));

        public Vector Subtract(double value) => new Vector(data.Select(a => a - value).ToArray());

        public Vector Scale(double factor) => new Vector(data.Select(a => a * factor).ToArray());

        public void ScaleInplace(double factor)
        {
            for (int i = 0; i < data.Length; i++) data[i] *= factor;
        }

        public void AddInplace(double value)
        {
            for (int i = 0; i < data.Length; i++) data[i] += value;
        }

        public void AddInplace(Vector other)
        {
            for (int i = 0; i < data.Length; i++) data[i] += other[i];
        }

        public void ArrayMultiplyInplace(Vector other)
        {
            for (int i = 0; i < data.Length; i++) data[i] *= other[i];
        }

        public Vector ArrayDivide(Vector other) => Map(other, (a, b) => a / b);

        public double ScalarMultiply(Vector other) => ScalarProduct(this, other);

        public static double ScalarProduct(Vector a, Vector b)
        {
            CheckLength(a, b);
            return a.data.Zip(b.data, (x, y) => x * y).Sum();
        }

        public static Vector CrossProduct(Vector a, Vector b)
        {
            return new Vector(new[] {
                a[1] * b[2] - a[2] * b[1],
                a[2] * b[0] - a[0] * b[2],
                a[0] * b[1] - a[1] * b[0] });
        }

        public static Vector operator +(Vector a, Vector b) => a.Map(b, (x, y) => x + y);
        public static Vector operator -(Vector a, Vector b) => a.Map(b, (x, y) => x - y);
        public static Vector operator -(Vector a, double s) => a.Subtract(s);
        public static Vector operator *(Vector a, double s) => a.Scale(s);
        public static Vector operator *(double s, Vector a) => a.Scale(s);
        public static double operator *(Vector a, Vector b) => ScalarProduct(a, b);
        public static Vector operator /(Vector a, double s) => a.Scale(1.0 / s);
        /// <summary>The vector's own array, so that what is written into it is in the vector.</summary>
        public static implicit operator double[](Vector v) => v.data;

        public IEnumerator<double> GetEnumerator() => ((IEnumerable<double>)data).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => data.GetEnumerator();

        private Vector Map(Vector other, Func<double, double, double> f)
        {
            CheckLength(this, other);
            return new Vector(data.Zip(other.data, f).ToArray());
        }

        private static void CheckLength(Vector a, Vector b)
        {
            if (a.Length != b.Length)
                throw new ArgumentException("Vectors must have the same length.");
        }
    }

    [Serializable]
    public class Matrix
    {
        private readonly double[][] rows;

        /// <summary>An rows x columns matrix of zeros.</summary>
        public Matrix(int rowCount, int columnCount)
        {
            rows = Enumerable.Range(0, rowCount).Select(_ => new double[columnCount]).ToArray();
        }

        /// <summary>An n x n diagonal matrix with value on the diagonal.</summary>
        public Matrix(int n, double value) : this(n, n)
        {
            for (int i = 0; i < n; i++) rows[i][i] = value;
        }

        public Matrix(double[][] values)
        {
            rows = values.Select(r => (double[])r.Clone()).ToArray();
        }

        public double this[int row, int column]
        {
            get => rows[row][column];
            set => rows[row][column] = value;
        }

        public int RowCount => rows.Length;

        public int ColumnCount => rows.Length == 0 ? 0 : rows[0].Length;

        public double[][] GetArray() => rows;

        public Vector GetColumnVector(int column) => new Vector(rows.Select(r => r[column]).ToArray());

        public void SetColumnVector(Vector v, int column)
        {
            for (int i = 0; i < RowCount; i++) rows[i][column] = v[i];
        }

        public LUDecomposition LUDecomposition => new LUDecomposition(this);

        public Matrix Solve(Matrix b) => LUDecomposition.Solve(b);

        internal Dense ToDense() => Dense.Build.DenseOfRowArrays(rows);

        internal static Matrix FromDense(Dense m) => new Matrix(m.ToRowArrays());
    }

    public class LUDecomposition
    {
        private readonly MathNet.Numerics.LinearAlgebra.Factorization.LU<double> lu;

        public LUDecomposition(Matrix m)
        {
            lu = m.ToDense().LU();
        }

        public bool IsNonSingular => lu.Determinant != 0.0;

        public Matrix Solve(Matrix b) => Matrix.FromDense(lu.Solve(b.ToDense()));
    }
}
