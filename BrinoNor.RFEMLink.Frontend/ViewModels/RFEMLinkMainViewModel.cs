/*
 * Drives the RFEM import panel. Two commands import geometry or member results from the active
 * RFEM model on a background task, and their progress and messages go to the log. Further commands
 * bake, move or release the model. Geometry import builds a new AnalysisModel and fills the two
 * display conduits from it. Result import reads into whatever AppModel.MainModel currently holds,
 * after parsing the bound load-case number strings and load group type. CanExecuteFunc returns
 * false until an import's finally block sets CanExecute true, and that flag gates only the results
 * command.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using WeldeFen.App.Models;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Misc;
using WeldeFen.MVVM;
using WeldeFen.RFEMLink;
using WeldeFen.RhinoInterface;
using WeldeFen.RhinoInterface.DisplayClasses;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Rhino.Geometry;

namespace BrinoNor.RFEMLink.Frontend.ViewModels
{
    public class RFEMLinkMainViewModel : BaseViewModel
    {
        /// <summary>
        /// These fields hold the raw lists typed by the user, e.g. "1,4,6-10,12". They are parsed
        /// only when results are imported.
        /// </summary>
        private string _loadGroupNumbers;
        private string _ulsNumbers;
        private string _sls_chNumbers;
        private string _sls_frNumbers;
        private LoadGroupType _loadGroupType;
        private string _sls_qpNumbers;
        private int _progress;
        private MvxNotifyTask _myTaskNotifier;
        private bool _canExecute;
        private MvxCommand _freeRFEMCommand;
        private MvxCommand _bakeModelCommand;
        private MvxCommand _moveBeamsCommand;
        private bool _showGeometry;
        private bool _showTextBoxes;

        #region Constructor
        /// <summary>
        /// appModel must not be null, since its MainLog is read before the constructor body runs.
        /// </summary>
        public RFEMLinkMainViewModel(WeldeFenAppModel appModel) : base(appModel.MainLog)
        {
            AppModel = appModel;
            // Both conduits start disabled so nothing is drawn until a geometry import has
            // filled them.
            _geometryDisplayConduit = new GeometryDisplayConduit
            {
                Enabled = false
            };

            _textBoxDisplayConduit = new TextBoxDisplayConduit
            {
                Enabled = false
            };
        }
        #endregion

        public WeldeFenAppModel AppModel { get; set; }

        #region Properties
        public string LoadGroupNumbers
        {
            get => _loadGroupNumbers;
            set => SetProperty(ref _loadGroupNumbers, value);
        }

        public string UlsNumbers
        {
            get => _ulsNumbers;
            set => SetProperty(ref _ulsNumbers, value);
        }
        public string Sls_chNumbers
        {
            get => _sls_chNumbers;
            set => SetProperty(ref _sls_chNumbers, value);
        }
        public LoadGroupType LoadGroupType
        {
            get => _loadGroupType;
            set => SetProperty(ref _loadGroupType, value);
        }

        public string Sls_frNumbers
        {
            get => _sls_frNumbers;
            set => SetProperty(ref _sls_frNumbers, value);
        }
        public string Sls_qpNumbers
        {
            get => _sls_qpNumbers;
            set => SetProperty(ref _sls_qpNumbers, value);
        }

        /// <summary>
        /// Set from each ProgressReport and reset to 0 after every import, whether it succeeded or
        /// failed.
        /// </summary>
        public int Progress
        {
            get => _progress;
            set => SetProperty(ref _progress, value);
        }
        #endregion

        //RHINO CONDUIT for DISPLAY
        private GeometryDisplayConduit _geometryDisplayConduit;
        private TextBoxDisplayConduit _textBoxDisplayConduit;

        #region ICommand

        private MvxCommand _getGeometryCommand;
        public ICommand GetGeometryCommand
        {
            // No can-execute function is passed, so this command is available regardless of
            // CanExecute.
            get { return _getGeometryCommand ??= new MvxCommand(()=> MyTaskNotifier = MvxNotifyTask.Create(() => GetGeometry())); }
        }

        private MvxCommand _getMemberResultsCommand;
        public ICommand GetMemberResultsCommand
        {
            // Guarded by CanExecuteFunc. The lambda starts GetMemberResults and stores the
            // resulting notify task.
            get { return _getMemberResultsCommand ??= new MvxCommand(() => MyTaskNotifier = MvxNotifyTask.Create(() => GetMemberResults()), CanExecuteFunc); }
        }

        /// <summary>
        /// Wraps the running import so the view can observe its state. Each command execution
        /// replaces the previous notifier.
        /// </summary>
        public MvxNotifyTask MyTaskNotifier
        {
            get => _myTaskNotifier;
            private set => SetProperty(ref _myTaskNotifier, value);
        }
        private bool CanExecuteFunc() => CanExecute;

        public bool CanExecute
        {
            get => _canExecute;
            set => SetProperty(ref _canExecute, value);
        }
        /// <summary>
        /// Reads member results into the current MainModel. The settings are parsed first, then the
        /// RFEM call runs on a worker thread while progress events are logged.
        /// </summary>
        private async Task GetMemberResults()
        {
            // Clearing the flag first keeps the results command from starting again mid-import.
            // The finally block restores it on every exit path, including the early returns.
            CanExecute = false;
            try
            {
                RFEMToWeldeFen rfemToWeldeFen = new RFEMToWeldeFen();
                var importContainer = new ImportContainer { AnalysisModel = AppModel.MainModel };
                // Progress<T> raises ProgressChanged on the context captured when it is
                // constructed here, so ReportProgress can update the bound Progress property.
                var progress = new Progress<ProgressReport>();
                progress.ProgressChanged += ReportProgress;
                // On a format error the error is logged and nothing is imported.
                if (!GetResultImportSettings(importContainer))
                    return;
                void importResults() => rfemToWeldeFen.GetMemberResultsFromActiveModel(importContainer, progress);
                // Awaiting Task.Run keeps the RFEM call off the calling thread. An exception
                // thrown there is rethrown here and logged by the catch.
                await Task.Run(importResults);
                ReportMessages(importContainer);
                // The errors have already been logged by ReportMessages, so returning skips only
                // the success message.
                if (importContainer.ErrorMessages.Count > 0)
                    return;
                Log.Info("Import was finished successfully");
                
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            finally
            {
                Progress = 0;
                CanExecute = true;
            }
        }

        /// <summary>
        /// Parses all five number strings, then copies them and the load group type into the
        /// container. The || chain stops at the first string that fails, and the method returns
        /// false before anything is added.
        /// </summary>
        private bool GetResultImportSettings(ImportContainer importContainer)
        {
            if (!Helper.ConvertStringToList(_ulsNumbers, out var uls) ||
                !Helper.ConvertStringToList(_sls_chNumbers, out var slsCh) ||
                !Helper.ConvertStringToList(_sls_frNumbers, out var slsFr) ||
                !Helper.ConvertStringToList(_sls_qpNumbers, out var slsQp) ||
                !Helper.ConvertStringToList(_loadGroupNumbers, out var numbers))
            {
                Log.Error("One of the numbers in uls, sls-ch, sls-qp, sls-fr, or load group numbers box was not in the correct format. Give the numbers in the following format: 1,4,6-10,12 etc.");
                return false;
            }
            importContainer.ResultImportInformation.LCTypeNumbers.ULS.AddRange(uls);
            importContainer.ResultImportInformation.LCTypeNumbers.SLS_CH.AddRange(slsCh);
            importContainer.ResultImportInformation.LCTypeNumbers.SLS_FR.AddRange(slsFr);
            importContainer.ResultImportInformation.LCTypeNumbers.SLS_QP.AddRange(slsQp);
            importContainer.ResultImportInformation.LoadGroupNumbers.AddRange(numbers);
            importContainer.ResultImportInformation.LoadGroupType = _loadGroupType;
            return true;
        }

        /// <summary>
        /// Imports into a fresh AnalysisModel, so an exception or reported error leaves
        /// AppModel.MainModel unchanged.
        /// </summary>
        private async Task GetGeometry()
        {
            CanExecute = false;
            try
            {
                RFEMToWeldeFen rfemToWeldeFen = new RFEMToWeldeFen();
                var analysisModel = new AnalysisModel();
                var importContainer = new ImportContainer { AnalysisModel = analysisModel };
                var progress = new Progress<ProgressReport>();
                progress.ProgressChanged += ReportProgress;
                void importGeometry() => rfemToWeldeFen.GetGeometryFromActiveModel(importContainer, progress);
                await Task.Run(importGeometry);
                ReportMessages(importContainer);
                if (importContainer.ErrorMessages.Count > 0)
                    return;
                Log.Info("Import was finished successfully");
                
                // The new model is assigned only after an import without errors. The layers,
                // display geometry and cross-section texts below are all built from it.
                AppModel.MainModel = analysisModel;
                List<string> logMessages = null;
                GeometryMethods.CreateObjectLayers(AppModel.MainModel, DocHolder.RhinoDoc, out logMessages);

                // This refills the conduits, and setting ShowGeometry to true enables the geometry
                // conduit. The text conduit stays as ShowTextBoxes left it.
                _geometryDisplayConduit.CreateDisplayGeometries(AppModel.MainModel);
                var texts = GeometryMethods.CreateCrossSectionTexts(AppModel.MainModel);
                _textBoxDisplayConduit.CreateDisplayTexts(texts);
                ShowGeometry = true;
                DocHolder.RhinoDoc.Views.Redraw();
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            finally
            {
                Progress = 0;
                CanExecute = true;
            }
        }
        /// <summary>
        /// Logs the container's messages grouped by severity: all errors first, then warnings, then
        /// info. The original order across kinds is therefore not kept.
        /// </summary>
        private void ReportMessages(ImportContainer importContainer)
        {
            foreach (var message in importContainer.ErrorMessages)
            {
                Log.Error(message);
            }
            foreach (var message in importContainer.WarningMessages)
            {
                Log.Warning(message);
            }
            foreach (var message in importContainer.LogMessages)
            {
                Log.Info(message);
            }
        }
        /// <summary>
        /// Handler for Progress&lt;ProgressReport&gt;. Each report both sets the progress value and
        /// adds its message to the info log.
        /// </summary>
        private void ReportProgress(object sender, ProgressReport e)
        {
            Progress = e.Progress;
            Log.Info(e.Message);
        }
        public ICommand FreeRFEMCommand
        {
            get { return _freeRFEMCommand ??= new MvxCommand(FreeRFEM); }
        }
        private void FreeRFEM()
        {
            // A new RFEMToWeldeFen instance is created for each call, as in the imports.
            new RFEMToWeldeFen().FreeRFEM();
        }
        public ICommand BakeModelCommand
        {
            get { return _bakeModelCommand ??= new MvxCommand(BakeModel); }
        }
        

        /// <summary>
        /// Bakes only when a model exists. With no model the list stays empty and nothing is
        /// logged, but the views are still redrawn.
        /// </summary>
        private void BakeModel()
        {
            List<string> logMessages = new List<string>();
            var mainModel = AppModel.MainModel;
            if (mainModel != null)
            {
                GeometryMethods.BakeGeometry(mainModel, DocHolder.RhinoDoc, out logMessages);
            }
            // Any messages returned by baking are logged as warnings.
            foreach (string message in logMessages)
            {
                Log.Warning(message);
            }
            DocHolder.RhinoDoc.Views.Redraw();
        }

        public ICommand MoveBeamsCommand
        {
            get { return _moveBeamsCommand ??= new MvxCommand(MoveBeams); }
        }
        
        private void MoveBeams()
        {
            GeometryMethods.MoveBeamsTemp(AppModel.MainModel);
        }

        /// <summary>
        /// The setter enables or disables the geometry conduit and redraws on every assignment,
        /// even when the value has not changed.
        /// </summary>
        public bool ShowGeometry
        {
            get => _showGeometry;
            set
            {
                SetProperty(ref _showGeometry, value);
                _geometryDisplayConduit.Enabled = value;
                DocHolder.RhinoDoc.Views.Redraw();
            }
        }

        /// <summary>
        /// Works like ShowGeometry, but for the cross-section text conduit. Its texts are only
        /// filled by a geometry import.
        /// </summary>
        public bool ShowTextBoxes
        {
            get => _showTextBoxes;
            set
            {
                SetProperty(ref _showTextBoxes, value);
                _textBoxDisplayConduit.Enabled = value;
                DocHolder.RhinoDoc.Views.Redraw();
            }
        }
        #endregion
    }
}
