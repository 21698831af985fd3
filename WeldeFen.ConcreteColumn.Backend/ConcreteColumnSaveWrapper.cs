/*
 * Bundles the column data with the analysis model for saving, and after deserialization reattaches
 * each column to its member and to the model.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class ConcreteColumnSaveWrapper : ISaveWrapper
    {
        public List<ConcreteColumnDataBase> ColumnData { get; } = new List<ConcreteColumnDataBase>();
        public AnalysisModel AnalysisModel { get; set; }

        /// <summary>
        /// Runs after ColumnData and AnalysisModel are filled; each column looks up its member by
        /// stored id, and its setters can then rebuild its design calculations.
        /// </summary>
        [OnDeserialized]
        public void OnDeserialized(StreamingContext context)
        {
            foreach (var item in ColumnData)
            {
                item.SetValuesFromAnalysisModel(AnalysisModel);
            }
        }
    }
}
