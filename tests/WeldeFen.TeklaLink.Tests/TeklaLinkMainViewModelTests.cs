/*
 * Checks that the main Tekla link view model sends the shared analysis model into the static Tekla
 * model and reports the outcome through its log. Each test builds a small frame with
 * ViewModelOverFrame: a column, a girder and a wall surface. Send then runs the command on a
 * UiThread context, which drains every posted progress report and log message before the
 * assertions read the committed Tekla objects and the log. UiThread pumps a queue of posted
 * callbacks on the calling thread until the started task ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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
    /// <summary>
    /// The name must match the CollectionDefinition in WeldeFenToTeklaTests, which turns off
    /// parallel runs. Without it, two classes could clear and read the static Tekla model at the
    /// same time.
    /// </summary>
    [Collection("Tekla model")]
    public class TeklaLinkMainViewModelTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this resets the static model's commits,
        /// inserted and deleted lists before each one. A test that needs Tekla stopped sets
        /// IsRunning after this has run.
        /// </summary>
        public TeklaLinkMainViewModelTests()
        {
            TModel.Clear();
            TModel.IsRunning = true;
        }

        /// <summary>
        /// Builds the model in metres with four nodes at the corners of a 4 m by 3 m frame in the
        /// XZ plane. The column runs from node 0 to node 1 and the girder from node 1 to node 2.
        /// The wall uses all four nodes as one boundary loop, which becomes the four-point contour
        /// checked later.
        /// </summary>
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
            // The wall's 12/1000 m thickness turns into the PL12 plate profile once it is
            // converted to millimetres.
            model.Objects.Surfaces.Add(new Numbered<Surface>(1, new Surface
            {
                Comment = "Wall",
                RefLines = new List<RefLine> { new RefLine { Nodes = nodes } },
                Thickness = 12 / 1000d,
                Material = steel,
            }));
            // The view model reads MainModel from this app model and writes to its MainLog, which
            // Messages later filters by type.
            var appModel = new WeldeFenAppModel(new MainLog(false)) { MainModel = model };
            return new TeklaLinkMainViewModel(appModel);
        }

        /// <summary>
        /// Runs the command on one UI thread, as the screen does: the progress reports and the messages after the run
        /// are posted to it and reach the (unlocked) log one at a time, all before this returns.
        /// </summary>
        private static void Send(TeklaLinkMainViewModel viewModel)
        {
            // The command must be enabled before the run. The tests check it again afterwards to
            // show the run re-enables it, whether it succeeded or failed.
            Assert.True(viewModel.CanExecute);
            UiThread.Run(() =>
            {
                viewModel.SendToTeklaCommand.Execute(null);
                // Returning the notifier's task lets UiThread.Run keep pumping posted work until
                // the export ends, and rethrow the task's exception if it faulted.
                return viewModel.MyTaskNotifier.Task;
            });
        }

        private static List<string> Messages(TeklaLinkMainViewModel viewModel, LogMessageType type)
        {
            // Messages keep their log order, and duplicates are counted separately.
            return viewModel.AppModel.MainLog.LogMessages.Where(m => m.Type == type).Select(m => m.Message).ToList();
        }

        [Fact]
        public void SendToTekla_SendsTheSharedModelAndLogsSuccess()
        {
            var viewModel = ViewModelOverFrame();

            Send(viewModel);

            // Even with no cuts in this frame, the converter commits twice.
            Assert.Equal(2, TModel.CommitCount);
            // ToDictionary throws on duplicate names, and the names come from each member's
            // Comment.
            var beams = TModel.Committed.OfType<TBeam>().ToDictionary(b => b.Name);
            // The RHS of 0.2 by 0.1 by 0.01 m becomes the millimetre profile CFRHS200x100x10.
            Assert.Equal("CFRHS200x100x10", beams["Column"].Profile.ProfileString);
            Assert.Equal("IPE200", beams["Girder"].Profile.ProfileString);
            // The girder's end node at (4, 0, 3) m is sent as (4000, 0, 3000) mm.
            Assert.Equal((4000d, 0d, 3000d), (beams["Girder"].EndPoint.X, beams["Girder"].EndPoint.Y, beams["Girder"].EndPoint.Z));
            var plate = TModel.Committed.OfType<Tekla.Structures.Model.ContourPlate>().Single();
            Assert.Equal("Wall", plate.Name);
            Assert.Equal("PL12", plate.Profile.ProfileString);
            Assert.Equal(4, plate.Contour.ContourPoints.Count);
            // Four progress steps and the success, in whichever order the run and the posted reports came.
            Assert.Equal(5, Messages(viewModel, LogMessageType.Info).Count);
            Assert.Contains("Export was finished successfully", Messages(viewModel, LogMessageType.Info));
            Assert.Empty(Messages(viewModel, LogMessageType.Error));
            Assert.True(viewModel.CanExecute);
        }

        [Fact]
        public void SendToTekla_TeklaNotRunning_LogsTheErrorAndCanRunAgain()
        {
            // This is set after the constructor, so only this test sees a stopped Tekla model.
            TModel.IsRunning = false;
            var viewModel = ViewModelOverFrame();

            Send(viewModel);

            Assert.Equal(new[] { "Tekla 2021 is not running" }, Messages(viewModel, LogMessageType.Error));
            Assert.Empty(TModel.Inserted);
            Assert.True(viewModel.CanExecute);
            // A failed run also returns the progress to zero.
            Assert.Equal(0, viewModel.Progress);
        }
    }

    /// <summary>A UI thread for the tests: work posted to it runs in order on the thread that called Run.</summary>
    internal sealed class UiThread : SynchronizationContext
    {
        /// <summary>
        /// Posted callbacks wait here in order. A null entry marks that the started task has ended.
        /// </summary>
        private readonly BlockingCollection<Action> _posted = new BlockingCollection<Action>();

        /// <summary>
        /// Post only queues the callback. Send is not overridden, so the base
        /// SynchronizationContext runs sent callbacks at once on the caller's thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            _posted.Add(() => d(state));
        }

        /// <summary>Starts the work here and runs what is posted until the work's task has ended.</summary>
        public static void Run(Func<Task> start)
        {
            // The previous context is saved so the finally block can restore it. Without that,
            // later code on this thread would keep posting into a queue nobody drains.
            SynchronizationContext previous = Current;
            var ui = new UiThread();
            SetSynchronizationContext(ui);
            try
            {
                // start runs with ui installed as the current context, so awaits inside it capture
                // ui and their continuations come back through Post.
                Task task = start();
                // This continuation runs on the thread pool and queues the null marker once the
                // task ends. Anything posted before that point sits ahead of the marker and is run
                // first.
                task.ContinueWith(_ => ui._posted.Add(null), TaskScheduler.Default);
                // Take blocks until an item arrives, and the loop stops at the null marker.
                for (Action next = ui._posted.Take(); next != null; next = ui._posted.Take())
                {
                    next();
                }
                // Rethrows the task's exception if it faulted; otherwise it returns at once.
                task.GetAwaiter().GetResult();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }
}
