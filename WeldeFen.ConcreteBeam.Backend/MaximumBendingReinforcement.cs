/*
 * Sets the upper limit on main tension steel as a fixed fraction of the gross section area and
 * rates the provided steel against it. The internal force it holds is not used.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

public class MaximumBendingReinforcement : IResistanceCalculation
{
    public MaximumBendingReinforcement(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }
    public MemberInternalForce MemberInternalForce { get; set; }
    public double Utilization { get; set; }
    public double As_max { get; set; }


    public void Calculate()
    {
        // For example, an area of 0.15 gives 0.15*0.96*0.04 = 0.00576.
        this.As_max = this.BeamData.CrossSection.A * 0.96 * 0.04;
        // Values above 1 mean more steel is provided than the limit allows.
        this.Utilization = this.BeamData.A_s_main_tot / this.As_max;
    }
}
