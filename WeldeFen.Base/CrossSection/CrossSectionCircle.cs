/*
 * A solid round bar given only by Diameter. Area, second moments, centroid and both extents all
 * derive from it, and the Material is shared by Copy but cloned by DeepClone.
 */
using System;
using WeldeFen.Base.Material;
using Rhino.Geometry;

namespace WeldeFen.Base.CrossSection;

    public class CrossSectionCircle : CrossSectionBase
    {
        public double Diameter { get; set; }

        /// <summary>
        /// Mm gives millimetres, so Diameter 0.02 reads as "Circle 20".
        /// </summary>
        public override string Name => $"Circle {Mm(Diameter)}";
        /// <summary>
        /// For Diameter 0.02, A = 0.0004·π/4 ≈ 3.14e-4.
        /// </summary>
        public override double A => Math.Pow(Diameter, 2)*Math.PI/4;
        public override double Iy => Math.Pow(Diameter, 4)*Math.PI/64;
        /// <summary>
        /// Ix is the polar value; Iz equals Iy.
        /// </summary>
        public override double Ix => Math.Pow(Diameter, 4)*Math.PI/32;
        public override double Iz => Math.Pow(Diameter, 4)*Math.PI/64;
        /// <summary>
        /// The centroid is measured from the corner of the bounding square, not from the centre.
        /// </summary>
        public override Point2d Centroid => new Point2d(Diameter/2, Diameter/2);

        public override ICrossSection Copy()
        {
            return new CrossSectionCircle()
            {
                Diameter = this.Diameter,
                Material = this.Material,
                Comment = this.Comment
            };
        }

        public override object DeepClone()
        {
            var circle = new CrossSectionCircle()
            {
                Diameter  = this.Diameter,
                Material = (IMaterial)this.Material.DeepClone(),
                Comment = this.Comment
            };
            return circle;
        }

        public override double GetHeight()
        {
            return Diameter;
        }

        public override double GetWidth()
        {
            return Diameter;
        }
    }
