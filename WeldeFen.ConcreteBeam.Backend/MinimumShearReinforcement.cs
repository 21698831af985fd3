/*
 * Checks that the stirrups meet the minimum shear reinforcement ratio. It finds the provided ratio
 * from the stirrup area, spacing and web width, and the minimum ratio from the characteristic
 * concrete and steel strengths. Utilization is the minimum divided by the provided.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation.Eurocode2;

public class MinimumShearReinforcement : IResistanceCalculation
{
    public MinimumShearReinforcement(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }
    public MemberInternalForce MemberInternalForce { get; set; }

    public double Utilization { get; set; }
    public double rhoo_w { get; set; }
    public double rhoo_w_min { get; set; }

    public void Calculate()
    {
        double A_sw = this.BeamData.A_sw;
        double s = this.BeamData.s_spacing;
        double b_w = this.BeamData.CrossSection.Width;
        double f_ck = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_ck;
        double f_yk = this.BeamData.ReinforcementMaterial.f_yk;
        
        // An angle of pi/2 treats the stirrups as vertical.
        this.rhoo_w = General1_1.RatioOfShearReinforcement(A_sw, s, b_w, Math.PI / 2);
        this.rhoo_w_min = General1_1.MinumumRatioOfShearReinforcement(f_ck, f_yk);
        // Values above 1 mean the stirrups fall short of the minimum. A provided ratio of zero,
        // from no stirrups or zero diameter, gives an infinite ratio.
        this.Utilization = this.rhoo_w_min / this.rhoo_w;
    }
}
