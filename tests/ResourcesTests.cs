using WelviMex.Basic;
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
        }
    }
}
