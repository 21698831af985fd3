/*
 * Computes the flexural stiffness EI of a rectangular reinforced concrete section by the
 * transformed-section method: steel area is converted to concrete with alpha_e = E_s/E_c, and the
 * second moment is multiplied by E_c. The cracked case needs the neutral axis depth x, which
 * SolveNeutralAxis supplies; the uncracked case finds its own centroid.
 */
using System;

namespace WeldeFen.Calculation.Concrete.General
{
    public static class ConcreteGeneral
    {
        public static double CalculateRectangleBeamEI(double x, double d, double A_s, double b, double E_c, double E_s)
        {
            double alpha_e = E_s / E_c;
            double EI = ((Math.Pow(d - x, 2) * A_s * alpha_e) + (Math.Pow(x / 2, 2) * x * b) + (b * Math.Pow(x, 3) / 12)) * E_c;
            return EI;
        }

        public static double SolveNeutralAxis(double alpha_e, double A_s, double d, double b1) 
        {
            double a = b1 / 2;
            double b = alpha_e * A_s;
            double c = -alpha_e * A_s * d;

            // The roots solve (b1/2)x² + alpha_e·A_s·x − alpha_e·A_s·d = 0; e.g. alpha_e = 10, A_s
            // = 0.001, d = 0.5, b1 = 0.3 gives x1 ≈ 0.152.
            double x1 = (-b + Math.Sqrt(Math.Pow(b, 2) - 4 * a * c)) / (2 * a);
            double x2 = (-b - Math.Sqrt(Math.Pow(b, 2) - 4 * a * c)) / (2 * a);

            if (x1 > 0)
                return x1;
            else
                return x2;
        }

        public static double CalculateUncrackedRectangleBeamEI(double d, double A_s, double b, double E_c, double E_s, double h)
        {
            double alpha_e = E_s / E_c;
            double x = (b * h * (h / 2) + A_s * d * alpha_e) / (A_s * alpha_e + b * h);
            // The steel term is transformed by alpha_e, as in the centroid and the cracked case.
            double EI = ((b * Math.Pow(h, 3) / 12) + (b * h * Math.Pow(h / 2 - x, 2)) + (alpha_e * A_s * Math.Pow(d - x, 2))) * E_c;
            return EI;
        }
    }
}
