/*
 * Placement settings of a part: rotation, depth and plane choices defaulting to Top, Front and
 * Middle, each with an offset starting at 0. DeepClone copies all six into a new Position, so
 * cloned parts don't share one instance.
 */
using WeldeFen.Base.General;

namespace WeldeFen.Base.BIM
{
    public class Position : IDeepCloneable
    {
        public RotationEnum Rotation { get; set; } = RotationEnum.Top;
        public DepthEnum Depth { get; set; } = DepthEnum.Front;
        public PlaneEnum Plane { get; set; } = PlaneEnum.Middle;
        public double RotationOffset { get; set; } = 0;
        public double DepthOffset { get; set; } = 0;
        public double PlaneOffset { get; set; } = 0;
        public object DeepClone()
        {
            return new Position
            {
                Depth = Depth,
                DepthOffset = DepthOffset,
                Plane = Plane,
                PlaneOffset = PlaneOffset,
                Rotation = Rotation,
                RotationOffset = RotationOffset
            };
        }
    }
}
