/*
 * Drives the steel truss design screen and holds the geometry and load inputs. It generates and
 * optimizes a set of truss variants and lists them lightest first. Calculate builds each variant
 * through SteelTrussFactory, sizes its members with the Karamba link and stores the results in a
 * SteelTrussModel. Selecting a truss redraws its geometry, reapplies the active label type and
 * passes its model to the internal-forces view. The selected truss's analysis model can then be
 * sent to RFEM on a background task, with progress and container messages written to the log.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using WeldeFen.App.Models;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using WeldeFen.MVVM;
using WeldeFen.RFEMLink.Backend;
using WeldeFen.RhinoInterface.DisplayClasses;
using WeldeFen.RhinoInterface.Frontend.ViewModels;
using WeldeFen.SteelTruss.Frontend.Models;
using WeldeFen.SteelTruss.Backend;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using WeldeFen.RFEMLink;
using WeldeFen.RhinoInterface;


namespace WeldeFen.SteelTruss.Frontend.ViewModels
{
    public class SteelTrussMainViewModel : BaseViewModel
    {
        #region Constructor
        /// <summary>
        /// Both conduits start disabled and are enabled only after a Calculate run gets through to
        /// the display step. The label list is built here because each LabelTypeModel needs this
        /// instance. In each initializer LabelType is set before IsSelected, because the IsSelected
        /// setter reads LabelType. No truss is selected yet, so the CrossSection entry's IsSelected
        /// = true draws nothing.
        /// </summary>
        public SteelTrussMainViewModel(WeldeFenAppModel appModel) : base(appModel.MainLog)
        {
            AppModel = appModel;
            GeometryDisplayConduit = new GeometryDisplayConduit
            {
                Enabled = false
            };

            TextBoxDisplayConduit = new TextBoxDisplayConduit
            {
                Enabled = false
            };

            LabelTypes = new ObservableCollection<LabelTypeModel>
            {
                new LabelTypeModel(this)
                {
                    LabelType = LabelType.None,
                    IsSelected = false
                },
                new LabelTypeModel(this)
                {
                    LabelType = LabelType.CrossSection,
                    IsSelected = true
                },
                new LabelTypeModel(this)
                {
                    LabelType = LabelType.Utilization,
                    IsSelected = false
                },
                new LabelTypeModel(this)
                {
                    LabelType = LabelType.JointUtilization,
                    IsSelected = false
                }
            };
        }
        /// <summary>
        /// One entry per LabelType; the selected one decides which texts the conduit shows for
        /// SelectedSteelTruss.
        /// </summary>
        public ObservableCollection<LabelTypeModel> LabelTypes { get; }

        public GeometryDisplayConduit GeometryDisplayConduit { get; }

        public TextBoxDisplayConduit TextBoxDisplayConduit { get; }

        public WeldeFenAppModel AppModel { get; set; }
        #endregion Constructor

        #region properties
        /// <summary>
        /// Filled by Calculate in ascending order of mass, so index 0 is the lightest variant.
        /// </summary>
        public ObservableCollection<SteelTrussModel> SteelTrusses { get; } = new ();

        public MemberInternalForcesViewModel MemberInternalForcesViewModel { get; } = new (null);


        /// <summary>
        /// These inputs are read only when Calculate runs; changing them does not regenerate
        /// variants that already exist.
        /// </summary>
        private double _lenght = 20;
        public double Lenght
        {
            get
            {
                return _lenght;
            }
            set
            {
                SetProperty(ref _lenght, value);
            }
        }


        private double _supportHeight = 2;
        public double SupportHeight
        {
            get
            {
                return _supportHeight;
            }
            set
            {
                SetProperty(ref _supportHeight, value);
            }
        }


        private double _ridgeExtraHeight = 0.3;
        public double RidgeExtraHeight
        {
            get
            {
                return _ridgeExtraHeight;
            }
            set
            {
                SetProperty(ref _ridgeExtraHeight, value);
            }
        }


        private double _horizontalSupportSpacing = 6;
        public double HorizontalSupportSpacing
        {
            get
            {
                return _horizontalSupportSpacing;
            }
            set
            {
                SetProperty(ref _horizontalSupportSpacing, value);
            }
        }

        private double _trussSpacing = 7;
        public double TrussSpacing
        {
            get
            {
                return _trussSpacing;
            }
            set
            {
                SetProperty(ref _trussSpacing, value);
            }
        }

        private double _targetUtilization = 0.95;
        public double TargetUtilization
        {
            get
            {
                return _targetUtilization;
            }
            set
            {
                SetProperty(ref _targetUtilization, value);
            }
        }

        /// <summary>
        /// RoofWeigth and SnowLoad are multiplied by 1000 and TrussSpacing in Calculate before
        /// going to the factory.
        /// </summary>
        private double _roofWeigth = 0.7;
        public double RoofWeigth
        {
            get
            {
                return _roofWeigth;
            }
            set
            {
                SetProperty(ref _roofWeigth, value);
            }
        }

        private double _hangingLoad = 0.3;
        public double HangingLoad
        {
            get
            {
                return _hangingLoad;
            }
            set
            {
                SetProperty(ref _hangingLoad, value);
            }
        }

        private double _snowLoad = 2.75;
        public double SnowLoad
        {
            get
            {
                return _snowLoad;
            }
            set
            {
                SetProperty(ref _snowLoad, value);
            }
        }

        /// <summary>
        /// Multiplied by 0.001 before it reaches the optimizer, e.g. the default 3 becomes 0.003.
        /// </summary>
        private double _minWallThickness = 3;
        public double MinWallThickness
        {
            get
            {
                return _minWallThickness;
            }
            set
            {
                SetProperty(ref _minWallThickness, value);
            }
        }
        #endregion

        #region commands
        private MvxCommand _calculateCommand;
        public ICommand CalculateCommand
        {
            get
            {
                return _calculateCommand ??= new MvxCommand(Calculate);
            }
        }

        /// <summary>
        /// Rebuilds all variants from the current inputs. Every combination of the three truss
        /// types with 2, 3 and 4 divisions, nine in all, is generated and optimized in turn. Old
        /// results and the displays are cleared first, so a failed run leaves no earlier variant on
        /// screen.
        /// </summary>
        private void Calculate()
        {
            List<TrussType> trussTypes = new List<TrussType> { TrussType.K, TrussType.N, TrussType.KT };
            List<int> divisionsList = new List<int> { 2, 3, 4 };
            SteelTrusses.Clear();
            GeometryDisplayConduit.CreateDisplayGeometries(null);
            TextBoxDisplayConduit.CreateDisplayTexts(null);
            // The internal-forces display also loses its model, so it shows no earlier results
            // while recalculating.
            MemberInternalForcesViewModel.MemberResultDisplay.AnalysisModel = null;

            List<SteelTrussModel> steelTrussModels = new List<SteelTrussModel>();
            try
            {
                foreach (var trussType in trussTypes)
                {
                    foreach (int noOfDivision in divisionsList)
                    {
                        // Each combination has its own try, so one failure is logged and the
                        // remaining combinations still run.
                        try
                        {
                            {
                                // The switch maps N and KT to themselves and any other
                                // value to K.
                                SteelTrussModel steelTrussModel = new SteelTrussModel()
                                {
                                    TrussType = trussType switch
                                    {
                                        (TrussType.N) => TrussType.N,
                                        (TrussType.KT) => TrussType.KT,
                                        _ => TrussType.K,
                                    },
                                    NoOfDiagonals = CalcNoOfDiagonals(trussType, noOfDivision),
                                };

                                // The factory fills steelTrussModel.AnalysisModel in place. The
                                // loads are negated and scaled by 1000 and TrussSpacing; with the
                                // defaults, DeadLoad is -0.7*1000*7 = -4900 and SnowLoad is
                                // -2.75*1000*7 = -19250.
                                SteelTrussFactory.CreateSteelTruss(new InputInformation
                                {
                                    HorizontalSupportSpacing = _horizontalSupportSpacing,
                                    TrussType = steelTrussModel.TrussType,
                                    AnalysisModel = steelTrussModel.AnalysisModel,
                                    DeadLoad = -_roofWeigth * 1000 * _trussSpacing,
                                    SnowLoad = -_snowLoad * 1000 * _trussSpacing,
                                    Divisions = noOfDivision,
                                    Span = _lenght,
                                    MinHeight = _supportHeight,
                                    RidgeExtraHeight = _ridgeExtraHeight,
                                });
                                // The Karamba steps run in a fixed order. They build the Karamba
                                // geometry from the analysis model, then optimize toward
                                // TargetUtilization with the minimum wall thickness. Next they
                                // copy the chosen cross sections back into the analysis model,
                                // then read member results for load cases and for load
                                // combinations.
                                KarambaLink.Backend.ImportContainer importContainer = new KarambaLink.Backend.ImportContainer(steelTrussModel.AnalysisModel);

                                KarambaLink.Backend.KarambaLink karambaLink = new KarambaLink.Backend.KarambaLink();
                                karambaLink.CreateKarambaGeometry(importContainer);
                                karambaLink.OptimizeTruss(_targetUtilization, _minWallThickness * 0.001);
                                _ = karambaLink.GetUtilizationOfMembers();
                                karambaLink.GetCrossSectionFromKarambaModel(steelTrussModel.AnalysisModel);
                                karambaLink.GetMemberResults(Base.Enums.LoadGroupType.LoadCase);
                                karambaLink.GetMemberResults(Base.Enums.LoadGroupType.LoadCombination);

                                ReportMessages(importContainer);

                                // This runs after the sections are copied back. The utilizations,
                                // the backend truss and the mass are then all taken from the
                                // finished analysis model.
                                SteelTrussFactory.RotateMembers(steelTrussModel.AnalysisModel);
                                steelTrussModel.Utilizations = karambaLink.GetUtilizationOfMembers();
                                steelTrussModel.SteelTruss = new SteelTruss.Backend.SteelTruss(steelTrussModel.AnalysisModel);
                                steelTrussModel.Mass = steelTrussModel.AnalysisModel.GetMass();
                                steelTrussModels.Add(steelTrussModel);
                            }
                        }
                        catch (System.Exception e)
                        {
                            Log.Error(e.ToString());
                        }
                    }
                }

                // Ascending mass puts the lightest variant first, and that one is drawn below.
                steelTrussModels.Sort((x, y) => x.Mass.CompareTo(y.Mass));

                steelTrussModels.ForEach(st =>
                {
                    SteelTrusses.Add(st);
                });

                // Shows the lightest variant with cross-section labels without setting
                // SelectedSteelTruss. If every combination failed, the list is empty and indexing
                // it throws. The outer catch then logs the exception, and the success message is
                // not written.
                GeometryDisplayConduit.CreateDisplayGeometries(SteelTrusses[0].AnalysisModel);
                TextBoxDisplayConduit.CreateDisplayTexts(GeometryMethods.CreateCrossSectionTexts(SteelTrusses[0].AnalysisModel));

                GeometryDisplayConduit.Enabled = true;
                TextBoxDisplayConduit.Enabled = true;

                Log.Info("Optimization successful!");
            }
            catch (System.Exception e)
            {
                Log.Error(e.ToString());
            }
        }

        /// <summary>
        /// The diagonal count is four per division. N has one fewer, so 3 divisions give 12 for
        /// K and KT and 11 for N.
        /// </summary>
        private int CalcNoOfDiagonals(TrussType trussType, int noOfSplits)
        {
            if (trussType == TrussType.K)
            {
                return noOfSplits * 4;
            }

            if (trussType == TrussType.N)
            {
                return (noOfSplits * 4) - 1;
            }
            return noOfSplits * 4;
        }   

        #endregion

        #region RFEM
        private MvxCommand _sendToRFEMCommand;
        public ICommand SendToRFEMCommand
        {
            get
            {
                // Each execution starts SendToRFEM as a new MvxNotifyTask and stores it in
                // MyTaskNotifier, replacing the previous one.
                return _sendToRFEMCommand ??= new MvxCommand(() =>
                {
                    MyTaskNotifier =
                        MvxNotifyTask.Create(SendToRFEM);

                });
            }
        }

        private MvxNotifyTask _myTaskNotifier;
        public MvxNotifyTask MyTaskNotifier
        {
            get => _myTaskNotifier;
            private set
            {
                SetProperty(ref _myTaskNotifier, value);
            }
        }

        /// <summary>
        /// Set to false for the duration of SendToRFEM and back to true in its finally block;
        /// InquireData does not change it.
        /// </summary>
        private bool _canExecute = true;
        public bool CanExecute
        {
            get => _canExecute;
            set => SetProperty(ref _canExecute, value);
        }
        /// <summary>
        /// Sends the selected truss's analysis model to a new model in the active RFEM application.
        /// The export runs on a thread-pool thread through Task.Run. Progress&lt;T&gt; is created
        /// before the await, so ReportProgress runs on the context captured at that point. With no
        /// truss selected, reading AnalysisModel throws and only the exception message is logged.
        /// Progress and CanExecute are reset in finally whatever the outcome.
        /// </summary>
        private async Task SendToRFEM()
        {
            CanExecute = false;
            try
            {
                WeldefenToRFEM weldefenToRFEM = new WeldefenToRFEM();
                RFEMLink.ImportContainer importContainer = new RFEMLink.ImportContainer
                {
                    AnalysisModel = _selectedSteelTruss.AnalysisModel
                };
                Progress<ProgressReport> progress = new Progress<ProgressReport>();
                progress.ProgressChanged += ReportProgress;
                await Task.Run(() => weldefenToRFEM.SendGeometryToRFEMModel(importContainer, RFEMModelType.ActiveApplicationNewModel, progress));

                ReportMessages(importContainer);
                Log.Info("Export was finished successfully");
            }
            catch (System.Exception e)
            {
                Log.Error(e.Message);
            }
            finally
            {
                Progress = 0;
                CanExecute = true;
            }
        }

        private MvxCommand _inquireDataCommand;
        public ICommand InquireDataCommand
        {
            get
            {
                return _inquireDataCommand ??= new MvxCommand(InquireData);
            }
        }

        private void InquireData()
        {
            try
            {
                new WeldefenToRFEM();
                RFEMLink.ImportContainer importContainer = new RFEMLink.ImportContainer
                {
                    AnalysisModel = _selectedSteelTruss.AnalysisModel
                };
                Progress<ProgressReport> progress = new Progress<ProgressReport>();
                progress.ProgressChanged += ReportProgress;

                ReportMessages(importContainer);
                Log.Info("Inquire was finished successfully");
            }
            catch (System.Exception e)
            {
                Log.Error(e.Message);
            }
            finally
            {
                Progress = 0;
            }
        }

        /// <summary>
        /// Set from each ProgressReport during an export and reset to 0 when an RFEM command ends.
        /// </summary>
        private int _progress;
        public int Progress
        {
            get
            {
                return _progress;
            }
            set
            {

                SetProperty(ref _progress, value);
            }
        }

        private void ReportProgress(object sender, ProgressReport e)
        {
            Progress = e.Progress;
            Log.Info(e.Message);
        }

        private SteelTrussModel _selectedSteelTruss;
        public SteelTrussModel SelectedSteelTruss
        {
            // After the value is stored, a non-null truss redraws the geometry and lets every
            // label entry refresh, though only the selected one acts. It also hands the model to
            // the internal-forces view. Setting null stores null but leaves the displays showing
            // the previous truss.
            set
            {
                SetProperty(ref _selectedSteelTruss, value);
                if (_selectedSteelTruss != null)
                {
                    GeometryDisplayConduit.CreateDisplayGeometries(_selectedSteelTruss.AnalysisModel);
                    foreach (var labelType in LabelTypes)
                    {
                        labelType.ChangeTextBoxDisplay();
                    }
                    MemberInternalForcesViewModel.AnalysisModel = _selectedSteelTruss.AnalysisModel;
                }
            }
            get
            {
                return _selectedSteelTruss;
            }
        }

        /// <summary>
        /// Logs a container's messages by severity: all errors, then warnings, then info. Used for
        /// both the Karamba and the RFEM containers after their operations finish.
        /// </summary>
        private void ReportMessages(ImportContainerBase importContainer)
        {
            foreach (string message in importContainer.ErrorMessages)
            {
                Log.Error(message);
            }
            foreach (string message in importContainer.WarningMessages)
            {
                Log.Warning(message);
            }
            foreach (string message in importContainer.LogMessages)
            {
                Log.Info(message);
            }
        }
        #endregion RFEM
    }
}
