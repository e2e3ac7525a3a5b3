/*
 * Holds a grid of vectors over inputDim axes with countPerDim points per axis, stored as one flat
 * array in row-major order (the last axis varies fastest), and interpolates it for inputs in the
 * range 0 to 1. CalcInterpol picks an interpolator by dimension. The 3D path uses tetrahedra over
 * three difference tables that are rebuilt lazily whenever lutDxxxValid is false; the Lut setter,
 * both indexer setters and a successful ushort copy clear that flag. The cached 3D strides _001 to
 * _111 are shared by the interpolators, the cell volume check and the text exporters. Static index
 * helpers convert between linear and multi-dimensional indices and step through the grid.
 */
using MathNet.Numerics.LinearAlgebra;
using WelviMex.Basic.Properties;
using System;
using System.Linq;

#nullable enable

namespace WelviMex.Basic
{
    [Serializable()]
    public class MultiDim : EdlObject
    {
        /// <summary>
        /// Number of grid points along each axis; the table has countPerDim to the power inputDim
        /// entries.
        /// </summary>
        private int countPerDim;
        private int inputDim;
        private Vector[] lut;

        // Lut for interpolation d/dx for 3d interpolation using tetrahedron method
        private Vector[]? lutD001;
        private Vector[]? lutD010;
        private Vector[]? lutD100;
        /// <summary>
        /// False until lutD001, lutD010 and lutD100 match lut; CalcInterpol3DTetra rebuilds all
        /// three when it finds this false.
        /// </summary>
        private bool lutDxxxValid;

        // Caches linear offset for each gridpoint
        // For 3 dimensional gridpoints, 7 linear refences to linear gridpoints are stored
        private int _001;
        /// <summary>
        /// The strides follow from CalcLinIndex: with countPerDim 17, _001 is 1, _010 is 17, _100
        /// is 289 and _111 is 307.
        /// </summary>
        private int _010;
        private int _100;
        private int _110;
        private int _011;
        private int _101;
        private int _111;
        public MultiDim(int inputDim, int countPerDim)
        {
            this.countPerDim = 2;
            this.inputDim = 3;
            this.inputDim = inputDim;
            this.countPerDim = countPerDim;
            // Entries start as null and must be assigned through the indexers, Lut or
            // CopyLutFromUShortArray before interpolating.
            lut = new Vector[CalcLutLength()];

            // The strides are computed only for three dimensions; for any other inputDim they stay
            // 0, so the members that use them rely on a 3D table.
            if (inputDim == 3)
                CalcLinIndexOffsets3d();
        }

        /// <summary>
        /// Calculates interpolation in the LUT
        /// </summary>
        /// <param name="input">Input values for the interpolation. Each element must be in the range inclusive 0 until 1. input.Length must be inputDim</param>
        /// <returns>The result vector of the interpolation</returns>
        public Vector CalcInterpol(Vector input)
        {
            if (input.Length != inputDim)
                throw new MultiDimDimMismatchException();

            // Dimension 3 goes to the tetrahedral interpolator rather than the trilinear
            // CalcInterpol3D.
            switch(inputDim)
            {
                case 1:
                    return(CalcInterpol1D(input));

                case 2:
                    return(CalcInterpol2D(input));

                case 3:
                    return (CalcInterpol3DTetra(input));

                default:
                    return(CalcInterpolND(input));
            }
        }

        /// <summary>
        /// 1d interpolation
        /// </summary>
        Vector CalcInterpol1D(Vector input)
        {
            int[] mDimIndexOfCell = new int[1];
            Vector vRemains;

            // Example: countPerDim 5 and input 0.6 give 2.4, so cell 2 with remainder 0.4, and the
            // result is 0.6*lut[2] + 0.4*lut[3].
            QuantizeToGrid(input, mDimIndexOfCell, out vRemains);

            return (lut[mDimIndexOfCell[0]] * (1.0 - vRemains[0]) + lut[mDimIndexOfCell[0] + 1] * (vRemains[0]));
        }

