/*
 * A point of the model; ref lines, supports and footings refer to it by Id.
 */
using WeldeFen.Base.General;
using Newtonsoft.Json;
using Rhino.Geometry;

namespace WeldeFen.Base.Analysis
{
    public class Node : AnalysisObjectBase
    {
        public Point3d Location { get; set; }
    }
}
