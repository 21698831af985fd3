/*
 * A load combination lists load cases, each with a factor. Each LoadCaseInformation saves its case
 * as a Guid through the private LoadCaseGuid. After loading, AnalysisModel has each entry look its
 * case up in the model's load cases.
 */
using WeldeFen.Base.Enums;
using WeldeFen.Base.General;
using Newtonsoft.Json;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace WeldeFen.Base.Analysis
{
    public class LoadCombination : LoadGroup
    {
        public LoadCombinationType LoadCombinationType { get; set; } = LoadCombinationType.Unset;
        public List<LoadCaseInformation> CaseInformation { get; set; } = new List<LoadCaseInformation>();
        public class LoadCaseInformation
        {
            private Guid _loadCaseGuid;
            public double Factor { get; set; }

            [JsonProperty]
            private Guid LoadCaseGuid
            {
                get
                {
                    // The first read while the backing Guid is still empty copies it from
                    // LoadCase, so a case assigned in code is saved by its Id.
                    if (_loadCaseGuid == default(Guid) && LoadCase != null)
                    {
                        _loadCaseGuid = LoadCase.Id;
                    }
                    return _loadCaseGuid;
                }
                set
                {
                    _loadCaseGuid = value;
                }
            }

            /// <summary>
            /// Not saved; AnalysisModel restores it from LoadCaseGuid after loading.
            /// </summary>
            [JsonIgnore]
            public LoadCase LoadCase { get; set; }

            internal void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
            {
                // A default Guid leaves LoadCase null instead of attempting a lookup.
                if (_loadCaseGuid != default(Guid))
                    LoadCase = analysisModel.Loads.LoadCases.GetByGuid(_loadCaseGuid).Value;
            }

           

        }

    }
}
