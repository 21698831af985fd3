// Plain stand-in for Tekla Structures' Tekla.Structures.Model (host program, not available here):
// the model objects the Tekla link (022) creates, and one shared in-memory model that keeps what is
// inserted, deleted and committed so that the link's output can be read back. Whether Tekla is
// running is the setting Model.IsRunning.
using System.Collections.Generic;
using Tekla.Structures.Geometry3d;

namespace Tekla.Structures.Model
{
    public class Model
    {
        /// <summary>Stands for a running Tekla Structures with an open model.</summary>
        public static bool IsRunning { get; set; } = true;

        /// <summary>Objects in the model now: inserted and not deleted.</summary>
        public static List<ModelObject> Objects { get; } = new List<ModelObject>();
        public static List<ModelObject> Inserted { get; } = new List<ModelObject>();
        public static List<ModelObject> Deleted { get; } = new List<ModelObject>();
        /// <summary>The model's objects as they were at the last commit.</summary>
        public static List<ModelObject> Committed { get; } = new List<ModelObject>();
        public static int CommitCount { get; private set; }

        /// <summary>Empties the model.</summary>
        public static void Clear()
        {
            Objects.Clear();
            Inserted.Clear();
            Deleted.Clear();
            Committed.Clear();
            CommitCount = 0;
        }

        public bool GetConnectionStatus()
        {
            return IsRunning;
        }

        public bool CommitChanges()
        {
            if (!IsRunning)
                return false;
            Committed.Clear();
            Committed.AddRange(Objects);
            CommitCount++;
            return true;
        }
    }

    public abstract class ModelObject
    {
        public bool Insert()
        {
            if (!Model.IsRunning || Model.Objects.Contains(this))
                return false;
            Model.Objects.Add(this);
            Model.Inserted.Add(this);
            return true;
        }

        public bool Delete()
        {
            if (!Model.Objects.Remove(this))
                return false;
            Model.Deleted.Add(this);
            return true;
        }
    }

    public class Profile
    {
        public string ProfileString { get; set; } = "";
    }

    public class Material
    {
        public string MaterialString { get; set; } = "";
    }

    public class Position
    {
        public enum PlaneEnum { MIDDLE, LEFT, RIGHT }
        public enum RotationEnum { FRONT, TOP, BACK, BELOW }
        public enum DepthEnum { MIDDLE, FRONT, BEHIND }

        public PlaneEnum Plane { get; set; }
        public RotationEnum Rotation { get; set; }
        public DepthEnum Depth { get; set; }
        public double PlaneOffset { get; set; }
        public double RotationOffset { get; set; }
        public double DepthOffset { get; set; }
    }

    public abstract class Part : ModelObject
    {
        public Profile Profile { get; set; } = new Profile();
        public Material Material { get; set; } = new Material();
        public Position Position { get; set; } = new Position();
        public string Class { get; set; } = "";
        public string Name { get; set; } = "";
    }

    public class Beam : Part
    {
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }
    }

    public class Chamfer
    {
    }

    public class ContourPoint : Point
    {
        public Chamfer Chamfer { get; set; }

        public ContourPoint(Point point, Chamfer chamfer) : base(point.X, point.Y, point.Z)
        {
            Chamfer = chamfer;
        }
    }

    public class Contour
    {
        public List<ContourPoint> ContourPoints { get; set; } = new List<ContourPoint>();
    }

    public class ContourPlate : Part
    {
        public Contour Contour { get; set; } = new Contour();
    }

    public class Plane
    {
        public Point Origin { get; set; }
        public Vector AxisX { get; set; }
        public Vector AxisY { get; set; }
    }

    public class CutPlane : ModelObject
    {
        public ModelObject Father { get; set; }
        public Plane Plane { get; set; }
    }

    public class BooleanPart : ModelObject
    {
        public ModelObject Father { get; set; }
        public Part OperativePart { get; set; }
    }
}
