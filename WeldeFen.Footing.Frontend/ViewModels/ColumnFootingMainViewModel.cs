/*
 * Runs the column footing module. It owns one AnalysisModel with a ULS combination numbered 1 and
 * an SLS_QP combination numbered 2, each with its own result set, and every footing item adds its
 * node, objects and support forces to that model. The main view model creates the start list view
 * model, then the design view model around it, and switches the content window between the start
 * view and the design view. Saving collects each item's footing data together with the analysis
 * model, and loading rebuilds the list and the design view model from them. The start view model
 * creates default items and copies wired into the same analysis model.
 */
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.App.Views;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Results;
using WeldeFen.Footing.Backend;
using WeldeFen.Footing.Frontend.Models;
using WeldeFen.Footing.Frontend.Views;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.Footing.Frontend.ViewModels
{
    public class ColumnFootingMainViewModel : DesignMainViewModelBase
    {
        public AnalysisModel AnalysisModel { get; set; }

        public ColumnFootingDesignViewModel ColumnFootingDesignViewModel { get; set; }

        private ColumnFootingDesignView _designView;

        public ColumnFootingMainViewModel(WeldeFenAppModel appModel)
                : base(appModel)
        {
            // Combination numbers 1 and 2 are the keys that CreateDefaultItem and the design view
            // model read. Each result set is keyed by the combination's Id, which is where support
            // forces are stored per node.
            AnalysisModel = new AnalysisModel();
            AnalysisModel.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, new LoadCombination() { LoadCombinationType = LoadCombinationType.ULS }));
            AnalysisModel.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, new LoadCombination() { LoadCombinationType = LoadCombinationType.SLS_QP }));

            AnalysisModel.Results.LoadCombinations.Add(AnalysisModel.Loads.LoadCombinations[1].Value.Id, new CaseResults());
            AnalysisModel.Results.LoadCombinations.Add(AnalysisModel.Loads.LoadCombinations[2].Value.Id, new CaseResults());


            StartViewModel = new ColumnFootingStartViewModel(this);


            // While the design view is shown, choosing another item in the start list runs
            // GoToSelectedCommand, so the design view follows the selection.
            StartViewModel.PropertyChanged += (object e, System.ComponentModel.PropertyChangedEventArgs prop) =>
            {
                if (ContentWindow.DataContext is ColumnFootingDesignViewModel && prop.PropertyName == "SelectedDesignItem")
                    StartViewModel.GoToSelectedCommand.Execute(null);
            };

            // The design view model receives StartViewModel, so that view model must be created
            // first.
            ColumnFootingDesignViewModel = new ColumnFootingDesignViewModel(this, StartViewModel);

            // The WPF controls are created on the UI thread. Invoke waits until they exist, so
            // both views are ready when the constructor returns.
            Application.Current.Dispatcher.Invoke(() =>
            {

                _startView = new DesignStartView();
                ContentWindow = _startView;
                ContentWindow.DataContext = StartViewModel;
                _designView = new ColumnFootingDesignView();
                _designView.DataContext = ColumnFootingDesignViewModel;

            });


        }


        /// <summary>
        /// If the list is empty, one default item is created and selected first.
        /// </summary>
        public override void ChangeToDesignView(DesignItemBaseModel model)
        {
            ContentWindow = _designView;
            ContentWindow.DataContext = ColumnFootingDesignViewModel;

            if (ColumnFootingDesignViewModel.DesignStartViewModelBase.DesignItems.Count == 0)
            {
                ColumnFootingDesignViewModel.DesignStartViewModelBase.CreateNewDesignItemCommand.Execute(null);
                ColumnFootingDesignViewModel.DesignStartViewModelBase.SelectedDesignItem = ColumnFootingDesignViewModel.DesignStartViewModelBase.DesignItems.FirstOrDefault();
            }

            // A non-null model goes through the FootingData setter, which loads its values and
            // recalculates. With null, the design view keeps showing whatever footing it had
            // before.
            if (model != null)
            {

                ColumnFootingDesignViewModel.FootingData = ((ColumnFootingModel)model).FootingData;
            }


        }

        /// <summary>
        /// Collects the shared analysis model plus the FootingData of every item, in list order.
        /// </summary>
        public override ISaveWrapper Save()
        {
            var savingObject = new ColumnFootingSaveWrapper();
            savingObject.AnalysisModel = AnalysisModel;
            foreach (var footing in StartViewModel.DesignItems)
            {
                // Every item in the list must be a ColumnFootingModel for this cast to succeed.
                savingObject.ColumnFootingData.Add(((ColumnFootingModel)footing).FootingData);
            }

            return savingObject;
        }

        public override void Load(ISaveWrapper wrapper)
        {
            // The wrapper must be a ColumnFootingSaveWrapper; with the as-cast, any other type
            // gives null.
            var saveObject = wrapper as ColumnFootingSaveWrapper;
            // The current items are replaced, not merged, with the loaded footings.
            StartViewModel.DesignItems.Clear();
            foreach (var footing in saveObject.ColumnFootingData)
            {
                StartViewModel.DesignItems.Add(new ColumnFootingModel() { FootingData = footing });
            }

            AnalysisModel = saveObject.AnalysisModel;
            // A fresh design view model reads combinations 1 and 2 of the loaded model.
            ColumnFootingDesignViewModel = new ColumnFootingDesignViewModel(this, StartViewModel);
            // The existing design view is rebound to the new view model, so the view itself is not
            // recreated.
            _designView.DataContext = ColumnFootingDesignViewModel;
        }

        /// <summary>
        /// The footing has no optimize view.
        /// </summary>
        public override void ChangeToOptimizeView()
        {
        }

        /// <summary>
        /// Clears the items and the selection. Setting FootingData to null skips SetUpUIControls,
        /// so nothing is recalculated before the window returns to the start view.
        /// </summary>
        public override void NewModel()
        {
            StartViewModel.DesignItems.Clear();
            StartViewModel.SelectedDesignItem = null;
            ColumnFootingDesignViewModel.FootingData = null;
            ChangeToStartView();
        }
    }


    public class ColumnFootingStartViewModel : DesignStartViewModelBase
    {
        public ColumnFootingStartViewModel(ColumnFootingMainViewModel columnFootingMainViewModel)
        {
            _mainViewModel = columnFootingMainViewModel;
            _title = "Column Footing Designer";
            Column2Text = "Dimensions";
        }

        protected override void CopyItem()
        {
            // The base call appends the copy as the last item. Its cloned footing and node get Ids
            // of their own and join the module's analysis model with a copy of the source's support
            // forces under the new node; setting the model then builds the copy's own checks.
            base.CopyItem();
            // With no selection, the method returns here and none of the re-registration below
            // takes place.
            if (SelectedDesignItem == null)
            {
                return;
            }
            var analysisModel = ((ColumnFootingMainViewModel)_mainViewModel).AnalysisModel;
            var objects = analysisModel.Objects;
            var footingData = ((ColumnFootingModel)DesignItems.Last()).FootingData;
            var columnFooting = footingData.ColumnFooting;
            // This Id must be read before the node gets a new one, since the source's support
            // forces are stored under it.
            Guid sourceNodeId = columnFooting.Location.Id;
            columnFooting.Id = Guid.NewGuid();
            columnFooting.Location.Id = Guid.NewGuid();
            objects.Nodes.Add(new Numbered<Node>(objects.Nodes.GetNextNumber(), columnFooting.Location));
            objects.ColumnFootings.Add(new Numbered<Base.Analysis.ColumnFooting>(objects.ColumnFootings.GetNextNumber(), columnFooting));
            // Loops over every combination's results. A combination with no entry for the source
            // node gets nothing for the copy.
            foreach (var caseResults in analysisModel.Results.LoadCombinations.Values)
            {
                if (caseResults.SupportForces.TryGetValue(sourceNodeId, out var f))
                {
                    // A new SupportForce is created, so later edits to the copy's forces leave the
                    // source unchanged.
                    caseResults.SupportForces.Add(columnFooting.Location.Id, new SupportForce(f.Px, f.Py, f.Pz, f.Mx, f.My, f.Mz));
                }
            }
            footingData.AnalysisModel = analysisModel;
            footingData.DesignCalculations = new DesignCalculationsColumnFooting(footingData, analysisModel.Results);
        }

        protected override DesignItemBaseModel CreateDefaultItem()
        {


            var analysisModel = ((ColumnFootingMainViewModel)_mainViewModel).AnalysisModel;
            var objects = analysisModel.Objects;




            string newName = _newDesignItemName;
            // A null or empty name falls back to "NoName".
            if (string.IsNullOrEmpty(newName))
            {
                newName = "NoName";
            }

            // The grade registered here must also be one of the names in ConcreteMaterials for the
            // design view's material list to show it.
            Base.Material.IMaterial concrete = new MaterialConcrete("C30/37");
            objects.Materials.Add(new Numbered<IMaterial>(objects.Materials.GetNextNumber(), concrete));
            // A 0.5 × 0.5 m column cross-section, which ColumnFootingModel shows as the item
            // comment.
            ICrossSection crossSection = new CrossSectionRectangle() { Width = 0.5, Height = 0.5, Material = concrete };
            objects.CrossSections.Add(new Numbered<ICrossSection>(objects.CrossSections.GetNextNumber(), crossSection));

            var location = new Base.Analysis.Node();
            // The default footing is 1.6 × 1.6 m in plan and 1.0 m high, which the design view
            // shows as 1600, 1600 and 1000.
            var columnFooting = new Base.Analysis.ColumnFooting() { Lx = 1.6, Ly = 1.6, Height = 1.0, Material = (MaterialConcrete)concrete, Location = location };
            objects.Nodes.Add(new Numbered<Node>(objects.Nodes.GetNextNumber(), location));
            objects.ColumnFootings.Add(new Numbered<Base.Analysis.ColumnFooting>(objects.ColumnFootings.GetNextNumber(), columnFooting));


            var loadCombinationULS = analysisModel.Loads.LoadCombinations[1].Value;
            var loadCombinationSLS_QP = analysisModel.Loads.LoadCombinations[2].Value;

            var results = analysisModel.Results;
            // Gives the new node zero forces in both combinations. These are the entries that
            // CopyItem looks up by node Id.
            results.LoadCombinations[loadCombinationULS.Id].SupportForces.Add(location.Id, new SupportForce(0, 0, 0, 0, 0, 0));
            results.LoadCombinations[loadCombinationSLS_QP.Id].SupportForces.Add(location.Id, new SupportForce(0, 0, 0, 0, 0, 0));

            var footingData = new ColumnFootingData(columnFooting, analysisModel)
            {

                ReinforcementMaterial = new MaterialSteel(Math.Pow(10, 6) * 500, "B500B"),
                ColumnCrossSection = crossSection,
                d_side = 0.012,
                StirrupDistance = 1.0,
                s_spacing = 0.15,
                Name = newName
            };

            return new ColumnFootingModel() { FootingData = footingData };


        }
    }
}
