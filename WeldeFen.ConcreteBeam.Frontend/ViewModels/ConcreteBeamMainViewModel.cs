/*
 * Sets up the concrete beam module: one AnalysisModel shared by all beams, a start list, a design
 * view model and the two views they bind to. The constructor gives the analysis model load
 * combination 1 (ULS) and 2 (SLS_QP), each with an empty result set keyed by its Id, which
 * CreateDefaultItem needs when it adds internal forces for a new member. Navigation swaps the
 * content between the start and design views, while Save and Load carry the analysis model and
 * each item's beam data through a ConcreteBeamSaveWrapper.
 */
namespace WeldeFen.ConcreteBeam.Frontend.ViewModels
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using WeldeFen.App.Models;
    using WeldeFen.App.ViewModels;
    using WeldeFen.App.Views;
    using WeldeFen.Base.Analysis;
    using WeldeFen.Base.CrossSection;
    using WeldeFen.Base.Enums;
    using WeldeFen.Base.Material;
    using WeldeFen.Base.Misc;
    using WeldeFen.Base.Results;
    using WeldeFen.ConcreteBeam.Backend;
    using WeldeFen.ConcreteBeam.Frontend.Models;
    using WeldeFen.ConcreteBeam.Frontend.Views;
    using LiveChartsCore.SkiaSharpView.WPF;

    public class ConcreteBeamMainViewModel : DesignMainViewModelBase
    {
        // Fields
        private ConcreteBeamDesignView _designView;

        // Constructors
        public ConcreteBeamMainViewModel(WeldeFenAppModel appModel)
            : base(appModel)
        {
            // Analysis Model
            this.AnalysisModel = new AnalysisModel();
            // The numbers 1 and 2 are the keys CreateDefaultItem reads back, so they must stay as
            // they are.
            this.AnalysisModel.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, new LoadCombination { LoadCombinationType = LoadCombinationType.ULS }));
            this.AnalysisModel.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, new LoadCombination { LoadCombinationType = LoadCombinationType.SLS_QP }));
            // Results are keyed by the combination's Id, not by its number.
            this.AnalysisModel.Results.LoadCombinations.Add(this.AnalysisModel.Loads.LoadCombinations[1].Value.Id, new CaseResults());
            this.AnalysisModel.Results.LoadCombinations.Add(this.AnalysisModel.Loads.LoadCombinations[2].Value.Id, new CaseResults());

            // StartViewModel
            this.StartViewModel = new ConcreteBeamStartViewModel(this);
            // While the design view is shown, a change of selection in the list opens the newly
            // selected item at once.
            this.StartViewModel.PropertyChanged += (object e, PropertyChangedEventArgs prop) =>
            {
                if ((this.ContentWindow.DataContext is ConcreteBeamDesignViewModel) 
                    && prop.PropertyName == "SelectedDesignItem")
                {
                    this.StartViewModel.GoToSelectedCommand.Execute(null);
                }
            };

            // DesignViewModel
            this.ConcreteBeamDesignViewModel = new ConcreteBeamDesignViewModel(this, this.StartViewModel);

            // Views
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Views are WPF controls, so they are built on the UI thread; the design view is
                // built once here and reused afterwards.
                _startView = new DesignStartView();
                this.ContentWindow = _startView;
                this.ContentWindow.DataContext = this.StartViewModel;
                _designView = new ConcreteBeamDesignView { DataContext = this.ConcreteBeamDesignViewModel };
            });
        }

        // Properties
        public AnalysisModel AnalysisModel { get; set; }

        public ConcreteBeamDesignViewModel ConcreteBeamDesignViewModel { get; private set; }

        // Methods
        public CartesianChart GetChart()
        {
            return _designView.Chart;
        }

        public override void ChangeToDesignView(DesignItemBaseModel model)
        {
            // The content and its DataContext are switched first, so the handler set up in the
            // constructor sees the design view as shown when a selection is made below.
            this.ContentWindow = _designView;
            this.ContentWindow.DataContext = this.ConcreteBeamDesignViewModel;
            // An empty list gets one default beam, which is then selected, so the design view has
            // an item to show.
            if (this.ConcreteBeamDesignViewModel.DesignStartViewModelBase.DesignItems.Count == 0)
            {
                this.ConcreteBeamDesignViewModel.DesignStartViewModelBase.CreateNewDesignItemCommand.Execute(null);
                this.ConcreteBeamDesignViewModel.DesignStartViewModelBase.SelectedDesignItem = this.ConcreteBeamDesignViewModel.DesignStartViewModelBase.DesignItems.FirstOrDefault();
            }
            if (model != null)
            {
                // model must be a BeamModel; its beam data becomes the one edited in the design
                // view.
                this.ConcreteBeamDesignViewModel.BeamData = ((BeamModel)model).BeamData;
            }
        }

        public override ISaveWrapper Save()
        {
            var savingObject = new ConcreteBeamSaveWrapper();
            savingObject.AnalysisModel = this.AnalysisModel;
            // Beam data is saved in list order alongside the single shared analysis model.
            foreach (var beam in this.StartViewModel.DesignItems)
            {
                savingObject.RCBeamData.Add(((BeamModel)beam).BeamData);
            }

            return savingObject;
        }

        public override void Load(ISaveWrapper data)
        {
            var saveObject = data as ConcreteBeamSaveWrapper;
            this.StartViewModel.DesignItems.Clear();
            foreach (var beam in saveObject.RCBeamData)
            {
                this.StartViewModel.DesignItems.Add(
                new BeamModel
                {
                    BeamData = beam,
                });
            }

            this.AnalysisModel = saveObject.AnalysisModel;
            // The design view model is rebuilt after the analysis model is replaced, and the
            // existing view is rebound to it.
            this.ConcreteBeamDesignViewModel = new ConcreteBeamDesignViewModel(this, this.StartViewModel);
            _designView.DataContext = this.ConcreteBeamDesignViewModel;
        }

        public override void NewModel()
        {
            // Clears the list and selection and detaches the beam from the design view before
            // returning to the start view.
            this.StartViewModel.DesignItems.Clear();
            this.StartViewModel.SelectedDesignItem = null;
            this.ConcreteBeamDesignViewModel.BeamData = null;
            this.ChangeToStartView();
        }

        public override void ChangeToOptimizeView()
        {
        }
    }
}
