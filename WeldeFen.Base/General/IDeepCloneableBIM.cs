/*
 * Like IDeepCloneable, but the clone is made against a given BimModel.
 */
using WeldeFen.Base.BIM;

namespace WeldeFen.Base.General
{
    public interface IDeepCloneableBIM
    {
        object DeepClone(BimModel model);
    }
}
