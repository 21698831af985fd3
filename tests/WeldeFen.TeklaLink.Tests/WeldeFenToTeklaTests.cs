/*
 * Tests WeldeFenToTekla.ConvertModel. The method takes a TransferContainer whose BimModel holds
 * beams, plates, cut planes and part cuts in metres, and inserts matching Tekla objects in
 * millimetres. It applies the cuts, commits, collects problems in the container's ErrorMessages
 * and reports progress to an optional IProgress. Each test builds a BimModel, runs the conversion,
 * and reads back the static Tekla model's Committed, Inserted and Deleted lists and its commit
 * count. The constructor resets that model first, and the collection defined here is shared with
 * the view model tests so no two of them touch it at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Rhino.Geometry;
using Weldefen.TeklaLink.Backend;
using WeldeFen.Base.BIM;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using Xunit;
using TModel = Tekla.Structures.Model.Model;
using TBeam = Tekla.Structures.Model.Beam;
using TPosition = Tekla.Structures.Model.Position;

namespace WeldeFen.TeklaLink.Tests
{
    /// <summary>The Tekla stand-in's model is shared, so these tests run one at a time.</summary>
    [CollectionDefinition("Tekla model", DisableParallelization = true)]
    public class TeklaModelCollection { }

    /// <summary>
    /// Each report is stored on the calling thread as Report is called, so the list order is
    /// exactly the call order. Tests that don't check progress pass null instead.
    /// </summary>
    internal class RecordingProgress : IProgress<ProgressReport>
    {
        public List<(int Progress, string Message)> Reports { get; } = new List<(int, string)>();

        public void Report(ProgressReport value)
        {
            Reports.Add((value.Progress, value.Message));
        }
    }

    [Collection("Tekla model")]
    public class WeldeFenToTeklaTests
    {
        private readonly MaterialSteel _steel = new MaterialSteel(355, "S355J2");

        /// <summary>
        /// xUnit creates a new instance per test, so every test starts from an empty, running Tekla
        /// model.
        /// </summary>
        public WeldeFenToTeklaTests()
        {
            TModel.Clear();
            TModel.IsRunning = true;
        }

        /// <summary>
        /// A tuple lets a whole point be compared in one Assert.Equal.
        /// </summary>
        private static (double, double, double) Xyz(Tekla.Structures.Geometry3d.Point p)
        {
            return (p.X, p.Y, p.Z);
        }

        /// <summary>
        /// Makes a 5 m square plate in the XZ plane, 10 mm thick, with steel giving the PL10
        /// profile. Callers change the material or thickness to reach other profile strings.
        /// </summary>
        private Plate SteelPlate()
        {
            return new Plate
            {
                Name = "Wall",
                Boundary = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(0, 0, 5), new Point3d(5, 0, 5), new Point3d(5, 0, 0) },
                Material = _steel,
                Thickness = 10 / 1000d,
            };
        }

        [Fact]
        public void ConvertModel_InsertsPartsInMillimetresCutsThePlateAndCommits()
        {
            var bim = new BimModel();
            // No Position is set on the column, which gives the MIDDLE, TOP and FRONT values
            // checked below.
            bim.Beams.Add(new Beam
            {
                Name = "Column",
                StartPoint = new Point3d(0, 0, 0),
                EndPoint = new Point3d(0, 0, 5),
                CrossSection = new CrossSectionRHS { Height = 200 / 1000d, Width = 100 / 1000d, Thickness = 10 / 1000d, Material = _steel },
            });
            // The 0.02 m circle becomes D20. Each Position enum maps one to one onto Tekla's, and
            // RotationOffset 90 passes through unchanged.
            bim.Beams.Add(new Beam
            {
                Name = "Bar",
                StartPoint = new Point3d(0, 0, 5),
                EndPoint = new Point3d(5, 0, 5),
                CrossSection = new CrossSectionCircle { Diameter = 20 / 1000d, Material = new MaterialSteel(235, "S235") },
                Position = new Position { Plane = PlaneEnum.Left, Rotation = RotationEnum.Below, Depth = DepthEnum.Behind, RotationOffset = 90 },
            });
            var plate = SteelPlate();
            bim.Plates.Add(plate);
            // The cutter is not added to bim.Beams; it exists only as the operative part of the
            // part cut. That is why it is inserted, used for the cut and then deleted.
            var cutter = new Beam
            {
                StartPoint = new Point3d(0, -1, 1),
                EndPoint = new Point3d(5, 1, 1),
                CrossSection = new CrossSectionCircle { Diameter = 20 / 1000d, Material = _steel },
            };
            bim.PartCuts.Add(new PartCut { PartToBeCutted = plate, CutterPart = cutter });
            // The plane origin at z = 2 m is expected back at 2000 mm.
            bim.CutPlanes.Add(new CutPlane { Plane = new Plane(new Point3d(0, 0, 2), -Vector3d.ZAxis), HostPart = plate });
            var container = new TransferContainer { BimModel = bim };
            var progress = new RecordingProgress();

            new WeldeFenToTekla().ConvertModel(container, progress);

            Assert.Empty(container.ErrorMessages);
            // Parts are committed once before the cuts and once after them.
            Assert.Equal(2, TModel.CommitCount);
            var committed = TModel.Committed;
            // Five objects are committed: the column, bar, plate, cut plane and boolean part. The
            // cutter beam has been deleted, so it is not among them.
            Assert.Equal(5, committed.Count);

            var column = committed.OfType<TBeam>().Single(b => b.Name == "Column");
            Assert.Equal((0d, 0d, 0d), Xyz(column.StartPoint));
            Assert.Equal((0d, 0d, 5000d), Xyz(column.EndPoint));
            Assert.Equal("CFRHS200x100x10", column.Profile.ProfileString);
            Assert.Equal("S355J2", column.Material.MaterialString);
            Assert.Equal("1", column.Class);
            Assert.Equal(TPosition.PlaneEnum.MIDDLE, column.Position.Plane);
            Assert.Equal(TPosition.RotationEnum.TOP, column.Position.Rotation);
            Assert.Equal(TPosition.DepthEnum.FRONT, column.Position.Depth);

            var bar = committed.OfType<TBeam>().Single(b => b.Name == "Bar");
            Assert.Equal((5000d, 0d, 5000d), Xyz(bar.EndPoint));
            Assert.Equal("D20", bar.Profile.ProfileString);
            Assert.Equal("S235", bar.Material.MaterialString);
            Assert.Equal(TPosition.PlaneEnum.LEFT, bar.Position.Plane);
            Assert.Equal(TPosition.RotationEnum.BELOW, bar.Position.Rotation);
            Assert.Equal(TPosition.DepthEnum.BEHIND, bar.Position.Depth);
            Assert.Equal(90, bar.Position.RotationOffset);

            var tPlate = committed.OfType<Tekla.Structures.Model.ContourPlate>().Single();
            Assert.Equal("PL10", tPlate.Profile.ProfileString);
            Assert.Equal("S355J2", tPlate.Material.MaterialString);
            Assert.Equal(new[] { (0d, 0d, 0d), (0d, 0d, 5000d), (5000d, 0d, 5000d), (5000d, 0d, 0d) },
                tPlate.Contour.ContourPoints.Select(Xyz));

            var cutPlane = committed.OfType<Tekla.Structures.Model.CutPlane>().Single();
            // Assert.Same shows the cut plane hangs on the very plate object that was committed,
            // not on a copy.
            Assert.Same(tPlate, cutPlane.Father);
            Assert.Equal((0d, 0d, 2000d), Xyz(cutPlane.Plane.Origin));

            // The cutter beam drives the boolean cut and is deleted again.
            var booleanPart = committed.OfType<Tekla.Structures.Model.BooleanPart>().Single();
            Assert.Same(tPlate, booleanPart.Father);
            // The operative part is a Tekla beam built from the cutter's points, so (0, -1, 1) m
            // becomes (0, -1000, 1000) mm.
            var tCutter = Assert.IsType<TBeam>(booleanPart.OperativePart);
            Assert.Equal((0d, -1000d, 1000d), Xyz(tCutter.StartPoint));
            Assert.Equal(new Tekla.Structures.Model.ModelObject[] { tCutter }, TModel.Deleted);
            Assert.DoesNotContain(tCutter, committed);

            // Four steps of eleven: 1*100/11 = 9, 18, 27, 36.
            Assert.Equal(new[] { (9, "Converting beams"), (18, "Converting plates"), (27, "Converting cutPlanes"), (36, "Converting partCuts") },
                progress.Reports);
        }

        /// <summary>
        /// The profile string depends on the section type. An SHS of 0.1 m by 5 mm gives
        /// CFRHS100X100X5 with capital X, unlike the RHS's lowercase x. A plain rectangle of 0.4 by
        /// 0.2 m gives 400*200. A non-steel plate gets only its thickness in mm, 200, with no PL
        /// prefix.
        /// </summary>
        [Fact]
        public void ConvertModel_MapsProfileNamesAndNonSteelPlateThickness()
        {
            var bim = new BimModel();
            bim.Beams.Add(new Beam { EndPoint = new Point3d(1, 0, 0), CrossSection = new CrossSectionSHS { Height = 100 / 1000d, Thickness = 5 / 1000d, Material = _steel } });
            bim.Beams.Add(new Beam { EndPoint = new Point3d(2, 0, 0), CrossSection = new CrossSectionRectangle { Height = 400 / 1000d, Width = 200 / 1000d, Material = new MaterialGeneric("GL24h") } });
            var plate = SteelPlate();
            plate.Material = new MaterialConcrete("C30/37");
            plate.Thickness = 200 / 1000d;
            bim.Plates.Add(plate);

            // A null progress is accepted and simply receives no reports.
            new WeldeFenToTekla().ConvertModel(new TransferContainer { BimModel = bim }, null);

            // Ordering by end X (1000 then 2000 mm) puts the SHS first and the rectangle second,
            // so the test does not rely on commit order.
            var beams = TModel.Committed.OfType<TBeam>().OrderBy(b => b.EndPoint.X).ToList();
            Assert.Equal("CFRHS100X100X5", beams[0].Profile.ProfileString);
            Assert.Equal("400*200", beams[1].Profile.ProfileString);
            Assert.Equal("GL24h", beams[1].Material.MaterialString);
            var tPlate = TModel.Committed.OfType<Tekla.Structures.Model.ContourPlate>().Single();
            Assert.Equal("200", tPlate.Profile.ProfileString);
            Assert.Equal("C30/37", tPlate.Material.MaterialString);
        }

        /// <summary>
        /// 12.5 mm has a fractional part, and de-DE uses a comma as its decimal separator. A
        /// culture-dependent format would therefore give PL12,5.
        /// </summary>
        [Fact]
        public void ConvertModel_FractionalPlateThicknessTakesAPointUnderAnyCulture()
        {
            var bim = new BimModel();
            var plate = SteelPlate();
            plate.Thickness = 12.5 / 1000d;
            bim.Plates.Add(plate);
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // The finally block restores the culture even if conversion throws, so de-DE does not
            // leak into later tests on this thread.
            try { new WeldeFenToTekla().ConvertModel(new TransferContainer { BimModel = bim }, null); }
            finally { CultureInfo.CurrentCulture = culture; }

            Assert.Equal("PL12.5", TModel.Committed.OfType<Tekla.Structures.Model.ContourPlate>().Single().Profile.ProfileString);
        }

        /// <summary>
        /// A part that is neither a Beam nor a Plate, used to reach the unsupported-cutter branch.
        /// DeepClone returns a new Bolt without copying Name.
        /// </summary>
        private class Bolt : PartBase
        {
            public override object DeepClone()
            {
                return new Bolt();
            }
        }

        [Fact]
        public void ConvertModel_CutterNeitherBeamNorPlate_IsReportedAndSkipped()
        {
            var bim = new BimModel();
            var plate = SteelPlate();
            bim.Plates.Add(plate);
            bim.PartCuts.Add(new PartCut { PartToBeCutted = plate, CutterPart = new Bolt { Name = "M20" } });
            var container = new TransferContainer { BimModel = bim };

            new WeldeFenToTekla().ConvertModel(container, null);

            // The error names the part by its Name. The plate is still committed as the only
            // object, so the bad cut is skipped rather than ending the run.
            Assert.Equal(new[] { "Part M20 is not a beam or a plate" }, container.ErrorMessages);
            Assert.IsType<Tekla.Structures.Model.ContourPlate>(Assert.Single(TModel.Committed));
        }

        [Fact]
        public void ConvertModel_CutOfPartNotInModel_AbortsBeforeInserting()
        {
            var bim = new BimModel();
            // The host plate is never added to bim.Plates.
            bim.CutPlanes.Add(new CutPlane { Plane = Plane.WorldXY, HostPart = SteelPlate() });
            var container = new TransferContainer { BimModel = bim };

            new WeldeFenToTekla().ConvertModel(container, null);

            // One error and nothing inserted shows the check on cut hosts happens before any part
            // is inserted.
            Assert.Single(container.ErrorMessages);
            Assert.Empty(TModel.Inserted);
        }
    }
}
