/*
 * Shared state of BIM parts: start plane, name, Class (default 1), BooleanPart and Position; each
 * part type supplies its own DeepClone.
 */
using WeldeFen.Base.General;
using Rhino.Geometry;

namespace WeldeFen.Base.BIM
{
    public abstract class PartBase: IDeepCloneable
    {
        public Plane StartPlane { get; set; }
        public string Name { get; set; }
        public int Class { get; set; } = 1;
        public bool BooleanPart { get; set; }
        public Position Position { get; set; } = new Position();
        public abstract object DeepClone();
    }
}