        /// <summary>
        /// 2d interpolation
        /// </summary>
        Vector CalcInterpol2D(Vector input)
        {
            Vector vRemains;
            int[] mDimIndexOfCell;
            int nLinIndex;

            mDimIndexOfCell = new int[2];
            QuantizeToGrid(input, mDimIndexOfCell, out vRemains);

            nLinIndex = CalcLinIndex(mDimIndexOfCell);

            // ind01 is the stride of the second axis (1) and ind10 that of the first
            // (countPerDim); the four corners of the cell are weighted bilinearly.
            int ind01 = CalcLinIndex(new int[] { 0, 1 });
            int ind10 = CalcLinIndex(new int[] { 1, 0 });

            return (
                lut[nLinIndex] * (1.0 - vRemains[0]) * (1.0 - vRemains[1]) +
                lut[nLinIndex + ind01] * (1.0 - vRemains[0]) * vRemains[1] +
                lut[nLinIndex + ind10] * vRemains[0] * (1.0 - vRemains[1]) +
                lut[nLinIndex + ind10 + ind01] * vRemains[0] * vRemains[1]);
        }

        /// <summary>
        /// Because the linear index is linear in each component, the stride of a combined step is
        /// the sum of the single-axis strides.
        /// </summary>
        void CalcLinIndexOffsets3d()
        {
            //  caclulates linear offsets for stride computaiton of index linear of 000 in cube around
            _001 = CalcLinIndex(new int[] { 0, 0, 1 });
            _010 = CalcLinIndex(new int[] { 0, 1, 0 });
            _100 = CalcLinIndex(new int[] { 1, 0, 0 });
            _110 = _100 + _010;
            _011 = _010 + _001;
            _101 = _100 + _001;
            _111 = _100 + _010 + _001;
        }

        /// <summary>
        /// 3d trilinear interpolation
        /// </summary>
        Vector CalcInterpol3D(Vector input)
        {
            Vector vRemains;
            int[] mDimIndexOfCell;

            mDimIndexOfCell = new int[3];
            QuantizeToGrid(input, mDimIndexOfCell, out vRemains);

            int linIndex = CalcLinIndex(mDimIndexOfCell);

            // Each of the eight corners is weighted by the product of the remainder or its
            // complement on each axis, so the weights sum to 1.
            return (
                lut[linIndex] * (1.0 - vRemains[0]) * (1.0 - vRemains[1]) * (1.0 - vRemains[2]) +
                lut[linIndex + _001] * (1.0 - vRemains[0]) * (1.0 - vRemains[1]) * (vRemains[2]) +
                lut[linIndex + _010] * (1.0 - vRemains[0]) * (vRemains[1]) * (1.0 - vRemains[2]) +
                lut[linIndex + _010 + _001] * (1.0 - vRemains[0]) * (vRemains[1]) * (vRemains[2]) +
                lut[linIndex + _100] * (vRemains[0]) * (1.0 - vRemains[1]) * (1.0 - vRemains[2]) +
                lut[linIndex + _100 + _001] * (vRemains[0]) * (1.0 - vRemains[1]) * (vRemains[2]) +
                lut[linIndex + _100 + _010] * (vRemains[0]) * (vRemains[1]) * (1.0 - vRemains[2]) +
                lut[linIndex + _100 + _010 + _001] * (vRemains[0]) * (vRemains[1]) * (vRemains[2]));
        }

