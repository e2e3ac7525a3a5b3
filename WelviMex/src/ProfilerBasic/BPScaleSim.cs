using System.Net.Http.Headers;
using WelviMex.Basic;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.ProfilerBasic
{
    /// <summary>
    /// Diese Klass ist in der Funktion ein <see cref="IColorSim"/>, welches die Lab-Skala eines anderen
    /// <see cref="IColorSim"/>'s so anpasst, dass dessen Schwarzpunkt verschoben wird.
    /// </summary>
    public abstract class BPScaleSim : IColorSim
    {
        private IColorSim baseSim;

        /// <summary>
        /// labBPScale to Lab = vom Ergebnis der BP-Skalierung zum orginalen Simulator
        /// </summary>
        protected abstract Vector LabBPScaleToLab(Vector labBPScale);

        /// <summary>
        /// Lab to labBPScale = vom orginalen Simulator zu Ergebnis für BP-Skalierung
        /// </summary>
        protected abstract Vector LabToLabBPScale(Vector lab);

        /// <summary>
        /// Subclasses remap Lab only. Native and XYZ values pass through the wrapped simulator
        /// unchanged.
        /// </summary>
        public BPScaleSim(IColorSim originalSim)
        {
            baseSim = originalSim;
        }

        /// <summary>
        /// Liefert den <see cref="ColorCalcLab"/> des zugrundeliegenden Simulators.
        /// </summary>
        public ColorCalcLab LabCalc
        {
            get
            {
                return baseSim.LabCalc;
            }
        }

        /// <summary>
        /// Rechnet einen skalierten LAB-Farbwert in die native Farbe des zugrundeliegenden Simulators um.
        /// </summary>
        public Vector LabToNative(Vector lab)
        {
            // The incoming Lab is in the scaled scale, so it is mapped back before the base
            // conversion.
            return baseSim.LabToNative(LabBPScaleToLab(lab));
        }

        /// <summary>
        /// Umkehr von <see cref="LabToNative(Vector)"/>
        /// </summary>
        public Vector NativeToLab(Vector native)
        {
            return LabToLabBPScale(baseSim.NativeToLab(native));
        }

        /// <summary>
        /// Simuliert eine LAB-Farbe.
        /// </summary>
        public Vector SimulateLabAt(Vector rgb01)
        {
            return LabToLabBPScale(baseSim.SimulateLabAt(rgb01));
        }

        /// <summary>
        /// Simuliert eine Mischdruckfarbe.
        /// </summary>
        public Vector SimulateNativeAt(Vector rgb01)
        {
            // Not rescaled, because the scaling acts on Lab only.
            return baseSim.SimulateNativeAt(rgb01);
        }

        /// <summary>
        /// Simuliert eine XYZ-Farbe
        /// </summary>
        public Vector SimulateXYZAt(Vector rgb01)
        {
            return baseSim.SimulateXYZAt(rgb01);
        }

        /// <summary>
        /// Liefert den Farbwert des Schwarzen Farbfelds laut Simulation
        /// </summary>
        public Vector FindBlackPointLAB()
        {
            // The black point in the new scale. Depending on the subclass it maps to L = 0.
            return LabToLabBPScale(baseSim.FindBlackPointLAB());
        }
    }
}
