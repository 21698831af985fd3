/*
 * Groups crack-width checks for one quasi-permanent load combination. The constructor makes one
 * CrackWidthResistance for each internal force and also adds each one to the shared
 * DesignCalculations list.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System.Collections.Generic;
using FastDeepCloner;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

public class DesignCalculationSLS_QP : DesignCalculationHolder
{
    public DesignCalculationSLS_QP() { }

    public DesignCalculationSLS_QP(RCRectBeamData beamData, MemberInternalForces internalForces)
    {
        this.InternalForces = internalForces;
        this.BeamData = beamData;

        foreach (var force in internalForces)
        {
            this.CrackWidthCalculations.Add(new CrackWidthResistance(beamData, force));
        }

        // Added after the loop, so the shared list keeps the order of the internal forces.
        this.CrackWidthCalculations.ForEach(c => this.DesignCalculations.Add(c));
    }

    public List<CrackWidthResistance> CrackWidthCalculations { get; set; } = new List<CrackWidthResistance>();

    public MemberInternalForces InternalForces { get; set; }

    /// <summary>
    /// Kept out of deep copies made with FastDeepCloner, so a clone refers to the same beam.
    /// </summary>
    [NoneCloneable]
    public RCRectBeamData BeamData { get; set; }
}
