using System;
using System.Linq;

namespace WeldeFen.Calculation.Eurocode2
{
    public static class General1_1
    {
        /// <param name="theta"></param> Angle from horizontal to compression diagonal in radians.
        /// <param name="A_sw"></param> Area of shear reinforcement
        /// <param name="d"></param> Effective depth of beam in meters
        /// <param name="s"></param> Spacing of stirrups
        /// <param name="b_w"></param> Minimum width between tensile and compressive chord in meters.
        /// <param name="f_ywd"></param> Yield strength of reinforcement PøP
        /// <param name="f_ck"></param> Characteristic strength of concrete in PøP
        /// <param name="f_cd"></param> Design strenght of concrete in PøP
        /// <param name="sigma_cp"></param> Normal stress from loads PøP
        public static (double, double) ShearStrenghtReinforced(double theta, double A_sw, double d, double s, double b_w, double f_ywd , double f_ck, double f_cd, double sigma_cp = 0)
        {
            // Lever arm approximated as 0.9 d.
            double z = 0.9 * d;
            double ctgTheta = 1 / Math.Tan(theta);
            // Angles with cot outside 1 to 2.5 return (0, 0) instead of a resistance, so callers
            // must treat zero as out of range.
            if (ctgTheta<1 || ctgTheta>2.5) return (0,0);
            double cot = Math.Cos(theta) / Math.Sin(theta);
            double V_RdS = (A_sw / s) * z * f_ywd * cot;
            double v_1;
            // Strengths are passed in Pa with compression negative, hence the sign flip and the
            // 250e6 divisor: f_ck = -30e6 gives v_1 = 0.6 * 1.12 = 0.672.
            v_1 = 0.6 * (1 - (-f_ck / (250 * Math.Pow(10, 6))));

            double alpha_cw;
            if (sigma_cp >= 0)
            {
                alpha_cw = 1;
            }
            else if (sigma_cp < 0 && sigma_cp >= 0.25 * f_cd)
            {
                alpha_cw = 1 + sigma_cp / f_cd;
            }
            else if (sigma_cp < 0.25 && sigma_cp >= 0.5 * f_cd)
            {
                alpha_cw = 1.25;
            }
            else if (sigma_cp < 0.5 && sigma_cp >= 1 * f_cd)
            {
                alpha_cw = 2.5 * (1 - sigma_cp / f_cd);
            }
            else
            {
                alpha_cw = 0;
            }

            double V_RdMax;
            // f_cd is negated so a negative compressive design strength gives a positive
            // resistance.
            V_RdMax = (alpha_cw * b_w * z * v_1 * (-f_cd)) / (cot + Math.Tan(theta));


            return (V_RdS, V_RdMax);


        }
        /// <param name="d"></param> Effective depth of beam in meters
        /// <param name="A_sl"></param> Area of longitudinal reinforcement in tensile chord
        /// <param name="b_w"></param> Minimum width between tensile and compressive chord in meters
        /// <param name="f_ck"></param> Characteristic strength of concrete in PøP 
        /// <param name="gamma_c"></param> Material safety factor of concrete in PøE
        /// <param name="A_c"></param> Area of concrete cross section in meters squared
        public static double ShearStrenghtUnreinforced(double d, double A_sl, double b_w, double f_ck, double A_c, double f_cd, double gamma_c, double N_Ed = 0)
        {
            double k_1 = 0.15;
            double C_Rd_c = 0.18 / gamma_c;
            // Size factor with d in metres, capped at 2: d = 0.5 gives 1 + sqrt(0.4) = 1.63.
            double k = Math.Min(1 + Math.Sqrt(0.2 / d), 2);
            // Longitudinal reinforcement ratio is capped at 2 percent.
            double rho1 = Math.Min((A_sl / (b_w * d)), 0.02);
            // Converts f_ck from negative Pa to positive MPa before the square root.
            double v_min = 0.035 * Math.Pow(k, 1.5) * Math.Pow((-f_ck * (Math.Pow(10, -6))), 0.5);
            double sigma_cp = Math.Min((N_Ed / A_c), (0.2 * (-f_cd)));
            // Stresses are worked in MPa and the result is scaled back by 1e6 to N with b_w and d
            // in metres.
            double V_Rd1 = (v_min + k_1 * sigma_cp * Math.Pow(10, -6)) * b_w * d * Math.Pow(10, 6);

            double V_Rd2 = (C_Rd_c * k * Math.Pow((100 * rho1 * (-f_ck) * Math.Pow(10, -6)), 1.0 / 3) + k_1 * sigma_cp * Math.Pow(10, -6)) * b_w * d * Math.Pow(10, 6);
            // The minimum shear stress is a lower bound, so the larger of the two expressions is
            // returned.
            return Math.Max(V_Rd2,V_Rd1);
        }
        /// <param name="A_sw"></param> Area of shear reinforcement 
        /// <param name="s"></param> Spacing of stirrups
        /// <param name="alpha"></param> Angle from longitudinal axis to shear reinforcement
        public static double RatioOfShearReinforcement(double A_sw, double s, double b_w, double alpha)
        {
            return A_sw / (s * b_w * Math.Sin(alpha));
        }
        /// <param name="f_ck"></param> Characteristic strength of concrete in PøP
        /// <param name="f_yk"></param> Characteristic strength of reinforcement steel in PøP
        public static double MinumumRatioOfShearReinforcement(double f_ck, double f_yk)
        {
            // f_ck is negated to a positive MPa value under the root; f_yk is taken as a positive
            // Pa value: f_ck = -25e6, f_yk = 500e6 gives 0.08 * 5 / 500 = 0.0008.
            return 0.08 * Math.Sqrt(-(f_ck * Math.Pow(10, -6))) / (f_yk * Math.Pow(10, -6));
        }

