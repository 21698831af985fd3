/*
 * A footing at one node with sizes Lx, Ly and Height. Its node is saved as a Guid through the
 * private LocationGuid and turned back into a Node by SetValuesFromAnalysisModel.
 */
using WeldeFen.Base.General;
using WeldeFen.Base.Material;
using Newtonsoft.Json;
using System;

namespace WeldeFen.Base.Analysis
{
    public class ColumnFooting : AnalysisObjectBase
    {
        private Guid _locationGuid;

        public double Lx { get; set; }
        public double Height { get; set; }
        public double Ly { get; set; }

        /// <summary>
        /// The getter reads Location.Id, so Location must be set before saving; the setter only
        /// keeps the read Guid in _locationGuid.
        /// </summary>
        [JsonProperty]
        private Guid LocationGuid
        {
            get
            {
                return Location.Id;
            }
            set
            {
                _locationGuid = value;
            }
        }

        [JsonIgnore]
        public Node Location { get; set; }
        [JsonIgnore]
        public MaterialConcrete Material { get; set; }

        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            Location = analysisModel.Objects.Nodes.GetByGuid(_locationGuid).Value;
        }
    }
}
