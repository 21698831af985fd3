/*
 * Names the frames a MemberLoad's Magnitude can be given in: Global, Local or Projected.
 */
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.Analysis.Loads
{
    public enum LoadOrientation
    {
        Global,
        Local,
        Projected
    }
}
