using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.General;
using WeldeFen.Base.Misc;
using Newtonsoft.Json;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.Analysis.Loads
{
    /// <summary>
    /// Load applied to a list of members; only member ids are serialized.
    /// </summary>
    public class MemberLoad : AnalysisObjectBase
    {
        #region Properties

        /// <summary>
        /// Members that are relevant for this load.
        /// </summary>
        [JsonIgnore]
        public List<MemberBase> Members { get; set; } = new List<MemberBase>();

        public MemberLoadType MemberLoadType { get; set; }

        [JsonProperty]
        private List<Guid> MemberGuids
        {
            get
            {
                // Ids are taken from Members at each read, so members added after a save are
                // written too. While reading Json, Members is empty and the ids fill this list.
                if (Members != null)
                {
                    _memberGuids = Members.Select(x => x.Id).ToList();
                }

                return _memberGuids;
            }
            set => _memberGuids = value;
        }
        private List<Guid> _memberGuids;


        /// <summary>
        /// Force in kn/m2 or Pressure in kn/m
        /// </summary>
        public Vector3d Magnitude { get; set; }
        /// <summary>
        /// Orientation of the load gloabal,local z,etc
        /// </summary>
        public LoadOrientation LoadOrientation { get; set; }
        #endregion

        /// <summary>
        /// Appends to Members, so members already present are duplicated.
        /// </summary>
        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            foreach (var memberGuid in _memberGuids)
            {
                Members.Add(analysisModel.Objects.Members.GetByGuid(memberGuid).Value);
            }
        }
    }
}
