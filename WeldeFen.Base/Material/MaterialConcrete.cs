/*
 * Concrete material whose properties can be derived from a strength class name such as "C30/37".
 * The constructor that takes a name parses the two strengths and computes means, tensile
 * strengths, E and curve strains in Pa and strain units. It then makes the compressive strengths
 * negative, so compression is negative throughout. GetStress reads these values to give
 * compressive stress on a bi-linear or parabolic curve, using f_cd at ULS and f_ck otherwise, and
 * returns 0 for zero or tensile strain.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.Material
{
    public class MaterialConcrete : MaterialBase
    {
        public MaterialConcrete() { }
        public MaterialConcrete(string name)
        {
            Name = name;
            // Must run after Name is assigned, because the parser reads it.
            GetMaterialValuesFromName();
        }




        /// <summary>
        /// Strain at peak load
        /// </summary>
        public double eps_c1 { get; set; }
        /// <summary>
        /// Strain at pure compression (for parabolic curve)
        /// </summary>
        public double eps_c2 { get; set; }
        /// <summary>
        /// Strain at pure compression (for bi-linear curve)
        /// </summary>
        public double eps_c3 { get; set; }


        /// <summary>
        /// eps_cu2 and eps_cu3 bound the parabolic and bi-linear curves in GetStress, and more
        /// negative strains give 0. The name parser sets all three negative, -3.5e-3 when f_ck is
        /// at most 50e6.
        /// </summary>
        public double eps_cu1 { get; set; }
        public double eps_cu2 { get; set; }
        public double eps_cu3 { get; set; }

        /// <summary>
        /// Exponent value for the parabolic curve
        /// </summary>
        public double n { get; set; }

        /// <summary>
        /// Mean value of the concrete cylinder compressive strength in Pa
        /// </summary>
        public double f_cm { get; set; }

        /// <summary>
        /// 5% Fractile of the concrete cylinder compressive strength in Pa (f_cc(5%))
        /// </summary>
        public double f_ck { get; set; }

        /// <summary>
        /// 5% Fractile of the concrete cube compressive strength in Pa (f_ck,cube)
        /// </summary>
        public double f_ck_cube { get; set; }

        /// <summary>
        /// Mean value of the uniaxial concrete tensile strength in Pa
        /// </summary>
        public double f_ctm { get; set; }

        /// <summary>
        /// 95% Fractile of the uniaxial concrete tensile strength in Pa
        /// </summary>
        public double f_ctk_095 { get; set; }

        /// <summary>
        /// 5% Fractile of the uniaxial concrete tensile strength in Pa
        /// </summary>
        public double f_ctk_005 { get; set; }

        /// <summary>
        /// Divides f_ck in f_cd, with alpha_cc as a further factor. After name parsing f_ck is
        /// negative, so f_cd is too: C30/37 gives -30e6 * 0.85 / 1.5 = -17e6.
        /// </summary>
        public double gamma_M { get; set; } = 1.5;
        public const double alpha_cc = 0.85;
        [Newtonsoft.Json.JsonIgnore] public double f_cd { get { return f_ck * MaterialConcrete.alpha_cc / gamma_M; } }

        /// <summary>
        /// Static table of partial factors per quality class, shared by all instances.
        /// </summary>
        public static Dictionary<Enums.QualityClass, double> PartialSafetyFactors { get; } = new Dictionary<Enums.QualityClass, double>
        {
            {Enums.QualityClass.One, 1.35},
            {Enums.QualityClass.Two, 1.50},
            {Enums.QualityClass.Acc, 1.20},
            {Enums.QualityClass.BombShelter, 1.2/1.44}
        };

        /// <summary>
        /// Runs only for names that start with 'C' and contain '/', and otherwise every property
        /// stays 0. An empty or null Name throws at Name[0], and a non-numeric part makes
        /// double.Parse throw. Pieces after a second '/' are ignored.
        /// </summary>
        private void GetMaterialValuesFromName()
        {
            if (Name[0].Equals('C') && Name.Contains('/'))
            {
                var numbers = Name.Substring(1);
                string n1 = numbers.Split('/')[0];
                string n2 = numbers.Split('/')[1];

                // Trace for "C30/37": f_ck = 30e6, f_ck_cube = 37e6, f_cm = 38e6, f_ctm ≈ 2.90e6,
                // f_ctk_005 ≈ 2.03e6, f_ctk_095 ≈ 3.77e6, E ≈ 32.8e9 and eps_c1 ≈ -2.16e-3. The
                // remaining strains take their low-strength values (-2e-3, -1.75e-3, -3.5e-3), and
                // n = 2.
                f_ck = double.Parse(n1) * Math.Pow(10, 6);
                f_ck_cube = double.Parse(n2) * Math.Pow(10, 6);
                f_cm = f_ck + 8 * Math.Pow(10, 6);
                // Every formula from here on switches at f_ck = 50e6 Pa. The comparisons depend on
                // f_ck still being positive, so the sign flip must stay at the end.
                f_ctm = (f_ck <= 50 * Math.Pow(10, 6)) ? 0.3 * Math.Pow(f_ck * Math.Pow(10, -6), (2 / 3.0)) * Math.Pow(10, 6) : 2.12 * Math.Log(1 + f_cm * Math.Pow(10, -6) / 10) * Math.Pow(10, 6);
                f_ctk_005 = 0.7 * f_ctm;
                f_ctk_095 = 1.3 * f_ctm;
                E = 22 * Math.Pow((f_cm * Math.Pow(10, -6) / 10), 0.3) * Math.Pow(10, 9);
                eps_c1 = -Math.Min(0.7 * Math.Pow(f_cm * Math.Pow(10, -6), 0.31), 2.8) * Math.Pow(10, -3);
                eps_cu1 = -((f_ck <= 50 * Math.Pow(10, 6)) ? 3.5 * Math.Pow(10, -3) : (2.8 + 27 * Math.Pow((98 - f_cm * Math.Pow(10, -6)) / 100, 4)) * Math.Pow(10, -3));
                eps_c2 = -((f_ck <= 50 * Math.Pow(10, 6)) ? 2 * Math.Pow(10, -3) : (2 + 0.085 * Math.Pow(f_ck * Math.Pow(10, -6) - 50, 0.53)) * Math.Pow(10, -3));
                eps_cu2 = -((f_ck <= 50 * Math.Pow(10, 6)) ? 3.5 * Math.Pow(10, -3) : (2.6 + 35 * Math.Pow((90 - f_ck * Math.Pow(10, -6)) / 100, 4)) * Math.Pow(10, -3));
                n = (f_ck <= 50 * Math.Pow(10, 6)) ? 2 : 1.4 + 23.4 * Math.Pow((90 - f_ck * Math.Pow(10, -6)) / 100, 4);
                eps_c3 = -((f_ck <= 50 * Math.Pow(10, 6)) ? 1.75 * Math.Pow(10, -3) : (1.75 + 0.55 * (f_ck * Math.Pow(10, -6) - 50) / 40) * Math.Pow(10, -3));
                eps_cu3 = -((f_ck <= 50 * Math.Pow(10, 6)) ? 3.5 * Math.Pow(10, -3) : (2.6 + 35 * Math.Pow((90 - f_ck * Math.Pow(10, -6)) / 100, 4)) * Math.Pow(10, -3));
                // Only these three strengths become negative. Tensile strengths and E stay
                // positive, and the strains were already given negative signs above.
                f_ck = -f_ck;
                f_ck_cube = -f_ck_cube;
                f_cm = -f_cm;

            }
        }


        public override double Rhoo { get; } = 2500;
        public override double v { get; } = 0.2;

        public override double GetStress(double strain, LimitState limitState)
        {
            // The base signature has no curve argument, so the bi-linear curve is used.
            return GetStress(strain, Enums.StressStrainCurve.BiLinear, limitState);
        }

        public double GetStress(double strain, Enums.StressStrainCurve curveType, LimitState limitState)
        {
            // For a material built from its name, fy is negative, so the stresses returned for
            // negative strain are negative as well.
            double fy = (limitState == LimitState.ULS) ? f_cd : f_ck;
            if (strain >= 0) // Prevent Concrete tensile stresses from being added
            {
                return 0;
            }

            switch (curveType)
            {
                case Enums.StressStrainCurve.Linear:
                    break;
                // Stress rises linearly from 0 to fy between 0 and eps_c3, stays at fy down to
                // eps_cu3, then drops to 0. C30/37 at ULS with strain -0.875e-3 gives 0.875 / 1.75
                // * -17e6 = -8.5e6.
                case Enums.StressStrainCurve.BiLinear:
                    if (strain > eps_c3)
                        return strain / eps_c3 * fy;
                    if (strain >= eps_cu3)
                        return fy;
                    return 0;
                // Follows fy * (1 - (1 - strain/eps_c2)^n) up to eps_c2, stays at fy down to
                // eps_cu2, then drops to 0. With eps_c2 = -2e-3, n = 2 and strain -1e-3: 1 - 0.5^2
                // = 0.75, so the result is 0.75 * fy.
                case Enums.StressStrainCurve.Parabolic:
                    if (strain > eps_c2)
                        return fy * (1 - Math.Pow((1 - strain / eps_c2), n));
                    if (strain >= eps_cu2)
                        return fy;
                    return 0;
                case Enums.StressStrainCurve.Realistic:
                    break;
                default:
                    return 0;
            }

            return 0;
        }

        /// <summary>
        /// Copies every stored value except Id, so the clone gets its own new Guid. Rhoo and v are
        /// fixed for the class.
        /// </summary>
        public override object DeepClone()
        {
            return new MaterialConcrete()
            {
                Name = Name,
                Comment = Comment,
                E = E,
                eps_c1 = eps_c1,
                eps_c2 = eps_c2,
                eps_c3 = eps_c3,
                eps_cu1 = eps_cu1,
                eps_cu2 = eps_cu2,
                eps_cu3 = eps_cu3,
                f_ck = f_ck,
                f_ck_cube = f_ck_cube,
                f_cm = f_cm,
                f_ctk_005 = f_ctk_005,
                f_ctk_095 = f_ctk_095,
                f_ctm = f_ctm,
                gamma_M = gamma_M,
                n = n,
            };
        }
    }
}
