/*
 * Works out the minimum main tension steel from the concrete's mean tensile strength, the steel's
 * characteristic yield strength, and the section's width and effective depth. It then rates the
 * provided steel against that minimum. The internal force it holds is not used.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation.Eurocode2;

public class MinimumBendingReinforcement : IResistanceCalculation
{
    public MinimumBendingReinforcement(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }
    public MemberInternalForce MemberInternalForce { get; set; }
    public double Utilization { get; set; }
    public double As_min { get; set; }


    public void Calculate()
    {
        double b = this.BeamData.CrossSection.Width;
        double d = this.BeamData.d;

        double f_ctm = ((WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material).f_ctm;
        double f_yk = this.BeamData.ReinforcementMaterial.f_yk;

        this.As_min = General1_1.MinimumReinforcementBending(f_ctm, f_yk, b, d);
        // The ratio is inverted compared with the capacity checks: values above 1 mean less steel
        // is provided than required. Zero main steel gives an infinite ratio.
        this.Utilization = this.As_min / this.BeamData.A_s_main_tot;
    }
}
