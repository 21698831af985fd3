/*
 * Groups the ultimate-limit-state checks for one load combination. For each internal force along
 * the member, the constructor creates bending, shear, minimum and maximum bending steel, and
 * minimum shear steel checks. Each check holds the shared beam data and that one force. The checks
 * sit in typed lists and also in the shared DesignCalculations list.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System.Collections.Generic;
using FastDeepCloner;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

public class DesignCalculationULS : DesignCalculationHolder
{
    public DesignCalculationULS() { }

    public DesignCalculationULS(RCRectBeamData beamData, MemberInternalForces internalForces)
    {
        this.InternalForces = internalForces;
        this.BeamData = beamData;

        // Five checks per force: three forces give 15 checks.
        foreach (var force in internalForces)
        {
            this.BendingResistanceCalcs.Add(new BendingResistance(beamData, force));
            this.ShearResistanceCalcs.Add(new ShearResistance(beamData, force));
            this.MinimumBendingReinforcementCalcs.Add(new MinimumBendingReinforcement(beamData, force));
            this.MaximumBendingReinforcementCalcs.Add(new MaximumBendingReinforcement(beamData, force));
            this.MinimumShearReinforcementCalcs.Add(new MinimumShearReinforcement(beamData, force));
        }

        // The shared list is filled by check type rather than by force. With forces F1 and F2 it
        // holds bending F1, bending F2, then shear F1, shear F2, and so on.
        this.BendingResistanceCalcs.ForEach(b => this.DesignCalculations.Add(b));
        this.ShearResistanceCalcs.ForEach(b => this.DesignCalculations.Add(b));
        this.MinimumBendingReinforcementCalcs.ForEach(b => this.DesignCalculations.Add(b));
        this.MaximumBendingReinforcementCalcs.ForEach(b => this.DesignCalculations.Add(b));
        this.MinimumShearReinforcementCalcs.ForEach(b => this.DesignCalculations.Add(b));
    }

    /// <summary>
    /// The typed lists give direct access to each kind of result without casting from the shared
    /// list.
    /// </summary>
    public List<BendingResistance> BendingResistanceCalcs { get; set; } = new List<BendingResistance>();
    public List<ShearResistance> ShearResistanceCalcs { get; set; } = new List<ShearResistance>();
    public List<MinimumBendingReinforcement> MinimumBendingReinforcementCalcs { get; set; } = new List<MinimumBendingReinforcement>();
    public List<MaximumBendingReinforcement> MaximumBendingReinforcementCalcs { get; set; } = new List<MaximumBendingReinforcement>();
    public List<MinimumShearReinforcement> MinimumShearReinforcementCalcs { get; set; } = new List<MinimumShearReinforcement>();

    public MemberInternalForces InternalForces { get; set; }
    public RCRectBeamData BeamData { get; set; }
}
