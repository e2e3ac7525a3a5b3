/*
 * Munsell variant of the Lab fill. Each cell's target is the grid Lab converted through
 * LabToMunsell, and it is compared against values simulated by the same object, passed to the base
 * as its simObject.
 */
using  MathNet.Numerics.LinearAlgebra;
using WelviMex.ProfilerBasic;
namespace WelviMex.Basic
{
 public    class FillLabLutMunsell : FillLabLut
    {
        MunselSim munsellSim;
        

        public  FillLabLutMunsell(MultiDim mDimData, MultiDim mDimFlag, MunselSim munsellSim) :
            base(mDimData,  mDimFlag ,munsellSim)
        {
            this.munsellSim = munsellSim;
        }


        protected override Vector CalcLabFromIndex(int[] mdimIndex)
        {
            var  labVector = base.CalcLabFromIndex(mdimIndex);
            return   this.munsellSim.LabToMunsell(labVector);
        }

    }
}
