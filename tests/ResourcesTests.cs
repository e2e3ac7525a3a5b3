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

            // The Lab-to-UPLab placeholder is an identity table in the ICC's 16-bit Lab encoding.
            var lab = HeMe.NewVect3(50, 20, -30);
            Assert.True((new WelviMex.ProfilerBasic.MunselSim(null, WelviMex.ProfilerBasic.MunselSim.LoadMunsellLut()).LabToMunsell(lab) - lab).Norm() < 1e-6);
        }
    }
}
