/*
 * Three depth positions named Middle, Front and Behind, kept with the BIM types.
 */
namespace WeldeFen.Base.BIM
{
    public enum DepthEnum
    {
        Middle,
        Front,
        Behind
    }
}
