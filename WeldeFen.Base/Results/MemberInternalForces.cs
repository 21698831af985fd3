using WeldeFen.Base.Analysis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace WeldeFen.Base.Results
{
    /// <summary>
    /// List of internal force stations for one member under one load group.
    /// </summary>
    public class MemberInternalForces : List<MemberInternalForce>
    {
        /// <summary>
        /// Id of the ignored LoadGroup reference. A list is written as a JSON array, so this is not
        /// written; AnalysisModel restores the link from the result keys. When unset, it is filled
        /// lazily from LoadGroup.Id.
        /// </summary>
        [JsonProperty]
        [FastDeepCloner.NoneCloneable]
        private Guid LoadGroupGuid
        {
            get
            {
                if (_loadGroupGuid == default && LoadGroup != null)
                    _loadGroupGuid = LoadGroup.Id;
                return _loadGroupGuid;
            }
            set { _loadGroupGuid = value; }
        }
        /// <summary>
        /// Id of the ignored Member reference, not written either. When unset, it is filled lazily
        /// from Member.Id.
        /// </summary>
        [JsonProperty]
        [FastDeepCloner.NoneCloneable]
        private Guid MemberGuid
        {
            get
            {
                if (_memberGuid == default && Member != null)
                    _memberGuid = Member.Id;
                return _memberGuid;
            }
            set { _memberGuid = value; }
        }

        private Guid _loadGroupGuid;
        private Guid _memberGuid;

        /// <summary>
        /// Not serialized; after deserialization AnalysisModel restores it, and Member, from the
        /// result keys.
        /// </summary>
        [JsonIgnore]
        public LoadGroup LoadGroup { get; set; }
        [JsonIgnore]
        public MemberBase Member { get; set; }

        public MemberInternalForces() { }
        public MemberInternalForces(MemberBase member, LoadGroup loadGroup)
        {
            Member = member;
            LoadGroup = loadGroup;
        }
    }
}
