/*
 * A support on one or more nodes carrying six values, Rx to Mz. Its nodes are saved as a list of
 * Guids and turned back into Node objects by SetValuesFromAnalysisModel.
 */
using WeldeFen.Base.General;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.Analysis
{
    public class NodalSupport : AnalysisObjectBase
    {
        private IEnumerable<Guid> _NodeGuids;
        /// <summary>
        /// The getter returns a fresh projection of Nodes, so items added to it would be lost;
        /// Replace makes Json.NET build a new list and pass it to the setter.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private IEnumerable<Guid> NodeGuids
        {
            get
            {
                return Nodes.Select(r => r.Id).ToList();
            }
            set
            {
                _NodeGuids = value;
            }
        }
        [JsonIgnore]
        public List<Node> Nodes { get; set; } = new List<Node>();

        public double Rx { get; set; }
        public double Ry { get; set; }
        public double Rz { get; set; }
        public double Mx { get; set; }
        public double My { get; set; }
        public double Mz { get; set; }

        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            // Appends the looked-up nodes in saved order.
            foreach (var r in _NodeGuids)
            {
                Nodes.Add(analysisModel.Objects.Nodes.GetByGuid(r).Value);
            }
        }
    }
}
