using MathNet.Numerics.LinearAlgebra;
using System;
using System.Linq;

namespace WelviMex.Basic
{
    public abstract class FillMultiDim : EdlObject
    {
        protected MultiDim mDimData;
        private MultiDim? mDimLutDataValid;
        private NeighborInfo[] vNeighborInfo;
        protected MultiDim mDimInf;

        /// <summary>
        /// mDimFlag holds 1 in its first channel where mDimData is to be filled, 0 where it is
        /// known. Neighbours reach two grid steps in every direction, nearest first.
        /// </summary>
        protected FillMultiDim(MultiDim mDimData, MultiDim mDimFlag)
        {
            this.mDimData = mDimData;
            mDimLutDataValid = mDimFlag;
            mDimInf = new MultiDim(mDimData.InputDim, mDimData.CountPerDim);
            int n = mDimData.CountPerDim;
            var neighbors = new System.Collections.Generic.List<NeighborInfo>();
            int[] rel = Enumerable.Repeat(-2, mDimData.InputDim).ToArray();
            do
            {
                if (rel.All(r => r == 0))
                    continue;
                neighbors.Add(new NeighborInfo
                {
                    relativIndex = (int[])rel.Clone(),
                    relativLinIndex = MultiDim.CalcLinIndex(rel, rel.Length, n),
                    indexLowerLimit = rel.Select(r => Math.Max(0, -r)).ToArray(),
                    indexUpperLimit = rel.Select(r => n - Math.Max(0, r)).ToArray(),
                    dist = Math.Sqrt(rel.Sum(r => r * r))
                });
            } while (MultiDim.IncrementIndex(rel, -2, 5));
            vNeighborInfo = neighbors.ToArray();
            Array.Sort(vNeighborInfo);
            CalcValidInf();
        }

        private bool CalcValidInf()
        {
            int[] mIndex = new int[mDimInf.InputDim];

            int count = mDimInf.CalcLutLength();
            int nInvalids = 0;
            // calculate localizations
            for (int i = 0; i < count; i++)
            {
                // A known point (flag 0) becomes a seed with marker 1; a point to be filled keeps 0
                // until the wavefront below reaches it.
                mDimInf[i] = new Vector(1);
                if (mDimLutDataValid![i][0] == 0.0)
                {
                    mDimInf[i][0] = 1;
                    nInvalids++;
                }
                // mIndex is advanced in step with i, so it always matches the linear index of the
                // current point.
                mDimData.IncrementIndex(mIndex);
            }
            // With no invalid points there is nothing to fill, and the levels are left as 0 and 1.
            if (nInvalids == 0)
                return false;

            Random rnd = new Random(1); // random generator used to level-out asymmetic bias
            // Wavefront labelling. Points at level lvl give each unlabelled direct neighbour (dist
            // < 1.1) level lvl + 1.5 plus a small jitter. This continues until every point has a
            // level.
            for (int lvl = 1; nInvalids < count; lvl++)
            {
                for (int lutInd = 0; lutInd < count; lutInd++)
                {
                    if (mDimInf[lutInd][0] >= lvl && mDimInf[lutInd][0] < lvl + 1)
                    {
                        foreach (NeighborInfo nInf in vNeighborInfo)
                        {
                            if (
                               nInf.dist < 1.1 &&
                               MultiDim.IsInRange(mIndex, nInf.indexLowerLimit, nInf.indexUpperLimit))
                            {
                                // A neighbour that was 0 is treated as unlabelled here. Labels
                                // below lvl + 1 are never changed.
                                if (mDimInf[lutInd + nInf.relativLinIndex][0] == 0.0)
                                {
                                    mDimInf[lutInd + nInf.relativLinIndex][0] = lvl + 1.51 + rnd.NextDouble() * 0.4 / vNeighborInfo.Length;
                                    nInvalids++;
                                }
                                // Each labelled neighbour at a deeper level is lowered a little
                                // for every adjacent point at the current level, so points with
                                // more neighbours get filled earlier.
                                if (mDimInf[lutInd + nInf.relativLinIndex][0] >= lvl + 1)
                                    mDimInf[lutInd + nInf.relativLinIndex][0] -= 0.5 / vNeighborInfo.Length;
                            }
                        }
                    }
                    // mIndex has to advance for every lutInd, including skipped points, to stay in
                    // step with it.
                    mDimData.IncrementIndex(mIndex);
                }
            }
            return true;
        }
        protected struct NeighborInfo : IComparable
        {
            public int[] relativIndex;
            public int relativLinIndex;
            public int[]? indexLowerLimit;
            public int[]? indexUpperLimit;
            public double dist;

            public int CompareTo(object obj)
            {
                NeighborInfo? n2 = obj as NeighborInfo?;
                if (n2 != null)
                    return dist.CompareTo(n2.Value.dist);
                else
                    return 1;
            }
        }

        private struct LutIndexSort : IComparable
        {
            public double dist;
            public int lutInd;