        /// <summary>
        /// 3d tetrahedron interpolation
        /// </summary>
        Vector CalcInterpol3DTetra(Vector input)
        {
            Vector vRemains;
            int[] mDimIndexOfCell;
            int linIndex;

            // Each difference table holds, per grid point, the forward difference lut[i + stride]
            // - lut[i] along one axis.
            if (!lutDxxxValid)
            {
                int us = lut.Length;
                lutD001 = new Vector[us];
                lutD010 = new Vector[us];
                lutD100 = new Vector[us];
                for (int i = 0; i < us; i++)
                {
                    // CalcLutDiff returns a zero vector where the stride points past the end of
                    // the array.
                    lutD001![i] = CalcLutDiff(_001, us, i);
                    lutD010![i] = CalcLutDiff(_010, us, i);
                    lutD100![i] = CalcLutDiff(_100, us, i);
                }
                lutDxxxValid = true;
            }

            // calc d
            mDimIndexOfCell = new int[3];
            QuantizeToGrid(input, mDimIndexOfCell, out vRemains);
            linIndex = CalcLinIndex(mDimIndexOfCell);

            // find correct tetrahedron
            double d0 = vRemains[2];
            double d1 = vRemains[1];
            double d2 = vRemains[0];
            // The result starts at the value of the cell's lower corner and the branch below adds
            // the three scaled differences.
            Vector res = lut[linIndex].Clone();
            if (d0 >= d1)
            {
                if (d2 >= d1)
                {
                    if (d2 >= d0)
                        res +=
                            d0 * lutD001![linIndex + _100] +
                            d1 * lutD010![linIndex + _101] +
                            d2 * lutD100![linIndex];
                    else
                        res +=
                            d0 * lutD001![linIndex + 000] +
                            d1 * lutD010![linIndex + _101] +
                            d2 * lutD100![linIndex + _001];
                }
                else
                    res +=
                        d0 * lutD001![linIndex] +
                        d1 * lutD010![linIndex + _001] +
                        d2 * lutD100![linIndex + _011];
            }
            else
            {
                if (d2 >= d0)
                {
                    if (d2 >= d1)
                        res +=
                            d0 * lutD001![linIndex + _110] +
                            d1 * lutD010![linIndex + _100] +
                            d2 * lutD100![linIndex];
                    else
                        res +=
                            d0 * lutD001![linIndex + _110] +
                            d1 * lutD010![linIndex] +
                            d2 * lutD100![linIndex + _010];
                }
                else
                    res +=
                        d0 * lutD001![linIndex + _010] +
                        d1 * lutD010![linIndex] +
                        d2 * lutD100![linIndex + _011];
            }
            return res;
        }

        /// <summary>
        /// Forward difference of the table along a given stride at point i, or a zero vector of the
        /// same length when i + indexOffset is beyond nCount.
        /// </summary>
        Vector CalcLutDiff(int indexOffset, int nCount, int i)
        {
            Vector res;
            if (i + indexOffset < nCount)
                res = ((Vector)lut![i + indexOffset]) - lut![i];
            else
                res = new Vector(lut![i].Length, 0.0);
            return res;
        }

        /// <summary>
        /// ND interpolation
        /// </summary>
        Vector CalcInterpolND(Vector input)
        {
            throw new NotImplementedException(Resources.Error_multi_dim_look_up_table_is_not);
        }

        /// <summary>
        /// Finds position in grid and remainder to next higher gridpoint
        /// </summary>
        /// <param name="input">Input values for the interpolation. Each element must be in the range inclusive 0 until 1. input.Length must be inputDim</param>
        /// <param name="vPosInGrid">Position of input in the grid</param>
        /// <param name="vectReminder">The vectors remainders to the next higher gridpoint. Elements of range [0;1]</param>
        void QuantizeToGrid(Vector input, int[] vPosInGrid, out Vector vectReminder)
        {
            // Scaling by countPerDim - 1 turns the 0 to 1 input into grid units, so 1 maps onto
            // the last grid point.
            vectReminder = input * (countPerDim - 1);
            for (int i = 0; i < inputDim; i++)
            {
                vPosInGrid[i] = (int)vectReminder[i];
                // The cell is clamped to at most countPerDim - 2 so the next grid point exists.
                // Example: countPerDim 5 and input 1.0 give 4.0, clamped to cell 3 with remainder
                // 1, which selects grid point 4 exactly.
                vPosInGrid[i] = vPosInGrid[i].Bound(0, countPerDim - 2);
                vectReminder[i] -= vPosInGrid[i];
            }
        }

        public int[] QuantizeToGridRound(Vector input)
        {
            int[] res = new int[inputDim];
            for(int i = 0; i < inputDim; i++)
            {
                // Rounds to the nearest grid point with no clamping. Example: countPerDim 5, 0.6
                // gives 2.4 + 0.5, hence 2, while 0.65 gives 2.6 + 0.5, hence 3.
                res[i] = (int)(input[i] * (countPerDim - 1) + 0.5);
            }
            return res;
        }

        /// <summary>
        /// Calculates volume in tetraeder v0, v1, v2, v3 (sign +/- will be returned)
        /// </summary>
        public double VolumeOfTetraeder(Vector v0, Vector v1, Vector v2, Vector v3)
        {
            // Signed volume, one sixth of the triple product; the sign flips when the vertex order
            // runs the other way round.
            return Vector.CrossProduct(v2 - v0, v1 - v0) * (v3 - v0) / 6.0;
        }

