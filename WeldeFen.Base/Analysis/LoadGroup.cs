/*
 * Common base of load cases and combinations, adding an overridable Description.
 */
using WeldeFen.Base.Analysis.Loads;

namespace WeldeFen.Base.Analysis
{
    public abstract class LoadGroup : AnalysisObjectBase
    {
        public virtual string Description { get; set; }
    }
}
