using System;
using System.Linq;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;
using WeldeFen.SteelTruss.Backend;
using Xunit;

namespace WeldeFen.SteelTruss.Tests
{
    public class SteelTrussTests
    {
        // Span 20 m, 2 m deep at the supports, ridge 0.3 m higher; 4.9 kN/m dead and 19.25 kN/m snow.
        private static AnalysisModel CreateTruss(TrussType trussType, int divisions)
        {
            AnalysisModel model = new AnalysisModel();
            SteelTrussFactory.CreateSteelTruss(new InputInformation
            {
                AnalysisModel = model,
                TrussType = trussType,
                Divisions = divisions,
                Span = 20,
                MinHeight = 2,
                RidgeExtraHeight = 0.3,
                HorizontalSupportSpacing = 6,
                DeadLoad = -4900,
                SnowLoad = -19250
            });
            return model;
        }

        private static int Count(AnalysisModel model, string comment)
        {
            return model.Objects.Members.Values.Count(m => m.Value.Comment == comment);
        }

        private static Node NodeAt(AnalysisModel model, double x, double z)
        {
            return model.Objects.Nodes.Values.Single(n => n.Value.Location.DistanceTo(new Point3d(x, 0, z)) < 1e-6).Value;
        }

        [Theory]
        [InlineData(TrussType.K, 2, 9, 4, 3, 4, 4, 0)]
        [InlineData(TrussType.N, 2, 8, 4, 2, 4, 3, 0)]
        [InlineData(TrussType.KT, 2, 13, 8, 3, 4, 4, 4)]
        public void CreateSteelTruss_BuildsLayoutWithSupportsAndLoads(TrussType trussType, int divisions, int nodes, int top, int bottom, int tension, int compression, int verticals)
        {
            AnalysisModel model = CreateTruss(trussType, divisions);

            Assert.Equal(nodes, model.Objects.Nodes.Count);
            Assert.Equal(top, Count(model, "Top Chord"));
            Assert.Equal(bottom, Count(model, "Bottom Chord"));
            Assert.Equal(tension, Count(model, "DiagonalTension"));
            Assert.Equal(compression, Count(model, "DiagonalCompression"));
            Assert.Equal(verticals, Count(model, "Vertical"));
            Assert.Equal(top + bottom + tension + compression + verticals, model.Objects.Members.Count);

            // Every node joins at least two members, the ridge node sits at the middle, the bottom chord at -MinHeight.
            foreach (var node in model.Objects.Nodes.Values)
            {
                Assert.True(model.Objects.Members.Values.Count(m => m.Value.RefLine.Nodes.Contains(node.Value)) >= 2, node.Value.Location.ToString());
                Assert.True(node.Value.Location.Z > 0 - 1e-9 || Math.Abs(node.Value.Location.Z + 2) < 1e-9);
            }
            NodeAt(model, 10, 0.3);
            Assert.All(model.Objects.Members.Values.Where(m => m.Value.Comment == "Bottom Chord"), m => Assert.Equal(-2, m.Value.RefLine.Nodes[0].Location.Z, 9));

            // Chords SHS 200x200x8, tension diagonals RHS 160x80x6, all S355; the top chord buckles over the support spacing.
            Assert.Equal("SHS 200x200x8", model.Objects.Members.Values.First(m => m.Value.Comment == "Bottom Chord").Value.CrossSection.Name);
            Assert.Equal("RHS 160x80x6", model.Objects.Members.Values.First(m => m.Value.Comment == "DiagonalTension").Value.CrossSection.Name);
            Assert.Equal(355e6, ((Base.Material.MaterialSteel)model.Objects.Materials.Values.Single().Value).f_yk);
            MemberBase topChord = model.Objects.Members.Values.First(m => m.Value.Comment == "Top Chord").Value;
            Assert.Equal(0.9 * 6 / topChord.GetLength(), topChord.k_0y, 9);
            Assert.Equal(2, model.Objects.SetsOfMembers.Count);
            Assert.Equal(top, model.Objects.SetsOfMembers.Values.Single(s => s.Value.Name == "Top Chord").Value.Members.Count);

            // Pinned at x = 0, sliding along the span at x = 20.
            NodalSupport fixedSupport = model.Objects.NodalSupports.Values.Single(s => s.Value.Nodes[0] == NodeAt(model, 0, 0)).Value;
            NodalSupport slidingSupport = model.Objects.NodalSupports.Values.Single(s => s.Value.Nodes[0] == NodeAt(model, 20, 0)).Value;
            Assert.Equal(-1, fixedSupport.Rx);
            Assert.NotEqual(-1, slidingSupport.Rx);
            Assert.Equal(-1, slidingSupport.Rz);

            // Dead load (with self weight) and snow on the top chord; the design combination is ULS 1.15 G + 1.5 S.
            Assert.True(model.Loads.LoadCases[1].Value.SelfWeightActive);
            Assert.False(model.Loads.LoadCases[2].Value.SelfWeightActive);
            var deadLoad = model.Loads.LoadCases[1].Value.LoadContainer.MemberLoads.Values.Single().Value;
            var snowLoad = model.Loads.LoadCases[2].Value.LoadContainer.MemberLoads.Values.Single().Value;
            Assert.Equal(-4900, deadLoad.Magnitude.Z);
            Assert.Equal(-19250, snowLoad.Magnitude.Z);
            Assert.Equal(top, snowLoad.Members.Count);
            Assert.All(snowLoad.Members, m => Assert.Equal("Top Chord", m.Comment));
            LoadCombination combination = model.Loads.LoadCombinations.Values.Single().Value;
            Assert.Equal(LoadCombinationType.ULS, combination.LoadCombinationType);
            Assert.Equal(new[] { 1.15, 1.5 }, combination.CaseInformation.Select(c => c.Factor));
            Assert.Same(model.Loads.LoadCases[2].Value, combination.CaseInformation[1].LoadCase);
        }

