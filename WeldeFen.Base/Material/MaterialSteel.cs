/*
 * Elastic-perfectly plastic steel. GetStress rises linearly to the yield stress, holds that value
 * with the sign of the strain, and returns 0 once the strain exceeds 0.05 in either direction.
 * Design yield values divide f_yk by one of the fixed gamma_M factors or by the settable gamma_r,
 * chosen by a steelPartialSafetyFactor value.
 */
using WeldeFen.Base.Enums;
using System;
using System.Collections.Generic;

namespace WeldeFen.Base.Material
{
    [Serializable]
    public class MaterialSteel : MaterialBase
    {
        public double gamma_M0 { get; } = 1.0;
        public double gamma_M1 { get; } = 1.0;
        public double gamma_M2 { get; } = 1.25;
        public double gamma_M5 { get; } = 1.0;
        public double gamma_r { get; set; } = 1.15;

        /// <summary>
        /// Static table of reinforcement factors per quality class, shared by all instances.
        /// </summary>
        public static Dictionary<QualityClass, double> ReinforcementPartialSafetyFactors { get; } = new Dictionary<QualityClass, double>()
        {
            { QualityClass.One , 1.1},
            { QualityClass.Two , 1.15},
            { QualityClass.Acc , 1.0},
            { QualityClass.BombShelter , 1.2/1.44}
        };

        public override double Rhoo { get; } = 7850;
        public override double v { get; } = 0.3;
        public MaterialSteel() { }
        /// <summary>
        /// Sets E to 210e9, whereas the parameterless constructor leaves E and f_yk at 0.
        /// </summary>
        public MaterialSteel(double fyk, string name)
        {
            Name = name;
            f_yk = fyk;
            E = 210 * Math.Pow(10, 9);
        }

        public double f_yk { get; set; }



        /// <summary>
        /// Enum values other than gamma_M0, gamma_M1 and gamma_M2 fall through to gamma_r. f_yk =
        /// 500e6 with the default 1.15 gives about 434.8e6.
        /// </summary>
        public double Get_f_yd(steelPartialSafetyFactor partialSafetyFactor)
        {
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M0)
            {
                return f_yk / gamma_M0;
            }
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M1)
            {
                return f_yk / gamma_M1;
            }
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M2)
            {
                return f_yk / gamma_M2;
            }
            return f_yk / gamma_r;
        }

        /// <summary>
        /// Uses the same factor choice as Get_f_yd, then divides by E: 434.8e6 / 210e9 ≈ 2.07e-3.
        /// </summary>
        public double Get_eps_yd(steelPartialSafetyFactor partialSafetyFactor)
        {
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M0)
            {
                return f_yk / gamma_M0 / E;
            }
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M1)
            {
                return f_yk / gamma_M1 / E;
            }
            if (partialSafetyFactor == steelPartialSafetyFactor.gamma_M2)
            {
                return f_yk / gamma_M2 / E;
            }
            return f_yk / gamma_r / E;
        }

        public double GetStress(double strain, LimitState limitState, steelPartialSafetyFactor partialSafetyFactor)
        {
            // At SLS f_yk is used unfactored. With f_yk = 355e6 and E = 210e9, eps_y ≈ 1.69e-3, so
            // strain 1e-3 gives 210e6, strain -0.01 gives -355e6 and strain 0.06 gives 0.
            double fy = (limitState == LimitState.ULS) ? Get_f_yd(partialSafetyFactor) : f_yk;
            double eps_y = fy / E;


            if (Math.Abs(strain) < eps_y)
            {
                return strain / eps_y * fy;
            }
            if (Math.Abs(strain) > 0.05)
            {
                return 0;
            }

            return (strain < 0) ? -fy : fy;
        }

        public override double GetStress(double strain, LimitState limitState)
        {
            // The base signature has no factor argument, so gamma_M0 is used.
            return GetStress(strain, limitState, steelPartialSafetyFactor.gamma_M0);
        }

        /// <summary>
        /// Copies Name, E, f_yk and gamma_r; the clone gets a new Id.
        /// </summary>
        public override object DeepClone()
        {
            return new MaterialSteel()
            {
                Name = Name,
                E = E,
                f_yk = f_yk,
                gamma_r = gamma_r
            };
        }
    }
}
