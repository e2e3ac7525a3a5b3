/*
 * Fills a Lab lookup table whose cells hold device values, keeping a parallel grid of simulated
 * Lab values. The base fill asks for neighbor weights: fill weights compare the cell's target Lab,
 * derived from its grid index, with the neighbor's simulated Lab, so colours that end up close
 * weigh most. After a cell is treated, its values are pushed away from 0.5 and its Lab is
 * re-simulated so the two grids stay in step. The static index/Lab conversions map L to 0..100 and
 * a, b to −128..128.
 */
using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using WelviMex.ProfilerBasic;


namespace WelviMex.Basic
{
    public class FillLabLut : FillMultiDim
    {
        protected MultiDim mDimLabVal;
        private IColorSim simObject;
        
        public FillLabLut(MultiDim mDimData, MultiDim mDimFlag, IColorSim simObject)
            : base(mDimData, mDimFlag)
        {
        
            this.mDimLabVal = new MultiDim(mDimData.InputDim, mDimData.CountPerDim);
            this.simObject = simObject;

            // Lab is simulated up front only for entries whose first mDimInf component is 1; the
            // others get their Lab later in PostTreatment.
            for (int i = 0; i < this.mDimInf.CalcLutLength(); i++)
            {
                if (this.mDimInf[i][0] == 1)
                {
                    this.mDimLabVal[i] = simObject.SimulateLabAt(mDimData[i]);
                }
            }
        }
       

        // make values not in the mid, to be more near to border
        private double dodgeMidValues(double d)
        {
            // Pushes a value toward 0 or 1, whichever is nearer, while 0, 0.5 and 1 stay fixed;
            // for example 0.25 becomes 0.5·0.5^1.03 ≈ 0.245.
            if (d < 0.5)
                return 0.5 * Math.Pow(d * 2.0, 1.03);
            else
                return 1.0 - 0.5 * Math.Pow((1.0 - d) * 2.0, 1.03);
        }

        protected override void PostTreatment(int[] mDimIndex)
        {
            int linIndex = this.mDimLabVal.CalcLinIndex(mDimIndex);

            // Starting at 0.5 picks the component nearest 0 or 1; if none is below 0.5, index
            // stays 0.
            double fminmax = 0.5; // small values stand out more
            int index = 0;
            for (int i = 0; i < this.mDimData[linIndex].Length; i++)
            {
                double fhere = Math.Min(this.mDimData[linIndex][i], 1.0 - this.mDimData[linIndex][i]);
                if (fhere < fminmax)
                { 
                    fminmax = fhere;
                    index = i; 
                }
            }
            // The chosen component gets four extra passes here plus one in the loop below, five in
            // all.
            for (int i = 0; i < 4; i++)
            {
                this.mDimData[linIndex][index] = dodgeMidValues(this.mDimData[linIndex][index]);
            }
            for (int i = 0; i < this.mDimData[linIndex].Length; i++)
            {
                this.mDimData[linIndex][i] = dodgeMidValues(this.mDimData[linIndex][i]);
            }


            // Re-simulating keeps mDimLabVal consistent with the altered device values that later
            // fill weights read.
            this.mDimLabVal[linIndex] = this.simObject.SimulateLabAt(this.mDimData[linIndex]);

        }


        static private double SquareOfCofL2a2b(Vector lab)
        {
            return lab[1]* lab[1] + lab[2]* lab[2];
        }



        public static Vector CalcLabFromIndex(int[] mdimIndex, int countPerDim)
        {

            // Each index is scaled to 0..1 and then to Lab ranges; with countPerDim 17, index
            // [8,8,8] gives 0.5 and hence L=50, a=0, b=0.
            var lab = mdimIndex.CreateVectFromArray() / (countPerDim-1);

            lab[0] = lab[0] * 100;
            lab[1] = lab[1] * 256 - 128;
            lab[2] = lab[2] * 256 - 128;

            return lab;

        }


