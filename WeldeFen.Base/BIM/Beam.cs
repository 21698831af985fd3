/*
 * A straight BIM beam with a cross-section between two points; OutLine is rebuilt from StartPoint
 * and EndPoint on every read.
 */
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.General;
using Rhino;
using Rhino.Collections;
using Rhino.Geometry;

namespace WeldeFen.Base.BIM
{
    public class Beam : PartBase
    {
        public Point3d StartPoint { get; set; }
        public Point3d EndPoint { get; set; }
        public Line OutLine
        {
            get
            {
                return new Line(StartPoint, EndPoint);
            }
        }
        public ICrossSection CrossSection { get; set; }
        /// <summary>
        /// Position and CrossSection get their own deep copies, so editing them on the clone leaves
        /// the original untouched; StartPlane and the points are structs and are copied by value.
        /// </summary>
        public override object DeepClone()
        {
            return new Beam
            {
                Class = Class,
                Position = Position.DeepClone() as Position,
                StartPlane = StartPlane,
                StartPoint = StartPoint,
                EndPoint = EndPoint,
                CrossSection = CrossSection.DeepClone() as ICrossSection,
            };
        }
    }
}
