/*
 * Tests both directions of the RFEM link. WeldefenToRFEM writes a small analysis model, with one
 * cross section of each kind, into the active or a new RFEM model. RFEMToWeldeFen reads geometry
 * and then member results back into an ImportContainer. Most tests first send SmallModel and then
 * import it through ImportGeometry, and the result tests add internal forces to the calculation by
 * hand through Forces. Failures are expected as entries in the container's ErrorMessages and
 * WarningMessages, and FreeRFEM releases an application left locked.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Dlubal.RFEM5;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.RFEMLink;
using WeldeFen.RFEMLink.Backend;
using Xunit;
using AnalysisLoadCase = WeldeFen.Base.Analysis.LoadCase;
using AnalysisLoadCombination = WeldeFen.Base.Analysis.LoadCombination;
using AnalysisMember = WeldeFen.Base.Analysis.Member;
using AnalysisNode = WeldeFen.Base.Analysis.Node;
using AnalysisSurface = WeldeFen.Base.Analysis.Surface;
using AnalysisMemberLoad = WeldeFen.Base.Analysis.Loads.MemberLoad;
using ICrossSection = WeldeFen.Base.CrossSection.ICrossSection;
using IMaterial = WeldeFen.Base.Material.IMaterial;

// The RFEM stand-in has one running application per process, as COM has.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WeldeFen.RFEMLink.Tests
{
    public class RFEMLinkTests
    {
        /// <summary>
        /// Tol is the tolerance for single double assertions and for every element TupleTol
        /// compares.
        /// </summary>
        private const double Tol = 1e-9;

        /// <summary>
        /// Four nodes on a 6 m x 4 m rectangle, its four lines, a concrete beam on line 1 and a steel
        /// beam on line 2, a slab over all four lines, supports on nodes 1 and 2, two load cases with a
        /// member load and the combination 1.35*LC1 + 1.5*LC2; sections of every kind are listed.
        /// </summary>
        private static AnalysisModel SmallModel()
        {
            var m = new AnalysisModel();
            var o = m.Objects;
            var pts = new[] { new Point3d(0, 0, 0), new Point3d(6, 0, 0), new Point3d(6, 4, 0), new Point3d(0, 4, 0) };
            // Nodes 1 to 4 go counterclockwise round the 6 m by 4 m rectangle.
            for (int i = 0; i < 4; i++)
                o.Nodes.Add(new Numbered<AnalysisNode>(i + 1, new AnalysisNode { Location = pts[i] }));
            // Line i + 1 joins node i + 1 to the next node. For i = 3, 3 % 4 + 2 = 5 > 4, so it
            // closes on node 1, which is the "4,1" node list checked later.
            for (int i = 0; i < 4; i++)
                o.RefLines.Add(new Numbered<RefLine>(i + 1, new RefLine { Nodes = { o.Nodes[i + 1].Value, o.Nodes[i % 4 + 2 > 4 ? 1 : i + 2].Value } }));

            var steel = new MaterialSteel(355e6, "S355");
            var concrete = new MaterialConcrete("C30/37");
            // Concrete is material 2, which the send test expects as the rectangle section's
            // MaterialNo.
            o.Materials.Add(new Numbered<IMaterial>(1, steel));
            o.Materials.Add(new Numbered<IMaterial>(2, concrete));

            // Sections are numbered 1 to 9 in this order, matching the descriptions the send test
            // expects and the types the import test reads back.
            ICrossSection[] sections =
            {
                new CrossSectionRectangle { Width = 0.3, Height = 0.5, Material = concrete },
                new CrossSectionRHS { Height = 0.2, Width = 0.1, Thickness = 0.008, Material = steel },
                new CrossSectionCircle { Diameter = 0.05, Material = steel },
                new CrossSectionCHS { Diameter = 0.1683, Thickness = 0.005, Material = steel },
                new CrossSectionSHS { Height = 0.1, Thickness = 0.005, Material = steel },
                new CrossSectionTS { Height = 0.5, FlangeWidth = 0.3, FlangeThickness = 0.02, WebThickness = 0.01, Material = steel },
                new CrossSectionUZ { Height = 0.6, BottomFlangeWidth = 0.3, CorbelHeight = 0.2, TopFlangeWidth = 0.4, Material = concrete },
                new CrossSectionWQ { BottomFlangeWidth = 0.4, BottomFlangeThickness = 0.02, WebThickness = 0.025, Height = 0.5, TopFlangeWidth = 0.3, TopFlangeThickness = 0.0125, Material = steel },
                new CrossSectionI("IPE200") { Material = steel },
            };
            for (int i = 0; i < sections.Length; i++)
                o.CrossSections.Add(new Numbered<ICrossSection>(i + 1, sections[i]));

            // The 0.5 rotation is expected both as the RFEM member's rotation angle and as the
            // imported member's Rotation.
            var beam1 = new AnalysisMember { CrossSection = sections[0], RefLine = o.RefLines[1].Value, Rotation = 0.5 };
            // The 0.7 factor is expected as FactorY of member 2's effective length.
            var beam2 = new AnalysisMember { CrossSection = sections[1], RefLine = o.RefLines[2].Value, k_0y = 0.7 };
            o.Members.Add(new Numbered<MemberBase>(1, beam1));
            o.Members.Add(new Numbered<MemberBase>(2, beam2));

            // The slab is bounded by all four lines and sent as "1,2,3,4" with material 2 and
            // thickness 0.25.
            var slab = new AnalysisSurface { Material = concrete, Thickness = 0.25 };
            slab.RefLines.AddRange(o.RefLines.Values.Select(l => l.Value));
            o.Surfaces.Add(new Numbered<AnalysisSurface>(1, slab));

            // Only the translational constants are set, and the 1e10 value is checked as
            // SupportConstantZ.
            var support = new WeldeFen.Base.Analysis.NodalSupport { Rx = 1e10, Ry = 1e10, Rz = 1e10 };
            support.Nodes.Add(o.Nodes[1].Value);
            support.Nodes.Add(o.Nodes[2].Value);
            o.NodalSupports.Add(new Numbered<WeldeFen.Base.Analysis.NodalSupport>(1, support));

            var lc1 = new AnalysisLoadCase { Description = "Dead", SelfWeightActive = true };
            // This global load on both beams is expected in RFEM as a GlobalZComponentType load on
            // "1,2" with magnitude -5000.
            lc1.LoadContainer.MemberLoads.Add(new Numbered<AnalysisMemberLoad>(1, new AnalysisMemberLoad
            {
                Members = { beam1, beam2 }, Magnitude = new Vector3d(0, 0, -5000), LoadOrientation = LoadOrientation.Global
            }));
            var lc2 = new AnalysisLoadCase { Description = "Live" };
            // This local load is expected in RFEM as LocalYType with magnitude 2000.
            lc2.LoadContainer.MemberLoads.Add(new Numbered<AnalysisMemberLoad>(1, new AnalysisMemberLoad
            {
                Members = { beam1 }, Magnitude = new Vector3d(0, 2000, 0), LoadOrientation = LoadOrientation.Local
            }));
            m.Loads.LoadCases.Add(new Numbered<AnalysisLoadCase>(1, lc1));
            m.Loads.LoadCases.Add(new Numbered<AnalysisLoadCase>(2, lc2));

            // The ULS type arrives in RFEM as a manual design situation, so on import the user's
            // type lists decide it.
            var co = new AnalysisLoadCombination { LoadCombinationType = LoadCombinationType.ULS };
            co.CaseInformation.Add(new AnalysisLoadCombination.LoadCaseInformation { Factor = 1.35, LoadCase = lc1 });
            co.CaseInformation.Add(new AnalysisLoadCombination.LoadCaseInformation { Factor = 1.5, LoadCase = lc2 });
            m.Loads.LoadCombinations.Add(new Numbered<AnalysisLoadCombination>(1, co));
            return m;
        }

        /// <summary>
        /// Starts a new RFEM with one empty model and sends the small model to it, under a culture with a
        /// decimal comma (RFEM's descriptions take a point).
        /// </summary>
        internal static (ApplicationClass app, IModel model, ImportContainer sent) RFEMWithSmallModel()
        {
            // The application and its one model are returned so that tests can add results to it
            // or lock it.
            var app = new ApplicationClass();
            var model = app.CreateModel("test");
            var sent = new ImportContainer { AnalysisModel = SmallModel() };
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The geometry is sent into the active model, which is the one just created.
            try { new WeldefenToRFEM().SendGeometryToRFEMModel(sent, RFEMModelType.ActiveModel, null); }
            finally { CultureInfo.CurrentCulture = culture; }
            return (app, model, sent);
        }

        private static ImportContainer ImportGeometry()
        {
            // The empty AnalysisModel is filled by the geometry import.
            var container = new ImportContainer { AnalysisModel = new AnalysisModel() };
            new RFEMToWeldeFen().GetGeometryFromActiveModel(container, null);
            return container;
        }

        internal static MemberForces[] Forces(params (double loc, double n, double vz, double my)[] rows)
        {
            // Each row (loc, n, vz, my) becomes one station: N goes into Forces.X, Vz into
            // Forces.Z and My into Moments.Y. For example, (3, -10, 0, 22.5) gives N -10 and My
            // 22.5 at 3 m.
            return rows.Select(r => new MemberForces
            {
                Location = r.loc,
                Forces = new Point3D { X = r.n, Z = r.vz },
                Moments = new Point3D { Y = r.my }
            }).ToArray();
        }

        [Fact]
        public void SendGeometry_WritesModelAndLoadsIntoActiveRFEMModel()
        {
            var (app, model, sent) = RFEMWithSmallModel();
            Assert.Empty(sent.ErrorMessages);
            // The send leaves the application unlocked.
            Assert.False(app.IsLocked);
            var data = model.GetModelData();

            Assert.Equal(4, data.GetNodeCount());
            var node3 = data.GetNode(3, ItemAt.AtNo).GetData();
            Assert.Equal((6.0, 4.0, 0.0), (node3.X, node3.Y, node3.Z));
            Assert.Equal("4,1", data.GetLine(4, ItemAt.AtNo).GetData().NodeList);

            Assert.Equal("Steel S 355 | EN 10025-2:2004-11", data.GetMaterial(1, ItemAt.AtNo).GetData().Description);
            Assert.Equal("Concrete C30/37 | EN 1992-1-1:2004/A1:2014", data.GetMaterial(2, ItemAt.AtNo).GetData().Description);

            string[] expected =
            {
                "Rectangle 300/500", "RHS 200x100x8 | Ruukki", "Circle 50", "CHS 168.3x5 | Ruukki", "SHS 100x100x5 | Ruukki",
                "TS 500/300/20/10", "UZ 600/300/200/400", "BOX(A) 400/20/25/250/500/300/12.5/0/0", "IPE 200",
            };
            // The nine descriptions come in section number order with dimensions in mm. For
            // example, width 0.3 m and height 0.5 m become "Rectangle 300/500".
            Assert.Equal(expected, Enumerable.Range(1, 9).Select(n => data.GetCrossSection(n, ItemAt.AtNo).GetData().Description));
            Assert.Equal(2, data.GetCrossSection(1, ItemAt.AtNo).GetData().MaterialNo);
            // No section fell back to a substitute during conversion.
            Assert.DoesNotContain(sent.WarningMessages, w => w.Contains("could not be converted"));

            var member2 = data.GetMember(2, ItemAt.AtNo).GetData();
            Assert.Equal((2, 2), (member2.LineNo, member2.StartCrossSectionNo));
            Assert.Equal(0.5, data.GetMember(1, ItemAt.AtNo).GetData().Rotation.Angle);
            // The cast to ModelData reaches EffectiveLengths, which is keyed by member number.
            Assert.Equal(0.7, ((ModelData)data).EffectiveLengths[2].FactorY);

            var slab = data.GetSurface(1, ItemAt.AtNo).GetData();
            Assert.Equal(("1,2,3,4", 2, 0.25), (slab.BoundaryLineList, slab.MaterialNo, slab.Thickness.Constant));
            var support = ((ModelData)data).NodalSupports.Single();
            // The one support covers nodes 1 and 2.
            Assert.Equal(("1,2", 1e10), (support.NodeList, support.SupportConstantZ));

            var loads = (Loads)model.GetLoads();
            Assert.True(loads.LoadCases[1].Data.SelfWeight);
            var dead = loads.LoadCases[1].MemberLoads.Single();
            Assert.Equal(("1,2", LoadDirectionType.GlobalZComponentType, -5000.0), (dead.ObjectList, dead.Direction, dead.Magnitude1));
            var live = loads.LoadCases[2].MemberLoads.Single();
            Assert.Equal((LoadDirectionType.LocalYType, 2000.0), (live.Direction, live.Magnitude1));

            var co = loads.LoadCombinations[1];
            // the description is display text, in the culture the model was sent under
            Assert.Equal("1,35*LC1 + 1,5*LC2", co.Data.Description);
            Assert.Equal(DesignSituationType.DesignSituationManual, co.Data.DesignSituation);
            // The loadings are listed by case number, each with its factor.
            Assert.Equal(new[] { (1, 1.35), (2, 1.5) }, co.Loadings.Select(l => (l.Loading.No, l.Factor)));
        }

        [Fact]
        public void SendGeometry_NewModelInRunningRFEMOrInNewRFEM()
        {
            var running = new ApplicationClass();
            running.CreateModel("open");
            var container = new ImportContainer { AnalysisModel = SmallModel() };
            // ActiveApplicationNewModel adds a second model to the running application.
            new WeldefenToRFEM().SendGeometryToRFEMModel(container, RFEMModelType.ActiveApplicationNewModel, null);
            Assert.Equal(2, running.Models.Count);
            // The model that was already open stays empty.
            Assert.Equal(0, running.Models[0].GetModelData().GetNodeCount());
            Assert.Equal(4, running.Models[1].GetModelData().GetNodeCount());
            Assert.Equal(OrientationType.Z_UP_OR_VERTICAL, running.Models[1].GlobalZAxisOrientation);

            // Closing the application means NewApplicationNewModel has to start one.
            running.Close();
            new WeldefenToRFEM().SendGeometryToRFEMModel(container, RFEMModelType.NewApplicationNewModel, null);
            // The started application is found through its ProgID.
            var started = (ApplicationClass)Marshal.GetActiveObject("RFEM5.Application");
            Assert.NotSame(running, started);
            Assert.Equal(4, started.Models.Single().GetModelData().GetNodeCount());
            Assert.Empty(container.ErrorMessages);
        }

        [Fact]
        public void GetGeometry_ReadsSentModelBackWithEachSectionKindAndMaterial()
        {
            // The returned tuple is ignored because the model it sends is already the active one.
            RFEMWithSmallModel();
            var container = ImportGeometry();
            Assert.Empty(container.ErrorMessages);
            var o = container.AnalysisModel.Objects;

            Assert.Equal(new Point3d(6, 4, 0), o.Nodes[3].Value.Location);
            Assert.Same(o.Nodes[4].Value, o.RefLines[4].Value.Nodes[0]);

            var steel = Assert.IsType<MaterialSteel>(o.Materials[1].Value);
            // The yield strength 355e6 is read from the "S 355" material description.
            Assert.Equal(("S355", 355e6), (steel.Name, steel.f_yk));
            Assert.Equal("C30/37", Assert.IsType<MaterialConcrete>(o.Materials[2].Value).Name);

            var rect = Assert.IsType<CrossSectionRectangle>(o.CrossSections[1].Value);
            // TupleTol compares each element of the pair within Tol.
            Assert.Equal((0.3, 0.5), (rect.Width, rect.Height), new TupleTol());
            Assert.Same(o.Materials[2].Value, rect.Material);
            var rhs = Assert.IsType<CrossSectionRHS>(o.CrossSections[2].Value);
            // The RHS values are compared exactly, without the tolerance comparer.
            Assert.Equal((0.2, 0.1, 0.008), (rhs.Height, rhs.Width, rhs.Thickness));
            Assert.Equal(0.05, Assert.IsType<CrossSectionCircle>(o.CrossSections[3].Value).Diameter, Tol);
            var chs = Assert.IsType<CrossSectionCHS>(o.CrossSections[4].Value);
            Assert.Equal((0.1683, 0.005), (chs.Diameter, chs.Thickness), new TupleTol());
            var shs = Assert.IsType<CrossSectionSHS>(o.CrossSections[5].Value);
            Assert.Equal((0.1, 0.005), (shs.Height, shs.Thickness), new TupleTol());
            var ts = Assert.IsType<CrossSectionTS>(o.CrossSections[6].Value);
            Assert.Equal((0.5, 0.3, 0.02, 0.01), (ts.Height, ts.FlangeWidth, ts.FlangeThickness, ts.WebThickness), new TupleTol());
            var uz = Assert.IsType<CrossSectionUZ>(o.CrossSections[7].Value);
            Assert.Equal((0.6, 0.3, 0.2, 0.4), (uz.Height, uz.BottomFlangeWidth, uz.CorbelHeight, uz.TopFlangeWidth), new TupleTol());
            var wq = Assert.IsType<CrossSectionWQ>(o.CrossSections[8].Value);
            Assert.Equal((0.4, 0.02, 0.025, 0.5, 0.3, 0.0125),
                (wq.BottomFlangeWidth, wq.BottomFlangeThickness, wq.WebThickness, wq.Height, wq.TopFlangeWidth, wq.TopFlangeThickness), new TupleTol());

            // The IPE comes from the catalogue as a copy: the catalogue entry keeps its own material.
            var ipe = Assert.IsType<CrossSectionI>(o.CrossSections[9].Value);
            Assert.Equal(0.2, ipe.Height, Tol);
            Assert.NotSame(CrossSectionCatalogue.CrossSections["IPE200"], ipe);
            Assert.Null(CrossSectionCatalogue.CrossSections["IPE200"].Material);

            var beam = o.Members[1].Value;
            // The beam refers to the same section object that was imported as number 1.
            Assert.Same(rect, beam.CrossSection);
            Assert.Same(o.RefLines[1].Value, beam.RefLine);
            Assert.Equal(0.5, beam.Rotation);
            var slab = o.Surfaces[1].Value;
            Assert.Equal((0.25, 4), (slab.Thickness, slab.RefLines.Count));
            // No member or slab produced a creation or non-constant warning.
            Assert.DoesNotContain(container.WarningMessages, w => w.Contains("couldn't be created") || w.Contains("NonConstant"));
        }

        [Fact]
        public void GetGeometry_ReadsDescriptionsOnlyRFEMWrites_AndFallsBackOnUnknownOnes()
        {
            var model = new ApplicationClass().CreateModel("rfem");
            var data = model.GetModelData();
            // PrepareModification and FinishModification bracket the writes into the model data.
            data.PrepareModification();
            data.SetMaterial(new Dlubal.RFEM5.Material { No = 1, Description = "Steel S 235 | EN 10025-2:2004-11" });
            // This material description is not one the import recognises.
            data.SetMaterial(new Dlubal.RFEM5.Material { No = 2, Description = "Aluminium EN AW-6082" });
            // The four sections test the flat bar, TO, channel and round tube descriptions.
            string[] descriptions = { "Flat Bar 20/100", "TO 200/100/8", "Channel 100", "Round 60.3x4" };
            for (int i = 0; i < descriptions.Length; i++)
                data.SetCrossSection(new Dlubal.RFEM5.CrossSection { No = i + 1, Description = descriptions[i], MaterialNo = 1 });
            data.FinishModification();

            var container = ImportGeometry();
            var o = container.AnalysisModel.Objects;
            Assert.Equal(235e6, Assert.IsType<MaterialSteel>(o.Materials[1].Value).f_yk);
            // The unrecognised material falls back to concrete C30/37, and a warning names it.
            Assert.Equal("C30/37", Assert.IsType<MaterialConcrete>(o.Materials[2].Value).Name);
            var flat = Assert.IsType<CrossSectionRectangle>(o.CrossSections[1].Value);
            // "Flat Bar 20/100" in mm becomes width 0.02 m and height 0.1 m.
            Assert.Equal((0.02, 0.1), (flat.Width, flat.Height), new TupleTol());
            var to = Assert.IsType<CrossSectionRHS>(o.CrossSections[2].Value);
            Assert.Equal((0.2, 0.1, 0.008), (to.Height, to.Width, to.Thickness), new TupleTol());
            // The unrecognised "Channel 100" falls back to a circle of diameter 1, and a warning
            // names it.
            Assert.Equal(1, Assert.IsType<CrossSectionCircle>(o.CrossSections[3].Value).Diameter);
            var tube = Assert.IsType<CrossSectionCHS>(o.CrossSections[4].Value);
            // "Round 60.3x4" becomes a CHS with diameter 0.0603 m and thickness 0.004 m.
            Assert.Equal((0.0603, 0.004), (tube.Diameter, tube.Thickness), new TupleTol());
            Assert.Contains(container.WarningMessages, w => w.Contains("Aluminium"));
            Assert.Contains(container.WarningMessages, w => w.Contains("Channel 100"));
        }

        [Fact]
        public void GetGeometry_FailedImportIsReportedAsError()
        {
            var data = new ApplicationClass().CreateModel("rfem").GetModelData();
            data.PrepareModification();
            data.SetMaterial(new Dlubal.RFEM5.Material { No = 1, Description = "Steel S 355 | EN 10025-2:2004-11" });
            // The test expects this section description to fail on import.
            data.SetCrossSection(new Dlubal.RFEM5.CrossSection { No = 1, Description = "IPE 999", MaterialNo = 1 });
            data.FinishModification();

            var container = ImportGeometry();
            Assert.NotEmpty(container.ErrorMessages);
            // The failed section is not kept in the model.
            Assert.Empty(container.AnalysisModel.Objects.CrossSections);
        }

        [Fact]
        public void GetMemberResults_ChosenLoadCasesOnly()
        {
            var (_, model, _) = RFEMWithSmallModel();
            var calc = (Calculation)model.GetCalculation();
            // Forces are set for both cases, on member 1 only.
            calc.SetMemberInternalForces(LoadingType.LoadCaseType, 1, 1, Forces((0, -10, 15, 0), (3, -10, 0, 22.5)));
            calc.SetMemberInternalForces(LoadingType.LoadCaseType, 2, 1, Forces((0, 0, 6, 0), (3, 0, 0, 9)));

            var container = ImportGeometry();
            container.ResultImportInformation.LoadGroupType = LoadGroupType.LoadCase;
            // Only case 2 is requested, so case 1 is not imported.
            container.ResultImportInformation.LoadGroupNumbers.Add(2);
            new RFEMToWeldeFen().GetMemberResultsFromActiveModel(container, null);

            var am = container.AnalysisModel;
            Assert.Empty(container.ErrorMessages);
            var live = Assert.Single(am.Loads.LoadCases.Values).Value;
            // Case 2 keeps its number and its "Live" description.
            Assert.Equal(("Live", 2), (live.Description, am.Loads.LoadCases.Values.Single().Number));
            var forces = am.Results.LoadCases[live.Id].MemberInternalForces[am.Objects.Members[1].Guid];
            Assert.Same(am.Objects.Members[1].Value, forces.Member);
            Assert.Equal(new[] { (0.0, 6.0, 0.0), (3.0, 0.0, 9.0) }, forces.Select(f => (f.Location, f.Vz, f.My)));
            // Member 2 has an entry in the results, but it holds no stations.
            Assert.Empty(am.Results.LoadCases[live.Id].MemberInternalForces[am.Objects.Members[2].Guid]);
        }

        [Fact]
        public void GetMemberResults_AllCombinations_TypeFromDesignSituationOrUserLists()
        {
            var (_, model, _) = RFEMWithSmallModel();
            var loads = model.GetLoads();
            loads.PrepareModification();
            // CO2 combines LC1 with factor 1.0 under a quasi-permanent SLS design situation.
            var co2 = loads.SetLoadCombination(new Dlubal.RFEM5.LoadCombination
            {
                Loading = new Loading { No = 2, Type = LoadingType.LoadCombinationType }, Description = "QP", DesignSituation = DesignSituationType.SLS_QP_CE
            });
            co2.SetLoadings(new[] { new CombinationLoading { Loading = new Loading { No = 1, Type = LoadingType.LoadCaseType }, Factor = 1.0 } });
            loads.FinishModification();
            var calc = (Calculation)model.GetCalculation();
            calc.SetMemberInternalForces(LoadingType.LoadCaseType, 1, 1, Forces((0, -10, 15, 0), (3, -10, 0, 22.5)));
            calc.SetMemberInternalForces(LoadingType.LoadCaseType, 2, 1, Forces((0, 0, 6, 0), (3, 0, 0, 9)));

            var container = ImportGeometry();
            var info = container.ResultImportInformation;
            info.LoadGroupType = LoadGroupType.LoadCombination;
            // Both combinations are listed as SLS_FR by the user.
            info.LCTypeNumbers.SLS_FR.AddRange(new[] { 1, 2 });
            new RFEMToWeldeFen().GetMemberResultsFromActiveModel(container, null);

            var am = container.AnalysisModel;
            Assert.Empty(container.ErrorMessages);
            // No numbers were given, so the import fills LoadGroupNumbers with both combinations,
            // 1 and 2.
            Assert.Equal(new[] { 1, 2 }, info.LoadGroupNumbers);
            // CO1 was sent as ULS (manual design situation), so the user's list decides; CO2's SLS QP situation wins.
            var co1 = am.Loads.LoadCombinations[1].Value;
            Assert.Equal(LoadCombinationType.SLS_FR, co1.LoadCombinationType);
            Assert.Equal(LoadCombinationType.SLS_QP, am.Loads.LoadCombinations[2].Value.LoadCombinationType);
        }

        [Fact]
        public void GetMemberResults_ResultCombinationIsImportedAsCombination()
        {
            var (_, model, _) = RFEMWithSmallModel();
            ((Loads)model.GetLoads()).ResultCombinations[1] = new ResultCombination { Loading = new Loading { No = 1, Type = LoadingType.ResultCombinationType }, Description = "Envelope" };
            ((Calculation)model.GetCalculation()).SetMemberInternalForces(LoadingType.ResultCombinationType, 1, 1, Forces((0, -10, 15, 0), (3, -10, 0, 22.5)));

            var container = ImportGeometry();
            container.ResultImportInformation.LoadGroupType = LoadGroupType.ResultCombination;
            // The user's ULS list decides the type of result combination 1.
            container.ResultImportInformation.LCTypeNumbers.ULS.Add(1);
            new RFEMToWeldeFen().GetMemberResultsFromActiveModel(container, null);

            Assert.Empty(container.ErrorMessages);
            var am = container.AnalysisModel;
            var envelope = am.Loads.LoadCombinations[1].Value;
            Assert.Equal(("Envelope", LoadCombinationType.ULS), (envelope.Description, envelope.LoadCombinationType));
            // Index 1 is the 3 m station of member 1.
            Assert.Equal(22.5, am.Results.LoadCombinations[envelope.Id].MemberInternalForces[am.Objects.Members[1].Guid][1].My);
        }

        [Fact]
        public void GetMemberResults_LoadGroupWithoutResultsIsReported()
        {
            RFEMWithSmallModel();
            var container = ImportGeometry();
            // Number 1 is requested, but the calculation holds no forces for it.
            container.ResultImportInformation.LoadGroupNumbers.Add(1);
            new RFEMToWeldeFen().GetMemberResultsFromActiveModel(container, null);
            Assert.Equal("Result number 1 had no results.", Assert.Single(container.ErrorMessages));
        }

        [Fact]
        public void RFEMNotRunning_IsReportedNotThrown()
        {
            // Closing the application leaves nothing running.
            new ApplicationClass().Close();

            var import = ImportGeometry();
            // MK_E_UNAVAILABLE is the COM error code returned when no running object can be found.
            Assert.Contains(import.ErrorMessages, e => e.Contains("MK_E_UNAVAILABLE"));
            // The failed import adds no nodes.
            Assert.Empty(import.AnalysisModel.Objects.Nodes);

            var results = new ImportContainer { AnalysisModel = SmallModel() };
            new RFEMToWeldeFen().GetMemberResultsFromActiveModel(results, null);
            Assert.Contains("Could not open active RFEM model.", results.ErrorMessages);

            var send = new ImportContainer { AnalysisModel = SmallModel() };
            new WeldefenToRFEM().SendGeometryToRFEMModel(send, RFEMModelType.ActiveModel, null);
            Assert.Contains("Could not open active RFEM model.", send.ErrorMessages);

            // FreeRFEM is called with no application running, and the test fails if it throws.
            new RFEMToWeldeFen().FreeRFEM();
        }

        [Fact]
        public void FreeRFEM_ReleasesRFEMLeftLockedSoImportWorksAgain()
        {
            var (app, _, _) = RFEMWithSmallModel();
            // Locking the licence makes the next import fail.
            app.LockLicense();
            Assert.NotEmpty(ImportGeometry().ErrorMessages);

            // After the release, the same import succeeds and reads all four nodes.
            new RFEMToWeldeFen().FreeRFEM();
            var container = ImportGeometry();
            Assert.Empty(container.ErrorMessages);
            Assert.Equal(4, container.AnalysisModel.Objects.Nodes.Count);
        }

        /// <summary>
        /// Equality comparer for tuples that tests pass to Assert.Equal.
        /// </summary>
        private class TupleTol : System.Collections.Generic.IEqualityComparer<System.Runtime.CompilerServices.ITuple>
        {
            public bool Equals(System.Runtime.CompilerServices.ITuple a, System.Runtime.CompilerServices.ITuple b)
            {
                // Lengths must match, and each element is unboxed as double, so a tuple holding an
                // int would throw InvalidCastException.
                return a.Length == b.Length && Enumerable.Range(0, a.Length).All(i => Math.Abs((double)a[i] - (double)b[i]) < Tol);
            }

            /// <summary>
            /// A constant hash sends every comparison through Equals.
            /// </summary>
            public int GetHashCode(System.Runtime.CompilerServices.ITuple t) => 0;
        }
    }
}