        /// <summary>
        /// Calculates volume of grid cell at multidim index [x,y,z] by calculating the sum of volumes of 6 tetraedra
        /// </summary>
        /// <param name="mDimIndex"> multidim index [x,y,z] of cell</param>
        /// <param name="sDegenTetra">will get filled with a string containing the degenerated tetraedra).</param>
        /// <param name="dVol">volume of grid in L*100 units</param>
        /// <param name="sVolInfo">Contains string for volume in L*100 units</param>
        /// <param name="nDegenTetras">Indicates total number of degenerated tetrahedrons</param>
        public bool VolumeOfGridCell(int[] mDimIndex, System.Text.StringBuilder sDegenTetra, out double dVol, out string sVolInfo, ref int nDegenTetras)
        {
            dVol = 0.0;
            bool vertAllPos = true;
            // Each pair, together with corner 000 and corner _111, forms a tetrahedron on the
            // cube's main diagonal; consecutive pairs share an edge and close the ring, so the six
            // tetrahedra fill the cell.
            int[,] tetras = new int[,] { { _001, _011 }, { _011, _010 }, { _010, _110 }, { _110, _100 }, { _100, _101 }, { _101, _001 } };
            // cube consists of 6 tetras:
            //
            //  _001-----_101
            // | \        /|
            // |  _011  /  |
            // |/    \ /   |
            // _010---_110  |
            // | \   |  \  |
            // |  \  |   \ |
            // |   \ |    \|
            //  \  _100---_100
            //   \ /    \ /
            //    000

            int ll = CalcLinIndex(mDimIndex);
            for (int i = 0; i < 6; i++)
            {
                // Table values serve as vertex positions, so this measures the cell after mapping
                // through the table; every index of mDimIndex must be below countPerDim - 1 so ll
                // + _111 stays in the table.
                double res = VolumeOfTetraeder(Lut[ll], Lut[ll + tetras[i, 0]], Lut[ll + tetras[i, 1]], Lut[ll + _111]);
                dVol += res;
                if (res < 0.0)
                {
                    vertAllPos = false;
                    nDegenTetras++;
                    sDegenTetra.AppendFormat("{0}/{1}/{2}: Tetra# {3}, Volume {4}", mDimIndex[0], mDimIndex[1], mDimIndex[2], i, res);
                    sDegenTetra.AppendLine();
                }
            }
            sVolInfo = string.Format("{0}/{1}/{2}: Total cube volume = {3}", mDimIndex[0], mDimIndex[1], mDimIndex[2], dVol);

            // True only when no tetrahedron had a negative volume; nDegenTetras is increased,
            // never reset, so it can total over several cells.
            return vertAllPos;
        }

        public void GetRGBCMYKLines(System.Text.StringBuilder res)
        {
            // Each row gives two strides: the first leg runs from corner 000 along one stride to a
            // corner, and the second leg continues from there along the other stride to corner
            // 111.
            int[,] idxs = new int[,] {
                { _001, _110 }, { _011, _100 }, { _010, _101 }, { _110, _001 }, { _100, _011 }, { _101, _010 }
            };
            int st = 0;

            for (int i = 0; i < idxs.GetLength(0); i++)
            {
                st = 0;
                for (int j = 0; j < 2; j++)
                {
                    for (int k = 0; k < CountPerDim; k++)
                    {
                        res.AppendFormat("{0:F5} {1:F5} {2:F5}", Lut[st][0], Lut[st][1], Lut[st][2]);
                        res.AppendLine();
                        st += idxs[i, j];
                    }
                    // After the inner loop st is one stride past the last point printed; stepping
                    // back starts the next leg at that corner. Example: countPerDim 3, stride 1
                    // prints 0, 1, 2 and leaves st at 2.
                    st -= idxs[i, j];
                    res.AppendLine();
                }
                res.AppendLine();
            }

            // CMY Lines
            st = 0;
            // The grey diagonal from corner 000 to 111 in CountPerDim steps of _111; each entry
            // needs at least three channels.
            for (int i = 0; i < CountPerDim; i++)
            {
                res.AppendFormat("{0:F5} {1:F5} {2:F5}", Lut[st][0], Lut[st][1], Lut[st][2]);
                res.AppendLine();
                st += _111;
            }
        }