        [Fact]
        public void RotateMembers_TurnsOnlyUprightSectionsIntoThePlane()
        {
            AnalysisModel model = CreateTruss(TrussType.KT, 2);

            SteelTrussFactory.RotateMembers(model);

            foreach (var member in model.Objects.Members.Values.Select(m => m.Value))
            {
                if (member.CrossSection.Name == "RHS 160x80x6")
                {
                    Assert.Equal(Math.PI / 2, member.Rotation, 9);
                    Assert.Equal(0, member.StartPlane.YAxis.Y, 6);
                }
                else
                {
                    Assert.Equal(0, member.Rotation);
                    Assert.Equal(1, Math.Abs(member.StartPlane.YAxis.Y), 6);
                }
            }
        }

        /// <summary>
        /// Puts the same end forces on every member of a kind into the results of the given combination.
        /// </summary>
        private static void PutForces(AnalysisModel model, LoadCombination combination, double chord, double chordMy, double compression, double tension)
        {
            CaseResults caseResults = new CaseResults();
            foreach (var member in model.Objects.Members.Values.Select(m => m.Value))
            {
                double n = member.Comment == "DiagonalCompression" ? compression : member.Comment == "DiagonalTension" ? tension : chord;
                MemberInternalForces forces = new MemberInternalForces();
                forces.Add(new MemberInternalForce(n, 0, 0, 0, chordMy, 3 * chordMy, 0));
                forces.Add(new MemberInternalForce(n, 0, 0, 0, chordMy, 3 * chordMy, member.GetLength()));
                caseResults.MemberInternalForces.Add(member.Id, forces);
            }
            model.Results.LoadCombinations.Add(combination.Id, caseResults);
        }

