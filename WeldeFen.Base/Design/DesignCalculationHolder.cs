/*
 * Runs a list of calculations and keeps the highest utilization among them, with a free slot for
 * internal forces.
 */
using System;
using System.Collections.Generic;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Structure;
using Newtonsoft.Json;

namespace WeldeFen.Base.Design;

public class DesignCalculationHolder
{
    public DesignCalculationHolder()
    {
            
    }
        
    public List<ICalculation> DesignCalculations { get; } = new List<ICalculation>();

    public void Calculate()
    {
        // Resetting first means a rerun reports only the current results. An empty list leaves
        // Utilization at 0.
        Utilization = 0;
        
        foreach (var calc in DesignCalculations)
        {
            calc.Calculate();
            Utilization = Math.Max(Utilization, calc.Utilization);
        }
    }

    public double Utilization { get; set; }
        
    public object? InternalForces { get; set; }
}
