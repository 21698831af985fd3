using System;
using WeldeFen.Calculation.Concrete.General;
using WeldeFen.Calculation.Eurocode2;
using WeldeFen.Calculation.Steel.Eurocode3;
using Xunit;

namespace WeldeFen.Calculation.Tests
{
    public class ConcreteTests
    {
        [Fact]
        public void ShearResistances()
        {
            // 2-leg Ø8 stirrups at 200, d = 0.45, z = 0.9d, cot θ = 1, f_ywd = 500/1.15, C30/37.
            var (vRds, vRdMax) = General1_1.ShearStrenghtReinforced(Math.PI / 4, 1.006e-4, 0.45, 0.2, 0.3, 500e6 / 1.15, -30e6, -17e6);
            Assert.Equal(1.006e-4 / 0.2 * 0.405 * 500e6 / 1.15, vRds, 0);
            // ν1 = 0.6·(1 − 30/250), V = b·z·ν1·f_cd / (cot θ + tan θ)
            Assert.Equal(0.3 * 0.405 * 0.528 * 17e6 / 2, vRdMax, 0);
            // cot θ outside 1..2.5 gives no resistance.
            Assert.Equal((0.0, 0.0), General1_1.ShearStrenghtReinforced(Math.PI / 3, 1.006e-4, 0.45, 0.2, 0.3, 434.8e6, -30e6, -17e6));

            // Without stirrups: C_Rd,c·k·(100·ρ·f_ck)^(1/3)·b·d governs over v_min.
            Assert.Equal(74412, General1_1.ShearStrenghtUnreinforced(0.45, 9.42e-4, 0.3, -30e6, 0.15, -17e6, 1.5), 0);
        }

        [Fact]
        public void MinimumReinforcement()
        {
            Assert.Equal(0.0008, General1_1.MinumumRatioOfShearReinforcement(-25e6, 500e6), 10);
            Assert.Equal(0.26 * 2.9 / 500 * 0.3 * 0.45, General1_1.MinimumReinforcementBending(2.9e6, 500e6, 0.3, 0.45), 10);
            // The 0.0013·b·d floor governs for a weak concrete.
            Assert.Equal(0.0013 * 0.3 * 0.45, General1_1.MinimumReinforcementBending(2.0e6, 500e6, 0.3, 0.45), 10);
        }

        [Fact]
        public void CrackWidth()
        {
            // h_c,ef = 2.5(h − d), s_r,max = 3.4c + 0.8·0.5·0.425·φ/ρ, Δε above its 0.6σ/E floor: w_k = 0.2316 mm.
            Assert.Equal(0.2316e-3, General1_1.CrackWidth(0.03, 0.016, 6.03e-4, 0.5, 0.45, 0.12, 0.3, 250e6, 2.9e6, 200e9, 33e9), 7);
        }

        [Fact]
        public void CrackedAndUncrackedStiffness()
        {
            // b·x²/2 = αe·As·(d − x) with αe = 200/33, 3Ø20, b = 0.3, d = 0.45
            double x = ConcreteGeneral.SolveNeutralAxis(200.0 / 33, 9.42e-4, 0.45, 0.3);
            Assert.Equal(0.113217, x, 6);
            Assert.Equal(0.3 * x * x / 2, 200.0 / 33 * 9.42e-4 * (0.45 - x), 9);
            // Transformed uncracked section, steel times αe
            Assert.Equal(110.3847, ConcreteGeneral.CalculateUncrackedRectangleBeamEI(0.45, 9.42e-4, 0.3, 33e9, 200e9, 0.5) / 1e6, 4);
        }
    }

    public class JointTests
    {
        // Chord SHS 200x8 (A = 59.24 cm²), braces 100x100x5 at 45°, gap 20 mm, S355, γM5 = 1.
        private const double Theta = Math.PI / 4, A0 = 59.2425e-4, W0 = 356.6e-6;

        [Fact]
        public void ChordFaceFailure()
        {
            // 8.9·k_p·f_y0·t0²·√γ / sin θ · (b1 + b2 + h1 + h2) / (4·b0) with k_p = 1
            double n1Rd = 8.9 * 355e6 * 0.008 * 0.008 * Math.Sqrt(12.5) / Math.Sin(Theta) * 0.5;
            Assert.Equal(300e3 / n1Rd, Joints1_8.NKTrussJointChordYielding(0, 0, -250e3, 300e3, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 9);
            // A compressed brace 2 governs as well.
            Assert.Equal(300e3 / n1Rd, Joints1_8.NKTrussJointChordYielding(0, 0, 100e3, -300e3, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 9);
            // A compressed chord reduces both braces: n = 1600 kN / (A0 · f_y0), k_n = 1.3 − 0.4 · n / 0.5.
            double k_n = 1.3 - 0.4 * (1600e3 / (A0 * 355e6)) / 0.5;
            Assert.Equal(300e3 / (k_n * n1Rd), Joints1_8.NKTrussJointChordYielding(-1600e3, 0, 100e3, -300e3, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 9);
        }

        [Fact]
        public void PunchingAndBraceFailure()
        {
            // f_y0·t0/(√3·sin θ)·(2h1/sin θ + b1 + b_e,p) with b_e,p = 10/(b0/t0)·b1
            Assert.Equal(300e3 / 980509, Joints1_8.NKTrussJointChordPunching(0, 0, 100e3, -300e3, 0.2, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 5);
            // f_yi·t_i·(2h_i − 4t_i + b_i + b_eff)
            Assert.Equal(300e3 / 610600, Joints1_8.NKTrussJointBraceYielding(0, 0, 100e3, -300e3, 0.2, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, 355e6, 355e6, A0, W0, 1), 9);
        }

        [Fact]
        public void ChordShear()
        {
            double psi = Math.Sqrt(1 / (1 + 4 * 0.02 * 0.02 / (3 * 0.008 * 0.008)));
            double av = (0.4 + psi * 0.2) * 0.008;
            double nVRd = 355e6 * av / (Math.Sqrt(3) * Math.Sin(Theta));
            Assert.Equal(300e3 / nVRd, Joints1_8.NKTrussJointBraceShearing(0, 0, 100e3, -300e3, 0.2, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 9);
            // A large chord force governs through the shear-reduced chord capacity.
            double nPl = 355e6 * av / Math.Sqrt(3);
            double vi = 300e3 * Math.Sin(Theta);
            double nTRd = (A0 - av) * 355e6 + av * 355e6 * Math.Sqrt(1 - Math.Pow(vi / nPl, 2));
            Assert.Equal(1000e3 / nTRd, Joints1_8.NKTrussJointBraceShearing(-1000e3, 0, 100e3, -300e3, 0.2, 0.1, 0.1, Theta, Theta, 0.02, 0, 0.008, 0.005, 0.005, 0.2, 0.1, 0.1, 355e6, A0, W0, 1), 9);
        }
    }
}
