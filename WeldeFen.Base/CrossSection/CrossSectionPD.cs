/*
 * A pipe section named with the PD prefix. It takes all geometry from the pipe base, Copy shares
 * the Material instance, and DeepClone gives the copy a cloned one.
 */
using WeldeFen.Base.Material;

namespace WeldeFen.Base.CrossSection;

public class CrossSectionPD : CrossSectionPipeBase
{
    /// <summary>
    /// Diameter 0.1143 and Thickness 0.006 give "PD114.3*6".
    /// </summary>
    public override string Name => $"PD{Mm(Diameter)}*{Mm(Thickness)}";
    public override ICrossSection Copy()
    {
        return new CrossSectionPD()
        {
            Diameter = this.Diameter,
            Thickness = this.Thickness,
            Material = this.Material,
            Comment = this.Comment
        };
    }

    public override object DeepClone()
    {
        var pipe = new CrossSectionPD()
        {
            Diameter  = this.Diameter,
            Thickness = this.Thickness,
            Material = (IMaterial)this.Material.DeepClone(),
            Comment = this.Comment
        };
        return pipe;
    }
}
