/*
 * Names four steel partial safety factors by their gamma symbols.
 */
namespace WeldeFen.Base.Material
{
    public enum steelPartialSafetyFactor
    {
        gamma_M0,
        gamma_M1,
        gamma_M2,
        gamma_r
    }
}
