using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;

namespace WeldeFen.RFEMLink
{
    /// <summary>
    /// Carries the analysis model to and from RFEM, with the settings of a result import.
    /// </summary>
    public class ImportContainer : ImportContainerBase
    {
        public AnalysisModel AnalysisModel { get; set; }
        public ResultImportInformation ResultImportInformation { get; } = new ResultImportInformation();
    }
}
