/*
 * Holds an offset X, Y, Z in a member's start plane; ToGlobalVector3d rotates it into world
 * coordinates.
 */
using Rhino;
using Rhino.Geometry;

namespace WeldeFen.Base.Analysis
{
    public class Eccentricity
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public Vector3d ToGlobalVector3d(Plane startPlane)
        {
            Vector3d e = new Vector3d(X, Y, Z);
            e.Transform(Transform.PlaneToPlane(Plane.WorldXY, startPlane));
            return e;
        }
    }
}
