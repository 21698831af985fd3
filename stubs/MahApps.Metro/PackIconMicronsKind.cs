// Small working replacement for MahApps.Metro.IconPacks' PackIconMicronsKind (not served here):
// the icon kinds this repo sets, with the package's numeric values (007 casts 68 and 38).
namespace MahApps.Metro.IconPacks
{
    public enum PackIconMicronsKind
    {
        Error = 38,
        Ok = 68
    }
}
