/*
 * Holds one chart measurement: the chart, its morphing, a relative field size, print status, file
 * names and measured/raw flags. Setting TimeOfLastPrint also sets IsPrinted to true, and setting
 * IsMeasured stamps the measure time, so these values follow their setters.
 */
using System;
using WelviMex.Basic;
using WelviMex.ProfilerBasic;
using System.Runtime.Serialization;

namespace WelviMex.Common
{
    [Serializable] // Kopie aller Daten, EdlObject reicht hierfür dann nicht
    public class ChartMeasurement : EdlObject
    {
        EdlChart chart;
        Morphing morph;
        double fieldSizeRel;

        private bool isPrinted;
        private DateTime timeOfLastPrint;
        private string fileNameChartExport;
        private string fileNameMeasure;

        private bool isRawMeasurement;
        private DateTime timeOfMeasure;

        public EdlChart Chart { get => chart; set => chart = value; }
        public Morphing Morph { get => morph; set => morph = value; }

        /// <summary>
        /// Ausschnitt vom Bild im Verhältnis zur Normalisierung der X-, Y-Achse (1/0.66 in WPF)
        /// </summary>
        public double FieldSizeRel { get => fieldSizeRel; set => fieldSizeRel = value; }

        public bool IsPrinted { get => isPrinted; set => isPrinted = value; }
        public DateTime TimeOfLastPrint { get => timeOfLastPrint; set { timeOfLastPrint = value; IsPrinted = true; } }
        public string FileNameChartExport { get => fileNameChartExport; set => fileNameChartExport = value; }
        public string FileNameMeasure { get => fileNameMeasure; set => fileNameMeasure = value; }
        public bool IsRawMeasurement { get => isRawMeasurement; set => isRawMeasurement = value; }
        public DateTime TimeOfMeasure { get => timeOfMeasure; }

        /// <summary>
        /// OnDeserializing runs before stored fields are restored, so this false value survives
        /// only when the stream holds no isRawMeasurement field.
        /// </summary>
        [OnDeserializing]
        void SetDefaults(StreamingContext sc)
        {
            isRawMeasurement = false;
        }
        public ChartMeasurement()
        {
            morph = new Morphing();
            // New instances start with 0.64 until FieldSizeRel is set.
            fieldSizeRel = 0.64;
        }

        bool isMeasured;
        /// <summary>
        /// The timestamp is taken on every assignment, including setting false, and is the only
        /// place TimeOfMeasure changes.
        /// </summary>
        public bool IsMeasured { get => isMeasured; set { isMeasured = value; timeOfMeasure = DateTime.Now; } }
    }
}
