/*
 * A solid rectangle given by Height and Width, with closed-form area and bending moments. It uses
 * an approximate torsion constant based on the longer and shorter side, measures the centroid from
 * the bottom-left corner, shares the Material in Copy and clones it in DeepClone.
 */
using System;
using System.Security.Permissions;
using WeldeFen.Base.Material;
using Rhino.Geometry;

namespace WeldeFen.Base.CrossSection;

    public class CrossSectionRectangle : CrossSectionBase, ICrossSectionRectangle
    {
        public double Height { get; set; }
        public double Width { get; set; }
        /// <summary>
        /// Height 0.3 and Width 0.2 give "Rectangle 300/200".
        /// </summary>
        public override string Name => $"Rectangle {Mm(Height)}/{Mm(Width)}";
        public override double A => Height*Width;
        /// <summary>
        /// Iy takes Height cubed, so it is the stiffness against bending across the height. Iz
        /// swaps the roles of the sides.
        /// </summary>
        public override double Iy => Width*Math.Pow(Height,3)/12;
        public override double Iz => Height*Math.Pow(Width,3)/12;
        /// <summary>
        /// Torsion constant a·b³·(1/3 − 0.21·b/a·(1 − b⁴/(12·a⁴))) with a the longer side.
        /// </summary>
        public override double Ix
        {
            get
            {
                // Ordering the sides makes the result the same whichever side is taller.
                double a = Math.Max(Height, Width), b = Math.Min(Height, Width);
                // Height 0.2 and Width 0.1: a·b³ = 0.0002 and the bracket is 1/3 − 0.105·0.99479 ≈
                // 0.22888, so Ix ≈ 4.58e-5.
                return a * Math.Pow(b, 3) * (1.0 / 3 - 0.21 * b / a * (1 - Math.Pow(b, 4) / (12 * Math.Pow(a, 4))));
            }
        }
        public override Point2d Centroid => new Point2d(Width/2, Height/2);

        public override ICrossSection Copy()
        {
            return new CrossSectionRectangle()
            {
                Height = this.Height,
                Width = this.Width,
                Material = this.Material,
                Comment = this.Comment
            };
        }
        public override object DeepClone()
        {
            var rect = new CrossSectionRectangle()
            {
                Height = this.Height,
                Width = this.Width,
                Material = (IMaterial)this.Material.DeepClone(),
                Comment = this.Comment
            };
            return rect;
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
