/*
 * Holds every object of the analysis model in nine numbered dictionaries. In memory, objects link
 * to one another directly, but in JSON they store Guids. After loading, ref lines, supports and
 * footings find their Node entries here by Guid, and members find their RefLine and CrossSections
 * entries. Nodes themselves hold no links, so nothing is resolved for them.
 */
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.General;

namespace WeldeFen.Base.Analysis
{
    public class AnalysisObjects
    {
        public NumberDictionary<Numbered<Node>> Nodes { get; set; } = new NumberDictionary<Numbered<Node>>();
        public NumberDictionary<Numbered<RefLine>> RefLines { get; set; } = new NumberDictionary<Numbered<RefLine>>();
        public NumberDictionary<Numbered<MemberBase>> Members { get; set; } = new NumberDictionary<Numbered<MemberBase>>();
        public NumberDictionary<Numbered<Surface>> Surfaces { get; set; } = new NumberDictionary<Numbered<Surface>>();
        public NumberDictionary<Numbered<ICrossSection>> CrossSections { get; set;  } = new NumberDictionary<Numbered<ICrossSection>>();
        public NumberDictionary<Numbered<IMaterial>> Materials { get; set; } = new NumberDictionary<Numbered<IMaterial>>();
        public NumberDictionary<Numbered<ColumnFooting>> ColumnFootings { get; set; } = new NumberDictionary<Numbered<ColumnFooting>>();
        public NumberDictionary<Numbered<NodalSupport>> NodalSupports { get; set; } = new NumberDictionary<Numbered<NodalSupport>>();
        public NumberDictionary<Numbered<SetOfMembers>> SetsOfMembers { get; set; } = new NumberDictionary<Numbered<SetOfMembers>>();
    }
}
