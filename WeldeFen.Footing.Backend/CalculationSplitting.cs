using WeldeFen.Base.Analysis;
using WeldeFen.Base.Results;
using System;
using System.Linq;

namespace WeldeFen.Footing.Backend
{
    /// <summary>
    /// Splitting check of the footing reinforcement in both plan directions. There is one instance
    /// per ULS support force.
    /// </summary>
    public class CalculationSplitting : CalculationFootingBase
    {
        public CalculationSplitting(SupportForce supportForce, ColumnFootingData columnFootingData) : base(supportForce, columnFootingData) { }

        public override void Calculate()
        {
            // Widths and lengths of column (direction of x and y)
            double bx = ColumnFootingData.ColumnCrossSection.GetHeight();
            double by = ColumnFootingData.ColumnCrossSection.GetWidth();
            // Equations 20 and 21 from SIA 262:2021 Annex A
            double TEdx = -0.25 * (1 - bx / ColumnFootingData.hx) * SupportForce.Pz;
            double TEdz = -0.25 * (1 - by / ColumnFootingData.hy) * SupportForce.Pz;

            // This calculates smallest one of StirrupDistance or hx or hy
            double smallestHx = Math.Min(ColumnFootingData.StirrupDistance, ColumnFootingData.hx);
            double smallestHz = Math.Min(ColumnFootingData.StirrupDistance, ColumnFootingData.hy);

            // Spacing der Stäbe
            double spacing = ColumnFootingData.s_spacing;

            // Area of Rebar Reinforcement (in mm^2)
            double AreaSiw = Math.Pow(ColumnFootingData.d_side, 2) * Math.PI / 4;

            // Get yield strength of Rebar (the whole Material "Reinforcement is of type Rebar)
            double RebarYield = ColumnFootingData.ReinforcementMaterial.Get_f_yd(WeldeFen.Base.Material.steelPartialSafetyFactor.gamma_r);

            // Analytical solution given by SIA 262:2021 Annex A
            double sigma_RdX = TEdx / (AreaSiw * RebarYield * 2 * (smallestHx / spacing));
            double sigma_RdZ = TEdz / (AreaSiw * RebarYield * 2 * (smallestHz / spacing));

            // Choose the bigger one of those
            Utilization = Math.Max(sigma_RdX, sigma_RdZ);
        }
    }
}
