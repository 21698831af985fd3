// Stand-in for Karamba3D's Karamba.Geometry (Point3, Vector3, Line3): plain value types with the
// arithmetic the rest of the Karamba stand-in needs.
using System;

namespace Karamba.Geometry
{
    public struct Vector3
    {
        public Vector3(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public Vector3 Unitized => Length == 0 ? this : this * (1 / Length);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator *(Vector3 a, double f) => new Vector3(a.X * f, a.Y * f, a.Z * f);
        public static double operator *(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        public static Vector3 CrossProduct(Vector3 a, Vector3 b) => new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
    }

    public struct Point3
    {
        public Point3(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
        public double DistanceTo(Point3 p) => (p - this).Length;
        public static Vector3 operator -(Point3 a, Point3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3 operator +(Point3 a, Vector3 v) => new Point3(a.X + v.X, a.Y + v.Y, a.Z + v.Z);
    }

    public struct Line3
    {
        public Line3(Point3 from, Point3 to) { PointAtStart = from; PointAtEnd = to; }
        public Point3 PointAtStart { get; set; }
        public Point3 PointAtEnd { get; set; }
        public double Length => PointAtStart.DistanceTo(PointAtEnd);
    }
}
