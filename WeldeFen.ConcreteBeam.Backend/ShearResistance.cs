/*
 * Checks one internal force in shear. Calculate picks the stirrup-based or unreinforced resistance
 * according to the beam's UseShearReinforcement flag, and the chosen method sets V_Rd. The
 * absolute shear force Vz is then divided by V_Rd. The reinforced branch also stores the
 * strut-crushing limit V_Rd_max.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation.Eurocode2;

public class ShearResistance : IResistanceCalculation
{
    public ShearResistance(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }
    public MemberInternalForce MemberInternalForce { get; set; }

    public double Utilization { get; set; }
    public double V_Rd { get; set; }
    public double V_Rd_max { get; set; }

    public void Calculate()
    {
        if (this.BeamData.UseShearReinforcement)
        {
            this.CalculateShearResistanceWithReinforcement();
        }
        else
        {
            this.CalculateShearResistanceWithoutShearReinforcement();
        }

        // Values above 1 mean the shear force exceeds the resistance.
        this.Utilization = Math.Abs(this.MemberInternalForce.Vz) / this.V_Rd;
    }

    public void CalculateShearResistanceWithReinforcement()
    {
        double d = this.BeamData.d;
        double A_sw = this.BeamData.A_sw;
        double b_w = this.BeamData.CrossSection.Width;
        double s = this.BeamData.s_spacing;
        double f_yd = this.BeamData.ReinforcementMaterial.Get_f_yd(WeldeFen.Base.Material.steelPartialSafetyFactor.gamma_r);
        double f_ck = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_ck;
        double f_cd = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_cd;
        
        // The strut angle comes from the beam's Theta, and the stirrups are described by their
        // total area and spacing.
        var (v_Rd, v_Rd_max) = General1_1.ShearStrenghtReinforced(this.BeamData.Theta, A_sw, d, s, b_w, f_yd, f_ck, f_cd, 0.0);

        // Resistance is capped by strut crushing. For example, a stirrup resistance of 250 and a
        // limit of 400 give 250.
        this.V_Rd = Math.Min(v_Rd, v_Rd_max);
        this.V_Rd_max = v_Rd_max;
    }

    public void CalculateShearResistanceWithoutShearReinforcement()
    {
        double d = this.BeamData.d;
        // Only the anchored part of the main steel counts. For example, a total of 0.002 at 50
        // percent gives 0.001.
        double A_sl = this.BeamData.A_s_main_tot * this.BeamData.AnchoredAsPercentage / 100;
        double b_w = this.BeamData.CrossSection.Width;
        double f_ck = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_ck;
        double A = this.BeamData.CrossSection.A;
        double f_cd = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_cd;
        // The partial factor is taken from the concrete material, not from the beam's own gamma_M.
        double gamma_M = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).gamma_M;

        // V_Rd_max is not set in this branch, so it keeps whatever value it had before.
        this.V_Rd = General1_1.ShearStrenghtUnreinforced(d, A_sl, b_w, f_ck, A, f_cd, gamma_M, 0.0);
    }
}
