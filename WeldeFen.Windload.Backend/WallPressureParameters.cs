/*
 * Computes net wind pressures on five wall zones, and the widths of zones A, B and C, from peak
 * velocity pressure, height, depth, width, loaded area and internal pressure coefficients. The
 * constructor stores the inputs and then runs CalculateCoefficients. That method sets e, gets each
 * zone's external coefficient through CalculateValue, and then calls CalculateZoneLenghts, which
 * needs e already set. All results are fixed at construction.
 */
using WeldeFen.Base.Misc;
using System;

namespace WeldeFen.Windload.Backend
{
    public class WallPressureParameters
    {
        public WallPressureParameters(double q_p, double h, double d, double b, double area,
            double cpi_plus, double cpi_minus)
        {
            Q_p = q_p;
            H = h;
            D = d;
            B = b;
            Area = area;
            Cpi_Plus = cpi_plus;
            Cpi_Minus = cpi_minus;

            // This call must come after the assignments, because every calculation reads the input
            // properties.
            CalculateCoefficients();
        }

        private double[] _ratio = new double[] { 5, 1, 0.25 };

        /// <summary>
        /// Each array holds pairs of (coefficient for 10 m² or more, coefficient for 1 m²), indexed
        /// by H/D ratio as CalculateValue reads them: index 0 is for 5, index 1 for 1, index 2 for
        /// 0.25.
        /// </summary>
        private (double cp10, double cp1)[] _ACoeff = new (double cp10, double cp1)[] { (-1.2, -1.4), (-1.2, -1.4), (-1.2, -1.4) };
        private (double cp10, double cp1)[] _BCoeff = new (double cp10, double cp1)[] { (-0.8, -1.1), (-0.8, -1.1), (-0.8, -1.1) };
        private (double cp10, double cp1)[] _CCoeff = new (double cp10, double cp1)[] { (-0.5, -0.5), (-0.5, -0.5), (-0.5, -0.5) };
        private (double cp10, double cp1)[] _DCoeff = new (double cp10, double cp1)[] { (0.8, 1.0), (0.8, 1.0), (0.7, 1.0) };
        private (double cp10, double cp1)[] _ECoeff = new (double cp10, double cp1)[] { (-0.7, -0.7), (-0.5, -0.5), (-0.3, -0.3) };

        private void CalculateCoefficients()
        {
            // For B = 10 and H = 4, e is min(10, 8) = 8.
            e = Math.Min(B, 2 * H);

            // Net pressure is (external minus internal coefficient) times Q_p. Only zone D
            // subtracts Cpi_Minus; the other zones subtract Cpi_Plus.
            APressure = (CalculateValue(_ACoeff) - Cpi_Plus) * Q_p;
            BPressure = (CalculateValue(_BCoeff) - Cpi_Plus) * Q_p;
            CPressure = (CalculateValue(_CCoeff) - Cpi_Plus) * Q_p;
            DPressure = (CalculateValue(_DCoeff) - Cpi_Minus) * Q_p;
            EPressure = (CalculateValue(_ECoeff) - Cpi_Plus) * Q_p;

            CalculateZoneLenghts();
        }

        private void CalculateZoneLenghts()
        {
            // In every branch the A, B and C lengths add up to D. With e = 8, D = 5 gives 1.6, 3.4
            // and 0; D = 20 gives 1.6, 6.4 and 12; D of 1.6 or less puts the whole depth in A.
            if (e >= 5 * D)
            {
                ALenght = D;
                BLenght = 0;
                CLenght = 0;
            }
            else if (e < D)
            {
                ALenght = e / 5;
                BLenght = 0.8 * e;
                CLenght = D - e;
            }
            else if (e >= D)
            {
                ALenght = e / 5;
                BLenght = D - e / 5;
                CLenght = 0;
            }
            else
            {
                ALenght = D;
                BLenght = 0;
                CLenght = 0;
            }
        }

        private double CalculateValue((double cp10, double cp1)[] coeff)
        {
            double cp10;
            double cp1;

            // An H/D of 5 or more takes row 0 unchanged, and an H/D of 0.25 or less takes row 2.
            // Ratios in between are interpolated between the two neighbouring rows.
            if (H / D >= 5)
            {
                cp10 = coeff[0].cp10;
                cp1 = coeff[0].cp1;
            }
            else if (H / D < 5 && H / D >= 1)
            {
                cp10 = MathHelper.LinearInterpolate(1, 5, coeff[1].cp10, coeff[0].cp10, H / D);
                cp1 = MathHelper.LinearInterpolate(1, 5, coeff[1].cp1, coeff[0].cp1, H / D);
            }
            else if (H / D < 1 && H / D > 0.25)
            {
                cp10 = MathHelper.LinearInterpolate(0.25, 1, coeff[2].cp10, coeff[1].cp10, H / D);
                cp1 = MathHelper.LinearInterpolate(0.25, 1, coeff[2].cp1, coeff[1].cp1, H / D);
            }
            else
            {
                cp10 = coeff[2].cp10;
                cp1 = coeff[2].cp1;
            }

            // Between 1 and 10 m² the coefficient varies with log10 of the area. For Area = 5, cp1
            // = -1.4 and cp10 = -1.2, the result is -1.4 + 0.2 × 0.699 ≈ -1.26.
            if (this.Area >= 10)
            {
                return cp10;
            }
            else if (this.Area < 10 && this.Area >= 1)
            {
                return cp1 - (cp1 - cp10) * Math.Log10(this.Area);
            }
            else
            {
                return cp1;
            }
        }


        public double e { get; private set; }

        public double ALenght { get; private set; }
        public double BLenght { get; private set; }
        public double CLenght { get; private set; }

        public double APressure { get; private set; }
        public double BPressure { get; private set; }
        public double CPressure { get; private set; }
        public double DPressure { get; private set; }
        public double EPressure { get; private set; }

        public double Q_p { get; }
        public double H { get; }
        public double D { get; }
        public double B { get; }
        public double Area { get; }
        public double Cpi_Plus { get; }
        public double Cpi_Minus { get; }
    }
}
