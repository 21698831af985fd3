/*
 * Turns lines into reference lines whose end nodes are shared with the model. Each end point is
 * matched against the existing nodes within the linear tolerance, and a new numbered node is added
 * only when no node is close enough. New nodes and reference lines are added to the analysis model
 * as a side effect. A point cloud and a parallel list of node numbers are built once per call, so
 * points created earlier in the same call are matched by later lines.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using Rhino.Geometry;
using System.Collections.Generic;

namespace WeldeFen.Base.Geometry;

    public static class GeometryHelper
    {
        public static List<RefLine> CreateRefLines(AnalysisModel analysisModel, List<Line> lines)
        {
            var refLines = new List<RefLine>();
            
            // Entry i of the cloud is the node whose number is numbers[i]. The two lists must grow
            // together.
            PointCloud pointCloud = new PointCloud();
            List<int> numbers = new List<int>();
            foreach (var node in analysisModel.Objects.Nodes.Values)
            {
                pointCloud.Add(node.Value.Location);
                numbers.Add(node.Number);
            }
            
            foreach (var line in lines)
            {
                // Two lines meeting at one point get the same node, because the first lookup adds
                // that point to the shared cloud.
                var node1 = GetOrCreateNode(pointCloud, numbers, line.From, analysisModel);
                var node2 = GetOrCreateNode(pointCloud, numbers, line.To, analysisModel);
                var refLine = new RefLine();
                refLine.Nodes.Add(node1);
                refLine.Nodes.Add(node2);
                // Each reference line takes the next free number just before it is added, so the
                // numbers come out in input order.
                var lineNumber = analysisModel.Objects.RefLines.GetNextNumber();
                analysisModel.Objects.RefLines.Add(new Numbered<RefLine>(lineNumber, refLine));
                refLines.Add(refLine);
            }

            return refLines;
        }

        /// <summary>
        /// Rebuilds the cloud from all nodes on every call, so repeated calls cost time in
        /// proportion to the node count.
        /// </summary>
        public static Node? GetOrCreateNode(Point3d point, AnalysisModel am)
        {
            PointCloud pointCloud = new PointCloud();
            List<int> numbers = new List<int>();
            foreach (var node in am.Objects.Nodes.Values)
            {
                pointCloud.Add(node.Value.Location);
                numbers.Add(node.Number);
            }

            return GetOrCreateNode(pointCloud, numbers, point, am);
        }

        private static Node? GetOrCreateNode(PointCloud pointCloud, List<int> numbers, Point3d point, AnalysisModel am)
        {
            // An empty cloud gives -1, which goes straight to creating a node.
            var i = pointCloud.ClosestPoint(point);
            Vector3d delta;
            if (i != -1)
            {
                delta = pointCloud[i].Location - point;
                // A point 0.5 tolerance away reuses the existing node, while one farther away
                // creates another.
                if (delta.Length < Tolerance.LinearTolerance)
                    return am.Objects.Nodes[numbers[i]].Value;
            }
            
            var node = new Node()
            {
                Location = point
            };
            var number = am.Objects.Nodes.GetNextNumber();
            // The new point is added to both lists so later lookups in the same call can find it.
            pointCloud.Add(point);
            numbers.Add(number);
            am.Objects.Nodes.Add(new Numbered<Node>(number, node));
            return node;
        }
    }
