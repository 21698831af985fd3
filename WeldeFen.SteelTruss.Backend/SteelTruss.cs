/*
 * Wraps an analysis model as TrussNode objects, one per entry in the model's Nodes collection,
 * added in that collection's enumeration order.
 */
using WeldeFen.Base.Analysis;
using System.Collections.Generic;

namespace WeldeFen.SteelTruss.Backend
{
    public class SteelTruss
    {
        public List<TrussNode> TrussNodes { get; set; } = new List<TrussNode>();
        public SteelTruss(AnalysisModel analysisModel)
        {
            foreach (Numbered<Node> node in analysisModel.Objects.Nodes.Values)
            {
                TrussNodes.Add(new TrussNode(analysisModel, node.Value));
            }
        }
    }
}
