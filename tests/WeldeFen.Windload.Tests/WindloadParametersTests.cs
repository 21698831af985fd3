using System.Linq;
using WeldeFen.Windload.Backend;
using Xunit;

namespace WeldeFen.Windload.Tests
{
    public class WindloadParametersTests
    {
        // Hand values, design life 50 years: p = 1 - e^(-1/50), c_prob = ((1 + 0.2*3.91202) / (1 + 0.2*3.90194))^0.5 = 1.000566.
        // II, z = 10: k_r = 0.19, c_r = 0.19 ln(10/0.05) = 1.006680, v_m = 21.1523, I_v = 3.99/21.1523 = 0.188632,
        //   q_p = (1 + 7*0.188632) * 0.625 * 21.1523^2 = 648.88 N/m2, v_p = (1 + 7*0.188632)^0.5 * 21.1523 = 32.221 m/s.
        [Theory]
        [InlineData(TerrainCategory.II, 648.88, 21.1523)]
        public void Calculate_GivesPeakVelocityPressureAtHeight(TerrainCategory category, double q_p, double v_m)
        {
            var parameters = new WindloadParameters { TerrainCategory = category };

            parameters.Calculate(10);

            Assert.Equal(q_p, parameters.q_p, 2);
            Assert.Equal(v_m, parameters.v_m, 3);
            Assert.Equal(32.221, parameters.v_p, 3);
        }

        [Fact]
        public void Calculate_LongDesignLifeUsesFixedFactor()
        {
            // Above 50 years c_prob is 1.05: II, z = 10 gives v_m = 1.006680*1.05*21 = 22.1973, I_v = 0.179752,
            // q_p = (1 + 7*0.179752) * 0.625 * 22.1973^2 = 695.43 N/m2.
            var parameters = new WindloadParameters { TerrainCategory = TerrainCategory.II, DesignLife = 100 };

            parameters.Calculate(10);

            Assert.Equal(1.05, parameters.c_prop);
            Assert.Equal(695.43, parameters.q_p, 2);
        }

        [Fact]
        public void Calculate_HeightBelowZminIsHeldAtZmin()
        {
            // A height of 0 or below zmin (10 m for IV) gives the pressure at zmin rather than failing.
            var parameters = new WindloadParameters { TerrainCategory = TerrainCategory.IV };
            parameters.Calculate(10);
            double atZmin = parameters.q_p;

            parameters.Calculate(0);
            Assert.Equal(atZmin, parameters.q_p, 9);
            parameters.Calculate(3);
            Assert.Equal(atZmin, parameters.q_p, 9);
        }

        [Fact]
        public void CalculateAll_q_p_values_GivesProfileOverHeight()
        {
            var parameters = new WindloadParameters();

            var profile = parameters.CalculateAll_q_p_values(TerrainCategory.III);

            Assert.Equal(TerrainCategory.III, parameters.TerrainCategory);
            Assert.Equal(300, profile.Count);
            Assert.Equal(0, profile[0].z);
            Assert.Equal(149.5, profile[299].z);
            // Constant up to zmin = 5 m, then rising with height.
            Assert.Equal(profile[0].q_p, profile[10].q_p, 9);
            Assert.True(profile.Skip(10).Zip(profile.Skip(11), (a, b) => b.q_p > a.q_p).All(x => x));

            var single = new WindloadParameters { TerrainCategory = TerrainCategory.III };
            single.Calculate(20);
            Assert.Equal(single.q_p, profile[40].q_p, 9);
            Assert.Equal(single.v_p, profile[40].v_p, 9);
            Assert.Equal(single.v_m, profile[40].v_m, 9);
        }
    }
}
