/*
 * Pairs the analysis model given at construction with a Karamba model, which stays null until
 * assigned.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
namespace WeldeFen.KarambaLink.Backend
{
    public class ImportContainer : ImportContainerBase
    {
        public ImportContainer(AnalysisModel analysisModel)
        {
            AnalysisModel = analysisModel;
        }
        public AnalysisModel AnalysisModel { get; set; }
        public Karamba.Models.Model Karambamodel { get; set; }
    }
}
