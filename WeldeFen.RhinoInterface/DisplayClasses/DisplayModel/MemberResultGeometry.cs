/*
 * Packages one member's result diagram for drawing: the coloured mesh, its coloured edge segments
 * and three labelled extreme values. The constructor scales each extreme by the chosen multiplier,
 * rounds it to one decimal and appends the unit to form the label text. It then keeps whichever
 * extreme has the larger magnitude as AbsMaxValue.
 */
using WeldeFen.RhinoInterface.DisplayClasses;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;

namespace WeldeFen.RhinoInterface.DisplayClasses.DisplayModel
{
    public struct MemberResultGeometry
    {
        public MemberResultGeometry( (Point3d, double) maxValue, (Point3d, double) minValue,Mesh resultMesh, List<(Line,Color)> meshLines, string unit, Multiplier multiplier)
        {
            var multi = getMultiplier(multiplier);
            // Example: a value of 12345 with Multiplier.k gives 12.345, rounds to 12.3, and with
            // unit kNm the label becomes 12.3kNm.
            MaxValue = (maxValue.Item1, maxValue.Item2,$"{System.Math.Round(maxValue.Item2 * multi,1)}{unit}");
            MinValue = (minValue.Item1, minValue.Item2, $"{System.Math.Round(minValue.Item2 * multi, 1)}{unit}");
            // On equal magnitudes, such as +5 and -5, the minimum is taken.
            if (System.Math.Abs(maxValue.Item2) > System.Math.Abs(minValue.Item2))
            {
                AbsMaxValue = MaxValue;
            }
            else
            {
                AbsMaxValue = MinValue;
            }
            ResultMesh = resultMesh;
            MeshLines = meshLines;
        }

        public (Point3d, double, string) AbsMaxValue { get; }
        public (Point3d, double, string) MaxValue { get; }
        public (Point3d, double, string) MinValue { get; }

        public Mesh ResultMesh { get; }

        public List<(Line, Color)> MeshLines { get; }

        /// <summary>
        /// Any enum value not listed falls back to a factor of 1.
        /// </summary>
        private static double getMultiplier(Multiplier multiplier)
        {
            switch (multiplier)
            {
                case Multiplier.None:return 1.0;
                case Multiplier.k: return 0.001;
                case Multiplier.M: return System.Math.Pow(10, -6);
                default: return 1.0;
            }
        }
    }
}
