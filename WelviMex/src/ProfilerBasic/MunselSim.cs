using System;
using System.Net.Http.Headers;
using WelviMex.Basic;
using WelviMex.Basic.Icc;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Wraps a model so that its "Lab" outputs are Munsell coordinates from a lookup grid.
    /// </summary>
    public class MunselSim :IColorSim
    {
        IColorSim currentSim;
        private MultiDim labToMunsell;

        public MunselSim(IColorSim other, MultiDim labToMunsell)
        {
            currentSim = other;
            this.labToMunsell = labToMunsell;
        }

        /// <summary>
        /// Simply asks the inner simulator for his current labcalc. This can be used without recalculating.
        /// </summary>
        public ColorCalcLab LabCalc
        {
            get
            {
                return currentSim.LabCalc;
            }
        }

        /// <summary>
        /// As its designed: there is nothing we can do
        /// </summary>
        public Vector LabToNative(Vector lab)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Call to what here is a static multi dim to gain the concrete munsell coordinate for a given
        /// Lab coordinate.
        /// </summary>
        public Vector LabToMunsell(Vector lab)
        {
            Vector labSc = lab.Clone();
            // Scale Lab to the 0..1 grid input: L/100, a and b by (v + 128) / 255. Example: a = 0
            // gives about 0.502.
            labSc[0] /= 100.0;
            labSc[1] = (labSc[1]+128) / 255.0;
            labSc[2] = (labSc[2]+128) / 255.0;
            return labToMunsell.CalcInterpol(labSc);
        }

        /// <summary>
        /// Rechnet die native Farbe des simulierten Systems in Munsell-Koordinaten um
        /// </summary>
        public Vector NativeToLab(Vector native)
        {
            return LabToMunsell(currentSim.NativeToLab(native));
        }


        /// <summary>
        /// Simuliert eine Munsell-Farbe.
        /// </summary>
        public Vector SimulateLabAt(Vector rgb01)
        {
            // Goes through native, so the result is Munsell and not Lab.
            return NativeToLab(this.SimulateNativeAt(rgb01));
        }

        /// <summary>
        /// Simuliert eine Mischdruckfarbe.
        /// </summary>
        public Vector SimulateNativeAt(Vector rgb01)
        {
            return currentSim.SimulateNativeAt(rgb01);
        }

        /// <summary>
        /// Simuliert eine XYZ-Farbe
        /// </summary>
        public Vector SimulateXYZAt(Vector rgb01)
        {
            return currentSim.SimulateXYZAt(rgb01);
        }

        /// <summary>
        /// Berechnet den Schwarz-Punkt als Munsell-Farbwert.
        /// </summary>
        public Vector FindBlackPointLAB()
        {
            return LabToMunsell(currentSim.FindBlackPointLAB());
        }

        public static MultiDim LoadMunsellLut()
        {
            IccProfile ip = new IccProfile();
            MultiDim ret = null;
            try
            {
                ip.ReadProfile(new System.IO.MemoryStream( Basic.Properties.Resources.CIELab_to_UPLab2));
                IccTagLut16 lut16 = ip.GetTag(IccFormat.icTagSignature.icSigAToB0Tag) as IccTagLut16;
                if (lut16 != null)
                {
                    ret = new MultiDim(3, lut16.ClutPoints);
                    ret.CopyLutFromUShortArray(lut16.Clut, 3);
                    foreach (Vector vect in ret.Lut)
                    {
                        // The lut16 output is 16-bit Lab: L 100 at 0xFF00, a and b 0 at 0x8000.
                        vect[0] *= 100.0 / 65280.0;
                        vect[1] = vect[1] / 256.0 - 128.0;
                        vect[2] = vect[2] / 256.0 - 128.0; 
                    }
                }
                    
            }
            catch (Exception e)
            {
                // Rethrowing this way resets the stack trace. A missing A2B0 tag gives null
                // instead.
                throw e;
            }
            return ret;
        }
    }
}
