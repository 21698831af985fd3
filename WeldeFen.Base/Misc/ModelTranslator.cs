/*
 * Converts between the analysis model and the BIM model in both directions. Toward BIM, each
 * member becomes a beam and each surface a plate, with cloned cross-sections and materials and
 * rotations converted from radians to degrees. Toward analysis, a first pass over beams and plates
 * collects materials by name, cross-sections by section and material name, and node positions
 * merged within Tolerance.LinearTolerance. Later passes number these from 1 and build ref lines,
 * members and surfaces that reference them. Those passes depend on a node's number being its
 * point-cloud index plus one.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.BIM;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.Misc
{
    public static class ModelTranslator
    {
        public static BimModel TranslateToBimModel(AnalysisModel analysisModel)
        {
            BimModel bimModel = new BimModel();
            foreach (var member in analysisModel.Objects.Members.Values)
            {
                Beam beam = new Beam();
                // Start and end come from the first and last ref-line nodes, so interior nodes are
                // not carried over.
                beam.Name = member.Value.Comment;
                beam.StartPoint = member.Value.RefLine.Nodes[0].Location;
                beam.EndPoint = member.Value.RefLine.Nodes.Last().Location;
                beam.CrossSection = member.Value.CrossSection.DeepClone() as ICrossSection;
                // Converts radians to degrees: a rotation of π/2 becomes 90.
                beam.Position.RotationOffset = member.Value.Rotation / Math.PI * 180;
                bimModel.Beams.Add(beam);
            }
            foreach (var surface in analysisModel.Objects.Surfaces.Values)
            {
                Plate plate = new Plate();
                plate.Name = surface.Value.Comment;
                plate.Thickness = surface.Value.Thickness;
                // The set drops boundary points that are exactly equal, such as a corner shared by
                // two ref lines, but nearly equal points stay separate.
                HashSet<Point3d> boundary = new HashSet<Point3d>();
                foreach (var refLine in surface.Value.RefLines)
                {
                    foreach (var node in refLine.Nodes)
                    {
                        boundary.Add(node.Location);
                    }
                }
                plate.Boundary.AddRange(boundary);
                plate.Material = surface.Value.Material.DeepClone() as IMaterial;
                bimModel.Plates.Add(plate);
            }

            return bimModel;
        }

        public static AnalysisModel TranslateToAnalysisModel(BimModel bimModel)
        {
            AnalysisModel analysisModel = new AnalysisModel();
            // Materials are keyed by name alone, so the first material seen under a name serves
            // every later object with that name even if its values differ. A null name throws when
            // used as a key.
            Dictionary<string, IMaterial> analyticalMaterials = new Dictionary<string, IMaterial>();
            Dictionary<(string, string), ICrossSection> analyticalCrossSections = new Dictionary<(string, string), ICrossSection>();

            PointCloud pointCloud = new PointCloud();

            foreach (var beam in bimModel.Beams)
            {
                // Materials
                if (!analyticalMaterials.ContainsKey(beam.CrossSection.Material.Name))
                    analyticalMaterials.Add(beam.CrossSection.Material.Name, beam.CrossSection.Material.DeepClone() as IMaterial);

                // Cross Sections
                if (!analyticalCrossSections.ContainsKey((beam.CrossSection.Name, beam.CrossSection.Material.Name)))
                {
                    // The cloned section receives the shared analytical material, so all sections
                    // and plates with the same material name point to one instance.
                    var crossSec = beam.CrossSection.DeepClone() as ICrossSection;
                    crossSec.Material = analyticalMaterials[beam.CrossSection.Material.Name];
                    analyticalCrossSections.Add((beam.CrossSection.Name, beam.CrossSection.Material.Name), crossSec);
                }

                // Node - add start and end points if not yet existent
                if (pointCloud.Count == 0)
                {
                    pointCloud.Add(beam.StartPoint);
                    pointCloud.Add(beam.EndPoint);
                }
                else
                {
                    // A beam starting 0.0005 from an existing point reuses that point, while one
                    // starting 0.002 away adds a new point.
                    int indexStart = pointCloud.ClosestPoint(beam.StartPoint);
                    int indexEnd = pointCloud.ClosestPoint(beam.EndPoint);
                    if (indexStart != -1)
                    {
                        Vector3d distanceStart = pointCloud[indexStart].Location - beam.StartPoint;
                        if (distanceStart.Length > Tolerance.LinearTolerance)
                            pointCloud.Add(beam.StartPoint);
                    }
                    if (indexEnd != -1)
                    {
                        Vector3d distanceEnd = pointCloud[indexEnd].Location - beam.EndPoint;
                        if (distanceEnd.Length > Tolerance.LinearTolerance)
                            pointCloud.Add(beam.EndPoint);
                    }
                }
            }
            foreach (var plate in bimModel.Plates)
            {
                // Nodes
                foreach (var node in plate.Boundary)
                {
                    // Plates may be the first to add points, so a -1 from an empty cloud also
                    // leads to adding the point.
                    int pointIndex = pointCloud.ClosestPoint(node);
                    if (pointIndex == -1)
                    {
                        pointCloud.Add(node);
                    }
                    else
                    {
                        Vector3d distance = pointCloud[pointIndex].Location - node;
                        if (distance.Length > Tolerance.LinearTolerance)
                            pointCloud.Add(node);
                    }
                }

                // Materials
                if (!analyticalMaterials.ContainsKey(plate.Material.Name))
                    analyticalMaterials.Add(plate.Material.Name, plate.Material.DeepClone() as IMaterial);
            }

            // Nodes are numbered 1, 2, ... in cloud order, so node n is cloud index n - 1, which
            // the lookups below depend on.
            int counter = 1;
            foreach (var point in pointCloud)
            {
                analysisModel.Objects.Nodes.Add(new Numbered<Analysis.Node>(counter, new Analysis.Node() { Location = point.Location }));
                counter++;
            }

            counter = 1;
            // Materials and cross-sections are numbered from 1 in the enumeration order of their
            // dictionaries.
            foreach (var analyticalMaterial in analyticalMaterials)
            {
                analysisModel.Objects.Materials.Add(new Numbered<IMaterial>(counter, analyticalMaterial.Value));
                counter++;
            }
            counter = 1;
            foreach (var analyticalCrossSection in analyticalCrossSections)
            {
                analysisModel.Objects.CrossSections.Add(new Numbered<ICrossSection>(counter, analyticalCrossSection.Value));
                counter++;
            }
            counter = 1;
            foreach (var beam in bimModel.Beams)
            {
                // ClosestPoint maps each end back to the point that stands for it, which is the
                // merged point when the end lay within tolerance of another.
                int indexStartNode = pointCloud.ClosestPoint(beam.StartPoint);
                int indexEndNode = pointCloud.ClosestPoint(beam.EndPoint);

                RefLine refLine = new RefLine()
                {
                    Nodes = new List<Analysis.Node>(new[] {analysisModel.Objects.Nodes[indexStartNode + 1].Value,analysisModel.Objects.Nodes[indexEndNode + 1].Value}),
                };
                // Ref lines take the next free number from their collection rather than from the
                // counter, because both beams and plates add ref lines.
                analysisModel.Objects.RefLines.Add(new Numbered<Analysis.RefLine>(analysisModel.Objects.RefLines.GetNextNumber(), refLine));

                // Members are numbered by the beam's position in bimModel.Beams, starting at 1.
                // The degree offset goes back to radians, so 90 becomes π/2.
                analysisModel.Objects.Members.Add(new Numbered<Analysis.MemberBase>(counter, new Analysis.Member()
                {
                    RefLine = refLine,
                    CrossSection = analyticalCrossSections[(beam.CrossSection.Name, beam.CrossSection.Material.Name)],
                    Rotation = beam.Position.RotationOffset / 180 * Math.PI,
                }));
                counter++;
            }
            counter = 1;
            foreach (var plate in bimModel.Plates)
            {
                List<Analysis.Node> nodes = new List<Analysis.Node>();
                foreach (var node in plate.Boundary)
                {
                    // Each boundary point maps to its merged node. Boundary order is kept, so
                    // merged points can repeat.
                    nodes.Add(analysisModel.Objects.Nodes[pointCloud.ClosestPoint(node) + 1].Value);
                }

                // The whole boundary forms a single ref line for the surface.
                RefLine refLine = new RefLine()
                {
                    Nodes = nodes,
                };
                analysisModel.Objects.RefLines.Add(new Numbered<Analysis.RefLine>(analysisModel.Objects.RefLines.GetNextNumber(), refLine));

                analysisModel.Objects.Surfaces.Add(new Numbered<Analysis.Surface>(counter, new Analysis.Surface()
                {
                    RefLines = new List<RefLine>() { refLine },
                    Thickness = plate.Thickness,
                    Material = analyticalMaterials[plate.Material.Name]
                }));
                counter++;
            }
            return analysisModel;
        }
    }
}
