/*
 * Isotropic variant of the multi-dimensional fill. Blur weighs every neighbor equally, fill counts
 * only neighbors closer than 1.99, and no post-treatment is applied.
 */
using WelviMex.ProfilerBasic;

namespace WelviMex.Basic
{
    public class FillIsotropic : FillMultiDim
    {

        public FillIsotropic(MultiDim mDimData, MultiDim mDimFlag) : base(mDimData, mDimFlag)
        {
        }


        protected override void PostTreatment(int[] mDimIndex)
        {
        }

        protected override double WeightOfNeighborDoBlur3d(NeighborInfo neighbor, int[] mDimIndexHere)
        {
            return 1;
        }

        protected override double WeightOfNeighborDoFill(NeighborInfo neighbor, int[] mDimIndexHere)
        {
            // Unit-grid distances 1, √2 ≈ 1.41 and √3 ≈ 1.73 pass, while 2 and above get zero; the
            // negated comparison also gives zero for a NaN distance.
            if (!(neighbor.dist < 1.99))
                return 0;
            return 1;
        }
    }
}
