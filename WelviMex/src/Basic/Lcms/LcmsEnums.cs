namespace WelviMex.Basic.Lcms
{
    using System;

    /// <summary>
    /// Flags passed to the LCMS engine.
    /// </summary>
    public enum Flags : uint
    {
        None = 0,

        /// <summary>
        /// Disable result cache.
        /// </summary>
        cmsFLAGS_NOCACHE = 0x0040,

        /// <summary>
        /// Turn off optimizations.
        /// </summary>
        cmsFLAGS_NOOPTIMIZE = 0x0100,

        /// <summary>
        /// Create transform with NULL transformation function.
        /// </summary>
        cmsFLAGS_NULLTRANSFORM = 0x0200,
        /// <summary>
        /// Values mirror the Little CMS flag bits and are combined with bitwise OR, so each must
        /// stay a distinct bit.
        /// </summary>
        cmsFLAGS_GAMUTCHECK = 0x1000,
        cmsFLAGS_SOFTPROOFING = 0x4000,
        cmsFLAGS_BLACKPOINTCOMPENSATION = 0x2000,
        cmsFLAGS_NOWHITEONWHITEFIXUP = 0x0004,
        cmsFLAGS_HIGHRESPRECALC = 0x0400,
        cmsFLAGS_LOWRESPRECALC = 0x0800,
        cmsFLAGS_8BITS_DEVICELINK = 0x0008,
        cmsFLAGS_GUESSDEVICECLASS = 0x0020,
        cmsFLAGS_KEEP_SEQUENCE = 0x0080,
        cmsFLAGS_FORCE_CLUT = 0x0002,
        cmsFLAGS_CLUT_POST_LINEARIZATION = 0x0001,
        cmsFLAGS_CLUT_PRE_LINEARIZATION = 0x0010,
        /// <summary>
        /// Extends past 16 bits, which is why the underlying type is uint.
        /// </summary>
        cmsFLAGS_NONEGATIVES = 0x8000,
        cmsFLAGS_COPY_ALPHA = 0x04000000,
        cmsFLAGS_NODEFAULTRESOURCEDEF = 0x01000000
    }

    /// <summary>
    /// Intents passed to the LCMS engine.
    /// </summary>
    public enum Intent : uint
    {

        /// <summary>
        /// Perceptual rendering intent.
        /// </summary>
        INTENT_PERCEPTUAL = 0,
        
        /// <summary>
        /// Relative colorimetric rendering intent.
        /// </summary>
        INTENT_RELATIVE_COLORIMETRIC = 1,

        /// <summary>
        /// Saturation rendering intent.
        /// </summary>
        INTENT_SATURATION = 2,
        
        /// <summary>
        /// Absolute colorimetric rendering intent.
        /// </summary>
        INTENT_ABSOLUTE_COLORIMETRIC = 3
    }
}

namespace WelviMex.Basic.Lcms
{
    /// <summary>
    /// Pixel formats passed to the LCMS engine, built as lcms2.h builds them: colour space
    /// (PT_RGB 4, PT_XYZ 9) at bit 16, FLOAT at bit 22, DOSWAP at bit 10, SWAPFIRST at bit 14,
    /// extra channels at bit 7, channels at bit 3, bytes per channel (0 for double) in bits 0..2.
    /// </summary>
    public static class Format
    {
        public const uint TYPE_BGR_8 = (4 << 16) | (3 << 3) | 1 | (1 << 10);
        public const uint TYPE_BGRA_8 = (4 << 16) | (1 << 7) | (3 << 3) | 1 | (1 << 10) | (1 << 14);
        public const uint TYPE_RGB_DBL = (1 << 22) | (4 << 16) | (3 << 3);
        public const uint TYPE_XYZ_DBL = (1 << 22) | (9 << 16) | (3 << 3);
    }
}
