/*
 * Checks one internal force against the bending capacity of a rectangular section with tension
 * bars only. Calculate takes the absolute My, reads the design concrete and steel strengths from
 * the beam's materials, and works out the resisting moment M_Rd from the total main steel acting
 * over a lever arm. Utilization is the ratio of the two.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation.Eurocode2;

public class BendingResistance : IResistanceCalculation
{
    public BendingResistance(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }

    public MemberInternalForce MemberInternalForce { get; set; }
    public double myy { get; private set; }
    public double z { get; set; }
    public double As_req { get; set; }
    public double myy_d { get; set; }
    public double Utilization { get; set; }
    public double M_Rd { get; set; }


    public void Calculate()
    {
        RCRectBeamData beamData = BeamData;

        double Myypd = System.Math.Abs(MemberInternalForce.My);

        double bredde = beamData.CrossSection.Width;
        double d = beamData.d;
        double f_cd = ((WeldeFen.Base.Material.MaterialConcrete)beamData.CrossSection.Material).f_cd;
        double f_yd = beamData.ReinforcementMaterial.Get_f_yd(WeldeFen.Base.Material.steelPartialSafetyFactor.gamma_r);


        // Depth of the compression block, from setting the steel force A_s*f_yd equal to a
        // concrete block of width b stressed at f_cd.
        double konstant = f_yd * beamData.A_s_main_tot / (bredde * -f_cd);
        // The lever arm runs from the bars to the middle of that block.
        double Z = d - konstant / 2;
        M_Rd = beamData.A_s_main_tot * f_yd * Z;
        // Values above 1 mean the moment exceeds the resistance.
        Utilization = Myypd / M_Rd;
    }

}
