/*
 * Ten load case categories, followed by Unset as the last value.
 */
namespace WeldeFen.Base.Enums
{
    public enum LoadCaseType
    {
        Dead,
        Live,
        Wind,
        Snow,
        Seismic,
        Temperature,
        Shrinkage,
        Creep,
        Prestress,
        Settlement,
        Unset

    }
}
