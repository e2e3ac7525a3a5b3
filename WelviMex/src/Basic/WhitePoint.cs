using System;
using MathNet.Numerics.LinearAlgebra;

namespace WelviMex.Basic
{
    /// <summary>
    /// Class for calculating the whitePoint of any D white
    /// </summary>
    [Serializable]
    public class WhitePoint
    {

        #region Fields (1)

        /// <summary>
        /// The coordinates of the white point in XYZ
        /// </summary>
        private Vector xyz;

        #endregion Fields

        /// <summary>
        /// Preset Illuminants Dwhite and D65white
        /// </summary>
        /// <param name="wpType">Preset wp</param>
        public WhitePoint(WPType wpType)
        {
            // Any value other than the two presets leaves xyz null.
            switch (wpType) {
                case WPType.D50White:
                    // whitePointsXyz is an instance field initialiser, so it is already set before
                    // this constructor body runs. Row 0 is D50 and row 1 is D65, both with Y
                    // normalised to 1.
                    xyz = new Vector(whitePointsXyz [0]);
                    break;
                case WPType.D65White:
                    xyz = new Vector(whitePointsXyz [1]);
                    break;
            }
        }

        /// <summary>
        /// UserDefined Illuminant
        /// </summary>
        /// <param name="xyzUserDef">X Y Z values for user defind</param>
        public WhitePoint(Vector xyzUserDef)
        {
            // The vector is stored without any check on its length or on null.
            xyz = xyzUserDef;
        }

        #region Properties (1)

        /// <summary>
        /// Gets xyz of white point
        /// </summary>
        public Vector Xyz
        {
            get { return xyz; }
        }

        #endregion Properties

        #region Fields (1)

        /// <summary>
        /// XYZ values of reference white
        /// </summary>
        private double[][] whitePointsXyz = new[] {
                                                      new[] { 0.96422, 1.00000, 0.82521 },
                                                      new[] { 0.95047, 1.00000, 1.08883 }
                                                  };

        #endregion Fields

        #region Nested Classes (1)

        /// <summary>
        /// Preset type of white points (D50white, D65white)
        /// </summary>
        public enum WPType
        {

            /// <summary>The d50 white
            /// 
            /// </summary>
            D50White,

            /// <summary>The d65 white
            /// 
            /// </summary>
            D65White
        }

        #endregion Nested Classes
    }
}
