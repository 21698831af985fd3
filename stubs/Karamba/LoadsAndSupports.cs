// Stand-in for Karamba3D's Karamba.Loads and Karamba.Supports: loads and supports hold what they
// are given; the load case they belong to is their lcName.
using System.Collections.Generic;
using Karamba.Geometry;

namespace Karamba.Loads
{
    public enum LoadOrientation { global, local, proj }

    public abstract class Load
    {
        public string lcName;
    }

    /// <summary>Uniform line load on one beam between the length parameters from and to (0..1).</summary>
    public class ConstantBeamLoad : Load
    {
        public Vector3 direction;
        public double magnitude;
        public double from;
        public double to;
        public LoadOrientation orientation;
        public string beamId;
    }

    /// <summary>Self weight of every element, scaled by the gravity vector.</summary>
    public class SelfWeightLoad : Load
    {
        public Vector3 gravity;
    }
}

namespace Karamba.Supports
{
    public class Support
    {
        public Point3 position;
        /// <summary>Fixed translations x, y, z and rotations x, y, z.</summary>
        public List<bool> Condition;
        public int node_ind = -1;
    }
}
