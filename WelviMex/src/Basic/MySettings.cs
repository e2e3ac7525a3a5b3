using System;
using Microsoft.Win32;
using WelviMex.Basic;

namespace WelviMex.Basic
{
    /// <summary>
    /// Klasse, die die Default-Parameter eingespeichert hat
    /// </summary>
    public static class MySettings
    {

        /// <summary>
        /// Fixed tuning values; changing a const needs a rebuild of every assembly that uses it,
        /// since consts are copied into the caller.
        /// </summary>
        public const double fineMoveMorphFact=0.25;

        public const double factPrintChart = 0.8;

        public const bool trilinIpol=false;

        public const double fieldSizeRel = 0.64;

        public const int iccGridPoints=33;
        public const int chartGridPoints=10;
        public const enmChartLayout chartChartLayout=enmChartLayout.eLegacy;

        public enum PerceptScaling
        {
            LinearLScaling,
            LinearYScaling
        }

        /// <summary>
        /// Width-to-height ratio of the chart grid, 1/1.5 or about 0.667.
        /// </summary>
        public const double chartGridAspect = 1.0 / 1.5;
        public const Int32 whiteGrid = 5;
        public const int whiteGridCD = 6;
        public const bool randomChart=true;

        public const double cdLayoutInnerCircle=0.33;
        public const double cdLayoutOuterCircle=0.93;
        public const double cdLayoutFactor=1.7;

        // Maximum number of iterations for the RGB search
        public const int maxIterForInverse = 200;

        /// <summary>
        /// Changes to these inversion factors change how profiles are computed.
        /// </summary>
        public const double forceInvByLabFact=0.4;
        public const double calcLabRedFact=0.9;

        /// <summary>
        /// Moving Average
        /// </summary>
        public const double dE_MovingAverageStart=5;
        public const double dE_MovingAverageMax=35;
        /// <summary>
        /// Maximum Delta E between forward and inverse
        /// for acceptance as "GOOD CONVERGENCE"
        /// </summary>
        public const double maxDeltaE = 0.1;
        public const double maxDEforGamut = 1.74;
        /// <summary>
        /// Scaling the chart for visual Perceptability
        /// for input and output
        /// </summary>
        public const PerceptScaling perceptScaling = PerceptScaling.LinearYScaling;
        /// <summary>
        /// Non-const settings here can be changed at run time and affect every later caller in the
        /// process.
        /// </summary>
        public static bool bBlackPointRGBZero = true;
        public const bool bForceLabZeroToZero = true;
        public const double extremalizeExpo = 1.03;
        public const double labMapPrioL = 0.5;
        public const double labMapPrioC = 0.1;
        public const double labMapPrioH = 1;
        public static double blurWeightNeighbor = 1;
        public const double blurRadius = 1.1;
        public const double invSearchImproveLimit = 10;
        public const double invSearchImproveStart = 0.01;

        public const double dECurrentInitial =50;

        public const double pntPerCell = 6;

        /// <summary>
        /// Starts equal to blurRadius, 1.1; it is read once on class setup, so later blurRadius
        /// changes would not reach it.
        /// </summary>
        public static double rgbEdgeSmear = blurRadius;

        public const double rgbEdgeFineFact=0.5;
        public const int maxRGBResolution=150;
        public const int maxIterDirect=500;

        public const double testSW = 0.1;

        public const double rangeStart = 1;
        public const double rangeFactHit = 1.5;
        public const double rangeFactMiss = 0.9;

        public const Int32 maxDffPaperMatch = 1000;

        public const Int32 nCharPrinterInPaper=8;

        public const int nDryPeriod=420;

        /// <summary>
        /// This variable turns a special mode on and off. If true, this 
        /// software is in a special mode dealing with CMYK ICC definitions
        /// </summary>
        static public bool isCMYK = false;

        public const int HandleBlockSize = 4;

        static public double[] colympICCtestLab = { 83.30688214662327, -127.49531857847946, 78.74900778449329 };

    }
}