            public int CompareTo(object obj)
            {
                LutIndexSort? s2 = obj as LutIndexSort?;
                if (s2 != null)
                    return dist.CompareTo(s2.Value.dist);
                else
                    return 1;
            }
        }

        /// <summary>
        ///  Overwritten in subclasses. Can be used so set voxels to fixed values
        /// </summary>
        protected abstract void PostTreatment(int[] mDimIndex);

        /// <summary>
        ///  Overwritten in subclasses. Use vNeighborInfo to calculate weight depending on distance
        /// </summary>
        protected abstract double WeightOfNeighborDoFill(NeighborInfo neighbor, int[] mDimIndexHere);

        /// <summary>
        ///  Overwritten in subclasses. Use vNeighborInfo to calculate weight depending on distance
        /// </summary>
        protected abstract double WeightOfNeighborDoBlur3d(NeighborInfo neighbor, int[] mDimIndexHere);

        /// <summary>
        /// Fills up undefined values (values with weight[0] = 0 in mDimData)
        /// </summary>
        public void DoFill(ProgressItem progress)
        {
            if (mDimInf == null)
                return;

            int count = mDimInf.CalcLutLength();
            progress.Maximum = count;

            // Sorting array needed to fill a cube from outside in
            LutIndexSort[] indSort = new LutIndexSort[count];
            for (int i = 0; i < count; i++)
            {
                indSort[i].lutInd = i;
                indSort[i].dist = mDimInf[i]![0];
            }
            Array.Sort(indSort);

            // operate filling from the outside to the inside of the cube
            for (int sortInd = 0; sortInd < count; sortInd++)
            {
                // Points to be filled that were reached carry values of at least 2. The seeds (1),
                // which are the known points, are kept.
                if (indSort[sortInd].dist >= 2) // not yet filled
                {
                    int linIndSave = indSort[sortInd].lutInd;
                    int[] mIndex = mDimInf.CalcMDimIndex(linIndSave);

                    // calc sum of all weights*value
                    Vector vSum = new Vector(mDimData.Lut[0].Length, 0.0);
                    double wSum = 0.0;
                    int nOps = 0;
                    double maxDistOfOp = 0.0;
                    foreach (NeighborInfo nInf in vNeighborInfo)
                    {
                        // Neighbours are assumed to be sorted by distance. Shells at equal
                        // distance are taken whole, and the search stops after a shell that brings
                        // the count above 7.
                        if (nInf.dist > maxDistOfOp + 0.00001)
                        {
                            if (nOps > 7)
                                break;  // do not take more than closest 7
                            else
                                maxDistOfOp = nInf.dist;
                        }
                        if (MultiDim.IsInRange(mIndex, nInf.indexLowerLimit, nInf.indexUpperLimit) &&
                            (
                        /* directions for diagonal neighbors are used. neighbor mus have a smaller indSort than the current one
                            => this direction has been calculated before. This gives a smoothing effect in the correct direction */
                        mDimInf[linIndSave + nInf.relativLinIndex]![0] < Math.Floor(mDimInf[linIndSave]![0])))
                        {
                            double w = WeightOfNeighborDoFill(nInf, mIndex);

                            vSum += mDimData[linIndSave + nInf.relativLinIndex] * w;
                            wSum += w;
                            nOps++;
                        }
                    }
                    // If no neighbour qualifies, wSum is 0 and the division has no finite result.
                    mDimData[linIndSave] = vSum / wSum;

                    PostTreatment(mIndex);

                    progress.Value = sortInd;
                    if (progress.IsCanceled)
                        break;
                }
            }
        }

        /// <summary>
        /// Applies 3d blurring (for sofening artificial bumps)
        /// </summary>
        public void DoBlur3d(ProgressItem progress)
        {
            progress.Maximum = mDimData.CalcLutLength();
            // Works on a copy of the original data, so every neighbour read sees values from
            // before the blur and the update order does not matter.
            MultiDim origData = HeMe.DeepObjectCopy(mDimData) as MultiDim;

            // all elements
            int[] mInd = new int[mDimData.InputDim];
            do
            {
                int lutInd = mDimData.CalcLinIndex(mInd);
                Vector lutVal = mDimData.Lut[lutInd] * 1.0;
                // The point's own value is counted with weight 1.
                double sum = 1.0;

                foreach (NeighborInfo nInf in vNeighborInfo)
                {
                    if (MultiDim.IsInRange(mInd, nInf.indexLowerLimit, nInf.indexUpperLimit) &&
                        nInf.dist < 1.1)
                    {
                        double w = WeightOfNeighborDoBlur3d(nInf, mInd);
                        lutVal += origData[lutInd + nInf.relativLinIndex] * w;
                        sum += w;
                    }
                }
                mDimData[lutInd] = lutVal / sum;

                progress.Value++;
                // On cancel, the data is left partly blurred.
                if (progress.IsCanceled)
                    return;

            } while (mDimData.IncrementIndex(mInd));
        }

    }
}
