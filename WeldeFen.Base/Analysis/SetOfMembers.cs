/*
 * Groups members under a name and writes them to Json as member ids only. On writing, the ids are
 * taken fresh from Members. On reading, Json fills the stored id list instead.
 * SetValuesFromAnalysisModel must then be called to look each id up in the analysis model and add
 * that member to Members.
 */
using WeldeFen.Base.Misc;
using WeldeFen.Base.General;
using WeldeFen.Base.BIM;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WeldeFen.Base.Analysis
{
    public class SetOfMembers : AnalysisObjectBase
    {
        #region Properties
        /// <summary>
        /// This represents the members.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private IEnumerable<Guid> MemberGuids
        {
            // The getter builds a new list on each read. ObjectCreationHandling.Replace therefore
            // makes Json.NET pass the read ids to the setter instead of adding them to that
            // throwaway list.
            get => Members.Select(n => n.Id).ToList();
            set => _memberGuids = value;
        }
        private IEnumerable<Guid> _memberGuids ;
        public string Name { get; set; }
        /// <summary>
        /// This represents the members.
        /// </summary>
        [JsonIgnore]
        public List<MemberBase> Members { get; set; } = new List<MemberBase>();
        #endregion
        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {

            //Get Members from analysisModel.
            foreach (var guid in _memberGuids)
            {
                Members.Add(analysisModel.Objects.Members.GetByGuid(guid).Value);
            }
        }
    }
}
