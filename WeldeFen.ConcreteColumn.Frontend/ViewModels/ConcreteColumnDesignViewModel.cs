/*
 * Lets the user edit one concrete column design and keeps the charts and the load-combination grid
 * in step with it. Each edit property takes millimetres (or a plain factor or count), writes the
 * value in metres into ConcreteColumn, then calls CalculateAndPostProsess, which reruns the
 * design, redraws both M–N capacity curves and rebuilds the grid rows and their design points.
 * Assigning ConcreteColumn pushes the column's values into the edit properties through
 * SetInitialValues. Adding or removing a grid row changes the main view model's AnalysisModel, in
 * both Loads and Results. Toggling UseRectangleColumn swaps in a column of the other section type
 * and also swaps it in the start view's design items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WeldeFen.MVVM;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Rhino.Geometry;
using LiveChartsCore;
using SkiaSharp;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using LiveChartsCore.Measure;
using WeldeFen.ConcreteColumn.Backend;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.Analysis;
using LiveChartsCore.Defaults;
using WeldeFen.Base.Results;
using WeldeFen.App.ViewModels;
using WeldeFen.Base.Misc;
using System.Windows.Input;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.ConcreteColumn.Frontend.Models;

namespace WeldeFen.ConcreteColumn.Frontend.ViewModels
{
    /// <summary>
    /// Most setters here read ConcreteColumn without a null check, so a column must be assigned
    /// before the view writes to them.
    /// </summary>
    public class ConcreteColumnDesignViewModel : BasicViewModel
    {
        #region Class Fields

        /// <summary>
        /// Gives access to the shared AnalysisModel and the start view's DesignItems, and handles
        /// navigation back to the start view.
        /// </summary>
        private ConcreteColumnMainViewModel _mainViewModel; 

        /// <summary>
        /// ConcreteColumn stays null here. The charts and grid start empty until a column is
        /// assigned.
        /// </summary>
        public ConcreteColumnDesignViewModel(ConcreteColumnMainViewModel mainViewModel, DesignStartViewModelBase designStartViewModelBase)
        {
            _mainViewModel = mainViewModel;
            DesignStartViewModelBase = designStartViewModelBase;
            ColumnInternalForces = new ObservableCollection<ColumnInternalForcesViewModel>();
            // A new column starts rectangular, as CreateDefaultItem makes it.
            _useRectangleColumn = true;

            // Each entry is passed as text to the MaterialConcrete constructor when it is chosen
            // in SelectedMaterial.
            ConcreteMaterials = new List<string> { "C12/15", "C16/20", "C20/25", "C25/30", "C30/37", "C35/45", "C40/50", "C45/55", "C50/60", "C55/67", "C60/75", "C70/85", "C80/95", "C90/105" };
            // SelectedQualityClass compares against these exact strings. "3" reaches its final
            // else branch.
            QualityClasses = new List<string> { "1", "2", "3", "Acc" };

            // Series 0 is the capacity curve and series 1 the design points of the grid rows.
            MNCurve_y = CreateMNSeries();
            // Each chart gets its own pair of collections, so the y and z curves are filled
            // separately.
            MNCurve_z = CreateMNSeries();
            // Moments and forces from the model are multiplied by 0.001 before plotting so that
            // they match these axis labels.
            XAxesM_y = new[] { new Axis { Name = "M_y [kNm]" } };
            XAxesM_z = new[] { new Axis { Name = "M_z [kNm]" } };
            YAxesM_y = new[] { new Axis { Name = "N [kN]" } };
            YAxesM_z = new[] { new Axis { Name = "N [kN]" } };
        }

        /// <summary>
        /// SetCapacityCurves and SetScatterSeriesPoints cast Values back to
        /// ObservableCollection&lt;ObservablePoint&gt; at indexes 0 and 1. Changing the series
        /// order or value type breaks those casts.
        /// </summary>
        private static ISeries[] CreateMNSeries()
        {
            return new ISeries[]
            {
                new LineSeries<ObservablePoint>
                {
                    // The collection is filled in place later, so the chart redraws without the
                    // series array being replaced. GeometrySize 0 hides markers on the curve.
                    Values = new ObservableCollection<ObservablePoint>(),
                    Stroke = new SolidColorPaint(SKColors.Black) { StrokeThickness = 2 },
                    Fill = null,
                    GeometrySize = 0,
                    LineSmoothness = 0,
                    AnimationsSpeed = TimeSpan.Zero,
                },
                new ScatterSeries<ObservablePoint>
                {
                    Values = new ObservableCollection<ObservablePoint>(),
                    Fill = new SolidColorPaint(SKColors.Red),
                    GeometrySize = 8,
                }
            };
        }
   
        #region GoBack
        /// <summary>
        /// Created on first read and then cached, so every binding gets the same command instance.
        /// </summary>
        private MvxCommand _goBackCommand;
        public ICommand GoBackCommand
        {
            get
            {
                if (_goBackCommand == null)
                {
                    _goBackCommand = new MvxCommand(GoBack);
                }

                return _goBackCommand;
            }
        }

        private void GoBack()
        {
            // Only navigates away. Nothing is recalculated or reset here.
            _mainViewModel.ChangeToStartView();
        }
        #endregion

        #region Properties
        private double _lenght;
        /// <summary>
        /// Millimetres in, metres stored: 3000 becomes 3.0. With a reference line, the end node is
        /// moved to the start node plus (0, 0, 3.0), so the member becomes vertical whatever its
        /// earlier direction. Without one, LengthOverride holds the length.
        /// </summary>
        public double Lenght
        {
            get => _lenght;
            set
            {
                SetProperty(ref _lenght, value);

                if (ConcreteColumn.Member.RefLine != null) //test column won't enter here
                {
                    ConcreteColumn.Member.RefLine.Nodes[1].Location =
                        ConcreteColumn.Member.RefLine.Nodes[0].Location + new Point3d(0, 0, value * 0.001);
                }
                else
                {
                    ConcreteColumn.LengthOverride = value * 0.001;
                }

                // Like every edit setter, this reruns the whole design, so one keystroke costs a
                // full calculation.
                CalculateAndPostProsess();
            }
        }

        private double _ky;
        public double Ky
        {
            get => _ky;
            set
            {
                SetProperty(ref _ky, value);
                // Buckling factors are written unscaled, with no millimetre conversion.
                ConcreteColumn.Member.k_0y = value;
                CalculateAndPostProsess();
            }
        }

        private double _kz;
        public double Kz
        {
            get => _kz;
            set
            {
                SetProperty(ref _kz, value);
                ConcreteColumn.Member.k_0z = value;
                CalculateAndPostProsess();
            }
        }

        /// <summary>
        /// For a rectangular column the value is only kept in _diameter, with no recalculation.
        /// ChangeToDifferentTypeOfColumn uses it when switching to a circle.
        /// </summary>
        private double _diameter;
        public double Diameter
        {
            get => _diameter;
            set
            {
                SetProperty(ref _diameter, value);

                if (ConcreteColumn is ConcreteColumnCircleData columnCircle)
                {
                    columnCircle.CrossSection.Diameter = value * 0.001;
                    CalculateAndPostProsess();
                }
            }
        }

        private int _noOfRebarCircle;
        public int NoOfRebarCircle
        {
            get => _noOfRebarCircle;
            set
            {
                SetProperty(ref _noOfRebarCircle, value);

                if (ConcreteColumn is ConcreteColumnCircleData columnCircle)
                {
                    // A plain count, written without scaling.
                    columnCircle.NoOfRebar = value;
                    CalculateAndPostProsess();
                }
            }
        }



        private double _width;
        public double Width
        {
            get => _width;
            set
            {
                SetProperty(ref _width, value);

                // For a circular column the width is only kept in _width, for use when switching
                // to a rectangle.
                if (ConcreteColumn is ConcreteColumnRectangleData columnRectangle)
                {
                    // 400 mm becomes 0.4 m.
                    columnRectangle.CrossSection.Width = value * 0.001;
                    CalculateAndPostProsess();
                }
            }
        }

        private double _height;
        public double Height
        {
            get => _height;
            set
            {
                SetProperty(ref _height, value);

                if (ConcreteColumn is ConcreteColumnRectangleData columnRectangle)
                {
                    columnRectangle.CrossSection.Height = value * 0.001;
                    CalculateAndPostProsess();
                }
            }
        }

        private int _noOfReinfH;
        public int NoOfReinfH
        {
            get => _noOfReinfH;
            set
            {
                SetProperty(ref _noOfReinfH, value);

                if (ConcreteColumn is ConcreteColumnRectangleData columnRectangle)
                {
                    // Counts along each side are stored separately. Neither is written while the
                    // column is circular.
                    columnRectangle.NoOfRebarH = value;
                    CalculateAndPostProsess();
                }
            }
        }


        private int _noOfReinfW;
        public int NoOfReinfW
        {
            get => _noOfReinfW;
            set
            {
                SetProperty(ref _noOfReinfW, value);
                if (ConcreteColumn is ConcreteColumnRectangleData columnRectangle)
                {
                    columnRectangle.NoOfRebarW = value;
                    CalculateAndPostProsess();
                }
            }
        }



        private double _mainD;
        public double MainD
        {
            get => _mainD;
            set
            {
                SetProperty(ref _mainD, value);
                // MainD is on the shared base type, so it applies to either shape. 16 mm becomes
                // 0.016 m.
                ConcreteColumn.MainD = value * 0.001;
                CalculateAndPostProsess();
            }
        }


        private double _stirrupD;
        public double StirrupD
        {
            get => _stirrupD;
            set
            {
                SetProperty(ref _stirrupD, value);
                // Stirrup diameter, scaled from mm to m in the same way as MainD.
                ConcreteColumn.StirrupD = value * 0.001;
                CalculateAndPostProsess();
            }
        }


        private double _c_nom;
        public double C_nom
        {
            get => _c_nom;
            set
            {
                SetProperty(ref _c_nom, value);
                // Concrete cover, scaled from mm to m.
                ConcreteColumn.c_nom = value * 0.001;
                CalculateAndPostProsess();
            }
        }

        #endregion
        #region CreateTestingColumn
        private MvxCommand _createTestingColumnCommand;
        private ISeries[] _MNCurve_y;
        private ISeries[] _MNCurve_z;
        /// <summary>
        /// These backing fields are also read by ChangeToDifferentTypeOfColumn to carry the
        /// settings over to a replacement column.
        /// </summary>
        private bool _considerImperfections;
        private bool _calculateSecondOrderMoments;
        private double _creepCoefficient;
        private double _mqp_per_med;

        /// <summary>
        /// SetInitialValues needs ConcreteColumn set. The curves are redrawn afterwards from the
        /// last calculation that its setters ran.
        /// </summary>
        private void CreateTestingColumn()
        {
            CreateTestingConcreteColumn();
            SetInitialValues();
            SetCapacityCurves();
        }

        /// <summary>
        /// Clears series 0 of both charts before refilling them, so a new curve never mixes with
        /// the old one. Each Point3d's X becomes the moment and its Y the normal force, both times
        /// 0.001: (250000, -1200000) plots at (250, -1200). Z is ignored.
        /// </summary>
        private void SetCapacityCurves()
        {
            ObservableCollection<ObservablePoint> capacityPointsY = (ObservableCollection<ObservablePoint>)_MNCurve_y[0].Values;
            capacityPointsY.Clear();

            foreach (Point3d point in ConcreteColumn.CapacityCurve_Y)
            {
                capacityPointsY.Add(new ObservablePoint(point.X * 0.001, point.Y * 0.001));
            }

            ObservableCollection<ObservablePoint> capacityPointsZ = (ObservableCollection<ObservablePoint>)_MNCurve_z[0].Values;
            capacityPointsZ.Clear();

            foreach (Point3d point in ConcreteColumn.CapacityCurve_Z)
            {
                capacityPointsZ.Add(new ObservablePoint(point.X * 0.001, point.Y * 0.001));
            }
        }



        /// <summary>
        /// One row per ULS design calculation of the column. Rows are rebuilt from the model after
        /// each recalculation.
        /// </summary>
        public ObservableCollection<ColumnInternalForcesViewModel> ColumnInternalForces { get; }
        public ICommand CreateTestingColumnCommand
        {
            get
            {
                if (_createTestingColumnCommand == null)
                {
                    // Runs CreateTestingConcreteColumn, which only redraws the capacity curves
                    // from the current column.
                    _createTestingColumnCommand = new MvxCommand(CreateTestingConcreteColumn);
                }

                return _createTestingColumnCommand;
            }
        }

      
        #endregion

   

    
        private void CreateTestingConcreteColumn()
        {
            SetCapacityCurves();
        }

        private ConcreteColumnDataBase _concreteColumn;
        /// <summary>
        /// No change notification is raised here. Assigning null stores null and stops. Any other
        /// value runs SetInitialValues, which recalculates once per assigned property, and then
        /// redraws the curves.
        /// </summary>
        public ConcreteColumnDataBase ConcreteColumn
        {
            get => _concreteColumn;
            set
            {
                _concreteColumn = value;
                if (_concreteColumn == null)
                {
                    return;
                }

                SetInitialValues();
                SetCapacityCurves();
            }
        }

        /// <summary>
        /// Assigned once in the constructor and never replaced.
        /// </summary>
        public Axis[] XAxesM_y { get; set; }
        public Axis[] XAxesM_z { get; set; }
        public Axis[] YAxesM_z { get; set; }
        public Axis[] YAxesM_y { get; set; }

        /// <summary>
        /// Fills series 1 of each chart with one point per grid row. The row values are already in
        /// kNm and kN: a row with Mdy 50, Mdz 20 and N 800 plots (50, 800) on the y chart and (20,
        /// 800) on the z chart.
        /// </summary>
        public void SetScatterSeriesPoints()
        {
            ObservableCollection<ObservablePoint> designPointsY = (ObservableCollection<ObservablePoint>)_MNCurve_y[1].Values;
            designPointsY.Clear();

            ObservableCollection<ObservablePoint> designPointsZ = (ObservableCollection<ObservablePoint>)_MNCurve_z[1].Values;
            designPointsZ.Clear();

            foreach (var row in ColumnInternalForces)
            {
                designPointsY.Add(new ObservablePoint(row.Mdy, row.N));
                designPointsZ.Add(new ObservablePoint(row.Mdz, row.N));

            }
        }

        /// <summary>
        /// A fixed 700 ms duration offered to the view for binding.
        /// </summary>
        public TimeSpan AnimationSpeed { get; } = TimeSpan.FromMilliseconds(700);

        /// <summary>
        /// The constructor assigns through this setter, so the view is notified of the series
        /// array.
        /// </summary>
        public ISeries[] MNCurve_y
        {
            get => _MNCurve_y;
            set => SetProperty(ref _MNCurve_y, value);
        }

        public ISeries[] MNCurve_z
        {
            get => _MNCurve_z;
            set => SetProperty(ref _MNCurve_z, value);
        }

        public bool ConsiderImperfections
        {
            get => _considerImperfections;
            set
            {
                SetProperty(ref _considerImperfections, value);
                // The flag is passed to the column unchanged.
                ConcreteColumn.ConsiderImperfections = value;
                CalculateAndPostProsess();
            }
        }

        public bool CalculateSecondOrderMoments
        {
            get => _calculateSecondOrderMoments;
            set
            {
                SetProperty(ref _calculateSecondOrderMoments, value);
                ConcreteColumn.CalculateSecondOrderMoments = value;
                CalculateAndPostProsess();
            }
        }
        public double CreepCoefficient
        {
            get => _creepCoefficient;
            set
            {
                SetProperty(ref _creepCoefficient, value);
                // Written into the column's CreepCoefficientCalculation object rather than onto
                // the column itself.
                ConcreteColumn.CreepCoefficientCalculation.CreepCoefficient = value;
                CalculateAndPostProsess();
            }
        }



        public double Mqp_per_MEd
        {
            get => _mqp_per_med;
            set
            {
                SetProperty(ref _mqp_per_med, value);
                // Stored on the column as M0Eqp_per_M0Ed.
                ConcreteColumn.M0Eqp_per_M0Ed = value;
                CalculateAndPostProsess();
            }
        }



        private MvxCommand _addLoadCombinationCommand;
        public ICommand AddLoadCombinationCommand
        {
            get
            {
                if (_addLoadCombinationCommand == null)
                {
                    _addLoadCombinationCommand = new MvxCommand(AddLoadCombination);
                }

                return _addLoadCombinationCommand;
            }
        }

     

        /// <summary>
        /// Attaches a new combination to this member with two all-zero force entries that differ
        /// only in their last argument (0 and 1). RefreshDesignCalculations lets the column pick up
        /// the combination, and the recalculation that follows rebuilds the grid, so the new row
        /// appears with zero forces.
        /// </summary>
        private void AddLoadCombination()
        {
            AnalysisModel analysisModel = _mainViewModel.AnalysisModel; // Accessing AnalysisModel from your model

            LoadCombination loadCombination = FindOrCreateNewLoadCombination();

            // The Results entry keyed by the combination's Id must exist.
            // FindOrCreateNewLoadCombination adds one when it creates a combination. A reused
            // combination relies on Results already holding its entry.
            IdDictionary<Guid, MemberInternalForces> internalForcesData = analysisModel.Results.LoadCombinations[loadCombination.Id].MemberInternalForces;
            Guid memberGuid = ConcreteColumn.Member.Id;

            MemberInternalForces internalForces = new MemberInternalForces( ConcreteColumn.Member, loadCombination);
            internalForces.Add(new MemberInternalForce(0, 0, 0, 0, 0, 0, 0));
            internalForces.Add(new MemberInternalForce(0, 0, 0, 0, 0, 0, 1));

            internalForcesData.Add(memberGuid, internalForces);

            // Recalculate
            ConcreteColumn.RefreshDesignCalculations();

            CalculateAndPostProsess();


        }

        /// <summary>
        /// Reuses the first ULS combination, in dictionary order, whose number is not yet shown in
        /// the grid. For example, with rows 1 and 2 and combinations 1, 2, 3 (SLS) and 4 (ULS),
        /// combination 4 is chosen. If none qualifies, a new ULS combination takes the next free
        /// number and gets an empty CaseResults under its Id.
        /// </summary>
        private LoadCombination FindOrCreateNewLoadCombination()
        {
            List<int> loadCombinationNumbersInDataGrid = ColumnInternalForces.Select(i => i.Number).ToList();
            LoadCombination newLoadCombination = null;

            foreach (var loadCombination in _mainViewModel.AnalysisModel.Loads.LoadCombinations) // if there exists not used load combination then use it
            {
                if (!loadCombinationNumbersInDataGrid.Contains(loadCombination.Key))
                {

                    // Key is the combination number, and Value.Value unwraps the LoadCombination
                    // from its Numbered wrapper.
                    if (loadCombination.Value.Value.LoadCombinationType == LoadCombinationType.ULS)
                    {
                        newLoadCombination = loadCombination.Value.Value;
                        break;
                    }
                }
            }

            if (newLoadCombination == null) //if there isn't, create a new one
            {
                int loadCombinationNumber = _mainViewModel.AnalysisModel.Loads.LoadCombinations.GetNextNumber();

                newLoadCombination = new LoadCombination() { LoadCombinationType = LoadCombinationType.ULS };

                _mainViewModel.AnalysisModel.Loads.LoadCombinations.Add
                    (new Numbered<LoadCombination>(loadCombinationNumber, newLoadCombination));

                _mainViewModel.AnalysisModel.Results.LoadCombinations.Add(newLoadCombination.Id, new CaseResults());
            }

            return newLoadCombination;
        }

        private MvxCommand _removeLoadCombinationCommand;
        public ICommand RemoveLoadCombinationCommand
        {
            get
            {
                if (_removeLoadCombinationCommand == null)
                {
                    _removeLoadCombinationCommand = new MvxCommand(RemoveLoadCombination);
                }

                return _removeLoadCombinationCommand;
            }
        }
        private ColumnInternalForcesViewModel _selectedInternalForces;

        public ColumnInternalForcesViewModel SelectedInternalForces
        {
            get => _selectedInternalForces;
            set => SetProperty(ref _selectedInternalForces, value);
        }



        /// <summary>
        /// Does nothing when no row is selected. Only this member's forces are removed from the
        /// combination's results. The combination stays in Loads, so a later add can reuse it.
        /// </summary>
        private void RemoveLoadCombination()
        {
            if (SelectedInternalForces != null)
            {
                LoadCombination loadCombination = _mainViewModel.AnalysisModel.Loads.LoadCombinations[SelectedInternalForces.Number].Value;
                _mainViewModel.AnalysisModel.Results.LoadCombinations[loadCombination.Id]
                  .MemberInternalForces.Remove(ConcreteColumn.Member.Id);

                // The row is removed before recalculating, although CalculateAndPostProsess
                // rebuilds every row from the model anyway.
                ColumnInternalForces.Remove(SelectedInternalForces);

                ConcreteColumn.RefreshDesignCalculations();
                CalculateAndPostProsess();


                // The selection is cleared because its row no longer exists in the grid.
                SelectedInternalForces = null;
            }
        }



        public List<string> ConcreteMaterials { get; set; }
        public List<string> QualityClasses { get; set; }


        private string _selectedMaterial;
        /// <summary>
        /// Each non-null choice creates a new MaterialConcrete and adds it to the model under the
        /// next number, even when the same name was chosen before. This happens before the
        /// null-column check, so the material is added even without a column. Null is stored
        /// without a notification.
        /// </summary>
        public string SelectedMaterial
        {
            get => _selectedMaterial;
            set
            {
                _selectedMaterial = value;

                if (_selectedMaterial == null)
                {
                    return;
                }

                RaisePropertyChanged("SelectedMaterial");

                MaterialConcrete material = new MaterialConcrete(_selectedMaterial);
                _mainViewModel.AnalysisModel.Objects.Materials.Add(new Numbered<IMaterial>(
                    _mainViewModel.AnalysisModel.Objects.Materials.GetNextNumber(), material));

                if(ConcreteColumn==null)
                {
                    return;
                }
        
                // The member's cross-section gets the new material object directly, and the
                // recalculation below picks it up.
                ConcreteColumn.Member.CrossSection.Material = material;
                // The new material starts at gamma_M = 1.5; the column's quality class writes its own
                // factor into it.
                ConcreteColumn.QualityClass = ConcreteColumn.QualityClass;

                CalculateAndPostProsess();
            }
        }

        private string _selectedQualityClass;
        /// <summary>
        /// With no column yet, only the text is stored.
        /// </summary>
        public string SelectedQualityClass
        {
            get => _selectedQualityClass;
            set
            {
                // Any text other than "1", "2" or "Acc" maps to BombShelter.
                SetProperty(ref _selectedQualityClass, value);

                if (ConcreteColumn == null)
                {
                    return;
                }

                if (_selectedQualityClass == "1")
                {
                    ConcreteColumn.QualityClass = QualityClass.One;
                }
                else if(_selectedQualityClass == "2")
                {
                    ConcreteColumn.QualityClass = QualityClass.Two;
                }
                else if (_selectedQualityClass == "Acc")
                {
                    ConcreteColumn.QualityClass = QualityClass.Acc;
                }
                else
                {
                    ConcreteColumn.QualityClass = QualityClass.BombShelter;
                }

                CalculateAndPostProsess();
            }
        }


        #region Methods

        /// <summary>
        /// Calculate must run first, because the curves and the grid both read its results.
        /// ConcreteColumn must not be null.
        /// </summary>
        private void CalculateAndPostProsess()
        {
            ConcreteColumn.Calculate();
            SetCapacityCurves();
            SetDataGridAndScatterSeries();

        }

        /// <summary>
        /// Rebuilds every row from DesignCalculationsULS. Each key's Id is looked up among the load
        /// combinations to show its number. Forces and moments are multiplied by 0.001, and
        /// Utilization is copied unscaled. The design points are refreshed at the end, so they
        /// match the new rows.
        /// </summary>
        private void SetDataGridAndScatterSeries()
        {
            ColumnInternalForces.Clear();

            foreach (var forces in ConcreteColumn.DesignCalculations.DesignCalculationsULS)
            {
                // Each value is expected to be a DesignCalculationULS. The row initializer
                // dereferences the result of this cast.
                DesignCalculationULS designCalculation = forces.Value as DesignCalculationULS;


                //add a new row;
                ColumnInternalForces.Add(new ColumnInternalForcesViewModel(this,designCalculation)
                {
                    Number = _mainViewModel.AnalysisModel.Loads.LoadCombinations.GetByGuid(forces.Key.Id).Number,
                    N = designCalculation.BucklingResistanceCalculation.N_Ed * 0.001,
                    MyStart = designCalculation.BucklingResistanceCalculation.InternalForcesStart.My* 0.001,
                    MzStart = designCalculation.BucklingResistanceCalculation.InternalForcesStart.Mz * 0.001,
                    MyEnd = designCalculation.BucklingResistanceCalculation.InternalForcesEnd.My * 0.001,
                    MzEnd = designCalculation.BucklingResistanceCalculation.InternalForcesEnd.Mz * 0.001,
                   


                    Mdy = designCalculation.BucklingResistanceCalculation.M_Edy * 0.001,
                    Mdz = designCalculation.BucklingResistanceCalculation.M_Edz * 0.001,
                    Utilization = designCalculation.BucklingResistanceCalculation.Utilization
                });

            }

            SetScatterSeriesPoints();
        }

        /// <summary>
        /// Copies the column's values into the edit properties. Each assignment but the material's
        /// goes through its setter, so the value is written back to the model and the design is
        /// recalculated once per line. C_nom is assigned first because the setters that follow
        /// recalculate with it.
        /// </summary>
        public void SetInitialValues()
        {
            C_nom = ConcreteColumn.c_nom * 1000;


            // Only the fields of the column's actual shape are filled. The other shape's fields
            // keep their earlier values.
            if (ConcreteColumn is ConcreteColumnRectangleData section)
            {
                Height = section.CrossSection.Height * 1000;
                Width = section.CrossSection.Width * 1000;
                NoOfReinfH = section.NoOfRebarH;
                NoOfReinfW = section.NoOfRebarW;
            }
            else if (ConcreteColumn is ConcreteColumnCircleData circle)
            {
                Diameter = circle.CrossSection.Diameter * 1000;
                NoOfRebarCircle = circle.NoOfRebar;
            }
            // The shape matches the column, so the switch below finds nothing to change.
            UseRectangleColumn = ConcreteColumn is ConcreteColumnRectangleData;


            // Each quality class is shown as the string that SelectedQualityClass maps back to it.
            SelectedQualityClass = ConcreteColumn.QualityClass == QualityClass.One ? "1" : ConcreteColumn.QualityClass == QualityClass.Two ? "2" : ConcreteColumn.QualityClass == QualityClass.Acc ? "Acc" : "3";

            // The material is only shown: its setter would add a new material to the model.
            _selectedMaterial = ConcreteColumn.Member.CrossSection.Material.Name;
            // The backing field was set directly, so the notification has to be raised by hand.
            RaisePropertyChanged("SelectedMaterial");

            MainD = (ConcreteColumn.MainD * 1000);
            StirrupD = (ConcreteColumn.StirrupD * 1000);

            // Buckling factors are copied unscaled.
            Ky = ConcreteColumn.Member.k_0y;
            Kz = ConcreteColumn.Member.k_0z;

            // The length is read from the same source that the Lenght setter writes back to.
            if (ConcreteColumn.Member.RefLine != null)
            {
                Lenght = ConcreteColumn.Member.GetLength() * 1000;
            }
            else
            {
                Lenght = ConcreteColumn.LengthOverride * 1000;
            }

            ConsiderImperfections = ConcreteColumn.ConsiderImperfections;
            CalculateSecondOrderMoments = ConcreteColumn.CalculateSecondOrderMoments;

            Mqp_per_MEd = ConcreteColumn.M0Eqp_per_M0Ed;
            CreepCoefficient = ConcreteColumn.CreepCoefficientCalculation.CreepCoefficient;

            // Rebuilds the rows and points once more without calculating, from the results of the
            // last setter's recalculation.
            UpdateColumnInternalForcesList();
            SetScatterSeriesPoints();
        }

        /// <summary>
        /// Builds the same rows as SetDataGridAndScatterSeries, but leaves the chart points
        /// untouched. It does not calculate, so the rows reflect the last calculation.
        /// </summary>
        private void UpdateColumnInternalForcesList()
        {
            ColumnInternalForces.Clear();

            foreach (var forces in ConcreteColumn.DesignCalculations.DesignCalculationsULS)
            {
                DesignCalculationULS designCalculation = (forces.Value as DesignCalculationULS);


                //add a new row
                ColumnInternalForces.Add(new ColumnInternalForcesViewModel(this, designCalculation)
                {
                    Number = _mainViewModel.AnalysisModel.Loads.LoadCombinations.GetByGuid(forces.Key.Id).Number,
                    N = designCalculation.BucklingResistanceCalculation.N_Ed * 0.001,
                    MyStart = designCalculation.BucklingResistanceCalculation.InternalForcesStart.My * 0.001,
                    MzStart = designCalculation.BucklingResistanceCalculation.InternalForcesStart.Mz * 0.001,
                    MyEnd = designCalculation.BucklingResistanceCalculation.InternalForcesEnd.My * 0.001,
                    MzEnd = designCalculation.BucklingResistanceCalculation.InternalForcesEnd.Mz * 0.001,

                    Mdy = designCalculation.BucklingResistanceCalculation.M_Edy * 0.001,
                    Mdz = designCalculation.BucklingResistanceCalculation.M_Edz * 0.001,
                    Utilization = designCalculation.BucklingResistanceCalculation.Utilization
                });


            }
        }




        #region RectangleOrCircle
        private bool _useRectangleColumn;
        /// <summary>
        /// The flag is stored first, because ChangeToDifferentTypeOfColumn reads
        /// _useRectangleColumn. The recalculation then runs on whichever column is current after
        /// any swap.
        /// </summary>
        public bool UseRectangleColumn
        {
            get => _useRectangleColumn;
            set
            {
                SetProperty(ref _useRectangleColumn, value);
                ChangeToDifferentTypeOfColumn();
                CalculateAndPostProsess();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        public DesignStartViewModelBase DesignStartViewModelBase { get; }

        /// <summary>
        /// Builds a column of the other section type only when the flag disagrees with the current
        /// type. Otherwise nothing changes. The new cross-section is registered in the model under
        /// the next number and keeps the old material. The reinforcement steel is set to 500 * 10^6
        /// = 5e8 with name "B500B". Geometry comes from the mm fields stored in this view model.
        /// The quality class and the imperfection, second-order, creep and moment-ratio settings
        /// carry over.
        /// </summary>
        private void ChangeToDifferentTypeOfColumn()
        {
            ConcreteColumnDataBase concreteColumn = null;

            if (_useRectangleColumn == true && ConcreteColumn is ConcreteColumnCircleData)
            {
                AnalysisModel analysisModel = _mainViewModel.AnalysisModel; // Accessing AnalysisModel from your model

                AnalysisObjects analysisObjects = analysisModel.Objects;

                // Width and height come from the mm values last entered in this view model,
                // converted to metres.
                ICrossSection crossSection = new CrossSectionRectangle { Width = _width * 0.001, Height = _height * 0.001 , Material = ConcreteColumn.Member.CrossSection.Material };
                analysisObjects.CrossSections.Add(new Numbered<ICrossSection>(analysisObjects.CrossSections.GetNextNumber(), crossSection));
                // The member's cross-section is replaced before the new column is built, so the
                // new column is constructed from a member that already holds the new section.
                ConcreteColumn.Member.CrossSection = crossSection;

                // The new column wraps the same Member object, so the member and its reference
                // line are shared with the old column.
                ConcreteColumnRectangleData newconcreteColumn = new ConcreteColumnRectangleData(ConcreteColumn.Member, analysisModel);
                newconcreteColumn.ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B");
                newconcreteColumn.NoOfRebarH = _noOfReinfH;
                newconcreteColumn.NoOfRebarW = _noOfReinfW;
                newconcreteColumn.MainD = _mainD * 0.001;
                newconcreteColumn.StirrupD = _stirrupD * 0.001;
                newconcreteColumn.c_nom = _c_nom * 0.001;
                // LengthOverride is set from _lenght whether or not the member has a reference
                // line.
                newconcreteColumn.LengthOverride = _lenght * 0.001;

                newconcreteColumn.Name = ConcreteColumn.Name;

                concreteColumn = newconcreteColumn;


            }
            else if (_useRectangleColumn == false && ConcreteColumn is ConcreteColumnRectangleData)
            {
                AnalysisModel analysisModel = _mainViewModel.AnalysisModel; // Accessing AnalysisModel from your model

                AnalysisObjects analysisObjects = analysisModel.Objects;

                // Diameter comes from the mm value last entered in this view model, converted to
                // metres.
                ICrossSection crossSection = new CrossSectionCircle { Diameter = _diameter * 0.001, Material = ConcreteColumn.Member.CrossSection.Material  };
                analysisObjects.CrossSections.Add(new Numbered<ICrossSection>(analysisObjects.CrossSections.GetNextNumber(), crossSection));
                ConcreteColumn.Member.CrossSection = crossSection;

                ConcreteColumnCircleData newconcreteColumn = new ConcreteColumnCircleData(
                     ConcreteColumn.Member, analysisModel);

                newconcreteColumn.ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B");
                newconcreteColumn.NoOfRebar = _noOfRebarCircle;
                newconcreteColumn.MainD = _mainD * 0.001;
                newconcreteColumn.StirrupD = _stirrupD * 0.001;
                newconcreteColumn.c_nom = _c_nom * 0.001;
                newconcreteColumn.LengthOverride = _lenght * 0.001;
                newconcreteColumn.Name = ConcreteColumn.Name;

                concreteColumn = newconcreteColumn;

            }

            if (concreteColumn != null)
            {
                // The quality class is read from the old column before ConcreteColumn is replaced.
                concreteColumn.QualityClass = ConcreteColumn.QualityClass;
                concreteColumn.ConsiderImperfections = _considerImperfections;
                concreteColumn.CalculateSecondOrderMoments = _calculateSecondOrderMoments;
                concreteColumn.CreepCoefficientCalculation.CreepCoefficient = _creepCoefficient;
                concreteColumn.M0Eqp_per_M0Ed = _mqp_per_med;

                // The design item holding the old column is found by reference and pointed at the
                // new one. The cast requires every item to be a ColumnModel.
                for (int i = 0; i < _mainViewModel.StartViewModel.DesignItems.Count; i++)
                {
                    ColumnModel columnModel = (ColumnModel)_mainViewModel.StartViewModel.DesignItems[i];

                    if (columnModel.ConcreteColumn == ConcreteColumn) //for some reason another than Model will be saved
                    {
                        columnModel.ConcreteColumn = concreteColumn;
                        break;
                    }
                }

                // Assigning runs SetInitialValues, which pushes the new column's values back into
                // the edit properties and recalculates.
                ConcreteColumn = concreteColumn;
            }


        }
        #endregion
        #endregion
        #endregion
    }
}
