/*
 * Four quality classes named One, Two, Acc and BombShelter.
 */
namespace WeldeFen.Base.Enums
{
    public enum QualityClass
    {
        One,
        Two,
        Acc,
        BombShelter
    }
}
