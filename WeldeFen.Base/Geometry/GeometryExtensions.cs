using System;
using System.Collections.Generic;
using Rhino.Geometry;
using WeldeFen.Base.Misc;

namespace WeldeFen.Base.Geometry;

    public static class GeometryExtensions
    {
        /// <summary>
        /// Returns only the points that fall within the bounds of a polyline segment, whether or
        /// not they also lie within the bounds of line. The line therefore acts as infinite, and an
        /// empty polyline yields an empty list.
        /// </summary>
        public static void GetIntersectionPoints(Line line, Polyline polyline, out List<Point2d> intersectionPoints)
        {
            intersectionPoints = new List<Point2d>();

            Line[] segments = polyline.GetSegments();
            
            foreach (Line segment in segments)
            {
                // Segments shorter than 0.1 model units are skipped, so the near-degenerate edges
                // between nearly coincident vertices add no points.
                if(segment.Length < 0.1)
                    continue;
                int intsectStatus = GetIntersectionPoint(line, segment, out Point2d intersectionPoint);

                // Status 2 means the point is on the segment only, and 3 means it is on both.
                // Parallel segments return -1 and are dropped.
                if (intsectStatus == 2 || intsectStatus == 3)
                    intersectionPoints.Add(intersectionPoint);
            }
        }

        // Function to find the intersection point of two lines - 0 = no intersection, 1 = at line1, 2 = at line2, 3 = at both lines
        public static int GetIntersectionPoint(Line line1, Line line2, out Point2d intersectionPoint)
        {
            // Extracting the x and y coordinates of the end points of the two lines
            double x1 = line1.From.X, y1 = line1.From.Y;
            // Only X and Y are read, so the test runs in the XY plane and Z is ignored.
            double x2 = line1.To.X, y2 = line1.To.Y;
            double x3 = line2.From.X, y3 = line2.From.Y;
            double x4 = line2.To.X, y4 = line2.To.Y;

            // Calculating the determinant of the two lines
            double det = (x1 - x2) * (y3 - y4) - (y1 - y2) * (x3 - x4);

            // Checking if the lines are parallel (det == 0)
            if (det == 0)
            {
                // Parallel or collinear lines return -1, which the status list above does not
                // cover. The out point is the origin and should not be read.
                intersectionPoint = new Point2d();
                // The test is exact, so nearly parallel lines pass through and can give very
                // distant points.
                return -1;
            }

            // Calculating the intersection point of the two lines
            double x = ((x1 * y2 - y1 * x2) * (x3 - x4) - (x1 - x2) * (x3 * y4 - y3 * x4)) / det;
            // Example: line1 (0,0)-(2,2) and line2 (0,2)-(2,0) give det = 8, and x = y = 8/8 = 1.
            double y = ((x1 * y2 - y1 * x2) * (y3 - y4) - (y1 - y2) * (x3 * y4 - y3 * x4)) / det;

            intersectionPoint = new Point2d(x, y);

            // Checking if the intersection point is within the range of both lines
            bool p1 = IsPointOnLine(line1, intersectionPoint);
            bool p2 = IsPointOnLine(line2, intersectionPoint);
            if (p1 && p2)
                return 3;
            if (!p1 && !p2)
                return 0;
            // Here exactly one of p1 and p2 is false.
            if (!p2)
                return 1;
            if (!p1)
                return 2;

            // This line is never reached, because the four cases above cover every combination of
            // p1 and p2.
            return 0;
        }

        /// <summary>
        /// Returns 1 for the same direction, -1 for opposite directions and 0 otherwise. The cross
        /// product is compared to zero exactly, so rounding noise reports the vectors as not
        /// parallel. A zero vector counts as parallel with 1.
        /// </summary>
        public static int AreParallel(Vector3d vector1, Vector3d vector2)
        { 
            // Calculate the cross product of the two vectors
            double crossProductX = vector1.Y * vector2.Z - vector1.Z * vector2.Y;
            double crossProductY = vector1.Z * vector2.X - vector1.X * vector2.Z;
            double crossProductZ = vector1.X * vector2.Y - vector1.Y * vector2.X;

            // Check if the cross product is zero
            if (crossProductX == 0 && crossProductY == 0 && crossProductZ == 0)
            {
                if (DotProduct(vector1, vector2) < 0)
                    return -1;
                else
                    return 1;
            }
            
            // The vectors are not parallel
            return 0;
        }

        /// <summary>
        /// angle is in radians. A zero-length axis divides by zero and yields NaN components.
        /// </summary>
        public static Vector3d RotateVector(Vector3d vectorToRotate, Vector3d rotationAxis, float angle)
        {
            // The quaternion needs a unit axis. The caller's vector is left unchanged.
            Vector3d axis = rotationAxis / rotationAxis.Length;
            double sinHalfAngle = Math.Sin(angle / 2);
            double cosHalfAngle = Math.Cos(angle / 2);

            double qx = axis.X * sinHalfAngle;
            double qy = axis.Y * sinHalfAngle;
            double qz = axis.Z * sinHalfAngle;
            double qw = cosHalfAngle;

            double x = vectorToRotate.X;
            double y = vectorToRotate.Y;
            double z = vectorToRotate.Z;

            // This is the rotation matrix of the unit quaternion (qx,qy,qz,qw) applied to (x,y,z).
            // Example: axis Z with angle π/2 maps (1,0,0) to (0,1,0).
            double xRotated = (qw * qw + qx * qx - qy * qy - qz * qz) * x + 2 * (qx * qy - qw * qz) * y + 2 * (qx * qz + qw * qy) * z;
            double yRotated = 2 * (qx * qy + qw * qz) * x + (qw * qw - qx * qx + qy * qy - qz * qz) * y + 2 * (qy * qz - qw * qx) * z;
            double zRotated = 2 * (qx * qz - qw * qy) * x + 2 * (qy * qz + qw * qx) * y + (qw * qw - qx * qx - qy * qy + qz * qz) * z;

            return new Vector3d(xRotated, yRotated, zRotated);
        }

        /// <summary>
        /// This is Rodrigues' rotation by angle radians. Only the normal is rotated, so the X and Y
        /// axes of the result come from the Plane constructor and are not the rotated originals.
        /// The origin stays fixed.
        /// </summary>
        public static Plane RotatePlane(Plane plane, Vector3d rotationAxis, double angle)
        {
            // Normalize the rotation axis
            rotationAxis.Unitize();

            // Calculate the rotation matrix
            double cosTheta = Math.Cos(angle);
            double sinTheta = Math.Sin(angle);
            double oneMinusCosTheta = 1 - cosTheta;

            double x = rotationAxis.X;
            double y = rotationAxis.Y;
            double z = rotationAxis.Z;

            double[,] rotationMatrix = new double[,]
            {
                { cosTheta + x * x * oneMinusCosTheta, x * y * oneMinusCosTheta - z * sinTheta, x * z * oneMinusCosTheta + y * sinTheta },
                { y * x * oneMinusCosTheta + z * sinTheta, cosTheta + y * y * oneMinusCosTheta, y * z * oneMinusCosTheta - x * sinTheta },
                { z * x * oneMinusCosTheta - y * sinTheta, z * y * oneMinusCosTheta + x * sinTheta, cosTheta + z * z * oneMinusCosTheta }
            };

            // Rotate the normal vector of the plane using the rotation matrix
            Vector3d normal = plane.Normal;
            Vector3d rotatedNormal = new Vector3d(
                rotationMatrix[0, 0] * normal.X + rotationMatrix[0, 1] * normal.Y + rotationMatrix[0, 2] * normal.Z,
                rotationMatrix[1, 0] * normal.X + rotationMatrix[1, 1] * normal.Y + rotationMatrix[1, 2] * normal.Z,
                rotationMatrix[2, 0] * normal.X + rotationMatrix[2, 1] * normal.Y + rotationMatrix[2, 2] * normal.Z
            );

            // Create a new plane with the rotated normal vector
            return new Plane(plane.Origin, rotatedNormal);
        }

        public static Vector3d CrossProduct(this Vector3d vector1, Vector3d vector2)
        {
            // Calculate the cross product of the two vectors
            double crossProductX = vector1.Y * vector2.Z - vector1.Z * vector2.Y;
            double crossProductY = vector1.Z * vector2.X - vector1.X * vector2.Z;
            double crossProductZ = vector1.X * vector2.Y - vector1.Y * vector2.X;

            return new Vector3d(crossProductX, crossProductY, crossProductZ);
        }

        /// <summary>
        /// angleTolerance is in radians. The cosine is clamped to [-1, 1], so rounding just past 1
        /// still reads as parallel. A zero-length vector gives NaN and the result 0.
        /// </summary>
        public static int AreParallel(this Vector3d vector1, Vector3d vector2, double angleTolerance)
        {
            // Calculate the dot product of the two vectors
            double dotProduct = DotProduct(vector1, vector2);

            // Calculate the lengths of the vectors
            double length1 = vector1.Length;
            double length2 = vector2.Length;

            // Calculate the angle between the two vectors
            double angle = Math.Acos(Math.Clamp(dotProduct / (length1 * length2), -1, 1));

            // Check if the angle is close to 0 or 180 degrees (within a certain tolerance)
            if (Math.Abs(angle) <= angleTolerance || Math.Abs(angle - Math.PI) <= angleTolerance)
                if (dotProduct >= 0)
                    return 1;
                else
                    return -1;

            // The vectors are not parallel
            return 0;
        }

        public static double DotProduct(Vector3d vector1, Vector3d vector2)
        {
            return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
        }

        // Function to check if a point lies within the bounds of a line, widened by the linear
        // tolerance so that a rounded point on an axis-aligned line still counts
        private static bool IsPointOnLine(Line line, Point2d point)
        {
            double x1 = Math.Min(line.From.X, line.To.X) - Tolerance.LinearTolerance, y1 = Math.Min(line.From.Y, line.To.Y) - Tolerance.LinearTolerance;
            double x2 = Math.Max(line.From.X, line.To.X) + Tolerance.LinearTolerance, y2 = Math.Max(line.From.Y, line.To.Y) + Tolerance.LinearTolerance;
            return point.X >= x1 && point.X <= x2 && point.Y >= y1 && point.Y <= y2;
        }
    }
