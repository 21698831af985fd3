using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rhino.Geometry;
using Surface = WeldeFen.Base.Analysis.Surface;
using WeldeFen.App.Models;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.MVVM.Logging;
using WeldeFen.TeklaLink.Frontend.ViewModels;
using Xunit;
using TModel = Tekla.Structures.Model.Model;
using TBeam = Tekla.Structures.Model.Beam;

namespace WeldeFen.TeklaLink.Tests
{
    [Collection("Tekla model")]
    public class TeklaLinkMainViewModelTests
    {
        public TeklaLinkMainViewModelTests()
        {
            TModel.Clear();
            TModel.IsRunning = true;
        }

        private static TeklaLinkMainViewModel ViewModelOverFrame()
        {
            var steel = new MaterialSteel(355, "S355J2");
            var nodes = new[] { new Point3d(0, 0, 0), new Point3d(0, 0, 3), new Point3d(4, 0, 3), new Point3d(4, 0, 0) }
                .Select(p => new Node { Location = p }).ToList();
            var model = new AnalysisModel();
            model.Objects.Members.Add(new Numbered<MemberBase>(1, new Member
            {
                Comment = "Column",
                RefLine = new RefLine { Nodes = new List<Node> { nodes[0], nodes[1] } },
                CrossSection = new CrossSectionRHS { Height = 200 / 1000d, Width = 100 / 1000d, Thickness = 10 / 1000d, Material = steel },
            }));
            model.Objects.Members.Add(new Numbered<MemberBase>(2, new Member
            {
                Comment = "Girder",
                RefLine = new RefLine { Nodes = new List<Node> { nodes[1], nodes[2] } },
                CrossSection = new CrossSectionI("IPE200") { Material = steel },
            }));
            model.Objects.Surfaces.Add(new Numbered<Surface>(1, new Surface
            {
                Comment = "Wall",
                RefLines = new List<RefLine> { new RefLine { Nodes = nodes } },
                Thickness = 12 / 1000d,
                Material = steel,
            }));
            var appModel = new WeldeFenAppModel(new MainLog(false)) { MainModel = model };
            return new TeklaLinkMainViewModel(appModel);
        }

        private static async Task SendAsync(TeklaLinkMainViewModel viewModel)
        {
            Assert.True(viewModel.CanExecute);
            viewModel.SendToTeklaCommand.Execute(null);
            await viewModel.MyTaskNotifier.Task;
        }

        private static List<string> Messages(TeklaLinkMainViewModel viewModel, LogMessageType type)
        {
            return viewModel.AppModel.MainLog.LogMessages.Where(m => m.Type == type).Select(m => m.Message).ToList();
        }

        [Fact]
        public async Task SendToTekla_SendsTheSharedModelAndLogsSuccess()
        {
            var viewModel = ViewModelOverFrame();

            await SendAsync(viewModel);

            Assert.Equal(2, TModel.CommitCount);
            var beams = TModel.Committed.OfType<TBeam>().ToDictionary(b => b.Name);
            Assert.Equal("CFRHS200x100x10", beams["Column"].Profile.ProfileString);
            Assert.Equal("IPE200", beams["Girder"].Profile.ProfileString);
            Assert.Equal((4000d, 0d, 3000d), (beams["Girder"].EndPoint.X, beams["Girder"].EndPoint.Y, beams["Girder"].EndPoint.Z));
            var plate = TModel.Committed.OfType<Tekla.Structures.Model.ContourPlate>().Single();
            Assert.Equal("Wall", plate.Name);
            Assert.Equal("PL12", plate.Profile.ProfileString);
            Assert.Equal(4, plate.Contour.ContourPoints.Count);
            Assert.Contains("Export was finished successfully", Messages(viewModel, LogMessageType.Info));
            Assert.Empty(Messages(viewModel, LogMessageType.Error));
            Assert.True(viewModel.CanExecute);
        }

        [Fact]
        public async Task SendToTekla_TeklaNotRunning_LogsTheErrorAndCanRunAgain()
        {
            TModel.IsRunning = false;
            var viewModel = ViewModelOverFrame();

            await SendAsync(viewModel);

            Assert.Equal(new[] { "Tekla 2021 is not running" }, Messages(viewModel, LogMessageType.Error));
            Assert.Empty(TModel.Inserted);
            Assert.True(viewModel.CanExecute);
            Assert.Equal(0, viewModel.Progress);
        }
    }
}
