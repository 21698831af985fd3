/*
 * Shared state for reinforced-concrete checks: member, analysis model, nominal cover,
 * reinforcement steel, creep settings and bars. Setting QualityClass pushes partial safety factors
 * onto the current materials at that moment only.
 */
using FastDeepCloner;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Structure;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace WeldeFen.Base.Design;

public abstract class RCCalculationBase
{
    protected AnalysisModel? _analysisModel;
    protected MemberBase? _member;

    public double c_nom { get; set; }
    

    public virtual MemberBase? Member
    {
        get => _member;
        set => _member = value;
    }

    public MaterialSteel? ReinforcementMaterial { get; set; }

    public CreepCoefficientCalculation CreepCoefficientCalculation { get; set; } = new();
    
        
    
    public QualityClass QualityClass
    {
        get => _qualityClass;
        set
        {
            _qualityClass = value;
            // Only a member whose cross-section material is concrete gets gamma_M. Assigning
            // Member or ReinforcementMaterial later does not reapply the factors, so set
            // QualityClass after them.
            if (_member != null && _member.CrossSection != null && _member.CrossSection.Material != null && _member.CrossSection.Material is MaterialConcrete mc)
                mc.gamma_M = MaterialConcrete.PartialSafetyFactors[value];
            if(ReinforcementMaterial != null)
                ReinforcementMaterial.gamma_r = WeldeFen.Base.Material.MaterialSteel.ReinforcementPartialSafetyFactors[value];
        }
    }
    /// <summary>
    /// The field initializer bypasses the setter, so the default class applies no factors to any
    /// material.
    /// </summary>
    protected QualityClass _qualityClass = QualityClass.Two;


    /// <summary>
    /// Not written to JSON, so after reading it is null until assigned again.
    /// </summary>
    [JsonIgnore]
    public virtual AnalysisModel? AnalysisModel 
    {
        get => _analysisModel;
        set => _analysisModel = value;
    }

    public List<ReinforcementSimple> Reinforcements { get; set; } = new List<ReinforcementSimple>();
}
