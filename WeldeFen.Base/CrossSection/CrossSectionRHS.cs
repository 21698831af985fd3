/*
 * A rectangular hollow section sized by Height, Width and Thickness, with rounded corners from
 * InnerCornerRadius. A is computed from the wall midline. The stiffness terms call base-class
 * helpers with Height and Width in one order or the other. Copy shares the Material instance while
 * DeepClone gives the copy its own; both carry over Wy_el, Wz_el, Wy_pl and Wz_pl.
 */
using Newtonsoft.Json;
using System;
using WeldeFen.Base.General;
using WeldeFen.Base.Material;

namespace WeldeFen.Base.CrossSection
{
    public class CrossSectionRHS : CrossSectionColdFormedRectangularPipeBase
    {
        public double Height { get; set; }
        public double Width { get; set; }
        public override string Name => $"RHS {Mm(Height)}x{Mm(Width)}x{Mm(Thickness)}";
        /// <summary>
        /// Area of the wall midline times thickness: four straight midline sides (outer size less
        /// the thickness) shortened by two corner radii each, plus one full circle for the four
        /// rounded corners. With Height 0.1, Width 0.05, Thickness 0.004, InnerCornerRadius 0.004,
        /// the midline corner radius is 0.006.
        /// </summary>
        public override double A => (((InnerCornerRadius + Thickness / 2) * Math.PI * 2) + (Height - Thickness - ((InnerCornerRadius + Thickness / 2) * 2)) * 2 + (Width - Thickness - ((InnerCornerRadius + Thickness / 2) * 2)) * 2) * Thickness;

        /// <summary>
        /// With the sample from the area note, 2π·0.006 ≈ 0.0377 and the straight sides are (0.1 −
        /// 0.004 − 0.012)·2 = 0.168 and (0.05 − 0.004 − 0.012)·2 = 0.068; the total 0.2737 times
        /// 0.004 gives A ≈ 0.001095. Iz passes the two sizes swapped relative to Iy.
        /// </summary>
        public override double Iy => SecondMoment(Height, Width);
        public override double Iz => SecondMoment(Width, Height);
        public override double Ix => TorsionConstant(Height, Width);
        /// <summary>
        /// Half the width and half the height.
        /// </summary>
        public override Rhino.Geometry.Point2d Centroid => new Rhino.Geometry.Point2d(Width / 2, Height / 2);

        /// <summary>
        /// Material is the same instance as the original's, so changing it affects both sections.
        /// </summary>
        public override ICrossSection Copy()
        {
            return new CrossSectionRHS()
            {
                Height = Height,
                Width = Width,
                Thickness = Thickness,
                Material = Material,
                Wy_el = Wy_el,
                Wz_el = Wz_el,
                Wy_pl = Wy_pl,
                Wz_pl = Wz_pl,
                
                Comment = Comment
            };
        }
        public override object DeepClone()
        {
            return new CrossSectionRHS()
            {
                Height = Height,
                Width = Width,
                Thickness = Thickness,
                Material = Material.DeepClone() as IMaterial,
                Wy_el = Wy_el,
                Wz_el = Wz_el,
                Wy_pl = Wy_pl,
                Wz_pl = Wz_pl,

                Comment = Comment
            };
        }
        public override double GetHeight()
        {
            return Height;
        }

        public override double GetWidth()
        {
            return Width;
        }
    }
}
