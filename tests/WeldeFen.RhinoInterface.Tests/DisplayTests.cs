using System.Drawing;
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.RhinoInterface.DisplayClasses;
using Xunit;

namespace WeldeFen.RhinoInterface.Tests
{
    /// <summary>The document, its views and the enabled conduits are shared, so these tests run one at a time.</summary>
    [CollectionDefinition("Rhino", DisableParallelization = true)]
    public class RhinoCollection { }

    [Collection("Rhino")]
    public class DisplayTests
    {
        private static DisplayPipeline Show(AnalysisModel model, string displayMode)
        {
            RhinoViewport viewport = RhinoDoc.ActiveDoc.Views.ActiveView.ActiveViewport;
            viewport.DisplayMode = DisplayModeDescription.FindByName(displayMode);
            var conduit = new GeometryDisplayConduit { Enabled = true };
            try
            {
                conduit.CreateDisplayGeometries(model);
                return RhinoDoc.ActiveDoc.Views.ActiveView.DisplayPipeline;
            }
            finally
            {
                conduit.Enabled = false;
                viewport.DisplayMode = DisplayModeDescription.FindByName("Shaded");
            }
        }

        [Fact]
        public void ModelIsShownAsSolidsColouredPerSectionAndThickness()
        {
            AnalysisModel model = Models.Floor(out _, out _, out _);

            DisplayPipeline display = Show(model, "Shaded");

            Assert.All(display.Calls, c => Assert.Equal("DrawBrepShaded", c.Method));
            Brep[] breps = display.Calls.Select(c => (Brep)c.Geometry).ToArray();
            Assert.Equal(4, breps.Length);
            Assert.All(breps, b => Assert.True(b.IsSolid && b.IsValid));
            // Profiles are centred on the member lines at z = 3: HEA 200 is 0.19 deep and 0.2 wide.
            BoundingBox iBox = breps[0].GetBoundingBox(false);
            Assert.Equal(new Point3d(0, -0.1, 2.905), iBox.Min, new PointComparer());
            Assert.Equal(new Point3d(6, 0.1, 3.095), iBox.Max, new PointComparer());
            // The hollow section keeps its void: both end faces have an inner loop.
            Assert.Equal(2, breps[1].Loops.Count(l => l.LoopType == BrepLoopType.Inner));
            // The rectangle 0.5 x 0.3 runs from (6,4) to (0,4), so its width is across Y.
            Assert.Equal(0.3, breps[2].GetBoundingBox(false).Diagonal.Y, 6);
            // The slab is 0.2 thick, centred on z = 3.
            Assert.Equal(2.9, breps[3].GetBoundingBox(false).Min.Z, 6);
            Assert.Equal(3.1, breps[3].GetBoundingBox(false).Max.Z, 6);
            // Colours come from the palette in order, one per section; the thicknesses start it again.
            Assert.Equal(new[] { Color.FromArgb(244, 67, 54), Color.FromArgb(232, 30, 99), Color.FromArgb(156, 39, 176), Color.FromArgb(244, 67, 54) },
                display.Calls.Select(c => Color.FromArgb(c.Color.ToArgb())));
            // The conduit reports the extents so the view does not clip them.
            Assert.Equal(2.75, display.BoundingBox.Min.Z, 6);
            Assert.Equal(4.15, display.BoundingBox.Max.Y, 6);
        }

        [Fact]
        public void WireframeModeDrawsWiresInTheSameColours()
        {
            AnalysisModel model = Models.Floor(out _, out _, out _);

            DisplayPipeline display = Show(model, "Wireframe");

            Assert.Equal(4, display.Calls.Count(c => c.Method == "DrawBrepWires"));
            Assert.Equal(Color.FromArgb(232, 30, 99).ToArgb(), display.Calls[1].Color.ToArgb());
        }

        [Fact]
        public void LabelsSitAtMemberMidpoints()
        {
            AnalysisModel model = Models.Floor(out Member iBeam, out Member hollow, out _);

            var sections = GeometryMethods.CreateCrossSectionTexts(model);
            var values = GeometryMethods.CreateMemberTexts(new() { (0.5678, iBeam), (1.0, hollow) }, 2);

            Assert.Equal(("HEA 200", new Point3d(3, 0, 3)), sections[0]);
            Assert.Equal(new Point3d(6, 2, 3), sections[1].Item2);
            // Rounded to two decimals and written in the user's culture.
            Assert.Equal(0.57.ToString(), values[0].Item1);
            Assert.Equal(new Point3d(6, 2, 3), values[1].Item2);
        }

        [Fact]
        public void LocalEccentricityOfAnInclinedMemberIsAcrossItsAxis()
        {
            var model = new AnalysisModel();
            // Axis (3,0,4)/5: local y is horizontal (0,1,0), local z is (-0.8,0,0.6).
            Member member = Models.Member(model, Models.Line(model, Models.Node(model, 0, 0, 0), Models.Node(model, 3, 0, 4)), Models.Rectangle());
            member.Eccentricity.Z = 0.5;

            Assert.True(member.CreateBrepGeometry(out Brep brep));

            // The box is symmetric, so its centre is the axis midpoint (1.5,0,2) moved by 0.5 * (-0.8,0,0.6).
            Assert.Equal(new Point3d(1.1, 0, 2.3), brep.GetBoundingBox(false).Center, new PointComparer());
        }

        [Fact]
        public void MoveBeamsTempDropsBeamsAndClearsColumns()
        {
            AnalysisModel model = Models.Floor(out Member iBeam, out _, out Member rect);
            Member column = Models.Member(model, Models.Line(model, Models.Node(model, 0, 0, 0), Models.Node(model, 0, 0, 3)), Models.Rectangle());
            column.Eccentricity.Z = 1;

            model.MoveBeamsTemp();

            Assert.Equal(-0.12 - 0.095, iBeam.Eccentricity.Z, 9);
            Assert.Equal(-0.37, rect.Eccentricity.Z, 9);
            Assert.Equal(0, column.Eccentricity.Z);
        }

        [Fact]
        public void MoveBeamsToBottomOfSlabOffsetsBeamsOnSlabEdges()
        {
            AnalysisModel model = Models.Floor(out _, out _, out Member rect);
            Member column = Models.Member(model, Models.Line(model, Models.Node(model, 0, 0, 0), Models.Node(model, 0, 0, 3)), Models.Rectangle());

            model.MoveBeamsToBottomOfSlab();

            // Half the 0.2 slab plus half the 0.5 section, downwards.
            Assert.Equal(-0.35, rect.Eccentricity.Z, 9);
            Assert.Equal(0, column.Eccentricity.Z);
        }
    }

    internal class PointComparer : System.Collections.Generic.IEqualityComparer<Point3d>
    {
        public bool Equals(Point3d a, Point3d b) => a.DistanceTo(b) < 1e-6;
        public int GetHashCode(Point3d p) => 0;
    }
}
