using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WeldeFen.Footing.Backend
{
    /// <summary>
    /// Save container for column footings; AnalysisModel must be deserialized before OnDeserialized
    /// runs.
    /// </summary>
    public class ColumnFootingSaveWrapper : ISaveWrapper
    {
        public List<ColumnFootingData> ColumnFootingData { get; } = new List<ColumnFootingData>();
        public AnalysisModel AnalysisModel { get; set; }

        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            // Footing, section and model are not serialized on ColumnFootingData, so each footing
            // is reattached here after loading.
            foreach (var item in ColumnFootingData)
            {
                item.SetValuesFromAnalysisModel(AnalysisModel);
            }
        }
    }
}
