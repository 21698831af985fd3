using WeldeFen.Base.Analysis;

namespace WeldeFen.Base.Misc
{
    /// <summary>
    /// What a design module saves: its analysis model, written with the module's own data.
    /// </summary>
    public interface ISaveWrapper
    {
        AnalysisModel AnalysisModel { get; set; }
    }
}
