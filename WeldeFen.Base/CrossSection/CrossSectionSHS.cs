/*
 * A square hollow section that follows the RHS sizing, with one Height used as both sides. A, Iy,
 * Ix, Centroid, GetHeight and GetWidth all use Height where a width would go, and Iz simply
 * returns Iy. Copy keeps the same Material; DeepClone clones it.
 */
using Newtonsoft.Json;
using System;
using WeldeFen.Base.General;
using WeldeFen.Base.Material;

namespace WeldeFen.Base.CrossSection
{
    public class CrossSectionSHS : CrossSectionColdFormedRectangularPipeBase
    {
        public double Height { get; set; }
        /// <summary>
        /// Replace turns every comma in the text into a dot, so a size written 2,5 shows as 2.5.
        /// </summary>
        public override string Name => $"SHS {Mm(Height)}x{Mm(Height)}x{Mm(Thickness)}".Replace(',','.');
        /// <summary>
        /// RHS area formula with all four sides equal to Height: corner circle plus four shortened
        /// straight midline sides, times the wall thickness.
        /// </summary>
        public override double A => ((InnerCornerRadius + Thickness / 2) * Math.PI * 2 + (Height - Thickness - ((InnerCornerRadius + Thickness / 2) * 2)) * 4) * Thickness;

        /// <summary>
        /// For Height 0.1, Thickness 0.004 and InnerCornerRadius 0.004, the area is (0.0377 + (0.1
        /// − 0.004 − 0.012)·4) · 0.004 = 0.3737 · 0.004 ≈ 0.001495.
        /// </summary>
        public override double Iy => SecondMoment(Height, Height);
        public override double Iz => Iy;
        public override double Ix => TorsionConstant(Height, Height);
        public override Rhino.Geometry.Point2d Centroid => new Rhino.Geometry.Point2d(Height / 2, Height / 2);

        public override ICrossSection Copy()
        {
            return new CrossSectionSHS()
            {
                Height = Height,
                Thickness = Thickness,
                Material = Material,
                Comment = Comment,
                Wy_el = Wy_el,
                Wz_el = Wz_el,
                Wy_pl = Wy_pl,
                Wz_pl = Wz_pl
            };
        }
        public override object DeepClone()
        {
            return new CrossSectionSHS()
            {
                Height = Height,
                Thickness = Thickness,
                Material = Material.DeepClone() as IMaterial,
                Comment = Comment,
                Wy_el = Wy_el,
                Wz_el = Wz_el,
                Wy_pl = Wy_pl,
                Wz_pl = Wz_pl
            };
        }
        public override double GetHeight()
        {
            return Height;
        }

        public override double GetWidth()
        {
            return Height;
        }
    }
}