        [Fact]
        public void SteelTruss_ChecksGapJointsForUlsCombinationsOnly()
        {
            AnalysisModel model = CreateTruss(TrussType.K, 2);
            SteelTrussFactory.RotateMembers(model);
            LoadCombination uls = model.Loads.LoadCombinations[1].Value;
            PutForces(model, uls, 1500e3, 20e3, -150e3, 120e3);
            // A characteristic combination with forces ten times larger must not govern.
            LoadCombination sls = new LoadCombination { Description = "SLS", LoadCombinationType = LoadCombinationType.SLS_CH };
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, sls));
            PutForces(model, sls, 15000e3, 200e3, -1500e3, 1200e3);
            // A ULS combination without results for the truss members is skipped.
            LoadCombination ulsEmpty = new LoadCombination { Description = "ULS without results", LoadCombinationType = LoadCombinationType.ULS };
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(3, ulsEmpty));
            model.Results.LoadCombinations.Add(ulsEmpty.Id, new CaseResults());

            SteelTruss.Backend.SteelTruss steelTruss = new SteelTruss.Backend.SteelTruss(model);

            // Support and ridge nodes hold one diagonal of a kind only (or none) and get no joint check.
            Assert.Equal(6, steelTruss.TrussNodes.Count(n => n.DesignCalculations != null));
            Assert.Null(steelTruss.TrussNodes.Single(n => n.Node == NodeAt(model, 0, 0)).DesignCalculations);

            // Bottom node at x = 2.5: chord SHS 200x200x8 starting there, compression brace SHS 200x200x8 to (5, 0.15),
            // tension brace RHS 160x80x6 turned flat (h 80, b 160) to (0, 0).
            // Hand values: delta_1 = atan(2.15/2.5) = 40.70°, delta_2 = atan(2/2.5) = 38.66°, g = 23.9 mm;
            // brace shearing: psi = 0.2786, A_V = 3646 mm², N_0 / N_t,Rd = 1500 / 2092 kN = 0.717 (governs);
            // chord yielding: v = 1500/2103 + 20/126.6 = 0.871, k_p = 1.3 - 0.4 * 0.871 / 0.8 = 0.864,
            // N_1 / N_1,Rd = 150 / 758 kN = 0.198 (moment My with Wel,y of the unturned chord).
            TrussNode node = steelTruss.TrussNodes.Single(n => n.Node == NodeAt(model, 2.5, -2));
            Assert.Equal(0.02388, node.g, 5);
            Assert.Equal(MemberRotation.Ninety, node.Brace2.Item2);
            DesignCalculationULS checks = (DesignCalculationULS)Assert.Single(node.DesignCalculations.DesignCalculationsULS).Value;
            Assert.Equal(0.7171, checks.BraceShearing.Utilization, 3);
            Assert.Equal(0.1978, checks.ChordYielding.Utilization, 3);
            Assert.Equal(0.0952, checks.ChordPunching.Utilization, 3);
            Assert.Equal(0.7171, node.DesignCalculations.Utilization, 3);
        }

        [Fact]
        public void SteelTruss_NodeMissingABraceGetsNoJointCheck()
        {
            // A deleted diagonal leaves its two nodes with one brace; they are skipped, the others still checked.
            AnalysisModel model = CreateTruss(TrussType.K, 2);
            var removed = model.Objects.Members.Values.First(m => m.Value.Comment == "DiagonalCompression");
            model.Objects.Members.Remove(removed);
            PutForces(model, model.Loads.LoadCombinations[1].Value, 500e3, 0, -100e3, 100e3);

            SteelTruss.Backend.SteelTruss steelTruss = new SteelTruss.Backend.SteelTruss(model);

            Assert.Null(steelTruss.TrussNodes.Single(n => n.Node == removed.Value.RefLine.Nodes[0]).DesignCalculations);
            Assert.Null(steelTruss.TrussNodes.Single(n => n.Node == removed.Value.RefLine.Nodes[1]).DesignCalculations);
            Assert.Equal(4, steelTruss.TrussNodes.Count(n => n.DesignCalculations != null && n.DesignCalculations.Utilization > 0));
        }
    }
}
