/*
 * Tests concrete and steel stresses and strengths, the partial factors that a quality class sets,
 * and how design utilization is combined. Concrete is built from a grade name such as "C30/37".
 * Strengths and stresses in compression are negative in these checks, so f_ck for C30/37 is -30e6
 * Pa.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using Xunit;

namespace WeldeFen.Base.Tests
{
    public class MaterialAndDesignTests
    {
        [Fact]
        public void ConcreteFromGradeName()
        {
            var c = new MaterialConcrete("C30/37");
            Assert.Equal(-30e6, c.f_ck);
            // -17e6 is the same plateau stress that the bi-linear ULS curve returns below, between
            // -1.75‰ and -3.5‰.
            Assert.Equal(-17e6, c.f_cd, 0);
            Assert.Equal(2.896, c.f_ctm / 1e6, 3);
            Assert.Equal(32.84, c.E / 1e9, 2);
            // Bi-linear: linear up to eps_c3 = -1.75‰, flat to eps_cu3 = -3.5‰, nothing beyond.
            Assert.Equal(-0.001 / 0.00175 * 17e6, c.GetStress(-0.001, StressStrainCurve.BiLinear, LimitState.ULS), 0);
            Assert.Equal(-17e6, c.GetStress(-0.003, StressStrainCurve.BiLinear, LimitState.ULS), 0);
            // On the parabolic SLS curve at -1‰, the expected stress is 0.75·f_ck = -22.5 MPa.
            Assert.Equal(-30e6 * 0.75, c.GetStress(-0.001, StressStrainCurve.Parabolic, LimitState.SLS), 0);
            Assert.Equal(0, c.GetStress(-0.004, StressStrainCurve.BiLinear, LimitState.ULS));
            // The overload without a curve argument also gives zero stress for a positive
            // (tensile) strain.
            Assert.Equal(0, c.GetStress(0.001, LimitState.ULS));

            // A name that is no grade leaves every value at zero.
            var bad = new MaterialConcrete("B25");
            Assert.Equal(0, bad.f_ck);
            Assert.Equal(0, bad.GetStress(-0.001, LimitState.ULS));
        }

        [Fact]
        public void SteelStressAndFactors()
        {
            // The yield strength is passed in pascals together with the grade name.
            var s = new MaterialSteel(355e6, "S355");
            // Get_f_yd divides 355 MPa by the chosen factor: 1.15 gives about 308.7 MPa and
            // gamma_M2 = 1.25 gives 284 MPa.
            Assert.Equal(355e6 / 1.15, s.Get_f_yd(steelPartialSafetyFactor.gamma_r), 0);
            Assert.Equal(355e6 / 1.25, s.Get_f_yd(steelPartialSafetyFactor.gamma_M2), 0);
            // At -1% strain the stress is capped at -f_yk, not at the reduced f_yd. At 0.1% strain
            // the steel is elastic: 0.001 × 210 GPa = 210 MPa.
            Assert.Equal(-355e6, s.GetStress(-0.01, LimitState.ULS), 0);
            Assert.Equal(0.001 * 210e9, s.GetStress(0.001, LimitState.ULS), 0);
            // A strain of 6% gives zero stress, much as concrete does past its ultimate strain.
            Assert.Equal(0, s.GetStress(0.06, LimitState.ULS));
            // Poisson's ratio 0.3: G = E / 2.6.
            Assert.Equal(210e9 / 2.6, s.GetShearModulus(), 0);
        }

        /// <summary>
        /// An empty subclass lets the test create an RCCalculationBase and use its QualityClass
        /// setter.
        /// </summary>
        private class Calculation : RCCalculationBase { }

        [Fact]
        public void QualityClassSetsPartialFactors()
        {
            var concrete = new MaterialConcrete("C30/37");
            var calc = new Calculation
            {
                Member = new Member { CrossSection = new CrossSectionRectangle { Material = concrete } },
                ReinforcementMaterial = new MaterialSteel(500e6, "B500"),
            };
            // The setter reaches the concrete through Member.CrossSection.Material and the steel
            // through ReinforcementMaterial. Class One sets 1.35 and 1.1, and Acc then overwrites
            // them with 1.2 and 1.0.
            calc.QualityClass = QualityClass.One;
            Assert.Equal(1.35, concrete.gamma_M);
            Assert.Equal(1.1, calc.ReinforcementMaterial.gamma_r);
            calc.QualityClass = QualityClass.Acc;
            Assert.Equal(1.2, concrete.gamma_M);
            Assert.Equal(1.0, calc.ReinforcementMaterial.gamma_r);
        }

        /// <summary>
        /// A calculation stub whose utilization is fixed to Value once Calculate runs.
        /// </summary>
        private class Fixed : ICalculation
        {
            public double Value;
            public double Utilization { get; set; }
            public void Calculate() => Utilization = Value;
        }

        [Fact]
        public void UtilizationIsTheMaximumOverAllHolders()
        {
            var design = new DesignCalculations();
            var uls = new DesignCalculationHolder();
            uls.DesignCalculations.Add(new Fixed { Value = 0.4 });
            uls.DesignCalculations.Add(new Fixed { Value = 0.7 });
            var sls = new DesignCalculationHolder();
            sls.DesignCalculations.Add(new Fixed { Value = 0.9 });
            design.DesignCalculationsULS.Add(new LoadCombination(), uls);
            design.DesignCalculationsSLS_QP.Add(new LoadCombination(), sls);
            // Each holder takes the largest of its own results (0.4 and 0.7 give 0.7). The design
            // then takes the largest over the ULS and SLS_QP holders (0.7 and 0.9 give 0.9).
            design.Calculate();
            Assert.Equal(0.7, uls.Utilization);
            Assert.Equal(0.9, design.Utilization);
        }
    }
}
