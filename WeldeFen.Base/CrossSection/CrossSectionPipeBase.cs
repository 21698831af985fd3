/*
 * A circular ring of outer Diameter and wall Thickness. Area and inertia are the outer disc minus
 * the inner disc, and derived types add only a Name and copying.
 */
using System;
using WeldeFen.Base.Material;
using Rhino.Geometry;

namespace WeldeFen.Base.CrossSection;

    /// <summary>
    /// Diameter is the outer diameter.
    /// </summary>
    public abstract class CrossSectionPipeBase : CrossSectionBase
    {
        public double Diameter { get; set; }
        public double Thickness { get; set; }

        /// <summary>
        /// The inner diameter is Diameter − 2·Thickness. D 0.1 and t 0.005 give (0.01 − 0.0081)·π/4
        /// ≈ 1.49e-3.
        /// </summary>
        public override double A => (Math.Pow(Diameter, 2)-Math.Pow(Diameter-2*Thickness, 2))*Math.PI/4;

        public override double Iy => (Math.Pow(Diameter, 4) - Math.Pow(Diameter - 2 * Thickness, 4)) * Math.PI / 64;
        /// <summary>
        /// For a ring the polar moment is the sum of the two equal bending moments.
        /// </summary>
        public override double Ix => 2 * Iy;
        public override double Iz => Iy;
        public override Point2d Centroid => new Point2d(Diameter / 2, Diameter / 2);

        public override double GetHeight()
        {
            return Diameter;
        }

        public override double GetWidth()
        {
            return Diameter;
        }
    }
