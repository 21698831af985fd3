// Plain stand-in for Tekla Structures' Tekla.Structures.Geometry3d (host program, not available here):
// the point and vector types the Tekla link (022) builds, in millimetres.
namespace Tekla.Structures.Geometry3d
{
    public class Point
    {
        public double X;
        public double Y;
        public double Z;

        public Point() { }

        public Point(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public class Vector : Point
    {
        public Vector() { }

        public Vector(double x, double y, double z) : base(x, y, z) { }
    }
}
