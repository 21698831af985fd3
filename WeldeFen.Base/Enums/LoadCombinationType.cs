/*
 * Five load combination kinds, with Unset as the last value.
 */
namespace WeldeFen.Base.Enums
{
    public enum LoadCombinationType
    {
        ULS,
        SLS_CH,
        SLS_FR,
        SLS_QP,
        Unset
    }
}
