/*
 * A pipe section named with the TUBE prefix. All geometry comes from the pipe base. Copy keeps the
 * same Material instance, and DeepClone clones the Material so the copy can be changed on its own.
 */
using WeldeFen.Base.Material;

namespace WeldeFen.Base.CrossSection;

    public class CrossSectionTube : CrossSectionPipeBase
    {
        /// <summary>
        /// Diameter 0.0483 and Thickness 0.0032 give "TUBE48.3*3.2".
        /// </summary>
        public override string Name => $"TUBE{Mm(Diameter)}*{Mm(Thickness)}";

        public override ICrossSection Copy()
        {
            return new CrossSectionTube()
            {
                Diameter = this.Diameter,
                Thickness = this.Thickness,
                Material = this.Material,
                Comment = this.Comment
            };
        }

        public override object DeepClone()
        {
            var pipe = new CrossSectionTube()
            {
                Diameter  = this.Diameter,
                Thickness = this.Thickness,
                Material = (IMaterial)this.Material.DeepClone(),
                Comment = this.Comment
            };
            return pipe;
        }
    }
