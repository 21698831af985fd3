/*
 * Exports the application's main model to Tekla and drives a progress display and log while it
 * runs. The send command wraps SendToTekla in a notify task. SendToTekla translates
 * AppModel.MainModel into a BimModel, runs the conversion on a background thread and feeds
 * progress reports back through ReportProgress. When the conversion returns, ReportMessages copies
 * the container's messages into the log, and CanExecute and Progress are reset in a finally block
 * whatever the outcome.
 */
using System.Threading.Tasks;
using System;

using WeldeFen.MVVM;
using System.Windows.Input;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using Rhino.Geometry;
using WeldeFen.Base.BIM;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.App.Models;
using WeldeFen.Base.Misc;
using Weldefen.TeklaLink.Backend;


namespace WeldeFen.TeklaLink.Frontend.ViewModels
{
    public class TeklaLinkMainViewModel : BaseViewModel
    {
        /// <summary>
        /// The application model supplies both the log handed to the base class and the main model
        /// that each export translates.
        /// </summary>
        public TeklaLinkMainViewModel(WeldeFenAppModel appModel)
            : base(appModel.MainLog)
        {
            AppModel = appModel;

        }

        public WeldeFenAppModel AppModel { get; }
        public BimModel BimModel { get; set; }

        private MvxNotifyTask myTaskNotifier;

        /// <summary>
        /// Every execution of the send command replaces this with a fresh notifier, so bindings
        /// only see the latest export.
        /// </summary>
        public MvxNotifyTask MyTaskNotifier
        {
            get { return myTaskNotifier; }
            private set { SetProperty(ref myTaskNotifier, value); }
        }

        private MvxCommand sendToTeklaCommand;


        public ICommand SendToTeklaCommand
        {
            get
            {
                // The command is built on first access, and that same instance is returned
                // afterwards.
                if (sendToTeklaCommand == null)
                {
                    sendToTeklaCommand = new MvxCommand(() =>
                    {
                        MyTaskNotifier = MvxNotifyTask.Create(() => SendToTekla());
                    });
                }
                return sendToTeklaCommand;
            }
        }
        private bool _canExecute = true;
        public bool CanExecute
        {
            get { return _canExecute; }
            set { SetProperty(ref _canExecute, value); }
        }


        private int _progress;
        public int Progress
        {
            get { return _progress; }
            set { SetProperty(ref _progress, value); }
        }

        /// <summary>
        /// The part cut and cut plane reference Plates[0] and Beams[2], so they must be added after
        /// those lists are filled.
        /// </summary>
        private void CreateTestingModel()
        {
            var steel = new MaterialSteel(355, "S355J2");

            // Dimensions are written as a value divided by 1000d, so 200 / 1000d gives a height of
            // 0.2.
            var rhsCross = new CrossSectionRHS()
            {
                Height = 200 / 1000d,
                Width = 100 / 1000d,
                Thickness = 10 / 1000d,
                Material = steel,
            };
            var iCross = new CrossSectionI("IPE200")
            {
                Material = steel
            };

            BimModel = new BimModel();

            BimModel.Beams.Add(new Beam()
            {
                StartPoint = new Point3d(0, 0, 0),
                EndPoint = new Point3d(0, 0, 5),
                CrossSection = rhsCross,
            });

            BimModel.Beams.Add(new Beam()
            {
                StartPoint = new Point3d(0, 0, 5),
                EndPoint = new Point3d(5, 0, 5),
                CrossSection = iCross,
            });

            BimModel.Beams.Add(new Beam()
            {
                StartPoint = new Point3d(0, -5, 0),
                EndPoint = new Point3d(5, 5, 5),
                CrossSection = iCross,
            });

            BimModel.Plates.Add(new Plate()
            {
                Boundary = new List<Point3d>()
                {
                    new Point3d(0, 0, 0),
                    new Point3d(0, 0, 5),
                    new Point3d(5, 0, 5),
                    new Point3d(5, 0, 0),

                },
                Material = steel,
                Thickness = 10 / 1000d,
            });

            BimModel.PartCuts.Add(new PartCut
            {
                PartToBeCutted = BimModel.Plates[0],
                CutterPart = BimModel.Beams[2],
            });

            BimModel.CutPlanes.Add(new CutPlane()
            {
                Plane = new Plane(new Point3d(0, 0, 2), -Vector3d.ZAxis),
                HostPart = BimModel.Plates[0]
            });
        }
        /// <summary>
        /// CanExecute stays false from the start of an export until the finally block sets it back.
        /// </summary>
        private async Task SendToTekla()
        {


            CanExecute = false;
            try
            {
                WeldeFenToTekla translator = new WeldeFenToTekla();

                // The container gets a model freshly translated from AppModel.MainModel, not the
                // BimModel property.
                var importContainer = new TransferContainer()
                {
                    BimModel = ModelTranslator.TranslateToBimModel(AppModel.MainModel)
                };

                // Progress<T> is built here, before the first await, so ProgressChanged runs on
                // the context that started the command rather than on the worker thread.
                var progress = new Progress<ProgressReport>();
                progress.ProgressChanged += ReportProgress;

                // The conversion runs on a thread-pool thread, and an exception thrown inside it
                // resurfaces at this await and is caught below.
                await Task.Run(() =>
                {
                    translator.ConvertModel(importContainer, progress);

                });

                // Reached only when the conversion returned without throwing.
                ReportMessages(importContainer);

                Log.Info("Export was finished successfully");

            }
            catch (Exception exc)
            {
                // Only the message is logged, and the stack trace and inner exceptions are
                // dropped.
                Log.Error(exc.Message);

            }
            finally
            {
                // Progress returns to 0 after both success and failure.
                Progress = 0;
                CanExecute = true;

            }

        }
        /// <summary>
        /// Logs every collected message in a fixed order: errors first, then warnings, then info.
        /// </summary>
        private void ReportMessages(ImportContainerBase importContainer)
        {
            foreach (string msg in importContainer.ErrorMessages)
            {
                Log.Error(msg);
            }

            foreach (string msg in importContainer.WarningMessages)
            {
                Log.Warning(msg);
            }

            foreach (string msg in importContainer.LogMessages)
            {
                Log.Info(msg);
            }
        }
        /// <summary>
        /// Each report updates the bound Progress value and writes its message as an info entry.
        /// </summary>
        private void ReportProgress(object sender, ProgressReport e)
        {
            Progress = e.Progress;
            Log.Info(e.Message);
        }
    }



}
