/*
 * DeepClone returns the clone typed as object, so callers must cast it back.
 */
using WeldeFen.Base.BIM;

namespace WeldeFen.Base.General
{
    public interface IDeepCloneable
    {
        object DeepClone();
    }
}
