/*
 * Sizes reinforcement for the vertical columns of the imported main model and opens the results as
 * design items. CreateAndOptimizeColumns reads the user's parameters and skips members whose
 * reference line is not vertical or whose cross section is neither rectangular nor circular. For
 * each remaining member it starts from the minimum bar counts and the first selected diameter,
 * then raises counts and diameters until utilisation reaches the limit or the choices run out.
 * CreateAndOptimizeColumn hands the columns, with the main model, to the main view model's Load.
 * OptimizationParametersViewModel holds the bound inputs and turns them into one
 * OptimizationParameters value.
 */
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.ConcreteColumn.Backend;
using WeldeFen.MVVM;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Rhino;
using Rhino.DocObjects;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace WeldeFen.ConcreteColumn.Frontend.ViewModels
{
    public class ConcreteColumnOptimizeViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the columns from the latest run; a run that gets past the rebar-size check clears
        /// it and refills it in member order.
        /// </summary>
        public List<ConcreteColumnDataBase> ColumnData { get; set; } = new List<ConcreteColumnDataBase>();
        public OptimizationParametersViewModel OptParamsViewModel { get; } = new OptimizationParametersViewModel();

        #region ConstructorAndProperties
        public ConcreteColumnOptimizeViewModel(ConcreteColumnMainViewModel mainViewModel) : base(mainViewModel.AppModel.MainLog)
        {
            _mainViewModel = mainViewModel;
        }

        private ConcreteColumnMainViewModel _mainViewModel { get; }
        #endregion ConstructorAndProperties

        #region GoBackCommand
        MvxCommand _goBackCommand;

        public ICommand GoBackCommand
        {
            get
            {
                if (_goBackCommand is null)
                {
                    _goBackCommand = new MvxCommand(GoBack);
                }
                return _goBackCommand;
            }
        }

        /// <summary>
        /// Refreshes the start view's items before switching back to the design view with the
        /// current selection.
        /// </summary>
        private void GoBack()
        {
            _mainViewModel.StartViewModel.UpdateDesignItems();
            _mainViewModel.ChangeToDesignView(_mainViewModel.StartViewModel.SelectedDesignItem);
        }
        #endregion GoBackCommand

        #region CreateAndOptimizeColumnsCommand
        MvxCommand _createAndOptimizeColumnsCommand;

        public ICommand CreateAndOptimizeColumnsCommand
        {
            get
            {
                if (_createAndOptimizeColumnsCommand is null)
                {
                    _createAndOptimizeColumnsCommand = new MvxCommand(CreateAndOptimizeColumn);
                }
                return _createAndOptimizeColumnsCommand;
            }
        }

        /// <summary>
        /// Runs the optimisation and opens its columns as the design items. They refer to the
        /// members of the imported model, so that model becomes the module's model, as on loading.
        /// </summary>
        private void CreateAndOptimizeColumn()
        {
            CreateAndOptimizeColumns();
            // A new list makes the bound results re-read the columns.
            ColumnData = new List<ConcreteColumnDataBase>(ColumnData);
            RaisePropertyChanged(nameof(ColumnData));
            if (ColumnData.Count == 0)
                return;

            var columns = new ConcreteColumnSaveWrapper() { AnalysisModel = _mainViewModel.AppModel.MainModel };
            columns.ColumnData.AddRange(ColumnData);
            // Load replaces all existing design items with the optimised columns, so earlier items
            // are discarded.
            _mainViewModel.Load(columns);
            // Selecting the first item gives the design view a column to show.
            _mainViewModel.StartViewModel.SelectedDesignItem = _mainViewModel.StartViewModel.DesignItems.FirstOrDefault();
        }

        public void CreateAndOptimizeColumns()
        {
            var analysisModel = _mainViewModel.AppModel.MainModel;
            var optParams = OptParamsViewModel.GetOptimizationParameters();
            // This check comes before ColumnData.Clear, so with no sizes selected the previous
            // run's columns stay in the list and CreateAndOptimizeColumn loads them again.
            if (optParams.RebarSizes.Count == 0)
            {
                Log.Error("No Rebar sizes was given. Please selected at least one size before optimization");
                return;
            }

            ColumnData.Clear();
            var count = 0;
            // A missing model returns after the clear, leaving ColumnData empty, so
            // CreateAndOptimizeColumn loads nothing.
            if (analysisModel is null)
            {
                Log.Error("No AnalysisModel was found. Please import model and results from RFEm before optimizing");
                return;
            }
            foreach (var member in analysisModel.Objects.Members.Values)
            {
                var reflinecurve = member.Value.RefLine.GetOutLine();

                // A member counts as vertical when its reference line's end differs from its start
                // by no more than 0.002 in both X and Y; the Z difference is not checked.
                var diag = reflinecurve.PointAtEnd - reflinecurve.PointAtStart;

                if (Math.Abs(diag.X) > 0.002 || Math.Abs(diag.Y) > 0.002)
                {
                    Log.Info($"Member no.{member.Number} was skipped since it was not vertical");
                    continue;
                }

                ConcreteColumnDataBase column;

                if (member.Value.CrossSection is CrossSectionRectangle)
                {

                    // Each column starts at the minimum bar count in each direction and at the
                    // first selected diameter, which is the smallest while the sizes are listed in
                    // ascending order.
                    var recSection = new ConcreteColumnRectangleData(member.Value, analysisModel)
                    {
                        ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B"),
                        QualityClass = optParams.QualityClass,
                        NoOfRebarH = optParams.NoOfRebarH.min,
                        NoOfRebarW = optParams.NoOfRebarW.min,
                        MainD = optParams.RebarSizes[0],
                        StirrupD = optParams.StirrupDiameter,
                        c_nom = optParams.C_nom,
                        Name = member.Number.ToString()
                    };
                    recSection.Calculate();
                    var i = 0;
                    // Each pass raises the H and W counts by RecStep, each one on its own, until
                    // each reaches its maximum. It then moves to the next diameter and resets both
                    // counts. With the defaults (4 to 12, step 1) the counts run 4,4 then 5,5 up
                    // to 12,12 before the diameter changes. A step can carry a count past its
                    // maximum, for example 4, 9, 14 with step 5 and maximum 12; the count is then
                    // no longer below the maximum, so the next diameter is taken.
                    while (recSection.DesignCalculations.Utilization > optParams.UtilizationLimit)
                    {
                        if (recSection.NoOfRebarH < optParams.NoOfRebarH.max || recSection.NoOfRebarW < optParams.NoOfRebarW.max)
                        {
                            if (recSection.NoOfRebarH < optParams.NoOfRebarH.max)
                                recSection.NoOfRebarH += optParams.RecStep;
                            if (recSection.NoOfRebarW < optParams.NoOfRebarW.max)
                                recSection.NoOfRebarW += optParams.RecStep;
                        }
                        else
                        {
                            // After the last diameter at full counts the loop stops, and the
                            // column is kept even though its utilisation is still above the limit.
                            if (i >= optParams.RebarSizes.Count - 1)
                                break;
                            i += 1;
                            recSection.MainD = optParams.RebarSizes[i];
                            recSection.NoOfRebarW = optParams.NoOfRebarW.min;
                            recSection.NoOfRebarH = optParams.NoOfRebarH.min;
                        }
                        recSection.Calculate();
                    }
                    column = recSection;
                }
                else if (member.Value.CrossSection is CrossSectionCircle)
                {
                    // Circular sections follow the same scheme with a single bar count and
                    // CircleStep; with the defaults the count runs 6, 8, and so on up to 18 before
                    // the next diameter.
                    var circSection = new ConcreteColumnCircleData(member.Value, analysisModel)
                    {
                        ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B"),
                        QualityClass = optParams.QualityClass,
                        NoOfRebar = optParams.NoOfRebar.min,
                        MainD = optParams.RebarSizes[0],
                        StirrupD = optParams.StirrupDiameter,
                        c_nom = optParams.C_nom,
                        Name = member.Number.ToString()
                    };
                    circSection.Calculate();
                    var i = 0;
                    while (circSection.DesignCalculations.Utilization > optParams.UtilizationLimit)
                    {
                        if (circSection.NoOfRebar < optParams.NoOfRebar.max)
                        {
                            circSection.NoOfRebar += optParams.CircleStep;
                        }
                        else
                        {
                            if (i >= optParams.RebarSizes.Count - 1)
                                break;
                            i += 1;
                            circSection.MainD = optParams.RebarSizes[i];
                            circSection.NoOfRebar = optParams.NoOfRebar.min;
                        }
                        circSection.Calculate();
                    }
                    column = circSection;
                }
                else continue;
                // Only rectangular and circular members reach here, so count equals the number of
                // columns added in this run.
                ColumnData.Add(column);

                count++;
            }
            Log.Info($"Optimization was finished. Total {count} column were optimized");
        }
        #endregion CreateAndOptimizeColumnsCommand
    }

    /// <summary>
    /// Holds the optimisation inputs bound to the view. Cover and stirrup diameter are whole
    /// numbers that GetOptimizationParameters scales by 0.001.
    /// </summary>
    public class OptimizationParametersViewModel : BasicViewModel
    {
        /// <summary>
        /// Defaults: utilisation limit 0.8, stirrup 8 and cover 35, which become 0.008 and 0.035.
        /// </summary>
        private double _utilizationLimit = 0.8;
        private int _stirrupDiameter = 8;
        private int _c_nom = 35;
        /// <summary>
        /// Class 1 maps to quality class One; any other value maps to Two.
        /// </summary>
        public List<int> QualityClasses { get; } = new() { 1, 2 };
        private int _selectedQualityClass = 2;
        private int _recStep = 1;
        private int _circleStep = 2;
        private int _noOfRebarHMin = 4;
        private int _noOfRebarHMax = 12;
        private int _noOfRebarWMin = 4;
        private int _noOfRebarWMax = 12;
        private int _noOfRebarMin = 6;
        private int _noOfRebarMax = 18;

        public double UtilizationLimit
        {
            get => _utilizationLimit;
            set => SetProperty(ref _utilizationLimit, value);
        }

        public int StirrupDiameter
        {
            get => _stirrupDiameter; set => SetProperty(ref _stirrupDiameter, value);
        }
        public int C_nom { get => _c_nom; set => SetProperty(ref _c_nom, value); }
        public int SelectedQualityClass { get => _selectedQualityClass; set => SetProperty(ref _selectedQualityClass, value); }
        public int RecStep { get => _recStep; set => SetProperty(ref _recStep, value); }
        public int CircleStep { get => _circleStep; set => SetProperty(ref _circleStep, value); }

        public int NoOfRebarHMin { get => _noOfRebarHMin; set => SetProperty(ref _noOfRebarHMin, value); }
        public int NoOfRebarHMax { get => _noOfRebarHMax; set => SetProperty(ref _noOfRebarHMax, value); }
        public int NoOfRebarWMin { get => _noOfRebarWMin; set => SetProperty(ref _noOfRebarWMin, value); }
        public int NoOfRebarWMax { get => _noOfRebarWMax; set => SetProperty(ref _noOfRebarWMax, value); }
        public int NoOfRebarMin { get => _noOfRebarMin; set => SetProperty(ref _noOfRebarMin, value); }
        public int NoOfRebarMax { get => _noOfRebarMax; set => SetProperty(ref _noOfRebarMax, value); }


        /// <summary>
        /// Sizes 20, 25 and 32 start selected. Their order here is the order the optimiser tries
        /// them, so 20 is tried first by default.
        /// </summary>
        public ObservableCollection<Models.RebarSizeModel> Diameters { get; } = new ObservableCollection<Models.RebarSizeModel>
            {
                new Models.RebarSizeModel(false, 12),
                new Models.RebarSizeModel(false, 16),
                new Models.RebarSizeModel(true, 20),
                new Models.RebarSizeModel(true, 25),
                new Models.RebarSizeModel(true, 32)
            };

        /// <summary>
        /// Collects the selected sizes scaled by 0.001 (25 becomes 0.025) in list order. It packs
        /// them with the scaled cover and stirrup, the limit, the quality class, the three min/max
        /// count pairs and the two steps.
        /// </summary>
        public OptimizationParameters GetOptimizationParameters()
        {
            List<double> selDiameters = new();
            foreach (var item in Diameters)
            {
                if (item.IsSelected)
                    selDiameters.Add(item.Size * 0.001);
            }
            return new OptimizationParameters(_c_nom * 0.001,
                                                _stirrupDiameter * 0.001,
                                                _utilizationLimit,
                                                _selectedQualityClass == 1 ? QualityClass.One : QualityClass.Two,
                                                (NoOfRebarHMin, NoOfRebarHMax),
                                                (NoOfRebarWMin, NoOfRebarWMax),
                                                (NoOfRebarMin, NoOfRebarMax),
                                                selDiameters,
                                                _recStep,
                                                _circleStep);
        }
    }
}
