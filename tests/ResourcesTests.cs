using WelviMex.Basic;
using WelviMex.Basic.Lcms;
using WelviMex.Basic.Properties;
using Xunit;

namespace Colymp.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void SrgbAndAdobeRgbProfilesAreRealProfilesForColorProfileLBAndLcms()
        {
            Assert.NotEqual(Resources.ProfileDescTagIsUndefined, new ColorProfileLB(ColorProfileLB.eColorSpace.sRGB).GetDescription());
            // Recognised as sRGB, the profile hands out the resource, not the bytes it was given.
            byte[] given = Resources.WPF_sRGB;
            Assert.Same(given, new ColorProfileLB(given, false).GetByteArray());
            Assert.NotSame(given, new ColorProfileLB(given, true).GetByteArray());
            Assert.Equal(given, new ColorProfileLB(given, true).GetByteArray());

            var xyz = new double[3];
            new ColorCalcRGBToXYZ(Resources.WPF_sRGB).DoRGBToXYZ(new[] { 1.0, 1.0, 1.0 }, xyz);
            Assert.Equal(0.9642, xyz[0], 2);
            Assert.Equal(1.0, xyz[1], 2);

            byte[] srgb = Resources.WPF_sRGB, argb = Resources.WPF_aRGB;
            var hIn = NativeMethods.cmsOpenProfileFromMem(srgb, (uint)srgb.Length);
            var hOut = NativeMethods.cmsOpenProfileFromMem(argb, (uint)argb.Length);
            var transform = NativeMethods.cmsCreateTransform(hIn, Format.TYPE_BGR_8, hOut, Format.TYPE_BGR_8, Intent.INTENT_RELATIVE_COLORIMETRIC, Flags.None);
            var bgr = new byte[3];
            NativeMethods.cmsDoTransform(transform, new byte[] { 0, 0, 255 }, bgr, 1);
            NativeMethods.cmsDeleteTransform(transform);
            NativeMethods.cmsCloseProfile(hIn);
            NativeMethods.cmsCloseProfile(hOut);
            Assert.InRange(bgr[2], 215, 223);
            Assert.InRange(bgr[1], 0, 3);
            Assert.InRange(bgr[0], 0, 3);
        }
    }
}
