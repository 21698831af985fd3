/*
 * Tells whether a load group is a load case, a load combination or a result combination.
 */
namespace WeldeFen.Base.Enums
{
    public enum LoadGroupType
    {
        LoadCase,
        LoadCombination,
        ResultCombination
    }
}
