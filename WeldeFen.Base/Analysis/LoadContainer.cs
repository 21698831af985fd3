/*
 * Holds a load case's numbered member loads; it has no setter, so it is filled in place.
 */
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.Analysis
{
    public class LoadContainer
    {
        public NumberDictionary<Numbered<MemberLoad>> MemberLoads { get; } = new NumberDictionary<Numbered<MemberLoad>>();
    }
}
