using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;
using System;
using System.Collections.Generic;

namespace WeldeFen.Footing.Backend
{
    // Holds all relevant Data for Footing Design
    public class DesignCalculationsColumnFooting : DesignCalculations
    {
        /// <summary>
        /// Sorts load combinations into ULS and SLS_QP holders, keyed by combination. Only those
        /// with a support force at this footing's location are taken.
        /// </summary>
        public DesignCalculationsColumnFooting(ColumnFootingData hostFooting, AnalysisResults results)
        {
            // Prüfung, ob die Resultate eine Kombination enthalten, die zugehörig zum designten Footing ist
            foreach (KeyValuePair<Guid, CaseResults> results_kvp in results.LoadCombinations)
            {
                // Um den Ultimate Design Fall zu kriegen
                LoadCombination loadCombination = hostFooting.AnalysisModel.Loads.LoadCombinations.GetByGuid(results_kvp.Key).Value;

                if (loadCombination.LoadCombinationType == LoadCombinationType.ULS &&
                    results_kvp.Value.SupportForces.ContainsKey(hostFooting.ColumnFooting.Location.Id))
                {
                    // Add to ULS Design
                    DesignCalculationsULS.Add(loadCombination, new DesignCalculationHolderFootingULS(hostFooting, results_kvp.Value.SupportForces[hostFooting.ColumnFooting.Location.Id]));
                }

                // Hier SLS_QP Combination
                if (loadCombination.LoadCombinationType == LoadCombinationType.SLS_QP &&
                    results_kvp.Value.SupportForces.ContainsKey(hostFooting.ColumnFooting.Location.Id))
                {
                    // Add to SLS_QP Design
                    DesignCalculationsSLS_QP.Add(loadCombination, new DesignCalculationHolderFootingSLS_QP(hostFooting, results_kvp.Value.SupportForces[hostFooting.ColumnFooting.Location.Id]));
                }
            }
        }
    }
}
