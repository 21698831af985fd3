/*
 * Computes a design bending moment about one axis of a concrete column, adding a second order
 * moment from a curvature-based eccentricity and, when enabled, an imperfection moment. A
 * SecondOrderMoment is built with a buckling calculation and an axis. Calculate reads end moments,
 * section, material, creep and length data through that calculation's host column and writes the
 * result to M_Ed, which stays 0 until Calculate runs.
 */
using System;
using WeldeFen.Base;
using WeldeFen.Base.Material;
using System.Linq;


namespace WeldeFen.ConcreteColumn.Backend
{
    public class SecondOrderMoment
    {
        public SecondOrderMoment(BucklingResistanceCalculation bucklingResistanceCalculation, MomentAround momentAround)
        {
            this.BucklingResistanceCalculation = bucklingResistanceCalculation;
            this.MomentAround = momentAround;
        }

        public BucklingResistanceCalculation BucklingResistanceCalculation { get; }
        public MomentAround MomentAround { get; }
        public double M_Ed { get; set; } //Design moment, count for second order effects



        public void Calculate(bool imperfectionOn)
        {
            var bucklingResistanceCalculation = this.BucklingResistanceCalculation;
            double M_0Ed_start = MomentAround == MomentAround.yAxis ? bucklingResistanceCalculation.InternalForcesStart.My : bucklingResistanceCalculation.InternalForcesStart.Mz;
            double M_0Ed_end = MomentAround == MomentAround.yAxis ? bucklingResistanceCalculation.InternalForcesEnd.My : bucklingResistanceCalculation.InternalForcesEnd.Mz;

            // Signs are dropped, so t1 is the larger and t2 the smaller absolute end moment; for
            // example, a start of -30 and an end of 20 give t1 = 30 and t2 = 20.
            var M_0_t1 = Math.Abs(M_0Ed_start) > Math.Abs(M_0Ed_end) ? Math.Abs(M_0Ed_start) : Math.Abs(M_0Ed_end);
            var M_0_t2 = Math.Abs(M_0Ed_start) > Math.Abs(M_0Ed_end) ? Math.Abs(M_0Ed_end) : Math.Abs(M_0Ed_start);

            // The equivalent first order moment is never below 0.4·t1; with t1 = 30 and t2 = 20 it
            // is max(26, 12) = 26.
            var M_0_max_t1_t2 = Math.Max(0.6 * M_0_t1 + 0.4 * M_0_t2, 0.4 * M_0_t1);
            var pi_sq = Math.Pow(Math.PI, 2);
            // Near-equal end moments above 10000 lower the divisor from π² (about 9.87) to 8,
            // which enlarges e_2; for example, t1 = 20000 and t2 = 19000 differ by 1000, less than
            // 2000, so this applies.
            if ((M_0_t1 - M_0_t2 < 0.10 * M_0_t1) && (M_0_t1 > 10000)) pi_sq = 8;  //Check if k_c = 0.7-0.9 instead of k_c = 1.0

            //Case of eccentricity factor in EN-1992. Eccentricity has to account for impefection somewhere else or we need to set an angel(not global e0!) of the structure.
            var yd_eps_h = bucklingResistanceCalculation.HostColumn.ReinforcementMaterial.Get_eps_yd(steelPartialSafetyFactor.gamma_r) /
                ((MomentAround == MomentAround.yAxis ?
                    bucklingResistanceCalculation.HostColumn.Member.CrossSection.GetHeight() / 2 + bucklingResistanceCalculation.HostColumn.i_sy :
                    bucklingResistanceCalculation.HostColumn.Member.CrossSection.GetWidth() / 2 + bucklingResistanceCalculation.HostColumn.i_sz) * 0.45); //Measured to the outer edge reinforcements.


            //Calculate local withA_s for redusing the NdBalance for reducing mechanical reinforcement's effect on creep deflection
            var As = bucklingResistanceCalculation.HostColumn.GetAs_main();
            var A_tot = bucklingResistanceCalculation.HostColumn.Member.CrossSection.A;
            var A_c = A_tot - As;
            var concreteMaterial = (MaterialConcrete)bucklingResistanceCalculation.HostColumn.Member.CrossSection.Material;
            var f_cd = concreteMaterial.f_cd;
            var f_yd = bucklingResistanceCalculation.HostColumn.ReinforcementMaterial.Get_f_yd(steelPartialSafetyFactor.gamma_r);
            // These ratios divide by -f_cd, so they come out positive only when f_cd is negative.
            var omega = (As * f_yd) / (A_c * -f_cd);

            var omega_1 = 1.0 + omega;
            var omega_0 = 0.40;
            var NdBal_per_NdTot = Math.Abs(bucklingResistanceCalculation.N_Ed) / (A_c * -f_cd);


            // k_r is capped at 1; with omega = 0.5 and a load ratio of 0.8 it is (1.5 - 0.8) /
            // (1.5 - 0.4) ≈ 0.64.
            var k_r = Math.Min((omega_1 - NdBal_per_NdTot) / (omega_1 - omega_0), 1);





            double f_ck = concreteMaterial.f_ck;
            var lamda = MomentAround == MomentAround.yAxis ? bucklingResistanceCalculation.HostColumn.Lambda_y : bucklingResistanceCalculation.HostColumn.Lambda_z;
                // k_t falls as f_ck (scaled by 10^-6) and slenderness rise.
                var k_t = 0.35 + (-f_ck * Math.Pow(10, -6)) / 200 - lamda / 150;
            var creepFactor = bucklingResistanceCalculation.HostColumn.CreepCoefficientCalculation.CreepCoefficient * bucklingResistanceCalculation.HostColumn.M0Eqp_per_M0Ed;

            // The floor of 1 keeps creep from ever reducing e_2.
            var k_ef = Math.Max(1 + k_t * creepFactor, 1); //Effective creep factor
            // A column with no reference line uses LengthOverride as its length.
            var L = (bucklingResistanceCalculation.HostColumn.Member.RefLine != null ? bucklingResistanceCalculation.HostColumn.Member.GetLength() : bucklingResistanceCalculation.HostColumn.LengthOverride);
            var L_0 = L * (MomentAround == MomentAround.yAxis ? bucklingResistanceCalculation.HostColumn.Member.k_0y : bucklingResistanceCalculation.HostColumn.Member.k_0z);
            // The second order eccentricity is the reduced curvature times L_0² divided by pi_sq.
            var e_2 = k_r * k_ef * yd_eps_h * Math.Pow(L_0, 2) / pi_sq;

            

            //A.8	M_Ed = M_0Ed + M_2
            var M_2 = Math.Abs(bucklingResistanceCalculation.N_Ed) * e_2;
            double e_i=0;
            if (bucklingResistanceCalculation.HostColumn.ConsiderImperfections & imperfectionOn) {
                
                double α_m = 0.005; //Calculated in EN-1992	5.2(7)
                // α_h is clamped to [2/3, 1]: L_0 = 9 gives 2/3, and L_0 = 4 gives 1.
                double α_h = Math.Min(Math.Max(2.0 / 3, 2 / Math.Sqrt(L_0)), 1);
                double α_n = 1;
                e_i = L * α_m * α_h * α_n; //According to EN-1992 5.2
            }
            // When either imperfection flag is off, e_i stays 0, so M_i is 0.
            var M_i = e_i * Math.Abs(bucklingResistanceCalculation.N_Ed);

            var M_Ed_t1 = M_2+M_0_max_t1_t2 + M_i;
            var M_Ed_t2 = M_0_t1 + M_i;

            // The larger of the two candidates becomes the design moment.
            M_Ed =  new[] { M_Ed_t1, M_Ed_t2 }.Max();
        }
    }
}
