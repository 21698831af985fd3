/*
 * Checks a truss joint between a chord (index 0) and two braces (indices 1 and 2), each given by
 * width b, height h and wall thickness t. Each method returns a utilization: the largest ratio of
 * an absolute design force to its resistance, with every resistance divided by gamma_M5. The four
 * checks are independent and take near-identical parameter lists. Brace angles delta go through
 * Math.Sin and are therefore in radians.
 */
using System;
using System.Linq;

namespace WeldeFen.Calculation.Steel.Eurocode3
{ 
    public static class Joints1_8
    {
        public static double NKTrussJointBraceShearing(double N_0Ed, double M_0Ed, double N_1Ed, double N_2Ed, double h_0, double h_1, double h_2, double delta_1, double delta_2, double g, double e, double t_0, double t_1, double t_2, double b_0, double b_1, double b_2, double f_yk0, double A_0, double W_el0, double gamma_M5)
        {
            // psi falls from 1 at g = 0 as the gap grows relative to t_0. For g = 2·t_0 it is
            // sqrt(1/(1 + 16/3)) ≈ 0.40, so only 40% of b_0 adds to the webs in A_V.
            double psi = Math.Sqrt(1 / (1 + 4 * Math.Pow(g, 2) / (3 * Math.Pow(t_0, 2))));
            double A_V = (2 * h_0 + psi * b_0) * t_0;
            double N_pl = f_yk0 * A_V / (Math.Sqrt(3) * gamma_M5);

            // Dividing by sin(delta) makes a brace nearer π/2 get the lowest resistance.
            double N_V1Rd = f_yk0 * A_V / (Math.Sqrt(3) * Math.Sin(delta_1) * gamma_M5);
            double ratio_V1 = Math.Abs(N_1Ed) / N_V1Rd;
            double N_V2Rd = f_yk0 * A_V / (Math.Sqrt(3) * Math.Sin(delta_2) * gamma_M5);
            double ratio_V2 = Math.Abs(N_2Ed) / N_V2Rd;

            double N_Vi = Math.Max(Math.Abs(N_1Ed) * Math.Sin(delta_1), Math.Abs(N_2Ed) * Math.Sin(delta_2));
            // The chord area outside A_V carries full yield, while A_V is reduced by the largest
            // brace shear component. If N_Vi exceeds N_pl, the root is NaN and so is the returned
            // utilization.
            double N_tRd = ((A_0 - A_V) * f_yk0 + A_V * f_yk0 * Math.Sqrt(1 - Math.Pow(N_Vi / N_pl, 2))) / gamma_M5;

            double utilization = Math.Max(Math.Abs(N_0Ed) / N_tRd, Math.Max(ratio_V1, ratio_V2));
            return utilization;
        }

        public static double NKTrussJointChordPunching(double N_0Ed, double M_0Ed, double N_1Ed, double N_2Ed, double h_0, double h_1, double h_2, double delta_1, double delta_2, double g, double e, double t_0, double t_1, double t_2, double b_0, double b_1, double b_2, double f_yk0, double A_0, double W_el0, double gamma_M5)
        {
            // The factor 10·t_0/b_0 is capped at 1; with b_0/t_0 = 20, half of b_1 counts.
            double b_eff1 = Math.Min(10 / (b_0 / t_0), 1) * b_1;
            double N1Rd = f_yk0 * t_0 / (Math.Sqrt(3) * Math.Sin(delta_1)) * (2 * h_1 / Math.Sin(delta_1) + b_1 + b_eff1) / gamma_M5;
            double ratio_N1 = Math.Abs(N_1Ed) / N1Rd;

            double b_eff2 = Math.Min(10 / (b_0 / t_0), 1) * b_2;
            double N2Rd = f_yk0 * t_0 / (Math.Sqrt(3) * Math.Sin(delta_2)) * (2 * h_2 / Math.Sin(delta_2) + b_2 + b_eff2) / gamma_M5;
            double ratio_N2 = Math.Abs(N_2Ed) / N2Rd;

            double utilization = Math.Max(ratio_N1, ratio_N2);
            return utilization;
        }

        public static double NKTrussJointBraceYielding(double N_0Ed, double M_0Ed, double N_1Ed, double N_2Ed, double h_0, double h_1, double h_2, double delta_1, double delta_2, double g, double e, double t_0, double t_1, double t_2, double b_0, double b_1, double b_2, double f_yk0, double f_yk1, double f_yk2, double A_0, double W_el0, double gamma_M5)
        {
            // The extra factor f_yk0·t_0/(f_yk1·t_1) gives a thinner or weaker brace wall a larger
            // effective width.
            double b_eff1 = Math.Min(10 / (b_0 / t_0) * f_yk0 * t_0 / (f_yk1 * t_1), 1) * b_1;
            double N1Rd = f_yk1 * t_1 * (2 * h_1 - 4 * t_1 + b_1 + b_eff1) / gamma_M5;
            double ratio_N1 = Math.Abs(N_1Ed) / N1Rd;

            double b_eff2 = Math.Min(10 / (b_0 / t_0) * f_yk0 * t_0 / (f_yk2 * t_2), 1) * b_2;
            double N2Rd = f_yk2 * t_2 * (2 * h_2 - 4 * t_2 + b_2 + b_eff2) / gamma_M5;
            double ratio_N2 = Math.Abs(N_2Ed) / N2Rd;

            double utilization = Math.Max(ratio_N1, ratio_N2);
            return utilization;
        }

        public static double NKTrussJointChordYielding(double N_0Ed, double M_0Ed, double N_1Ed, double N_2Ed, double h_1, double h_2, double delta_1, double delta_2, double g, double e, double t_0, double t_1, double t_2, double b_0, double b_1, double b_2, double f_yk0, double A_0, double W_el0, double gamma_M5)
        {
            double n_0P = 2;
            double beta = 0.5 * b_0 / t_0;
            double eta = (b_1 + b_2 + h_1 + h_2) / (2 * n_0P * b_0);
            

            double v = Math.Abs(N_0Ed) / (A_0 * f_yk0 / gamma_M5) + Math.Abs(M_0Ed) / (W_el0 * f_yk0 / gamma_M5);
            // v sums the chord's axial and bending utilizations. For example, v = 0.5 with eta =
            // 0.5 gives k_p = 0.9.
            double k_p = Math.Min(1.3 - 0.4 * Math.Abs(v) / eta, 1);


            double N1P = 8.9 * k_p * f_yk0 * Math.Pow(t_0, 2) * Math.Sqrt(beta) / Math.Sin(delta_1) * eta / gamma_M5;
            double ratio_N1 = Math.Abs(N_1Ed) / N1P;

            double N2P = 8.9 * k_p * f_yk0 * Math.Pow(t_0, 2) * Math.Sqrt(beta) / Math.Sin(delta_2) * eta / gamma_M5;
            double ratio_N2 = Math.Abs(N_2Ed) / N2P;

            double utilization = Math.Max(ratio_N1, ratio_N2);
            return utilization;
        }
    }
}
