/*
 * Derives the peak velocity pressure at height z from basic wind speed, terrain category and
 * design life. It works through a fixed chain: probability factor, roughness factor, mean
 * velocity, turbulence intensity, then q_p and v_p. Calculate writes every intermediate value to
 * public properties, so an instance holds only the results of its latest call.
 * CalculateAll_q_p_values sets the terrain category and repeats Calculate over a grid of heights,
 * collecting the outputs.
 */
using System;
using System.Collections.Generic;

namespace WeldeFen.Windload.Backend
{
    public enum TerrainCategory
    {
        Zero,
        I,
        II,
        III,
        IV
    }

    public class WindloadParameters
    {
        /// <summary>
        /// c_season
        /// </summary>
        public double c_season { get; set; } = 1;

        /// <summary>
        /// c_dir
        /// </summary>
        public double c_dir { get; set; } = 1;

        /// <summary>
        /// Tervezett használati élettartam
        /// </summary>
        public double DesignLife { get; set; } = 50;

        public TerrainCategory TerrainCategory { get; set; }

        /// <summary>
        /// c_prop
        /// </summary>
        public double c_prop { get; set; }

        /// <summary>
        /// c_0
        /// </summary>
        public double c_0 { get; set; } = 1;

        /// <summary>
        /// k_r
        /// </summary>
        public double k_r { get; set; }

        /// <summary>
        /// zmin
        /// </summary>
        public double zmin { get; set; }

        /// <summary>
        /// z0
        /// </summary>
        public double z0 { get; set; }

        /// <summary>
        /// This is the reference roughness length; k_r scales z0 against it.
        /// </summary>
        public double z_0_II { get; } = 0.05;

        /// <summary>
        /// v_m
        /// </summary>
        public double v_m { get; set; }

        /// <summary>
        /// v_b
        /// </summary>
        public double v_b { get; set; } = 21;

        /// <summary>
        /// c_r
        /// </summary>
        public double c_r { get; set; }

        /// <summary>
        /// sigma_v
        /// </summary>
        public double sigma_v { get; set; }

        /// <summary>
        /// p
        /// </summary>
        public double p { get; set; }

        /// <summary>
        /// I_v
        /// </summary>
        public double I_v { get; set; }

        /// <summary>
        /// q_p
        /// </summary>
        public double q_p { get; set; }

        /// <summary>
        /// v_p
        /// </summary>
        public double v_p { get; set; }

        public double zmax { get; } = 200;

        public double n { get; } = 0.5;

        /// <summary>
        /// K and n are the parameters of the c_prop formula in Calculate.
        /// </summary>
        public double K { get; set; } = 0.2;
        public double k_l { get; } = 1;
        public double rhoo { get; set; } = 1.25;

        public void Calculate(double z)
        {
            // Since 1 - p equals exp(-1/DesignLife), the inner -Math.Log(1 - p) is just
            // 1/DesignLife. For 50 years that is 0.02, compared with 0.0202 from the 0.98 term,
            // which gives c_prop ≈ 1.0006. Design lives over 50 skip the formula and take 1.05.
            p = 1 - Math.Exp((-1) / DesignLife);
            c_prop = (DesignLife <= 50) ? Math.Pow((1 - K * Math.Log(-Math.Log(1 - p))) / (1 - K * Math.Log(-Math.Log(0.98))), n) : 1.05;

            zmin = z_min(TerrainCategory);
            z0 = z_0(TerrainCategory);

            // Category II gives 0.19 × 1 = 0.19, and category IV gives 0.19 × 20^0.07 ≈ 0.234.
            // Category Zero is fixed at 0.18.
            k_r = (TerrainCategory == TerrainCategory.Zero) ? 0.18 :
                0.19 * Math.Pow(z0 / z_0_II, 0.07);

            if (z > zmax)
            {
                c_r = 10e+3;
            }
            else if (z < zmin)
            {
                // Below zmin the factor is held at its zmin value, so z = 0 never reaches the
                // logarithm. For category II at z = 1, c_r is 0.19 × ln(2 / 0.05) ≈ 0.70.
                c_r = k_r * Math.Log(zmin / z0);
            }
            else
            {
                c_r = k_r * Math.Log(z / z0);
            }

            v_m = c_r * c_0 * c_prop * c_dir * c_season * v_b;
            // sigma_v does not depend on z, so I_v falls as v_m grows with height.
            sigma_v = k_r * c_dir * c_season * v_b * k_l;

            I_v = sigma_v / v_m;

            // q_p is computed from the mean velocity and the intensity. rhoo is air density in
            // kg/m³, so the result is in N/m². v_p is the velocity that gives q_p.
            q_p = (1 + 7 * I_v) * 0.5 * rhoo * Math.Pow(v_m, 2);
            v_p = Math.Sqrt(1 + 7 * I_v) * v_m;
        }

        public List<(double z, double q_p, double v_p, double v_m)> CalculateAll_q_p_values(TerrainCategory category)
        {
            List<(double z, double q_p, double v_p, double v_m)> result = new List<(double z, double q_p, double v_p, double v_m)>();

            TerrainCategory = category;

            // 300 steps of 0.5 cover z from 0 to 149.5. Each call to Calculate overwrites the
            // properties, so the tuple must be read right after the call.
            for (int i = 0; i < 300; i++)
            {
                var z = i * 0.5;

                Calculate(z);

                result.Add((z, q_p, v_p, v_m));
            }

            return result;
        }

        /// <summary>
        /// Returns the roughness length per category, which Calculate uses for k_r and c_r.
        /// </summary>
        public double z_0(TerrainCategory terrainCategory)
        {
            switch (terrainCategory)
            {
                case TerrainCategory.Zero:
                    return 0.003;

                case TerrainCategory.I:
                    return 0.01;

                case TerrainCategory.II:
                    return z_0_II;

                case TerrainCategory.III:
                    return 0.3;

                case TerrainCategory.IV:
                    return 1.0;

                // Values outside the five enum members return 0.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the height below which Calculate holds c_r constant.
        /// </summary>
        public double z_min(TerrainCategory terrainCategory)
        {
            switch (terrainCategory)
            {
                case TerrainCategory.Zero:
                    return 1;

                case TerrainCategory.I:
                    return 1;

                case TerrainCategory.II:
                    return 2;

                case TerrainCategory.III:
                    return 5;

                case TerrainCategory.IV:
                    return 10;

                default:
                    return 0;
            }
        }
    }
}
