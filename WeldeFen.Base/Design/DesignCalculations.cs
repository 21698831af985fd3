/*
 * Groups design holders per load group for ULS and for two SLS sets. Calculate runs every holder
 * and keeps the largest utilization overall. The three dictionaries are not written to JSON or
 * deep-cloned, so they must be filled again at runtime.
 */
using System;
using System.Collections.Generic;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using Newtonsoft.Json;

namespace WeldeFen.Base.Design;

public class DesignCalculations
{
    public double Utilization { get; set; }

    public virtual void Calculate()
    {
        // The maximum is collected in a local and assigned at the end. If a holder throws,
        // Utilization keeps its previous value.
        double utilization = 0;
        foreach (var calcHolder in DesignCalculationsULS.Values)
        {
            calcHolder.Calculate();
            utilization = Math.Max(utilization, calcHolder.Utilization);
        }
        foreach (var calcHolder in DesignCalculationsSLS_CH.Values)
        {
            calcHolder.Calculate();
            utilization = Math.Max(utilization, calcHolder.Utilization);
        }
        foreach (var calcHolder in DesignCalculationsSLS_QP.Values)
        {
            calcHolder.Calculate();
            utilization = Math.Max(utilization, calcHolder.Utilization);
        }

        Utilization = utilization;
    }
    
    /// <summary>
    /// After JSON reading, this is the empty dictionary from the initializer.
    /// </summary>
    [JsonIgnore]
    [FastDeepCloner.NoneCloneable]
    public Dictionary<LoadGroup, DesignCalculationHolder> DesignCalculationsULS { get; set; } = 
        new Dictionary<LoadGroup, DesignCalculationHolder>();
    
    [JsonIgnore]
    [FastDeepCloner.NoneCloneable]
    public Dictionary<LoadGroup, DesignCalculationHolder> DesignCalculationsSLS_CH { get; set; } = 
        new Dictionary<LoadGroup, DesignCalculationHolder>();
    
    [JsonIgnore]
    [FastDeepCloner.NoneCloneable]
    public Dictionary<LoadGroup, DesignCalculationHolder> DesignCalculationsSLS_QP { get; set; } = 
        new Dictionary<LoadGroup, DesignCalculationHolder>();
}