        protected virtual Vector CalcLabFromIndex(int[] mdimIndex)
        {
            return CalcLabFromIndex(mdimIndex, this.mDimLabVal.CountPerDim);
        }

        
        public static int[] QuantizeLabToIndex(Vector lab, int countPerDim)
        {

            int[] mdimIndex = new int[3];
            // Inverse of CalcLabFromIndex, rounded to the nearest grid step and clamped so
            // out-of-gamut Lab still yields a valid index.
            mdimIndex[0] = (int)Math.Round((lab[0]/100) * (countPerDim-1));
            mdimIndex[1] = (int)Math.Round(((lab[1] +128)/256)* (countPerDim - 1));
            mdimIndex[2] = (int)Math.Round(((lab[2] + 128) / 256) * (countPerDim - 1));

            for (int i = 0; i < 3; i++)
                mdimIndex[i] = mdimIndex[i].Bound(0, countPerDim - 1);
            
            return mdimIndex;
        }      
        


        protected  override double WeightOfNeighborDoFill(NeighborInfo neighbor, int[] mDimIndexHere  )
        {
            int linIndex = this.mDimLabVal.CalcLinIndex(mDimIndexHere);
            Vector lab1;
            Vector lab2;
            lab1 = this.CalcLabFromIndex(mDimIndexHere);
            // Adding the neighbor's relative linear index to this cell's index reads the
            // neighbor's simulated Lab.
            lab2 = this.mDimLabVal[linIndex + neighbor.relativLinIndex];

            Vector labDif;
            bool secondCHigher;
            CalcDiffLch(lab1,lab2,out labDif,out secondCHigher);

           
            // normalized  "delta Lab"

            double diffCount = 256.0 / (this.mDimLabVal.CountPerDim - 1);
            // Dividing by one a/b grid step makes the differences unitless; with 17 points per
            // axis the step is 16, so differences of (16,16,16) become (1,1,1), then (0.5,0.1,1)
            // after scaling, summing to 1.6 for a weight of e^−1.6 ≈ 0.20.
            labDif = labDif / diffCount;

            labDif[0] *= 0.5;

            if (secondCHigher )
            { 
                labDif[1] *= 0.1 ;
            }
            else
            {
                labDif[1] *= 0.1;
            }


            double weight = Math.Exp(-labDif.Sum());
          

            return  weight;
        }
        
        public IColorSim SimObject { get { return simObject; } }
        
      

        /// <summary>
        /// Returns absolute differences in L, chroma and hue. Hue difference follows from Δa²+Δb² =
        /// ΔC²+ΔH², and the small epsilon keeps rounding from giving a negative argument to the
        /// square root.
        /// </summary>
        public static void CalcDiffLch(Vector lab1, Vector lab2, out Vector diffSquareLCh, out bool secondCHigher)
        {
            diffSquareLCh = new Vector(3, 0);

            double c1 = Math.Sqrt(SquareOfCofL2a2b(lab1));
            double c2 = Math.Sqrt(SquareOfCofL2a2b(lab2));

            diffSquareLCh[0] = Math.Abs(lab1[0] - lab2[0]);
            diffSquareLCh[1] = Math.Abs(c1 - c2);

            diffSquareLCh[2] =
                Math.Sqrt((SquareOfCofL2a2b(lab1 - lab2) - (c1 - c2) * (c1 - c2)) + 0.000001);
         

            secondCHigher = c2 > c1;


        }

        protected override double WeightOfNeighborDoBlur3d(NeighborInfo neighbor, int[] mDimIndexHere)
        {
            // Weight falls off with the squared neighbor distance.
            double weight = MySettings.blurWeightNeighbor / neighbor.dist / neighbor.dist;

            // On the neutral axis, where a and b sit at the grid centre, only neighbors along L
            // count, so blur cannot pull in chroma; the black and white end cells get no blur at
            // all.
            if (mDimIndexHere[1] == this.mDimInf.CountPerDim / 2 &&
                mDimIndexHere[2] == this.mDimInf.CountPerDim / 2)
            {
                if (neighbor.relativIndex[1] != 0 ||
                   neighbor.relativIndex[2] != 0)
                    weight = 0;

                if (mDimIndexHere[0] == this.mDimInf.CountPerDim - 1 ||
                       mDimIndexHere[0] == 0)
                    weight = 0;
            }

            return weight;
        }
    }
}
