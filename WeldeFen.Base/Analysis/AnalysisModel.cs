/*
 * Holds a structural model's objects, loads and results, and computes its total mass. A saved
 * model stores Guids in place of object links. Once Json.NET finishes deserializing, the
 * OnDeserialized hook walks each collection so every object resolves its Guids against this
 * model's dictionaries. It then binds each member internal-force result to its member and its load
 * group.
 */
using System.Linq;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Results;
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.General;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace WeldeFen.Base.Analysis
{
    public class AnalysisModel
    {
        /// <summary>
        /// These three have no setter, so deserialization can only fill the instances created here.
        /// </summary>
        public AnalysisObjects Objects { get; } = new AnalysisObjects();
        public AnalysisResults Results { get; } = new AnalysisResults();
        public AnalysisLoads Loads { get; } = new AnalysisLoads();

        /// <summary>
        /// get mass in t
        /// </summary>
        /// <returns>mass in t</returns>
        public double GetMass()
        {
            double mass = 0;
            foreach(var member in Objects.Members.Values)
            {
                // A member's mass throws through GetLength when its ref line has fewer than two
                // nodes, which aborts the whole sum.
                mass += member.Value.GetMass();
            }
            foreach (var surface in Objects.Surfaces.Values)
            {
                mass += surface.Value.GetMass();
            }
            return mass;
        }
        [OnDeserialized]
        private void FillInMissingInformation(StreamingContext context)
        {
            // Ref lines are resolved before members because assigning a member's RefLine builds
            // its StartPlane from the ref line's Nodes, which must already be filled.
            foreach (var value in Objects.RefLines.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            // Cross-sections are stored as ICrossSection, so the cast is needed to reach
            // SetValuesFromAnalysisModel; an entry of any other type throws InvalidCastException
            // here.
            foreach (var value in Objects.CrossSections.Values)
            {
                ((CrossSectionBase)value.Value).SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Objects.Members.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Objects.Surfaces.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Objects.SetsOfMembers.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Objects.NodalSupports.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Objects.ColumnFootings.Values)
            {
                value.Value.SetValuesFromAnalysisModel(this);
            }
            foreach (var value in Loads.LoadCases.Values)
            {
                value.Value.FillInMissingInformation(this);
            }
            foreach (var value in Loads.LoadCombinations.Values)
            {
                value.Value.CaseInformation.ForEach(c => c.SetValuesFromAnalysisModel(this));
            }
            // Results are keyed by load group and member Ids.
            foreach (var caseResults in Results.LoadCases.Concat(Results.LoadCombinations))
            {
                // A Guid found among the load cases binds to that case; any other Guid is looked
                // up among the combinations.
                LoadGroup loadGroup = Loads.LoadCases.ContainsGuid(caseResults.Key) ? Loads.LoadCases.GetByGuid(caseResults.Key).Value : Loads.LoadCombinations.GetByGuid(caseResults.Key).Value;
                foreach (var forces in caseResults.Value.MemberInternalForces)
                {
                    forces.Value.Member = Objects.Members.GetByGuid(forces.Key).Value;
                    forces.Value.LoadGroup = loadGroup;
                }
            }
        }
    }
}
