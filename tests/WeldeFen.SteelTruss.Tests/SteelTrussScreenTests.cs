/*
 * Runs the steel truss screen from end to end with Karamba licensing forced on. Calculate must
 * produce nine sized candidates in ascending mass, each with consistent diagonals, utilizations
 * and checked joints. Choosing a candidate must draw its members in the shared Rhino view and hand
 * its model to the force diagrams. Sending it to RFEM must add a second model beside one already
 * open, leaving that one untouched and the command executable again.
 */
using System.Linq;
using System.Threading.Tasks;
using Dlubal.RFEM5;
using Karamba.Licenses;
using WeldeFen.App.Models;
using WeldeFen.MVVM.Logging;
using WeldeFen.RhinoInterface;
using WeldeFen.SteelTruss.Backend;
using WeldeFen.SteelTruss.Frontend.Models;
using WeldeFen.SteelTruss.Frontend.ViewModels;
using Xunit;

namespace WeldeFen.SteelTruss.Tests
{
    public class SteelTrussScreenTests
    {
        [Fact]
        public async Task Calculate_SizesNineCandidatesRanksThemByMass_SelectionRedraws_SendsChosenToRFEM()
        {
            // Set before the view model is created and Calculate runs, since the sizing goes
            // through Karamba.
            License.SetLicensedForTest(true);
            var vm = new SteelTrussMainViewModel(new WeldeFenAppModel(new MainLog(false)));

            vm.CalculateCommand.Execute(null);

            // 3 layouts x 2, 3, 4 divisions, each sized through Karamba, lightest first.
            Assert.Equal(9, vm.SteelTrusses.Count);
            // The masses are compared with their sorted copy, so equal masses pass in any order
            // but any descending step fails.
            Assert.Equal(vm.SteelTrusses.Select(s => s.Mass).OrderBy(m => m), vm.SteelTrusses.Select(s => s.Mass));
            foreach (SteelTrussModel candidate in vm.SteelTrusses)
            {
                var members = candidate.AnalysisModel.Objects.Members.Values.Select(m => m.Value).ToList();
                // Diagonals are recognised only by a Comment starting with "Diagonal", and their
                // count must equal NoOfDiagonals.
                Assert.Equal(candidate.NoOfDiagonals, members.Count(m => m.Comment.StartsWith("Diagonal")));
                // The stored mass must match the model's GetMass to one decimal place.
                Assert.Equal(candidate.AnalysisModel.GetMass(), candidate.Mass, 1);
                // There must be one utilization per member.
                Assert.Equal(members.Count, candidate.Utilizations.Count);
                // No member whose Comment ends in "Chord" may keep the SHS 200x200x8 section.
                Assert.DoesNotContain(members, m => m.Comment.EndsWith("Chord") && m.CrossSection.Name == "SHS 200x200x8");
                // The joints are checked with the forces Karamba gave for the design combination.
                Assert.Contains(candidate.SteelTruss.TrussNodes, n => n.DesignCalculations != null && n.DesignCalculations.DesignCalculationsULS.Count == 1 && n.DesignCalculations.Utilization > 0);
            }
            // Only the group sizes are compared: three divisions for each of three truss types.
            Assert.Equal(new[] { 3, 3, 3 }, vm.SteelTrusses.GroupBy(s => s.TrussType).Select(g => g.Count()));

            // Choosing another candidate draws its members and hands it to the force diagrams.
            // (Section labels measure text with System.Drawing, which has no GDI+ here: labels off, geometry shown.)
            vm.LabelTypes.Single(l => l.LabelType == LabelType.CrossSection).IsSelected = false;
            // With None selected, the view draws no labels and only the geometry is checked.
            vm.LabelTypes.Single(l => l.LabelType == LabelType.None).IsSelected = true;
            vm.GeometryDisplayConduit.Enabled = true;
            SteelTrussModel chosen = vm.SteelTrusses.Last();
            vm.SelectedSteelTruss = chosen;
            var calls = DocHolder.RhinoDoc.Views.ActiveView.DisplayPipeline.Calls;
            // Only Brep calls are counted, one per member of the chosen candidate.
            Assert.Equal(chosen.AnalysisModel.Objects.Members.Count, calls.Count(c => c.Geometry is Rhino.Geometry.Brep));
            Assert.Same(chosen.AnalysisModel, vm.MemberInternalForcesViewModel.AnalysisModel);

            // Sending to RFEM makes a new model beside the user's open one.
            var rfem = new ApplicationClass();
            // This model stays empty, and the test later checks that it still has no nodes at
            // index 0.
            rfem.CreateModel("open");
            vm.SendToRFEMCommand.Execute(null);
            // Sending runs as a task, so the RFEM models are read only after it has finished.
            await vm.MyTaskNotifier.Task;
            Assert.Equal(2, rfem.Models.Count);
            Assert.Equal(0, rfem.Models[0].GetModelData().GetNodeCount());
            Assert.Equal(chosen.AnalysisModel.Objects.Nodes.Count, rfem.Models[1].GetModelData().GetNodeCount());
            Assert.Equal(chosen.AnalysisModel.Objects.Members.Count, rfem.Models[1].GetModelData().GetMemberCount());
            // CanExecute must be true again once the send has completed.
            Assert.True(vm.CanExecute);
            rfem.Close();
        }
    }
}
