/*
 * Holds the beam data and analysis model for saving. After deserialization, each beam is linked
 * back to the restored model, which finds its member by stored id and rebuilds its design
 * calculations.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System.Collections.Generic;
using System.Runtime.Serialization;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;

public class ConcreteBeamSaveWrapper : ISaveWrapper
{
    public List<RCRectBeamData> RCBeamData { get; } = new();
    public AnalysisModel AnalysisModel { get; set; }

    [OnDeserialized]
    public void OnDeserialized(StreamingContext context)
    {
        foreach (var item in RCBeamData)
        {
            item.SetValuesFromAnalysisModel(AnalysisModel);
        }
    }
}
