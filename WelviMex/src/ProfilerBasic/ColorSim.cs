using System;
using System.Text;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Device model: RGB in 0..1 gives XYZ by interpolating the averaged calibration grid.
    /// </summary>
    [Serializable]
    public class ColorSim : EdlObject, IColorSim
    {
        private ColorCalibration colorCali;
        private WelviMex.Basic.ColorCalcLab labCalc;

        /// <summary>
        /// Dieser Konstruktor erstellt ein Farbmodell, dessen Weißpunkt die Simulation von RGB (1,1,1) ist.
        /// </summary>
        public ColorSim(ColorCalibration colorCali)
        {
            this.colorCali = colorCali;

            // White point is the simulated XYZ of RGB (1,1,1). This already triggers averaging in
            // the calibration.
            labCalc = new ColorCalcLab(this.SimulateXYZAt(new Vector(3, 1.0)));
        }

        /// <summary>
        /// Dieser Konstruktor erstellt ein Farbmodell mit vorgegebenem Weißpunkt.
        /// </summary>
        public ColorSim(ColorCalibration colorCali, WhitePoint whitePoint)
        {
            this.colorCali = colorCali;

            labCalc = new ColorCalcLab(whitePoint.Xyz);
        }

        /// <summary>
        /// Berechnet eine XYZFarbe zu einer RGB-Farbe
        /// </summary>
        public Vector SimulateXYZAt(Vector rgb01)
        { 
            return SimulateNativeAt(rgb01);
        }

        /// <summary>
        /// Berechnet eine LAB-Farbe zu einer RGB-Farbe
        /// </summary>
        public Vector SimulateLabAt(Vector rgb01)
        {
            Vector erg = SimulateXYZAt(rgb01);
            return LabCalc.XyzToLab(erg);
        }

        /// <summary>
        /// Rechnet die native Farbe des simulierten Systems in LAB um
        /// </summary>
        public Vector NativeToLab(Vector native)
        {
            return LabCalc.XyzToLab(native);
        }

        /// <summary>
        /// Berechnet ein Nativ-Farbwert (im simulierten Ausgabesystem) zu einem RGB-Wert
        /// </summary>
        public Vector SimulateNativeAt(Vector rgb01)
        {
            // A null grid yields zero XYZ instead of an interpolated value.
            return colorCali.Mdim == null ? new Vector(3) : colorCali.Mdim.CalcInterpol(rgb01);
        }

        /// <summary>
        /// Rechnet LAB in native Farbe um
        /// </summary>
        public Vector LabToNative(Vector lab)
        {
            return LabCalc.LabToXyz(lab);
        }

        /// <summary>
        /// Gibt den Farbwert an, der in dieser Simulation als Schwarzpunkt angesehen wird.
        /// </summary>
        public Vector FindBlackPointLAB()
        {
            // This setting takes black as the simulation of RGB (0,0,0) instead of the darkest
            // measured point.
            if (MySettings.bBlackPointRGBZero)
                return SimulateLabAt(new Vector(3));

            return NativeToLab(colorCali.BlackPoint);
        }

        /// <summary>
        /// Gives access on a property. See <see cref="ColorCalcLab"/> for more information on
        /// Xyz. white point and conversion routines between RGB and Lab.
        /// </summary>
        public ColorCalcLab LabCalc
        {
            get
            {
                return labCalc;
            }
        }

        #region Code für Testgrafik

        public bool CheckDegenTetraeder(StringBuilder sDegenTetra, StringBuilder sAllGridCells,
            StringBuilder sAbstract)
        {
            bool ret = true;

            var pointFr = new int[3];
            var maxPointFr = colorCali.Mdim.CountPerDim - 1;
            int ctNull = 0;
            int desSize = 0;
            do
            {
                // Each grid cell counts as 6 tetrahedra. ctNull counts degenerate ones, so the
                // ratio below is their share.
                desSize += 6;
                double degenVol;
                string logstr;
                colorCali.Mdim.VolumeOfGridCell(pointFr, sDegenTetra, out degenVol, out logstr, ref ctNull);
                sAllGridCells.AppendLine(logstr);
            } while (MultiDim.IncrementIndex(pointFr, 0, maxPointFr));

            // The string is formatted with the share of degenerate tetrahedra.
            sAbstract.AppendFormat(WelviMex.Basic.Properties.Resources.PartOfDegenTetra, (double)ctNull / desSize);

            return ret;
        }

        public void CheckForLinearity(StringBuilder sbRGBCMYKLines)
        {
            colorCali.Mdim.GetRGBCMYKLines(sbRGBCMYKLines);
        }

        public void CheckForLinearity(int r, int g, int b, StringBuilder sbRGBPlanes)
        {
            colorCali.Mdim.GetRGBPlanes(r, g, b, sbRGBPlanes);
        }

        public int CheckForLinearity()
        {
            return colorCali.Mdim.CountPerDim;
        }

        #endregion
    }

}
