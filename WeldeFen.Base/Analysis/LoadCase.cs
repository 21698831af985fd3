/*
 * A load case with self-weight settings and a container of member loads; after loading,
 * AnalysisModel calls FillInMissingInformation so each member load resolves its links.
 */
using WeldeFen.Base.Enums;
using Rhino.Geometry;

namespace WeldeFen.Base.Analysis
{
    public class LoadCase : LoadGroup
    {
        public LoadCaseType LoadCaseType { get; set; } = LoadCaseType.Unset;
        public bool SelfWeightActive { get; set; } = false;
        /// <summary>
        /// By default self-weight points straight down, as (0, 0, −1).
        /// </summary>
        public Vector3d SelfWeightFactor { get; set; } = new Vector3d(0, 0, -1);
        public LoadContainer LoadContainer { get; } = new LoadContainer();

        public void FillInMissingInformation(AnalysisModel analysisModel)
        {
            foreach (var r in LoadContainer.MemberLoads.Values)
            {
                r.Value.SetValuesFromAnalysisModel(analysisModel);
            }
        }
    }
}
