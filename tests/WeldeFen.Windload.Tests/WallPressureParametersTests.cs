using WeldeFen.Windload.Backend;
using Xunit;

namespace WeldeFen.Windload.Tests
{
    public class WallPressureParametersTests
    {
        // (h, d, b) -> e = min(b, 2h) and the zone lengths A, B, C along d.
        [Theory]
        [InlineData(5, 30, 20, 10, 2, 8, 20)]  // e < d
        [InlineData(10, 15, 20, 20, 4, 11, 0)] // d <= e < 5d
        [InlineData(10, 3, 20, 20, 3, 0, 0)]   // e >= 5d: zone A over the whole depth
        public void ZoneLengths(double h, double d, double b, double e, double a, double bLength, double c)
        {
            var wall = new WallPressureParameters(0.65, h, d, b, 10, 0.2, -0.3);

            Assert.Equal(e, wall.e, 9);
            Assert.Equal(a, wall.ALenght, 9);
            Assert.Equal(bLength, wall.BLenght, 9);
            Assert.Equal(c, wall.CLenght, 9);
        }

        // q_p = 0.65, c_pi+ = 0.2, c_pi- = -0.3 (D subtracts c_pi-, the others c_pi+).
        // h/d = 1, area 10: c_pe,10 = -1.2, -0.8, -0.5, 0.8, -0.5.
        // h/d = 3 (half way from ratio 1 to 5), area sqrt(10) (half way from c_pe,1 to c_pe,10):
        //   A -1.3, B -0.95, C -0.5, D 0.9, E -0.6.
        [Theory]
        [InlineData(10, 10, 10, -0.91, -0.65, -0.455, 0.715, -0.455)]
        [InlineData(30, 10, 3.16227766016838, -0.975, -0.7475, -0.455, 0.78, -0.52)]
        public void ZonePressures(double h, double d, double area, double a, double b, double c, double dp, double e)
        {
            var wall = new WallPressureParameters(0.65, h, d, 40, area, 0.2, -0.3);

            Assert.Equal(a, wall.APressure, 9);
            Assert.Equal(b, wall.BPressure, 9);
            Assert.Equal(c, wall.CPressure, 9);
            Assert.Equal(dp, wall.DPressure, 9);
            Assert.Equal(e, wall.EPressure, 9);
        }
    }
}
