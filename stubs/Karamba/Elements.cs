// Stand-in for Karamba3D's Karamba.Elements and Karamba.Utilities: builder beams (with buckling
// lengths), the elements of an assembled model, element sets and the message logger.
using System.Collections.Generic;
using Karamba.CrossSections;
using Karamba.Geometry;

namespace Karamba.Elements
{
    public abstract class BuilderElement
    {
        public string id;
        public CroSec crosec;
    }

    public class BuilderElementStraightLine : BuilderElement
    {
        public enum BucklingDir { bklY, bklZ }

        public Line3 line;
        /// <summary>Direction the local z axis is turned towards (null: Karamba's default).</summary>
        public Vector3? zOri;
        public bool bending = true;
        internal readonly double?[] bucklingLengths = new double?[2];

        public void BucklingLength_Set(BucklingDir dir, double length)
        {
            bucklingLengths[(int)dir] = length;
        }
    }

    public class BuilderBeam : BuilderElementStraightLine { }

    /// <summary>Element of an assembled model: its end nodes, section, orientation and buckling lengths.</summary>
    public class ModelElement
    {
        public string id;
        public CroSec crosec;
        public int[] node_inds;
        public Vector3? zOri;
        public bool bending;
        public double?[] bucklingLengths;

        public ModelElement Clone()
        {
            var copy = (ModelElement)MemberwiseClone();
            copy.bucklingLengths = (double?[])bucklingLengths.Clone();
            return copy;
        }
    }

    /// <summary>Named set of element ids.</summary>
    public class ElemSet
    {
        public ElemSet(string id, double limitDist)
        {
            this.id = id;
            this.limitDist = limitDist;
        }

        public string id;
        public double limitDist;
        public List<string> elem_ids = new List<string>();
    }
}

namespace Karamba.Utilities
{
    public class MessageLogger
    {
        public List<string> Messages { get; } = new List<string>();

        public void Add(string message)
        {
            Messages.Add(message);
        }
    }
}
