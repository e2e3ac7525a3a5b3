using System;
using System.Collections;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;



namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Diese Klasse stellt einen Satz von Kalibrationsdaten für ein bestimmtes Output-Device dar.
    /// Die gemessenen Farben werden den Gitterpunkten eines <see cref="MultiDim"/> zugeordnet und dort gemittelt.
    /// </summary>
    [Serializable]
    public class ColorCalibration : EdlObject
    {
        /// <summary>
        /// One list of measured XYZ values per grid point, indexed like mdim.Lut.
        /// </summary>
        private ArrayList[] multiMeasurements;

        /// <summary>
        /// Enthält die gemittelten Messwerte an den Gitterpunkten
        /// </summary>
        MultiDim mdim;
        /// <summary>
        /// False after every new measurement. The Mdim and BlackPoint getters then recompute
        /// lazily.
        /// </summary>
        bool bMdimValid;

        Vector blackPoint;

        #region Konstruktion


        /// <summary>
        /// Konstruktor
        /// </summary>
        public ColorCalibration(int inputDim, int countPerDim)
        {

            this.mdim = new MultiDim(inputDim, countPerDim);            
            // One list per LUT entry, so the linear grid index can address the lists directly.
            this.multiMeasurements = new ArrayList[mdim.Lut.Length];
            for (var i = 0; i < multiMeasurements.Length; i++)
            {
                this.multiMeasurements[i] = new ArrayList();
            }
        }



        #endregion

        /// <summary>
        /// Geht einen Satz von Farbschnipseln durch und übernimmt deren Messwerte
        /// </summary>
        public void ExtractFromChart(EdlChart chart)
        {
            foreach (var ip in chart.AllPatchesMeasurement())
                SetCalibrationValue(ip.PrintRGB, ip.MeasureRGB);
        }

        /// <summary>
        /// Neuer Messwert für den nächstgelegenen Gitterpunkt, auch wenn dort bereits einer liegt
        /// </summary>
        public void SetCalibrationValue(Vector rgbPrinted01, Vector rgbMeasure01)
        {
            // The printed RGB snaps to the nearest grid point. Several patches can fall on the
            // same point and are averaged later.
            var gridIdx = mdim.QuantizeToGridRound(rgbPrinted01);
            multiMeasurements[mdim.CalcLinIndex(gridIdx)].Add(ColorCalc.SrgbToXYZ(rgbMeasure01));
            bMdimValid = false;
            // Reset the black point to Y = 1. Every average with Y below 1 then replaces it.
            blackPoint = new Vector(3, 1.0);
        }

        /// <summary>
        /// Mittelt die Messwerte je Gitterpunkt und bestimmt den Schwarzpunkt
        /// </summary>
        void FinalizeMeasurement()
        {
            for (int i = 0; i < multiMeasurements.Length; i++)
            {

                // Each grid point must have at least one measurement; the code reads element 0 of
                // every list.
                var result = (multiMeasurements[i][0]) as Vector;

                int measurementCount = 1;

                for (int j = 1; j < multiMeasurements[i].Count; j++)
                {
                    // The operator + returns a new vector, so the stored measurements are not
                    // summed in place.
                    result += multiMeasurements[i][j] as Vector;
                    measurementCount++;
                }

                if (measurementCount > 1)
                {
                    result.ScaleInplace(1.0 / (measurementCount));
                }

                mdim[i] = result;
                // The black point is the averaged grid value with the lowest Y, the second
                // component.
                if (result[1] < blackPoint[1])
                    blackPoint.SetInPlace( result);
            }

            bMdimValid = true;
        }

        public MultiDim Mdim
        {
            get
            {
                if (!bMdimValid)
                    FinalizeMeasurement();
                return mdim;

            }
        }

        /// <summary>
        /// Der gemittelte Messwert mit dem niedrigsten Helligkeitswert (Y).
        /// </summary>
        public Vector BlackPoint
        {
            get
            {
                if (!bMdimValid)
                    FinalizeMeasurement();
                return blackPoint;

            }
        }
    }
}
