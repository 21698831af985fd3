/*
 * Kinds of load a MemberLoad can take; Constant is the only value.
 */
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.Analysis.Loads
{
    public enum MemberLoadType
    {
        Constant,
    }
}
