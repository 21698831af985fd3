/*
 * A plane tied to a host part; DeepClone keeps the plane value and attaches the copy to the given
 * part.
 */
using Rhino.Geometry;
using System.Security.Policy;

namespace WeldeFen.Base.BIM
{
    public class CutPlane
    {
        public PartBase HostPart { get; set; }
        public Plane Plane { get; set; }
        public CutPlane DeepClone(PartBase hostPart)
        {
            return new CutPlane()
            {
                HostPart = hostPart,
                Plane = Plane
            };
        }
    }
}
