/*
 * Converts an RGB value in 0..1 into a four-entry CMYK vector with black in the last entry, using
 * one static method whose strategy is chosen by the static cmykType field. All strategies except
 * Normal start from the complement of RGB and set black to the product of its smallest and largest
 * channel. Most of them then spread the remaining colour over three channels, scaling them down
 * when their sum would exceed kmax minus black. The static constructor fills bigVec and norm,
 * which the GCRCIELab branch reads.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Linq;
using WelviMex.Basic;

namespace WelviMex.ProfilerBasic
{
    public class ColorSeparator
    {
        enum CmykType { Normal, FullGCR, GCRNonlinHK, GCRNonlinK, GCRBlendGrey, GCRCIELab, GCRSoftWhite };
        static CmykType cmykType = CmykType.GCRCIELab;
                

        /// <summary>
        /// Kleiner Zuschlag im Nenner, damit nicht durch Null geteilt wird
        /// </summary>
        const double fucrWechsel = 0.001;

        /// <summary>
        /// Unterhalb dieses Farbabstands wird weich zum Grauanteil übergegangen
        /// </summary>
        const double whiteTransition = 0.1;

        /// <summary>
        /// Der größte Wert, den die Summe des CMYK-Signals an einem Punkt annehmen darf.
        /// Muss im Bereich 0...4 sein
        /// </summary>
        static double kmax = 2.8;

        static Vector bigVec;

        private static double norm;

        /// <summary>
        /// Berechnet einen CMYK-Wert zu einem RGB-Wert
        /// </summary>
        public static Vector CalcCMYK(Vector rgb)
        {
            var cmyy = new Vector(3, 1);

            // Die Berechnung von K für typische Mischdruck-Farben
            cmyy[0] = 1.0 - rgb[0];
            cmyy[1] = 1.0 - rgb[1];
            cmyy[2] = 1.0 - rgb[2];

            var cmyMin = cmyy.Min();

            var cmyMax = cmyy.Max();
            var drange = cmyMax - cmyMin;
            // kk is the black amount, e.g. 0.81 for a grey with all channels at 0.9; drange is 0
            // for neutral greys and grows with saturation.
            var kk = cmyMin * cmyMax;

            var res = new Vector(4);
            var cmyReduced = cmyy.Clone();
            cmyReduced -= cmyMin;

            switch (cmykType)
            {
                case CmykType.Normal:
                    res.SetInPlace(cmyy);
                    break;
                case CmykType.FullGCR:
                    res[3] = kk;
                    res.SetInPlace(cmyReduced);
                    break;
                case CmykType.GCRNonlinHK:
                    var grey = new Vector(3, cmyMin * (kmax - 1.0) / 3.0);
                    res[3] = kk;
                    res.SetInPlace(grey);
                    break;
                case CmykType.GCRNonlinK:
                    res[3] = kk;
                    var br = new Vector(3);
                    // Subtracting kk removes the share taken over by black; fucrWechsel keeps the
                    // denominator positive when kk is 1, as for RGB black.
                    for (int i = 0; i < 3; i++)
                        br[i] = (cmyy[i] - kk) / (1.0 - kk + fucrWechsel);

                    var brSum = br.Sum();
                    // Limits the colour sum to kmax - kk so that colour plus black stays within
                    // kmax.
                    if (brSum > kmax - kk)
                        br.ScaleInplace((kmax - kk) / brSum);

                    res.SetInPlace( br);

                    break;
                case CmykType.GCRBlendGrey:
                    res[3] = kk;

                    var kk8 = Math.Pow(kk, 8);
                    // Squaring and then taking the fourth power gives (1 - drange)^8. Combined
                    // with kk^8, this weights the grey blend toward dark neutral colours.
                    var oneMinRange8 = Math.Pow(1.0 - drange, 2);
                    oneMinRange8 = oneMinRange8 * oneMinRange8 * oneMinRange8 * oneMinRange8;

                    var bg = new Vector(3);
                    for (int i = 0; i < 3; i++)
                        bg[i] = (cmyy[i] - kk) / (1.0 - kk + fucrWechsel);

                    double bgSum = bg.Sum();
                    if (bgSum > kmax - kk)
                        bg.ScaleInplace((kmax - kk) / bgSum);

                    bg.ScaleInplace(1.0 - kk8 * oneMinRange8);

                    var greyLevel = kk * (kmax - 1.0) / 3.0;

                    bg.AddInplace(kk8 * oneMinRange8 * greyLevel);

                    res.SetInPlace( bg);

                    break;
                case CmykType.GCRCIELab:

                    res[3] = kk;

                    var cmyy3 = Math.Pow(kk, 8);
                    var oneMinDrange4 = Math.Pow(1.0 - drange, 2);
                    oneMinDrange4 = oneMinDrange4 * oneMinDrange4 * oneMinDrange4 * oneMinDrange4;

                    var ccc = new Vector(3);
                    for (int i = 0; i < 3; i++)
                        ccc[i] = (cmyy[i] - kk) / (1.0 - kk + fucrWechsel);

                    double norm2 = ccc.Sum();
                    if (norm2 > kmax - kk)
                        ccc.ScaleInplace((kmax - kk) / norm2);

                    // Example for RGB (0.1, 0.1, 0.1): kk 0.81 and drange 0 give a blend weight of
                    // about 0.185. ccc is 0.471 per channel, which is not limited because 1.41 <
                    // 1.99, and becomes 0.384 after this line.
                    ccc.ScaleInplace(1.0 - cmyy3 * oneMinDrange4);

                    // With norm 2.32, this gives 0.81 · min(1, 1.99/2.32) ≈ 0.695. The next line
                    // then yields about (0.513, 0.469, 0.469), with K at 0.81.
                    var levelOfSnow = kk * Math.Min(1.0,(kmax - kk)  / norm);

                    ccc.AddInplace(cmyy3 * oneMinDrange4 * levelOfSnow * bigVec);

                    res.SetInPlace( ccc);

                    break;
                case CmykType.GCRSoftWhite:
                    res[3] = kk;

                    var kSoft = Math.Pow(cmyMax, 4);
                    var scaled = cmyReduced * cmyMax / (drange + fucrWechsel);
                    var scaledSum = scaled.Sum();
                    var greyPart = new Vector(3, cmyMin * kSoft * (kmax - 1.0) / 3.0);
                    greyPart.AddInplace(cmyReduced);

                    Vector limited;
                    // Scales only when black plus the colour sum would exceed kmax; fucrWechsel
                    // guards a zero sum.
                    if (kk <= kmax - scaledSum)
                        limited = scaled;
                    else
                        limited = scaled * ((kmax - kk) / (scaledSum + fucrWechsel));

                    // Weiches Übergehen zum Grauanteil
                    if(drange < whiteTransition)
                        kSoft *= drange / whiteTransition;
                    // When drange is below whiteTransition, kSoft has been reduced linearly toward
                    // 0, so near-neutral colours come mainly from greyPart.
                    for (int i = 0; i < 3; i++)
                        res[i] = kSoft * limited[i] + (1.0 - kSoft) * greyPart[i];

                    break;
            }

            return res;
        }

        /// <summary>
        /// Runs before the first use of the class, so norm already holds 2.32 when GCRCIELab
        /// divides by it.
        /// </summary>
        static ColorSeparator()
        {
            bigVec = WelviMex.Basic.HeMe.NewVect3(1.0, 0.66, 0.66);
            norm = bigVec.Sum();
        }
    }
}
