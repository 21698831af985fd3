/*
 * Builds a small mixed model of a concrete beam, a steel column and a concrete slab. The tests
 * check shared nodes, mass, local axes, JSON round trips that must keep object identity, two
 * floating-point edge cases in geometry, and translation to a BIM model and back. CreateModel is
 * the shared fixture: it numbers the materials and sections, then GeometryHelper.CreateRefLines
 * turns six lines into reference lines whose coinciding end points become shared nodes. The JSON
 * tests use Newtonsoft's TypeNameHandling.Auto, so values declared as IMaterial, ICrossSection or
 * MemberBase are written with their runtime type and can be recreated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Geometry;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Results;
using Xunit;
using Surface = WeldeFen.Base.Analysis.Surface;

namespace WeldeFen.Base.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// A 6 m concrete beam along X and a 3 m steel column up Z sharing the origin node, and a
        /// 2 m × 3 m concrete slab 0.2 m thick.
        /// </summary>
        private static AnalysisModel CreateModel()
        {
            var am = new AnalysisModel();
            var concrete = new MaterialConcrete("C30/37");
            var steel = new MaterialSteel(355e6, "S355");
            am.Objects.Materials.Add(new Numbered<IMaterial>(1, concrete));
            am.Objects.Materials.Add(new Numbered<IMaterial>(2, steel));
            var rect = new CrossSectionRectangle { Width = 0.3, Height = 0.5, Material = concrete };
            // The material is set on the object that Copy returns, not on the catalogue entry
            // looked up by name.
            var shs = CrossSectionCatalogue.CrossSections["SHS 200x200x8"].Copy();
            shs.Material = steel;
            am.Objects.CrossSections.Add(new Numbered<ICrossSection>(1, rect));
            am.Objects.CrossSections.Add(new Numbered<ICrossSection>(2, shs));

            // These are the beam, the column and the slab's four edges around the 2 m × 3 m area
            // from (0,5) to (2,8). The test below expects 7 nodes: the origin shared by beam and
            // column, (6,0,0), (0,0,3) and the four slab corners.
            var lines = GeometryHelper.CreateRefLines(am, new List<Line>
            {
                new Line(new Point3d(0, 0, 0), new Point3d(6, 0, 0)),
                new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 3)),
                new Line(new Point3d(0, 5, 0), new Point3d(2, 5, 0)),
                new Line(new Point3d(2, 5, 0), new Point3d(2, 8, 0)),
                new Line(new Point3d(2, 8, 0), new Point3d(0, 8, 0)),
                new Line(new Point3d(0, 8, 0), new Point3d(0, 5, 0)),
            });
            am.Objects.Members.Add(new Numbered<MemberBase>(1, new Member { RefLine = lines[0], CrossSection = rect, Comment = "beam" }));
            am.Objects.Members.Add(new Numbered<MemberBase>(2, new Member { RefLine = lines[1], CrossSection = shs, Comment = "column" }));
            var slab = new Surface { Thickness = 0.2, Material = concrete };
            // Skip(2) gives the slab its four edge lines; lines[0] and lines[1] belong to the
            // members.
            slab.RefLines.AddRange(lines.Skip(2));
            am.Objects.Surfaces.Add(new Numbered<Surface>(1, slab));
            return am;
        }

        [Fact]
        public void ModelFromLinesSharesNodesAndWeighsItsParts()
        {
            var am = CreateModel();
            Assert.Equal(7, am.Objects.Nodes.Count);
            // The check is for identity: both members start at one node object, not two equal
            // ones.
            Assert.Same(am.Objects.Members[1].Value.RefLine.Nodes[0], am.Objects.Members[2].Value.RefLine.Nodes[0]);
            // The length of 6 comes from the beam's end nodes. The mass check below sums to about
            // 5389.5 kg (2250 + 139.5 + 3000).
            Assert.Equal(6, am.Objects.Members[1].Value.GetLength(), 9);
            // beam 0.15·6·2500, column 59.24 cm²·3·7850, slab 2·3·0.2·2500
            Assert.Equal(2250 + 0.00592425 * 3 * 7850 + 3000, am.GetMass(), 1);
        }

        [Fact]
        public void MemberStartPlanes()
        {
            var am = CreateModel();
            var beam = am.Objects.Members[1].Value;
            // For a horizontal beam along X, local x is the member axis and local y stays world Y.
            Assert.Equal(Vector3d.XAxis, beam.StartPlane.XAxis);
            Assert.Equal(Vector3d.YAxis, beam.StartPlane.YAxis);
            // A vertical member takes world Y as local y.
            var column = am.Objects.Members[2].Value;
            Assert.Equal(Vector3d.ZAxis, column.StartPlane.XAxis);
            Assert.Equal(Vector3d.YAxis, column.StartPlane.YAxis);
            // Rotation turns local y about the member axis.
            beam.Rotation = Math.PI / 2;
            // A rotation of π/2 turns local y from world Y to world Z. The comparison uses a
            // tolerance because the result is not exact in floating point.
            Assert.True(beam.StartPlane.YAxis.EpsilonEquals(Vector3d.ZAxis, 1e-9));
        }

        [Fact]
        public void SurfacePlaneFromItsRefLines()
        {
            var slab = CreateModel().Objects.Surfaces[1].Value;
            Assert.True(slab.CoordinateSystem.IsValid);
            // The slab lies in z = 0, so its normal must be ±Z. Math.Abs accepts either
            // orientation of the edge loop, and the origin must lie in that plane.
            Assert.Equal(1, Math.Abs(slab.CoordinateSystem.ZAxis * Vector3d.ZAxis), 9);
            Assert.Equal(0, slab.CoordinateSystem.Origin.Z, 9);
        }

        [Fact]
        public void JsonRoundTripKeepsEveryKindOfObject()
        {
            var am = CreateModel();
            var beam = am.Objects.Members[1].Value;
            var node = beam.RefLine.Nodes[0];
            // The support, footing, member set and member load all refer to objects already in the
            // model, so the round trip can check that these references come back as the same
            // objects rather than copies.
            var support = new NodalSupport { Rz = 1 };
            support.Nodes.Add(node);
            am.Objects.NodalSupports.Add(new Numbered<NodalSupport>(1, support));
            var set = new SetOfMembers { Name = "frame" };
            set.Members.AddRange(am.Objects.Members.Values.Select(m => m.Value));
            am.Objects.SetsOfMembers.Add(new Numbered<SetOfMembers>(1, set));
            // Section 3 is made from the catalogue name IPE200 and shares material 2 with the
            // column section.
            am.Objects.CrossSections.Add(new Numbered<ICrossSection>(3, new CrossSectionI("IPE200") { Material = am.Objects.Materials[2].Value }));
            am.Objects.ColumnFootings.Add(new Numbered<ColumnFooting>(1, new ColumnFooting { Location = node, Lx = 2, Ly = 2, Height = 0.6 }));
            var lc = new LoadCase { Description = "dead", SelfWeightActive = true };
            lc.LoadContainer.MemberLoads.Add(new Numbered<MemberLoad>(1, new MemberLoad { Members = { beam }, Magnitude = new Vector3d(0, 0, -10e3) }));
            am.Loads.LoadCases.Add(new Numbered<LoadCase>(1, lc));
            var co = new LoadCombination { LoadCombinationType = LoadCombinationType.ULS };
            co.CaseInformation.Add(new LoadCombination.LoadCaseInformation { LoadCase = lc, Factor = 1.35 });
            am.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, co));
            var results = new CaseResults();
            // The results are keyed by the ids of the beam, the node and the combination. After
            // reading back they are looked up through the new objects' ids, so those ids must
            // survive serialisation.
            results.MemberInternalForces.Add(beam.Id, new MemberInternalForces(beam, co) { new MemberInternalForce(1, 2, 3, 4, 5, 6, 0.5) });
            results.SupportForces.Add(node.Id, new SupportForce(0, 0, 100e3, 0, 0, 0));
            am.Results.LoadCombinations.Add(co.Id, results);

            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            // The same settings are used for writing and reading; without TypeNameHandling.Auto on
            // both sides, the interface-typed values could not be recreated.
            var back = JsonConvert.DeserializeObject<AnalysisModel>(JsonConvert.SerializeObject(am, settings), settings);

            var beam2 = back.Objects.Members[1].Value;
            var node2 = beam2.RefLine.Nodes[0];
            // After reading back, one node object is shared by both members, the support and the
            // footing.
            Assert.Same(node2, back.Objects.Members[2].Value.RefLine.Nodes[0]);
            Assert.Same(node2, back.Objects.NodalSupports[1].Value.Nodes.Single());
            Assert.Same(node2, back.Objects.ColumnFootings[1].Value.Location);
            Assert.Equal("SHS 200x200x8", back.Objects.Members[2].Value.CrossSection.Name);
            // An I section keeps its catalogue name and dimensions, and Copy keeps them.
            Assert.Equal(0.2, ((CrossSectionI)back.Objects.CrossSections[3].Value.Copy()).Height);
            // Materials stay shared by reference between the material list, the column's section
            // and the slab.
            Assert.Same(back.Objects.Materials[2].Value, back.Objects.Members[2].Value.CrossSection.Material);
            Assert.Same(back.Objects.Materials[1].Value, back.Objects.Surfaces[1].Value.Material);
            Assert.Equal(-30e6, ((MaterialConcrete)back.Objects.Materials[1].Value).f_ck);
            Assert.Equal(new[] { beam2, back.Objects.Members[2].Value }, back.Objects.SetsOfMembers[1].Value.Members);
            Assert.Same(beam2, back.Loads.LoadCases[1].Value.LoadContainer.MemberLoads[1].Value.Members.Single());
            var co2 = back.Loads.LoadCombinations[1].Value;
            Assert.Same(back.Loads.LoadCases[1].Value, co2.CaseInformation.Single().LoadCase);
            var forces = back.Results.LoadCombinations[co2.Id].MemberInternalForces[beam2.Id];
            Assert.Same(beam2, forces.Member);
            Assert.Same(co2, forces.LoadGroup);
            // The fifth constructor argument, 5, is read back as My.
            Assert.Equal(5, forces.Single().My);
            Assert.Equal(100e3, back.Results.LoadCombinations[co2.Id].SupportForces[node2.Id].Pz);
            // An equal mass after the round trip shows that dimensions, densities and geometry are
            // kept.
            Assert.Equal(am.GetMass(), back.GetMass(), 6);
            // A model read back saves again.
            JsonConvert.SerializeObject(back, settings);
        }

        [Fact]
        public void MembersAddedToASavedLoadAreSavedToo()
        {
            var am = CreateModel();
            var load = new MemberLoad { Members = { am.Objects.Members[1].Value } };
            var lc = new LoadCase();
            lc.LoadContainer.MemberLoads.Add(new Numbered<MemberLoad>(1, load));
            am.Loads.LoadCases.Add(new Numbered<LoadCase>(1, lc));
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            // The model is saved once before the column is added to the load. A count of 2 after
            // the second round trip shows that the later addition is written.
            JsonConvert.SerializeObject(am, settings);
            load.Members.Add(am.Objects.Members[2].Value);
            var back = JsonConvert.DeserializeObject<AnalysisModel>(JsonConvert.SerializeObject(am, settings), settings);
            Assert.Equal(2, back.Loads.LoadCases[1].Value.LoadContainer.MemberLoads[1].Value.Members.Count);
        }

        [Fact]
        public void MemberWithoutSectionSaves()
        {
            var am = CreateModel();
            // A member with a null CrossSection must save and read back as null, while the other
            // member keeps its catalogue section.
            am.Objects.Members[1].Value.CrossSection = null;
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            var back = JsonConvert.DeserializeObject<AnalysisModel>(JsonConvert.SerializeObject(am, settings), settings);
            Assert.Null(back.Objects.Members[1].Value.CrossSection);
            Assert.Equal("SHS 200x200x8", back.Objects.Members[2].Value.CrossSection.Name);
        }

        [Fact]
        public void LineMeetsEveryEdgeOfARectangle()
        {
            // y = 0.3 across a 0.6 × 0.7 rectangle: the right edge's x rounds to 0.6000000000000001.
            var rectangle = new Polyline(new[] { new Point3d(0, 0, 0), new Point3d(0.6, 0, 0), new Point3d(0.6, 0.7, 0), new Point3d(0, 0.7, 0), new Point3d(0, 0, 0) });
            GeometryExtensions.GetIntersectionPoints(new Line(new Point3d(-1, 0.3, 0), new Point3d(2, 0.3, 0)), rectangle, out var points);
            // The horizontal line at y = 0.3 must meet the left and right edges. Two points means
            // the right-edge hit is found despite the rounding and no extra hit is reported.
            Assert.Equal(2, points.Count);
        }

        [Fact]
        public void VectorIsParallelToItself()
        {
            // The cosine of (0.1, 0.1, 0.1) with itself rounds just above 1.
            var v = new Vector3d(0.1, 0.1, 0.1);
            // The test expects 1 for vectors in the same direction, so a cosine just above 1 must
            // still count as parallel.
            Assert.Equal(1, v.AreParallel(v, 0.001));
        }

        [Fact]
        public void BimTranslationRoundTrip()
        {
            var am = CreateModel();
            am.Objects.Members[1].Value.Rotation = Math.PI / 2;
            var bim = ModelTranslator.TranslateToBimModel(am);
            Assert.Equal(2, bim.Beams.Count);
            // The beam's rotation of π/2 becomes a RotationOffset of 90, so the translation
            // converts radians to degrees. The reverse translation below must give π/2 back.
            Assert.Equal(90, bim.Beams[0].Position.RotationOffset, 9);
            Assert.Equal(new Point3d(6, 0, 0), bim.Beams[0].EndPoint);
            // The two members become two BIM beams, and the slab becomes a single plate that keeps
            // its 0.2 thickness.
            Assert.Equal(0.2, bim.Plates.Single().Thickness);

            var back = ModelTranslator.TranslateToAnalysisModel(bim);
            Assert.Equal(2, back.Objects.Members.Count);
            Assert.Equal(Math.PI / 2, back.Objects.Members[1].Value.Rotation, 9);
            Assert.Equal(6, back.Objects.Members[1].Value.GetLength(), 9);
            // The two materials come back: the concrete shared by beam and slab, and the column's
            // steel.
            Assert.Equal(2, back.Objects.Materials.Count);
        }
    }
}
