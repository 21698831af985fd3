// Stand-in for Karamba3D's Karamba.Models.Model: the assembled model holds the nodes, elements,
// supports, loads and element sets it was built from. It is never solved; "results available" only
// marks that an analysis call has produced it.
using System;
using System.Collections.Generic;
using System.Linq;
using Karamba.Elements;
using Karamba.Geometry;
using Karamba.Loads;
using Karamba.Supports;

namespace Karamba.Models
{
    public class Model
    {
        public List<Point3> nodes = new List<Point3>();
        public List<ModelElement> elems = new List<ModelElement>();
        public List<Support> supports = new List<Support>();
        public List<Load> loads = new List<Load>();
        public List<ElemSet> beamsets = new List<ElemSet>();
        public bool resultsAvailable;

        /// <summary>Load case names in the order the loads were given.</summary>
        public List<string> LoadCaseNames => loads.Select(l => l.lcName).Distinct().ToList();

        public void check_results_availability()
        {
            if (!resultsAvailable)
                throw new InvalidOperationException("Karamba: the model holds no results.");
        }

        /// <summary>Copy with its own element and set lists (elements copied), sharing nodes, supports and loads.</summary>
        public Model Clone()
        {
            return new Model
            {
                nodes = nodes.ToList(),
                elems = elems.Select(e => e.Clone()).ToList(),
                supports = supports.ToList(),
                loads = loads.ToList(),
                beamsets = beamsets.Select(s => new ElemSet(s.id, s.limitDist) { elem_ids = s.elem_ids.ToList() }).ToList(),
                resultsAvailable = resultsAvailable
            };
        }
    }
}
