/*
 * Drives the RFEM link's main view model the way a screen would. Its commands start background
 * work, and each test awaits the task notifier before checking the app model, the Rhino document
 * and the log. The first test sends a small model to RFEM, imports it and draws it, then imports
 * member results twice: once with a malformed number list and once without. The second test closes
 * RFEM first and expects both imports to report failure while keeping the existing model.
 */
using System.Linq;
using System.Threading.Tasks;
using BrinoNor.RFEMLink.Frontend.ViewModels;
using Dlubal.RFEM5;
using WeldeFen.App.Models;
using WeldeFen.MVVM.Logging;
using WeldeFen.RhinoInterface;
using Xunit;

namespace WeldeFen.RFEMLink.Tests
{
    public class RFEMLinkScreenTests
    {
        [Fact]
        public async Task Screen_ImportsGeometryIntoAppModelAndShowsIt_ThenResultsOnlyForWellFormedNumbers()
        {
            var (_, model, _) = RFEMLinkTests.RFEMWithSmallModel();
            ((Calculation)model.GetCalculation()).SetMemberInternalForces(LoadingType.LoadCaseType, 1, 1,
                RFEMLinkTests.Forces((0, -10, 15, 0), (3, -10, 0, 22.5)));
            var vm = new RFEMLinkMainViewModel(new WeldeFenAppModel(new MainLog(false)));

            vm.GetGeometryCommand.Execute(null);
            // Execute returns before the import is done, so the test awaits the notifier's task.
            await vm.MyTaskNotifier.Task;

            var am = vm.AppModel.MainModel;
            Assert.Equal(4, am.Objects.Nodes.Count);
            var rectangle = am.Objects.CrossSections[1].Value;
            // A layer named after the imported rectangle section shows that the import added it to
            // the Rhino document.
            Assert.NotNull(DocHolder.RhinoDoc.Layers.FindName(rectangle.Name));
            // Two beams and the slab are drawn as solids. (The label conduit measures its text with
            // System.Drawing, which has no GDI+ on Linux, so the import's last display step is not run here.)
            vm.ShowGeometry = true;
            var calls = DocHolder.RhinoDoc.Views.ActiveView.DisplayPipeline.Calls;
            Assert.Equal(3, calls.Count(c => c.Geometry is Rhino.Geometry.Brep));

            // A mistyped number list stops the result import.
            vm.LoadGroupNumbers = "1";
            vm.UlsNumbers = "1,x";
            vm.GetMemberResultsCommand.Execute(null);
            await vm.MyTaskNotifier.Task;
            Assert.Empty(am.Results.LoadCases);

            // Clearing the malformed list lets the same request run with load group 1 alone.
            vm.UlsNumbers = null;
            vm.GetMemberResultsCommand.Execute(null);
            await vm.MyTaskNotifier.Task;
            var forces = am.Results.LoadCases.Values.Single().MemberInternalForces[am.Objects.Members[1].Guid];
            // Index 1 is the 3 m station.
            Assert.Equal(22.5, forces[1].My);
        }

        [Fact]
        public async Task Screen_ImportsWithRFEMClosedKeepTheModelAndReportNoSuccess()
        {
            new ApplicationClass().Close();
            var vm = new RFEMLinkMainViewModel(new WeldeFenAppModel(new MainLog(false)));
            var model = vm.AppModel.MainModel;

            vm.GetGeometryCommand.Execute(null);
            await vm.MyTaskNotifier.Task;
            vm.GetMemberResultsCommand.Execute(null);
            await vm.MyTaskNotifier.Task;

            // A failed import leaves the same MainModel instance in place.
            Assert.Same(model, vm.AppModel.MainModel);
            Assert.Contains(vm.AppModel.MainLog.LogMessages, m => m.Message == "Could not open active RFEM model.");
            Assert.DoesNotContain(vm.AppModel.MainLog.LogMessages, m => m.Message == "Import was finished successfully");
        }
    }
}
