using System;
using System.IO;

namespace WelviMex.Basic
{
    /// <summary>
    /// Farbprofil, entweder als bekannter Farbraum oder als ICC-Daten.
    /// </summary>
    [Serializable]
    public class ColorProfileLB
    {
        /// <summary>
        /// The color space of the profile
        /// </summary>
        private eColorSpace colorSpace;

        /// <summary>
        /// Raw ICC profile data
        /// </summary>
        private byte[] iccProfileData;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorProfileLB" /> class.
        /// </summary>
        /// <param name="iccData">The icc data.</param>
        /// <param name="checkIfArgbOrSrgb">if set to <c>true</c> [check if argb or srgb].</param>
        public ColorProfileLB(byte[] iccData, bool checkIfArgbOrSrgb)
        {
            // Data byte-equal to a built-in profile is stored only as the enum and iccData is
            // dropped. GetByteArray then returns the resource, which for AdobeRGB is the inclDesc
            // variant rather than the compared bytes.
            if (checkIfArgbOrSrgb) {
                if (HeMe.ValueEqual(iccData, Properties.Resources.WPF_sRGB)) {
                    this.colorSpace = ColorProfileLB.eColorSpace.sRGB;
                    return;
                }
                if (HeMe.ValueEqual(iccData, Properties.Resources.WPF_aRGB)) {
                    this.colorSpace = ColorProfileLB.eColorSpace.AdobeRGB;
                    return;
                }
            }
            this.colorSpace = ColorProfileLB.eColorSpace.iccBased;
            this.iccProfileData = iccData;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="theColorSpace"> Color profile</param>
        public ColorProfileLB(ColorProfileLB.eColorSpace theColorSpace)
        {
            // iccProfileData stays null here. If iccBased is passed, GetByteArray returns null.
            colorSpace = theColorSpace;
        }


        public byte[] GetByteArray()
        {
            switch (colorSpace) {
                case ColorProfileLB.eColorSpace.sRGB:
                    return Properties.Resources.WPF_sRGB;
                case ColorProfileLB.eColorSpace.AdobeRGB:
                    return Properties.Resources.WPF_aRGB_inclDesc;
                case ColorProfileLB.eColorSpace.iccBased:
                    return iccProfileData;
                default:
                    return null;
            }
        }

        public string GetDescription()
        {
            // A null byte array from GetByteArray makes the MemoryStream constructor throw
            // ArgumentNullException.
            return Icc.IccHelper.GetICCDesc(new MemoryStream(GetByteArray()));
        }

        /// <summary>
        /// ENUM with color spaces.
        /// </summary>
        public enum
            eColorSpace
        {
            /// <summary>
            /// The color space is sRGB
            /// </summary>
            sRGB = 0,

            /// <summary>
            /// The color space is AdobeRGB
            /// </summary>
            AdobeRGB = 1,

            /// <summary>
            /// Based on Icc profile.
            /// </summary>
            iccBased = 999
        }
    }
}
