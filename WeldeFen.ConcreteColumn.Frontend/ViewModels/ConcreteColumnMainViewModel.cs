/*
 * Hosts the concrete column module. It owns the analysis model, the start, design and optimise
 * view models and their views, and switches the content window between them. The constructor seeds
 * the analysis model with a ULS combination numbered 1 and an SLS_QP combination numbered 301,
 * each with an empty results entry, and new default columns rely on these. Save packs the analysis
 * model and every design item's column data into a save wrapper. Load does the reverse and rebinds
 * the design view that construction created.
 */
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.App.Views;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using WeldeFen.ConcreteColumn.Backend;
using WeldeFen.ConcreteColumn.Frontend.Models;
using WeldeFen.ConcreteColumn.Frontend.Views;
using WeldeFen.MVVM;
using MvvmCross.ViewModels;
using System.ComponentModel;
using System.Linq;

namespace WeldeFen.ConcreteColumn.Frontend.ViewModels
{
    public class ConcreteColumnMainViewModel : DesignMainViewModelBase
    {
        private ConcreteColumnDesignView _designView;
        private ConcreteColumnOptimizeView _optimizeView;

        public ConcreteColumnMainViewModel(App.Models.WeldeFenAppModel appModel) : base(appModel)
        {
            AnalysisModel = new AnalysisModel();
            AnalysisModel.Loads.LoadCombinations.Add(new Numbered<Base.Analysis.LoadCombination>(1, new Base.Analysis.LoadCombination() { LoadCombinationType = Base.Enums.LoadCombinationType.ULS }));
            AnalysisModel.Loads.LoadCombinations.Add(new Numbered<Base.Analysis.LoadCombination>(301, new Base.Analysis.LoadCombination() { LoadCombinationType = Base.Enums.LoadCombinationType.SLS_QP }));

            // Results are keyed by each combination's Id, not by its number, so combination 1 is
            // looked up first and its results are then found through that Id.
            AnalysisModel.Results.LoadCombinations.Add(AnalysisModel.Loads.LoadCombinations[1].Value.Id, new Base.Results.CaseResults());
            AnalysisModel.Results.LoadCombinations.Add(AnalysisModel.Loads.LoadCombinations[301].Value.Id, new Base.Results.CaseResults());

            ConcreteColumnOptimizeViewModel = new ConcreteColumnOptimizeViewModel(this);

            StartViewModel = new ConcreteColumnStartViewModel(this);

            // While the design view is showing, a change of selection on the start view model
            // opens the newly selected item at once through GoToSelectedCommand.
            StartViewModel.PropertyChanged += (object e, PropertyChangedEventArgs prop) =>
            {
                if (ContentWindow.DataContext is ConcreteColumnDesignViewModel && prop.PropertyName == "SelectedDesignItem")
                {
                    StartViewModel.GoToSelectedCommand.Execute(null);
                }
            };

            ConcreteColumnDesignViewModel = new ConcreteColumnDesignViewModel(this, StartViewModel);
            // The views are WPF elements, so they are created and bound on the UI thread; Invoke
            // waits for this to finish before the constructor returns.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                _optimizeView = new ConcreteColumnOptimizeView();
                _startView = new DesignStartView();
                ContentWindow = _startView;
                ContentWindow.DataContext = StartViewModel;
                _designView = new ConcreteColumnDesignView();
                _designView.DataContext = ConcreteColumnDesignViewModel;
            });
        }

        public AnalysisModel AnalysisModel { get; set; }
        public ConcreteColumnOptimizeViewModel ConcreteColumnOptimizeViewModel { get; set; }
        public ConcreteColumnDesignViewModel ConcreteColumnDesignViewModel { get; set; }
        public override void ChangeToDesignView(DesignItemBaseModel model)
        {
            ContentWindow = _designView;
            ContentWindow.DataContext = ConcreteColumnDesignViewModel;
            // Entering the design view with no items first creates one and selects it, so the
            // design view has an item to show.
            if (ConcreteColumnDesignViewModel.DesignStartViewModelBase.DesignItems.Count == 0)
            {
                ConcreteColumnDesignViewModel.DesignStartViewModelBase.CreateNewDesignItemCommand.Execute(null);
                ConcreteColumnDesignViewModel.DesignStartViewModelBase.SelectedDesignItem = ConcreteColumnDesignViewModel.DesignStartViewModelBase.DesignItems.FirstOrDefault();
            }
            // A null model keeps whichever column the design view model already holds.
            if (model != null)
                ConcreteColumnDesignViewModel.ConcreteColumn = ((ColumnModel)model).ConcreteColumn;
        }

        public override ISaveWrapper Save()
        {
            var saveWrapper = new ConcreteColumnSaveWrapper();
            saveWrapper.AnalysisModel = AnalysisModel;
            foreach (var item in StartViewModel.DesignItems)
            {
                saveWrapper.ColumnData.Add(((ColumnModel)item).ConcreteColumn);
            }
            return saveWrapper;
        }

        /// <summary>
        /// Replaces every design item and the analysis model with the saved ones. It then builds a
        /// fresh design view model over the new items and binds the existing design view to it.
        /// </summary>
        public override void Load(ISaveWrapper data)
        {
            var loadData = data as ConcreteColumnSaveWrapper;
            StartViewModel.DesignItems.Clear();
            foreach (var item in loadData.ColumnData)
            {
                StartViewModel.DesignItems.Add(new ColumnModel() { ConcreteColumn = item });
            }
            AnalysisModel = loadData.AnalysisModel;
            ConcreteColumnDesignViewModel = new ConcreteColumnDesignViewModel(this, StartViewModel);
            _designView.DataContext = ConcreteColumnDesignViewModel;
        }

        /// <summary>
        /// Clearing the selection and the design column before returning to the start view leaves
        /// no column from the previous model bound.
        /// </summary>
        public override void NewModel()
        {
            StartViewModel.DesignItems.Clear();
            StartViewModel.SelectedDesignItem = null;
            ConcreteColumnDesignViewModel.ConcreteColumn = null;
            base.ChangeToStartView();
        }

        public override void ChangeToOptimizeView()
        {
            ContentWindow = _optimizeView;
            ContentWindow.DataContext = ConcreteColumnOptimizeViewModel;
        }

        /// <summary>
        /// Exposes the two charts of the design view, in the order Chart1 then Chart2.
        /// </summary>
        public LiveChartsCore.SkiaSharpView.WPF.CartesianChart[] GetCharts()
        {
            return new LiveChartsCore.SkiaSharpView.WPF.CartesianChart[] { _designView.Chart1, _designView.Chart2 };
        }
    }
}
