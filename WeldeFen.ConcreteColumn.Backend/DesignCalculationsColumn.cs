/*
 * Builds one ULS buckling check per ultimate-limit-state load combination that has internal forces
 * for the host column's member, keyed by that combination.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;
using System.Linq;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class DesignCalculationsColumn : DesignCalculations
    {
        public DesignCalculationsColumn(ConcreteColumnDataBase hostColumn, AnalysisResults results)
        {
            foreach (var item in results.LoadCombinations)
            {
                var load = hostColumn.AnalysisModel.Loads.LoadCombinations.GetByGuid(item.Key).Value;
                // Combinations of other types, and those with no forces for this member, are
                // skipped, so the collection can be empty.
                if (load.LoadCombinationType == LoadCombinationType.ULS && item.Value.MemberInternalForces.ContainsKey(hostColumn.Member.Id))
                    DesignCalculationsULS.Add(load, new DesignCalculationULS(hostColumn, item.Value.MemberInternalForces[hostColumn.Member.Id]));
            }
        }
    }


    public class DesignCalculationULS : DesignCalculationHolder
    {
        /// <summary>
        /// Leaves BucklingResistanceCalculation and MemberInternalForces null and adds nothing to
        /// DesignCalculations.
        /// </summary>
        public DesignCalculationULS()
        {
        }

        public DesignCalculationULS(ConcreteColumnDataBase hostColumn, Base.Results.MemberInternalForces memberInternalForces)
        {
            // The first and last force entries serve as the member's start and end; with a single
            // entry, both ends are the same.
            BucklingResistanceCalculation = new BucklingResistanceCalculation(hostColumn, memberInternalForces[0], memberInternalForces.Last());
            MemberInternalForces = memberInternalForces;
            DesignCalculations.Add(BucklingResistanceCalculation);
        }

        public BucklingResistanceCalculation BucklingResistanceCalculation { get; }
        public Base.Results.MemberInternalForces MemberInternalForces { get; }
    }
}
