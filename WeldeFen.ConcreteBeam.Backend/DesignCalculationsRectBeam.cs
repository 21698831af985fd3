/*
 * Builds every design check for one beam from the analysis results. Each result entry is looked up
 * by key in the model's load combinations. ULS combinations get a DesignCalculationULS and
 * quasi-permanent SLS combinations a DesignCalculationSLS_QP. Both are added only when that
 * combination has internal forces for this beam's member. Calculate runs the base design checks
 * and then a single stiffness calculation for the beam.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;

public class DesignCalculationsRectBeam : DesignCalculations
{
    public DesignCalculationsRectBeam(RCRectBeamData hostBeam, AnalysisResults results)
    {
        foreach (var caseResult in results.LoadCombinations)
        {
            // Looks up the combination for this result by its key in the beam's analysis model.
            var loadCombination = hostBeam.AnalysisModel.Loads.LoadCombinations.GetByGuid(caseResult.Key).Value;
            // Combinations of any other type, or without forces for this member, are skipped.
            if (loadCombination.LoadCombinationType == LoadCombinationType.ULS &&
                caseResult.Value.MemberInternalForces.ContainsKey(hostBeam.Member.Id))
            {
                this.DesignCalculationsULS.Add(loadCombination,
                    new DesignCalculationULS(hostBeam, caseResult.Value.MemberInternalForces[hostBeam.Member.Id]));
            }

            if (loadCombination.LoadCombinationType == LoadCombinationType.SLS_QP &&
                caseResult.Value.MemberInternalForces.ContainsKey(hostBeam.Member.Id))
            {
                this.DesignCalculationsSLS_QP.Add(loadCombination,
                    new DesignCalculationSLS_QP(hostBeam, caseResult.Value.MemberInternalForces[hostBeam.Member.Id]));
            }
        }

        this.StiffnessCalculations = new StiffnessCalculations(hostBeam);
    }

    /// <summary>
    /// This constructor leaves StiffnessCalculations unset, and Calculate then needs it.
    /// </summary>
    public DesignCalculationsRectBeam() { }

    public StiffnessCalculations StiffnessCalculations { get; }


    public override void Calculate()
    {
        base.Calculate();
        // Stiffness is worked out once per beam, not per load combination.
        this.StiffnessCalculations.Calculate();
    }
}
