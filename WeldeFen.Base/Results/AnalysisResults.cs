/*
 * Result container that keeps separate CaseResults maps for load combinations and load cases, each
 * keyed by Guid.
 */
using WeldeFen.Base.Analysis;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace WeldeFen.Base.Results
{
    public class AnalysisResults
    {
        public Dictionary<Guid, CaseResults> LoadCombinations { get; set; } = new Dictionary<Guid, CaseResults>();
        public Dictionary<Guid, CaseResults> LoadCases { get; set; } = new Dictionary<Guid, CaseResults>();
    }
}
