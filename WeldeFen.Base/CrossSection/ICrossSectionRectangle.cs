/*
 * Settable Height and Width for cross-sections that take a rectangular shape.
 */
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.CrossSection
{
    public interface ICrossSectionRectangle
    {
        double Height { get; set; }
        double Width { get; set; }
    }
}
