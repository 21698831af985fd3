/*
 * Holds BIM beams, plates, and the cuts and cut planes attached to them. DeepCopyObject clones one
 * part into the model together with each PartCut and CutPlane that targets it. The cloned cuts and
 * planes point at the new part.
 */
using WeldeFen.Base.General;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Security.Cryptography;

namespace WeldeFen.Base.BIM
{    
    public class BimModel
    {
        public List<Beam> Beams { get; set; } = new List<Beam>();
        public List<Plate> Plates { get; set; } = new List<Plate>();
        public List<PartCut> PartCuts { get; set; } = new List<PartCut>();
        public List<CutPlane> CutPlanes{ get; set; } = new List<CutPlane>();
        public PartBase DeepCopyObject(PartBase part)
        {
            var pair = (default(PartBase), default(PartBase));
            // Only a Beam or a Plate is cloned; for other types no part is added and null is
            // returned.
            if (part is Beam)
            {
                var p = part.DeepClone() as Beam;
                pair = (part, p);
                Beams.Add(p);
            }
            else if (part is Plate)
            {
                var p = part.DeepClone() as Plate;
                pair = (part, p);
                Plates.Add(p);
            }
            // Cuts are matched to the original by reference; FindAll yields a separate list, so
            // adding clones to PartCuts inside the loop is allowed.
            foreach (var pc in PartCuts.FindAll(pc => pc.PartToBeCutted == pair.Item1).ToList())
            {
                var newPc = pc.DeepClone(pair.Item2);
                PartCuts.Add(newPc);
            }
            foreach (var cutPlane in CutPlanes.FindAll(cp => cp.HostPart == pair.Item1).ToList())
            {
                var newCutPlane = cutPlane.DeepClone(pair.Item2);
                CutPlanes.Add(newCutPlane);
            }
            return pair.Item2;
        }
    }
}