        /// <param name="f_ctm"></param> Mean value of axial tensile strength of the concrete PøP
        /// <param name="f_yk"></param> Characteristic strength of reinforcement steel NOTE 1: Steel specification PøP
        /// <param name="b_t"></param> Width of cross section at tensile chord in meters
        /// <param name="d"></param> Effective depth of beam in meters
        public static double MinimumReinforcementBending(double f_ctm, double f_yk, double b_t, double d)
        {
            // f_ctm and f_yk must share units; the 0.0013 b_t d floor governs when 0.26 f_ctm/f_yk
            // is below 0.0013.
            return Math.Max(0.26 * f_ctm / f_yk * b_t * d, 0.0013 * b_t * d);
        }

        public static double CrackWidth(double c, double phi, double A_s, double h, 
            double d, double x, double b_eff, double sigma_s, double f_ct_eff, 
            double E_s, double E_cm)
        {
            const double k_1 = 0.8; //NOTE 2
            const double k_2 = 0.5; //NOTE 3
            const double k_3 = 3.4; //NOTE 4
            const double k_4 = 0.425; //NOTE 5
            const double k_t = 0.4;

            // Effective tension area height is the least of the three limits, then multiplied by
            // width to give an area.
            double h_c_ef = Enumerable.Min(new double[] { 2.5 * (h - d), (h - x) / 3, h / 2 }) * b_eff;
            double rho_p_ef = A_s / h_c_ef;
            double s_r_max = k_3 * c + k_1 * k_2 * k_4 * phi / rho_p_ef;
            double alpha_e = E_s / E_cm;
            // Mean strain difference is floored at 0.6 sigma_s/E_s, so tension stiffening never
            // reduces it further.
            double e_sm_e_cm = Math.Max((sigma_s - k_t * f_ct_eff / rho_p_ef * (1 + alpha_e * rho_p_ef)) / E_s,
                0.6 * sigma_s / E_s);
            // Crack width is maximum crack spacing times mean strain difference, in the length
            // unit of c and phi.
            return s_r_max * e_sm_e_cm;
        }
    }
}
