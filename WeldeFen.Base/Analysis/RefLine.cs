/*
 * An ordered chain of nodes that members run along. The node list is saved as Guids and restored
 * by SetValuesFromAnalysisModel. A member's start plane and length are read from these nodes.
 */
using Newtonsoft.Json;
using Rhino;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Collections.Generic;
using WeldeFen.Base.General;
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.Analysis
{
    public class RefLine : AnalysisObjectBase
    {
        private IEnumerable<Guid> _nodesGuids;
        /// <summary>
        /// The getter builds a new list on each call, so Replace makes Json.NET hand a fresh list
        /// to the setter instead of adding to that projection.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private IEnumerable<Guid> NodesGuids
        {
            get
            {
                return Nodes.Select(n => n.Id).ToList();
            }
            set
            {
                _nodesGuids = value;
            }
        }
        [JsonIgnore]
        public List<Node> Nodes { get; set; } = new List<Node>();

        /// <summary>
        /// Joins the nodes in list order into a polyline and returns it as a NURBS curve.
        /// </summary>
        public Curve GetOutLine()
        {
            Polyline polyline = new Polyline();
            for (int i = 0; i < Nodes.Count; i++)
            {
                polyline.Add(Nodes[i].Location);
            }
            polyline.ToNurbsCurve();
            return polyline.ToNurbsCurve();
        }
        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            // Appends to Nodes in saved order, so calling this on a RefLine that already has nodes
            // adds to them.
            foreach (var r in _nodesGuids)
            {
                Nodes.Add(analysisModel.Objects.Nodes.GetByGuid(r).Value);
            }
        }
    }
}
