using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.RhinoInterface.DisplayClasses;
using Xunit;

namespace WeldeFen.RhinoInterface.Tests
{
    [Collection("Rhino")]
    public class DisplayTests
    {
        [Fact]
        public void ModelIsShownAsSolidsColouredPerSectionAndThickness()
        {
            AnalysisModel model = Models.Floor(out Member iBeam, out Member hollow, out Member rect);
            var conduit = new GeometryDisplayConduit();
            conduit.Enabled = true;
            try
            {
                conduit.CreateDisplayGeometries(model);
                var calls = RhinoDoc.ActiveDoc.Views.ActiveView.DisplayPipeline.Calls;
                Assert.Equal(4, calls.Count(c => c.Method == "DrawBrepShaded"));
                foreach (var c in calls)
                {
                    var b = (Brep)c.Geometry;
                    System.Console.WriteLine($"{c.Color} faces {b.Faces.Count} solid {b.IsSolid} valid {b.IsValid} {b.GetBoundingBox(false)}");
                }
            }
            finally
            {
                conduit.Enabled = false;
            }
        }
    }
}
