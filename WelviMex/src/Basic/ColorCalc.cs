using System;
using WelviMex.Basic.Icc;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.Basic
{
    /// <summary>
    /// Class to calculate color spaces
    /// </summary>
    public class ColorCalc
    {

        #region Fields (4)

        /// <summary>
        /// transformation from srgb to xyz
        /// </summary>
        private static Matrix srgbToXyz = new Matrix(new[] {
                                                               new[] { 0.43607, 0.38515, 0.14307 },
                                                               new[] { 0.22249, 0.71687, 0.06061 },
                                                               new[] { 0.01392, 0.09708, 0.71410 }
                                                           });

        /// <summary>
        /// trasnformation from xyz to srgb
        /// </summary>
        private static Matrix xyzToSrgb = new Matrix(new[] {
                                                               new[] { 3.134096, -1.617400, -0.490638 },
                                                               new[] { -0.978793, 1.916295, 0.033454 },
                                                               new[] { 0.071971, -0.228987, 1.405380 }
                                                           });

        /// <summary>
        /// Staging illuminant
        /// </summary>
        private static double[] SIlluminant = {1.01500,1.00000,0.75800};

        /// <summary>
        /// Reference illuminant points (corrected for D50 background)
        /// </summary>
        private static double[] dwhitecorrected = {0.985,1.00000,1.319};

        #endregion Fields

        #region MyMethods

        /// <summary>
        /// reference sRGB to XYZ
        /// </summary>
        /// <param name="sRgb">3-row double vector</param>
        /// <returns>XYZ as 3-row vector </returns>
        public static Vector SrgbToXYZ(Vector sRgb)
        {
            // Each channel is linearised first, because the matrix is defined on linear RGB
            // values.
            Vector linRgb = new Vector(3 /* RGB */);
            for (int i = 0 /* No from start */; i < 3 /* No to end */; i++) {
                linRgb[i] = InvCompandSrgb(sRgb[i]);
            }
            // And transform from RGB to XYZ
            return HeMe.MultiplyV(srgbToXyz, linRgb);
        }

        /// <summary>
        /// reference XYZ to sRGB
        /// </summary>
        /// <param name="xyz">the input XYZ as 3 row vector</param>
        /// <returns>3-rowed sRGB vector</returns>
        /// 
        public static Vector XyzToSrgb(Vector xyz)
        {
            Vector input = xyz.Clone();
            Vector linRgb = HeMe.MultiplyV(xyzToSrgb, input);
            for (int i = 0 /* No from start */; i < 3 /* No to end */; i++) {
                // Nothing is clamped here, so out-of-gamut XYZ yields channels below 0 or above 1.
                // Negative values stay on the linear segment, so Math.Pow never sees a negative
                // base.
                linRgb[i] = CompandSrgb(linRgb[i]);
            }
            return linRgb;
        }

        /// <summary>
        /// companding function. linear &lt;= 0.00304 scaled, above power law
        /// </summary>
        /// <param name="linear">linear color value</param>
        /// <returns>non linear color value</returns>
        /// 
        private static double CompandSrgb(double linear)
        {
            // 0.00304 is 0.03928 / 12.92, which keeps this threshold consistent with the one in
            // InvCompandSrgb. For example, linear 0.5 gives 1.055 * 0.5^(1/2.4) - 0.055 ≈ 0.735.
            if (linear <= 0.00304) {
                return 12.92 * linear;
            }

            return ((1.055) * Math.Pow(linear, 1 / 2.4)) - 0.055;
        }

        /// <summary>
        /// linearization function. non-linear &lt;= 0.03928 scaled, above power law
        /// </summary>
        /// <param name="nonlinear">non linear color value</param>
        /// <returns>linear color value </returns>
        /// 
        private static double InvCompandSrgb(double nonlinear)
        {
            if (nonlinear <= 0.03928) {
                return nonlinear / 12.92;
            }

            // For example, 0.5 gives ((0.5 + 0.055) / 1.055)^2.4 ≈ 0.214.
            return Math.Pow((nonlinear + 0.055) / 1.055, 2.4);
        }

        #endregion MyMethods
    }

    /// <summary>
    /// Klase um XYZ nach LAB zu wandeln
    /// </summary>
    [Serializable]
    public class ColorCalcLab
    {
        #region Fields (3)

        /// <summary>
        /// Constant e (CIE 15:2004 Colorimetry, 3rd Edition)
        /// </summary>
        private const double e = 0.008856451679035631;

        /// <summary>
        /// Constant k (CIE 15:2004 Colorimetry, 3rd Edition)
        /// </summary>
        private const double k = 903.2962962962963;

        /// <summary>
        /// Reference white point
        /// </summary>
        private Vector xyzNorm;

        #endregion Fields

        #region MyMethods

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorCalcLab"/> class.
        /// </summary>
        /// <param name="xyzNorm">Reference colour of the white point in XYZ.</param>
        public ColorCalcLab(Vector xyzNorm)
        {
            this.xyzNorm = xyzNorm;
        }

        /// <summary>
        /// Transformiert ein XYZ in ein LAB
        /// </summary>
        /// <param name="xyz">Quellwert 3xbildiger Vektor</param>
        /// <returns>Ergebniswert 3xbildiger Vektor (LAB)</returns>
        public Vector XyzToLab(Vector xyz)
        {
            Vector ret = new Vector(3);

            // Every channel is divided by the matching white point component, so xyzNorm must have
            // three non-zero entries. Input equal to the white point gives L 100, a 0, b 0.
            double fy = linpow(xyz[1] / xyzNorm[1]);
            ret[0] = 116 * fy - 16;
            ret[1] = 500 * (linpow(xyz[0] / xyzNorm[0]) - fy);
            ret[2] = 200 * (fy - linpow(xyz[2] / xyzNorm[2]));

            return ret;
        }

        /// <summary>
        /// Rücktransformation von Lab nach XYZ
        /// </summary>
        /// <param name="lab">Quellwert 3xbildiger Vektor</param>
        /// <returns>Ergebniswert 3xbildiger Vektor (XYZ)</returns>
        public Vector LabToXyz(Vector lab)
        {
            Vector ret = new Vector(3);
            // This inverts XyzToLab: a is added to fy and b is subtracted, mirroring the forward
            // formulas.
            double fy = (lab[0] + 16) / 116;

            ret[0] = linpowInv((lab[1] / 500) + fy) * xyzNorm[0];
            ret[1] = linpowInv(fy) * xyzNorm[1];
            ret[2] = linpowInv(fy - (lab[2] / 200)) * xyzNorm[2];

            return ret;
        }

        #endregion MyMethods

        #region Properties (1)

        /// <summary>
        /// Gets or sets XyzNorm.
        /// </summary>
        public Vector XyzNorm
        {
            get { return xyzNorm; }

            set { xyzNorm = value; }
        }

        #endregion Properties

        #region CompilerGenerated

        #region Methods

        /// <summary>
        /// linearisiert den Farbbereich, berechnet Potenz
        /// </summary>
        /// <param name="p">Wert (Farbe)</param>
        /// <returns>p'-Wert</returns>
        private double linpow(double p)
        {
            // e is 216/24389 and k is 24389/27. At p = e both branches give 24/116 = 6/29 ≈
            // 0.2069, so the curve is continuous there.
            if (p < e) {
                return ((k * p) + 16) / 116;
            }

            return Math.Pow(p, 1 / 3.0);
        }

        private double linpowInv(double r)
        {
            // 6/29 is linpow(e), so the split point matches linpow and the linear branch undoes
            // ((k * p) + 16) / 116.
            if (r < 6.0 / 29.0) {
                return ((r * 116.00) - 16.00) * 1 / k;
            }

            return r * r * r;
        }

        #endregion Methods

        #endregion
    }

    /// <summary>
    /// Class to calculate RGB to XYZ
    /// </summary>
    public class ColorCalcRGBToXYZ
    {
        private IntPtr rgbProfileHandle = IntPtr.Zero;
        private IntPtr xyzProfileHandle = IntPtr.Zero;
        private IntPtr transformHandle = IntPtr.Zero;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorCalcRGBToXYZ"/> class.
        /// </summary>
        /// <param name="rgbProfile">the profile to covert from</param>
        public ColorCalcRGBToXYZ(byte[] rgbProfile)
        {
            // The profiles must stay open for as long as the transform is used. They are released
            // only in the finalizer.
            xyzProfileHandle = Lcms.NativeMethods.cmsCreateXYZProfile();
            rgbProfileHandle = Lcms.NativeMethods.cmsOpenProfileFromMem(rgbProfile, (uint)rgbProfile.Length);
            transformHandle = Lcms.NativeMethods.cmsCreateTransform(rgbProfileHandle, Lcms.Format.TYPE_RGB_DBL, xyzProfileHandle, Lcms.Format.TYPE_XYZ_DBL, Lcms.Intent.INTENT_PERCEPTUAL, 0);
        }

        public void DoRGBToXYZ(double[] rgb, double[] xyz)
        {
            // If the transform could not be created, the call does nothing and xyz is left
            // unchanged.
            if (this.transformHandle == IntPtr.Zero) {
                return;
            }
            // Exactly one pixel is transformed. Arrays of any other length are ignored without an
            // error.
            if (rgb.Length == 3 && xyz.Length == 3) {
                Lcms.NativeMethods.cmsDoTransform(this.transformHandle, rgb, xyz, 1);
            }
        }

        /// <summary>
        /// No Dispose exists, so the native handles live until the garbage collector finalises the
        /// object.
        /// </summary>
        ~ColorCalcRGBToXYZ()
        {
            if (rgbProfileHandle != IntPtr.Zero) {
                Lcms.NativeMethods.cmsCloseProfile(rgbProfileHandle);
            }
            if (xyzProfileHandle != IntPtr.Zero) {
                Lcms.NativeMethods.cmsCloseProfile(xyzProfileHandle);
            }
            if (transformHandle != IntPtr.Zero) {
                Lcms.NativeMethods.cmsDeleteTransform(transformHandle);
            }
        }
    }
}
