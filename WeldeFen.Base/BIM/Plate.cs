/*
 * A flat plate given by boundary points, a thickness and a material.
 */
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.General;
using WeldeFen.Base.Material;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.BIM
{
    public class Plate : PartBase, IDeepCloneable
    {
        public List<Point3d> Boundary { get; set; } = new List<Point3d>();
        public double Thickness { get; set; }
        public IMaterial Material { get; set; }
        /// <summary>
        /// Boundary is copied into a new list, so adding or removing points on the clone leaves the
        /// original's list alone; Position and Material are deep-cloned.
        /// </summary>
        public override object DeepClone()
        {
            return new Plate
            {
                Class = Class,
                Position = Position.DeepClone() as Position,
                StartPlane = StartPlane,
                Boundary = Boundary.Select(x => x).ToList(),
                Thickness = Thickness,
                Material = Material.DeepClone() as IMaterial,
            };
        }
    }
}