        /// <summary>
        /// For each axis in turn, that axis is held at the matching one of r, g and b, and each of
        /// three output channels is printed as a CountPerDim by CountPerDim matrix over the two
        /// remaining axes.
        /// </summary>
        public void GetRGBPlanes(int r, int g, int b, System.Text.StringBuilder res)
        {
            int[] ch = new int[] { r, g, b };
            int[,] idxs = new int[,] {
                { _100, _010, _001 }, { _010, _100, _001 }, { _001, _100, _010 }
            };

            for (int c = 0; c < 3; c++)
            {
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < CountPerDim; j++)
                    {
                        for (int k = 0; k < CountPerDim; k++)
                        {
                            // Example: c 0, countPerDim 3, r 1 gives ind = 9 + 3*j + k, a plane
                            // with the first axis fixed at 1.
                            int ind = idxs[c, 0] * ch[c] + idxs[c, 1] * j + idxs[c, 2] * k;
                            res.AppendFormat("{0:F5} ", Lut[ind][i]);
                        }
                        res.AppendLine();
                    }
                    res.AppendLine();
                }
            }
        }

        /// <summary>
        /// Calculates linear index into a linear memory for multidimensional data 
        /// Example for 4 dimensional LUT with a countPerDim of 2: Index for {1,0,1,0} is 10 in decimal notation
        /// </summary>
        public static int CalcLinIndex(int[] pos, int nInputDim, int nCountPerDim)
        {
            // Horner form. Example: countPerDim 17 and {1,2,3} give (1*17+2)*17+3 = 326. Negative
            // components are accepted and yield a relative linear offset.
            int res = 0;
            for (int i = 0; i < nInputDim; i++)
                res = res * nCountPerDim + pos[i];
            return res;
        }

        public int CalcLinIndex(int[] pos)
        {
            return (CalcLinIndex(pos, inputDim, countPerDim));
        }

        /// <summary>
        /// Calculates multidim index for a linear index into a linear memory for multidimensional data 
        /// Example for 4 dimensional LUT with a countPerDim of 2: Index 10 in decimal notation {1,0,1,0}
        /// </summary>
        public int[] CalcMDimIndex(int linIndex)
        {
            // Inverse of CalcLinIndex for non-negative input, peeling the last axis first: 326
            // with 17 gives 3, then 2, then 1, hence {1,2,3}.
            int[] res = new int[inputDim];
            for (int i = inputDim - 1; i >= 0; i--)
            {
                res[i] = linIndex % countPerDim;
                linIndex = linIndex / countPerDim;
            }
            return res;
        }

        public int CountPerDim { get => countPerDim; }
        public int InputDim { get => inputDim; }

        public Vector[] Lut
        {
            get { return lut; }
            set
            {
                // Only the entry count is checked, not the length of each vector.
                if (value.Length != CalcLutLength())
                    throw new Exception(Resources.Error_Lut_has_incorrect_number_of_va);
                lut = value;
                lutDxxxValid = false;
            }
        }

        public ushort[] CopyLutToUshortArray()
        {
            int usL = lut.Length;
            // The channel count is taken from entry 0, so every entry is assumed to have that
            // length; output is interleaved per grid point.
            int usV = lut[0].Length;
            ushort[] res = new ushort[usL * usV];
            for (int i = 0, ti = 0; i < usL; i++)
            {
                for (int j = 0; j < usV; j++, ti++)
                {
                    // Adding 0.5 before the cast rounds non-negative values to nearest, so 2.4
                    // becomes 2 and 2.5 becomes 3.
                    res[ti] = (ushort)(lut[i][j] + 0.5);
                }
            }
            return (res);
        }

        public byte[] CopyLutToByteArray()
        {
            int usL = lut.Length;
            int usV = lut[0].Length;
            byte[] res = new byte[usL * usV];
            for (int i = 0, ti = 0; i < usL; i++)
            {
                for (int j = 0; j < usV; j++, ti++)
                {
                    res[ti] = (byte)(lut[i][j] + 0.5);
                }
            }
            return (res);
        }

        /// <summary>
        /// Fills hHead.Lut into LUT, possibly limited by number of entries in Lut
        /// </summary>
        public bool CopyLutFromUShortArray(ushort[] input, int nOutputChannels)
        {
            bool res = false;
            // Wrong sizes are ignored, the table is left unchanged and false is returned.
            if (input.Count() == lut.Length * nOutputChannels)
            {
                res = true;
                lutDxxxValid = false;
                for (int i = 0; i < lut.Length; i++)
                {
                    // Uses the same interleaved layout as CopyLutToUshortArray: with 3 channels,
                    // entry i takes input[3i] to input[3i+2].
                    Vector newLut = new Vector(nOutputChannels);
                    for (int j = 0; j < nOutputChannels; j++)
                    {
                        newLut[j] = (double)input[i * nOutputChannels + j];
                    }
                    lut[i] = newLut;
                }
            }
            return (res);
        }

        public static int CalcLutLength(int inputDim, int countPerDim)
        {
            // Example: inputDim 3 and countPerDim 17 give 4913 entries; inputDim 0 gives 1.
            int res = 1;
            for (int i = 0; i < inputDim; i++)
                res *= countPerDim;
            return res;
        }
        public int CalcLutLength()
        {
            return CalcLutLength(inputDim, countPerDim);
        }

        /// <summary>
        /// Gets/ sets element by linear index
        /// </summary>
        public Vector this[int linIndex]
        {
            get
            {
                return (lut[linIndex]);
            }
            set
            {
                lut[linIndex] = value;
                // Any write invalidates the difference tables so the next tetrahedral
                // interpolation rebuilds them.
                lutDxxxValid = false;
            }
        }

        /// <summary>
        /// Gets/ sets element by multiDimIndex
        /// </summary>
        public Vector this[params int[] multiDimIndex]
        {
            get
            {
                // No range check is done; components outside the grid wrap into other entries or
                // run off the array.
                return (lut[CalcLinIndex(multiDimIndex)]);
            }
            set
            {
                lut[CalcLinIndex(multiDimIndex)] = value;
                lutDxxxValid = false;
            }
        }

        /// <summary>
        /// Increments index. multi dimensional array is inspected linearly like a normal array using linear index incrementation
        /// </summary>
        /// <param name="multiDimIndex">Multidim index</param>
        public bool IncrementIndex(int[] multiDimIndex)
        {
            // Steps through indices 0 to countPerDim - 1 on every axis.
            return IncrementIndex(multiDimIndex, 0, countPerDim);
        }
        public static bool IncrementIndex(int[] multiDimIndex, int start, int countPerElement)
        {
            // Works like an odometer: the last component is increased and overflow carries
            // leftward. Example with start -2 and count 5: {-2,2} becomes {-1,-2}.
            multiDimIndex[multiDimIndex.Length - 1]++;
            for (int i = multiDimIndex.Length - 1; i > 0; i--)
            {
                if (multiDimIndex[i] >= start + countPerElement)
                {
                    multiDimIndex[i - 1]++;
                    multiDimIndex[i] = start;
                }
                else
                    break;
            }

            // When the first component overflows, the whole index is back at start in every
            // component and false ends a do-while sweep.
            if (multiDimIndex[0] >= start + countPerElement)
            {
                multiDimIndex[0] = start;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks whether mult index is in the valid range 0 until countPerDim
        /// </summary>
        public bool IsInRange(int[] multiDimIndex)
        {
            foreach (int i in multiDimIndex)
            {
                if (i < 0 || i >= countPerDim)
                    return false;
            }
            return true;
        }
        public static bool IsInRange(int[] multiDimIndex, int[] lowerlimit, int[] upperLimExcl)
        {
            // Upper limits are exclusive; both limit arrays need at least as many elements as the
            // index.
            for (int i = 0; i < multiDimIndex.Length; i++)
            {
                if (multiDimIndex[i] < lowerlimit[i] || multiDimIndex[i] >= upperLimExcl[i])
                    return false;
            }
            return true;
        }

        public void Dump()
        {
            int len = CalcLutLength();
            for (int i = 0; i < len; i++)
            {
                int val1 = (i + 1) % CountPerDim;
                int val2 = (i + 1) % (CountPerDim * CountPerDim);
            }
        }

    }
}
