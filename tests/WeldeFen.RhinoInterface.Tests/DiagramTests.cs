/*
 * Drives MemberInternalForcesViewModel with hand-made results and reads what it draws in the
 * active view's display pipeline. AddResults gives one member a set of stations for one load
 * group, with only the My component set. The test lists the load groups, picks a result type and
 * group, switches ShowResults, and checks the recorded DrawLine and Draw2dText calls, the reported
 * bounding box, and the label texts and screen points. The finally block turns MemberResultDisplay
 * off so that no conduit stays enabled for later tests that share the Rhino document.
 */
using System.Linq;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Results;
using WeldeFen.RhinoInterface.Frontend.ViewModels;
using Xunit;

namespace WeldeFen.RhinoInterface.Tests
{
    [Collection("Rhino")]
    public class DiagramTests
    {
        /// <summary>
        /// Each tuple becomes one MemberInternalForce with s.my in the fifth argument, s.location
        /// in the last and zeros elsewhere. The set is then stored under the member's Id.
        /// </summary>
        private static void AddResults(AnalysisModel model, LoadGroup group, CaseResults results, Member member, params (double location, double my)[] stations)
        {
            var forces = new MemberInternalForces(member, group);
            forces.AddRange(stations.Select(s => new MemberInternalForce(0, 0, 0, 0, s.my, 0, s.location)));
            results.MemberInternalForces.Add(member.Id, forces);
        }

        [Fact]
        public void ChosenLoadGroupAndResultAreDrawnWithMaxAndMinLabels()
        {
            var model = new AnalysisModel();
            Member beam = Models.Member(model, Models.Line(model, Models.Node(model, 0, 0, 0), Models.Node(model, 6, 0, 0)), Models.Rectangle());
            var dead = new LoadCase { Description = "Dead" };
            var uls = new LoadCombination { Description = "ULS" };
            model.Loads.LoadCases.Add(new Numbered<LoadCase>(1, dead));
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, uls));
            var deadResults = new CaseResults();
            var ulsResults = new CaseResults();
            // Dead gives -10 kNm at both ends and 20 kNm at midspan. ULS runs straight from 0 to
            // 30 kNm.
            AddResults(model, dead, deadResults, beam, (0, -10000), (3, 20000), (6, -10000));
            AddResults(model, uls, ulsResults, beam, (0, 0), (6, 30000));
            // Results are stored by group Id, cases and combinations apart. The view model names
            // them from the numbers given above, as "LC1 Dead" and "CO1 ULS".
            model.Results.LoadCases.Add(dead.Id, deadResults);
            model.Results.LoadCombinations.Add(uls.Id, ulsResults);
            RhinoView view = RhinoDoc.ActiveDoc.Views.ActiveView;

            var vm = new MemberInternalForcesViewModel(model);
            try
            {
                Assert.Equal(new[] { "LC1 Dead", "CO1 ULS" }, vm.LoadGroups);
                vm.SelectedResultType = "My";
                vm.SelectedLoadGroup = "LC1 Dead";
                // Choosing a type and a group draws nothing while ShowResults is still false.
                Assert.Empty(view.DisplayPipeline.Calls);

                vm.ShowResults = true;

                // The range -10 to 20 kNm spans 4 units, so 20 kNm stands 2.667 high and -10 kNm 1.333 deep.
                Assert.Equal(20000 / 7500d, view.DisplayPipeline.BoundingBox.Max.Z, 6);
                Assert.Equal(-10000 / 7500d, view.DisplayPipeline.BoundingBox.Min.Z, 6);
                Assert.Contains(view.DisplayPipeline.Calls, c => c.Method == "DrawLine");
                // The maximum's label comes first and the minimum's second, which the index checks
                // below rely on.
                DrawCall[] labels = view.DisplayPipeline.Calls.Where(c => c.Method == "Draw2dText").ToArray();
                // Written in the user's culture, whose minus sign may not be "-".
                Assert.Equal(new[] { "20kNm", $"{-10}kNm" }, labels.Select(l => l.Text));
                // Each label stands 0.2 beyond its value: the maximum at midspan, the minimum at the start.
                Assert.Equal(view.ActiveViewport.WorldToClient(new Point3d(3, 0, 20000 / 7500d + 0.2)), labels[0].ScreenPoint);
                // -10 kNm occurs at both x = 0 and x = 6, and the label must go to the start
                // station.
                Assert.Equal(view.ActiveViewport.WorldToClient(new Point3d(0, 0, -10000 / 7500d - 0.2)), labels[1].ScreenPoint);

                // Changing the group redraws at once, without switching ShowResults off and on.
                vm.SelectedLoadGroup = "CO1 ULS";
                Assert.Equal(new[] { "30kNm", "0kNm" }, view.DisplayPipeline.Calls.Where(c => c.Method == "Draw2dText").Select(l => l.Text));
                // A zero minimum has no side, so its label stays on the axis at the start.
                Assert.Equal(view.ActiveViewport.WorldToClient(Point3d.Origin), view.DisplayPipeline.Calls.Last(c => c.Method == "Draw2dText").ScreenPoint);

                // Zero torsion everywhere: every line takes the minimum's colour, hue 0.7.
                vm.SelectedResultType = "Mx";
                // The colour is compared through ToArgb on both sides, so only the ARGB value
                // counts and not how the Color was made.
                Assert.All(view.DisplayPipeline.Calls.Where(c => c.Method == "DrawLine"), c => Assert.Equal(new ColorHSL(0.7, 1, 0.5).ToArgbColor().ToArgb(), c.Color.ToArgb()));

                // Hiding the results must clear every drawing call.
                vm.ShowResults = false;
                Assert.Empty(view.DisplayPipeline.Calls);
            }
            finally
            {
                // Runs even after a failed assert, so the conduit never stays enabled.
                vm.MemberResultDisplay.Enabled = false;
            }
        }
    }
}
