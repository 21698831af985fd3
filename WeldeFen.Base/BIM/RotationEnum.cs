/*
 * Four rotation choices named Front, Top, Back and Below, kept with the BIM types.
 */
namespace WeldeFen.Base.BIM
{
    public enum RotationEnum
    {
        Front,
        Top,
        Back,
        Below
    }
}
