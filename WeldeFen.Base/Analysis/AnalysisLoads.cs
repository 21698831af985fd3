/*
 * Holds a model's numbered load cases and load combinations; AnalysisModel looks load groups up
 * here by Guid when it rebinds loaded results.
 */
using WeldeFen.Base.Enums;
using WeldeFen.Base.General;
using WeldeFen.Base.Misc;
using Newtonsoft.Json;
using Rhino.Geometry;

namespace WeldeFen.Base.Analysis
{
    public class AnalysisLoads
    {
       
        public NumberDictionary<Numbered<LoadCase>> LoadCases { get; set; } = new NumberDictionary<Numbered<LoadCase>>();
        public NumberDictionary<Numbered<LoadCombination>> LoadCombinations { get; set; } = new NumberDictionary<Numbered<LoadCombination>>();
    }
}
