/*
 * Three positions named Middle, Left and Right, kept with the BIM types.
 */
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.BIM
{
    public enum PlaneEnum
    {
        Middle,
        Left,
        Right
    }
}
