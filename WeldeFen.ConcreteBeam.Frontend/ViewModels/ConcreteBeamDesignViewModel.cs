/*
 * Binds the inputs of a rectangular reinforced concrete beam design screen to an RCRectBeamData
 * object and shows its results. Assigning BeamData copies every beam value into the public
 * properties through SetUpUIControls. After that, each input setter scales its display value
 * (lengths by 0.001, degrees to radians, forces by 1000) into BeamData, or into the first internal
 * force of a selected load group, and then calls CalculateAndPostProsess. That method redraws the
 * cross-section outline, runs BeamData.Calculate and copies utilizations, resistances and
 * stiffnesses into the utilization and design-information view models. The ULS and SLS_QP load
 * groups chosen in the constructor are the keys used to look up the beam's calculations.
 */
using WeldeFen.App.ViewModels;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.ConcreteBeam.Backend;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using MahApps.Metro.IconPacks;
using MvvmCross.Commands;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace WeldeFen.ConcreteBeam.Frontend.ViewModels;

/// <summary>
/// ViewModel for de Basic Beam Design
/// </summary>
public class ConcreteBeamDesignViewModel : MVVM.BasicViewModel
{
    #region Fields

    /// <summary>
    /// Input fields hold the values as shown in the view, while BeamData holds them scaled; for
    /// example, _width 300 is stored as CrossSection.Width 0.3.
    /// </summary>
    private double _width;
    private double _height;
    private string _selectedMaterial;
    private ConcreteBeamMainViewModel _mainViewModel;
    private ISeries[] _crossSectionShape;
    private MvxCommand _goBackCommand;
    private double _reinfMainD1;
    private double _noOfMainRebar1;
    private double _reinfStirrupD;
    private double _stirrupSpacing;
    private double _c_nom;
    private RCRectBeamData _beamData;
    private PackIconMicronsKind _vd_UtilizationIcon;
    private double _m_ed;
    private double _v_Ed;
    private double _m_k_qp;
    private double _concreteStrutAngle;
    private double _as_main_Anchored_p;
    private bool _useStirrups;
    private int _noOfRebarsInStirrup;
    private bool _as_NumberOrSpacing;
    private double _rebarSpacing1;
    private LoadGroup _selectedLoadGroup_ULS;
    private LoadGroup _selectedLoadGroup_SLS_QP;
    private double _reinfMainD2;
    private double _noOfMainRebar2;
    private string _selectedQualityClass;
    private double _creepCoefficient;
    private double _w_k_limit;
    private bool _TwoRowsOfMainRebar;
    private double _rebarSpacing2;
    /// <summary>
    /// _A_s_main is only written from the calculated total, scaled by 10^6, and is never copied
    /// into BeamData.
    /// </summary>
    private double _A_s_main;

    #endregion Fields

    #region Public property

    /// <summary>
    /// As_max_Utilization
    /// </summary>
    public UtilizationViewModel As_max_Utilization { get; }

    /// <summary>
    /// Gets as_min_Utilization
    /// </summary>
    public UtilizationViewModel As_min_Utilization { get; }

    public UtilizationViewModel Md_Utilization { get; }

    public UtilizationViewModel Vd_Utilization { get; }

    public UtilizationViewModel Asw_min_Utilization { get; }

    public UtilizationViewModel Mk_cr_Utilization { get; }

    public DesignInformationViewModel DesignInformationViewModel { get; }

    /// <summary>
    /// Assigning a non-null beam runs SetUpUIControls, which pushes each beam value through the
    /// setters below and so recalculates the beam once per setter. A null beam is stored without
    /// updating the inputs, and no change notification is raised for BeamData itself.
    /// </summary>
    public RCRectBeamData BeamData
    {
        get
        {
            return _beamData;
        }
        set
        {
            _beamData = value;
            if (_beamData != null)
            {
                SetUpUIControls();
            }
        }
    }

    /// <summary>
    /// Both axes start at 0 and get the same MaxLimit from SetUpCrossSectionShape.
    /// </summary>
    public Axis[] XAxes { get; set; }

    public Axis[] YAxes { get; set; }

    /// <summary>
    /// Key into BeamData.DesignCalculations.DesignCalculationsULS; changing it recalculates nothing
    /// until the next input change.
    /// </summary>
    public LoadGroup SelectedLoadGroup_ULS
    {
        get
        {
            return _selectedLoadGroup_ULS;
        }
        set
        {
            SetProperty(ref _selectedLoadGroup_ULS, value);
        }
    }

    public LoadGroup SelectedLoadGroup_SLS_QP
    {
        get
        {
            return _selectedLoadGroup_SLS_QP;
        }
        set
        {
            SetProperty(ref _selectedLoadGroup_SLS_QP, value);
        }
    }

    /// <summary>
    /// The second-row inputs write BeamData before the field is updated; a diameter of 16 is stored
    /// as d_main2 = 0.016.
    /// </summary>
    public double ReinfMainD2
    {
        get
        {
            return _reinfMainD2;
        }
        set
        {
            BeamData.d_main2 = value * .001;
            SetProperty(ref _reinfMainD2, value);
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Written as given even when TwoRowsOfMainRebar is off. Toggling that option later resets
    /// n_main2 to 0, or restores it from this field when main rebar is given as a number.
    /// </summary>
    public double NoOfMainRebar2
    {
        get
        {
            return _noOfMainRebar2;
        }
        set
        {
            BeamData.n_main2 = value;
            SetProperty(ref _noOfMainRebar2, value);
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Like the other rebar inputs, this setter recalculates on every assignment, also when
    /// SetProperty finds the value unchanged.
    /// </summary>
    public double ReinfMainD1
    {
        get
        {
            return _reinfMainD1;
        }
        set
        {
            SetProperty(ref _reinfMainD1, value);
            BeamData.d_main1 = _reinfMainD1 * .001;
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Stored in BeamData.n_main1 whatever As_NumberOrSpacing holds; switching to number mode
    /// writes it again from this field.
    /// </summary>
    public double NoOfMainRebar1
    {
        get
        {
            return _noOfMainRebar1;
        }
        set
        {
            SetProperty(ref _noOfMainRebar1, value);
            BeamData.n_main1 = _noOfMainRebar1;
            CalculateAndPostProsess();
        }
    }

    public double ReinfStirrupD
    {
        get
        {
            return _reinfStirrupD;
        }
        set
        {
            SetProperty(ref _reinfStirrupD, value);
            BeamData.d_stirrup = _reinfStirrupD * 0.001;
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Stirrup inputs are passed on whether or not UseStirrups is set; a spacing of 150 becomes
    /// s_spacing 0.15.
    /// </summary>
    public double StirrupSpacing
    {
        get
        {
            return _stirrupSpacing;
        }
        set
        {
            SetProperty(ref _stirrupSpacing, value);
            BeamData.s_spacing = _stirrupSpacing * 0.001;
            CalculateAndPostProsess();
        }
    }

    public double c_nom
    {
        get
        {
            return _c_nom;
        }
        set
        {
            SetProperty(ref _c_nom, value);
            BeamData.c_nom = _c_nom * .001;
            CalculateAndPostProsess();

        }
    }

    /// <summary>
    /// Width and Height raise PropertyChanged directly instead of using SetProperty, so even an
    /// unchanged value notifies the view. The outline drawn by SetUpCrossSectionShape uses these
    /// unscaled values.
    /// </summary>
    public double Width
    {
        get { return _width; }
        set
        {
            _width = value;
            RaisePropertyChanged("Width");
            BeamData.CrossSection.Width = _width * .001;
            CalculateAndPostProsess();
        }
    }

    public PackIconMicronsKind Vd_UtilizationIcon
    {
        get
        {
            return _vd_UtilizationIcon;
        }

        set
        {
            _vd_UtilizationIcon = value;
            RaisePropertyChanged("Vd_UtilizationIcon");
        }
    }

    /// <summary>
    /// Writes into InternalForces[0] of the ULS calculation for the selected load group, so M_Ed
    /// and V_Ed edit the first force entry only. The value is multiplied by 1000, so 120 becomes My
    /// = 120000.
    /// </summary>
    public double M_Ed
    {
        get
        {
            return _m_ed;
        }

        set
        {
            _m_ed = value;
            RaisePropertyChanged("M_Ed");
            DesignCalculationULS cals = (DesignCalculationULS)BeamData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS];
            cals.InternalForces[0].My = _m_ed * 1000;
            CalculateAndPostProsess();

        }
    }

    public double V_Ed
    {
        get
        {
            return _v_Ed;
        }

        set
        {
            _v_Ed = value;
            RaisePropertyChanged("V_Ed");
            DesignCalculationULS cals = (DesignCalculationULS)BeamData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS];
            cals.InternalForces[0].Vz = _v_Ed * 1000;
            CalculateAndPostProsess();

        }
    }

    /// <summary>
    /// Follows the same pattern against the SLS_QP calculation of SelectedLoadGroup_SLS_QP: 80
    /// becomes My = 80000 in its first internal force.
    /// </summary>
    public double M_k_qp
    {
        get
        {
            return _m_k_qp;
        }

        set
        {
            _m_k_qp = value;
            RaisePropertyChanged("M_k_qp");
            DesignCalculationSLS_QP cals = (DesignCalculationSLS_QP)BeamData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP];
            cals.InternalForces[0].My = _m_k_qp * 1000;
            CalculateAndPostProsess();
        }
    }

    public double Height
    {
        get { return _height; }
        set
        {
            _height = value;
            RaisePropertyChanged("Height");
            BeamData.CrossSection.Height = _height * .001;
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Converted from degrees to radians, so 45 becomes Theta = π/4 ≈ 0.785; SetUpUIControls
    /// converts back with 180/π.
    /// </summary>
    public double ConcreteStrutAngle
    {
        get { return _concreteStrutAngle; }
        set
        {
            SetProperty(ref _concreteStrutAngle, value);
            BeamData.Theta = (Math.PI / 180 * _concreteStrutAngle);
            CalculateAndPostProsess();
        }
    }
    /// <summary>
    /// Each entry is passed as the name to the MaterialConcrete constructor when it is selected.
    /// </summary>
    public List<string> ConcreteMaterials { get; set; }

    /// <summary>
    /// The entry "3" has no branch of its own in SelectedQualityClass and falls through to
    /// QualityClass.BombShelter, and SetUpUIControls shows BombShelter as "3".
    /// </summary>
    public List<string> QualityClasses { get; set; }

    public string SelectedMaterial
    {
        get { return _selectedMaterial; }
        set
        {
            _selectedMaterial = value;

            // A null selection is stored in the field but raises no notification and leaves the
            // beam untouched.
            if (_selectedMaterial == null)
            {
                return;
            }

            RaisePropertyChanged("SelectedMaterial");
            // The beam's own material is kept, so loading a beam or reselecting it adds no entry.
            if (BeamData?.CrossSection.Material.Name == _selectedMaterial)
            {
                return;
            }
            // The new material is registered in the model's material list under GetNextNumber
            // before BeamData is checked, so a selection made with no beam still adds an entry.
            MaterialConcrete newMaterial = new MaterialConcrete(_selectedMaterial);
            _mainViewModel.AnalysisModel.Objects.Materials.Add(new Numbered<IMaterial>(_mainViewModel.AnalysisModel.Objects.Materials.GetNextNumber(), newMaterial));

            if (BeamData == null)
            {
                return;
            }

            BeamData.CrossSection.Material = newMaterial;
            // The new material starts at gamma_M = 1.5; the beam's quality class writes its own
            // factor into it.
            BeamData.QualityClass = BeamData.QualityClass;
            CalculateAndPostProsess();
        }
    }

    public string SelectedQualityClass
    {
        get { return _selectedQualityClass; }
        set
        {
            // The field and notification are updated before the beam check, so the choice is kept
            // even when no beam is loaded.
            SetProperty(ref _selectedQualityClass, value);

            try
            {
                if (BeamData == null)
                {
                    return;
                }

                // Any string other than "1", "2" or "Acc" maps to BombShelter.
                if (_selectedQualityClass == "1")
                {
                    BeamData.QualityClass = QualityClass.One;
                }
                else if (_selectedQualityClass == "2")
                {
                    BeamData.QualityClass = QualityClass.Two;
                }
                else if (_selectedQualityClass == "Acc")
                {
                    BeamData.QualityClass = QualityClass.Acc;
                }
                else
                {
                    BeamData.QualityClass = QualityClass.BombShelter;
                }
                // An exception from the recalculation is written to the log, as the previous
                // results stay on screen.
                CalculateAndPostProsess();
            }
            catch (Exception e)
            {
                _mainViewModel.Log.Error("The beam could not be recalculated for quality class " + _selectedQualityClass + ".", e);
            }
        }
    }

    /// <summary>
    /// Command for navigating back to StartView
    /// </summary>
    public ICommand GoBackCommand
    {
        // Created once on first read and reused afterwards.
        get
        {
            if (_goBackCommand == null)
            {
                _goBackCommand = new MvxCommand(GoBack);
            }

            return _goBackCommand;
        }
    }

    /// <summary>
    /// Standardvalue how long animations will take inside graphs.
    /// </summary>
    public TimeSpan AnimationSpeed { get; }

    public ISeries[] CrossSectionShape
    {
        get
        {
            return _crossSectionShape;
        }

        set
        {
            SetProperty(ref _crossSectionShape, value);
        }
    }
    /// <summary>
    /// Passed to AnchoredAsPercentage unscaled.
    /// </summary>
    public double As_main_Anchored_p
    {
        get { return _as_main_Anchored_p; }
        set
        {
            SetProperty(ref _as_main_Anchored_p, value);
            BeamData.AnchoredAsPercentage = _as_main_Anchored_p;
            CalculateAndPostProsess();
        }
    }
    public bool UseStirrups
    {
        get { return _useStirrups; }
        set
        {
            SetProperty(ref _useStirrups, value);
            BeamData.UseShearReinforcement = value;
            CalculateAndPostProsess();
        }
    }

    public int NoOfRebarsInStirrup
    {
        get { return _noOfRebarsInStirrup; }
        set
        {
            SetProperty(ref _noOfRebarsInStirrup, value);
            BeamData.NoOfShearRebars = _noOfRebarsInStirrup;
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Stored unscaled in the beam's CreepCoefficientCalculation.
    /// </summary>
    public double CreepCoefficient
    {
        get { return _creepCoefficient; }
        set
        {
            SetProperty(ref _creepCoefficient, value);
            BeamData.CreepCoefficientCalculation.CreepCoefficient = _creepCoefficient;
            CalculateAndPostProsess();
        }
    }
    public double w_k_limit
    {
        get { return _w_k_limit; }
        set
        {
            SetProperty(ref _w_k_limit, value);
            // Read back through the property getter, which returns the value SetProperty just
            // stored; 0.3 becomes 0.0003.
            BeamData.w_k_limit = w_k_limit * 0.001;
            CalculateAndPostProsess();
        }
    }


    /// <summary>
    /// Turning the second row on restores its number or spacing from this view model's fields,
    /// depending on As_NumberOrSpacing. Turning it off sets n_main2 to 0 and RebarSpacing2 to
    /// double.MaxValue.
    /// </summary>
    public bool TwoRowsOfMainRebar
    {
        get { return _TwoRowsOfMainRebar; }
        set
        {
            SetProperty(ref _TwoRowsOfMainRebar, value);
            BeamData.TwoRowsOfMainRebar = _TwoRowsOfMainRebar;

            if (_TwoRowsOfMainRebar)
            {
                if (_as_NumberOrSpacing)
                {
                    BeamData.n_main2 = _noOfMainRebar2;
                }
                else
                {
                    // A zero spacing is stored as double.MaxValue rather than 0, the same value
                    // used when the second row is off.
                    if (_rebarSpacing2 == 0)
                        BeamData.RebarSpacing2 = double.MaxValue;
                    else
                    {
                        BeamData.RebarSpacing2 = _rebarSpacing2 * 0.001;
                    }
                }
            }
            else
            {
                BeamData.RebarSpacing2 = double.MaxValue;
                BeamData.n_main2 = 0;
            }

            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// True means main rebar is given as a count, so BeamData.MainRebarGivenAsSpacing receives the
    /// inverse. Only the first row's active value is rewritten from its field; for example, a
    /// spacing of 100 becomes RebarSpacing1 = 0.1.
    /// </summary>
    public bool As_NumberOrSpacing
    {
        get { return _as_NumberOrSpacing; }
        set
        {
            SetProperty(ref _as_NumberOrSpacing, value);
            BeamData.MainRebarGivenAsSpacing = !_as_NumberOrSpacing;

            if (_as_NumberOrSpacing)
            {
                BeamData.n_main1 = _noOfMainRebar1;

            }
            else
            {
                BeamData.RebarSpacing1 = _rebarSpacing1 * 0.001;
            }
            CalculateAndPostProsess();
        }
    }
    public double RebarSpacing1
    {
        get { return _rebarSpacing1; }
        set
        {
            SetProperty(ref _rebarSpacing1, value);
            BeamData.RebarSpacing1 = _rebarSpacing1 * 0.001;
            CalculateAndPostProsess();
        }
    }
    
    /// <summary>
    /// Unlike TwoRowsOfMainRebar, this setter stores 0 as 0 and writes whether or not the second
    /// row is on.
    /// </summary>
    public double RebarSpacing2
    {
        get { return _rebarSpacing2; }
        set
        {
            SetProperty(ref _rebarSpacing2, value);
            BeamData.RebarSpacing2 = _rebarSpacing2 * 0.001;
            CalculateAndPostProsess();
        }
    }

    /// <summary>
    /// Output only: filled by CalculateAndPostProsess from BeamData.A_s_main_tot times 10^6, so
    /// 0.000942 becomes 942.
    /// </summary>
    public double A_s_main
    {
        get
        { return _A_s_main; }
        set
        {
            SetProperty(ref _A_s_main, value);
        }
    }

    public DesignStartViewModelBase DesignStartViewModelBase { get; }


    #endregion Public property

    #region Construction

    /// <summary>
    /// Builds the result view models and chart objects but leaves BeamData null; the input setters
    /// that write into BeamData rely on a beam being assigned first.
    /// </summary>
    public ConcreteBeamDesignViewModel(ConcreteBeamMainViewModel mainViewModel, DesignStartViewModelBase designStartViewModelBase)
    {
        _mainViewModel = mainViewModel;
        DesignStartViewModelBase = designStartViewModelBase;

        // Combination 1 (ULS) and 2 (SLS_QP) of the module's model, as CreateDefaultItem uses them.
        SelectedLoadGroup_ULS = _mainViewModel.AnalysisModel.Loads.LoadCombinations[1].Value;
        SelectedLoadGroup_SLS_QP = _mainViewModel.AnalysisModel.Loads.LoadCombinations[2].Value;

        As_max_Utilization = new UtilizationViewModel();
        As_min_Utilization = new UtilizationViewModel();
        Md_Utilization = new UtilizationViewModel();
        Vd_Utilization = new UtilizationViewModel();
        Asw_min_Utilization = new UtilizationViewModel();
        Mk_cr_Utilization = new UtilizationViewModel();
        DesignInformationViewModel = new DesignInformationViewModel();

        // Material names offered to the view; selecting one other than the beam's own creates a
        // new MaterialConcrete of that name.
        ConcreteMaterials = new List<string> { "C12/15", "C16/20", "C20/25", "C25/30", "C30/37", "C35/45", "C40/50", "C45/55", "C50/60", "C55/67", "C60/75", "C70/85", "C80/95", "C90/105" };
        QualityClasses = new List<string> { "1", "2", "3", "Acc" };

        // One black outline series whose ObservableCollection is refilled in place by
        // SetUpCrossSectionShape, which casts Values back to that type.
        CrossSectionShape = new ISeries[]
        {
            new LineSeries<ObservablePoint>
            {
                Values = new ObservableCollection<ObservablePoint>(),
                Stroke = new SolidColorPaint(SKColors.Black) { StrokeThickness = 2 },
                Fill = null,
                GeometrySize = 0,
                LineSmoothness = 0,
            }
        };
        XAxes = new[] { new Axis { MinLimit = 0 } };
        YAxes = new[] { new Axis { MinLimit = 0 } };
    }

    #endregion Construction

    #region Private methods


    /// <summary>
    /// Draws the section as a closed rectangle of five points, the last repeating (0, 0). Both axes
    /// get the larger side as their maximum so the chart stays square; for example, 300 by 500
    /// gives axes from 0 to 500.
    /// </summary>
    private void SetUpCrossSectionShape()
    {
        var pts = (ObservableCollection<ObservablePoint>)CrossSectionShape[0].Values;
        pts.Clear();

        pts.Add(new ObservablePoint(0, 0));
        pts.Add(new ObservablePoint(Width, 0));
        pts.Add(new ObservablePoint(Width, Height));
        pts.Add(new ObservablePoint(0, Height));
        pts.Add(new ObservablePoint(0, 0));

        double max = Math.Max(Width, Height);

        XAxes[0].MaxLimit = max;
        YAxes[0].MaxLimit = max;
    }

    /// <summary>
    /// Runs after every input change: redraws the outline, recalculates the beam, then reads
    /// results from the calculations of the two selected load groups, using index 0 of each result
    /// list. Utilizations are scaled by 100, so 0.85 shows as 85.
    /// </summary>
    private void CalculateAndPostProsess()
    {
        SetUpCrossSectionShape();
        BeamData.Calculate();

        // The as casts yield null if a stored calculation is of another type, so both groups must
        // map to the matching calculation classes.
        DesignCalculationULS uls_cals = BeamData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS] as DesignCalculationULS;
        DesignCalculationSLS_QP sls_cals = BeamData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP] as DesignCalculationSLS_QP;

        Md_Utilization.Utilization = uls_cals.BendingResistanceCalcs[0].Utilization * 100;
        Vd_Utilization.Utilization = uls_cals.ShearResistanceCalcs[0].Utilization * 100;
        Mk_cr_Utilization.Utilization = sls_cals.Utilization * 100;

        As_min_Utilization.Utilization = uls_cals.MinimumBendingReinforcementCalcs[0].Utilization * 100;
        As_max_Utilization.Utilization = uls_cals.MaximumBendingReinforcementCalcs[0].Utilization * 100;
        Asw_min_Utilization.Utilization = uls_cals.MinimumShearReinforcementCalcs[0].Utilization * 100;

        // Resistances are scaled by 0.001 to match the scale of the inputs, so M_Rd 150000 shows
        // as 150.
        DesignInformationViewModel.M_Rd = uls_cals.BendingResistanceCalcs[0].M_Rd * .001;
        DesignInformationViewModel.M_Rqp = sls_cals.CrackWidthCalculations[0].M_Rqp * .001;

        DesignInformationViewModel.M_cr_mean = BeamData.M_cr_mean * .001;
        DesignInformationViewModel.M_cr_0_95 = BeamData.M_cr_0_95 * .001;
        DesignInformationViewModel.M_cr_0_05 = BeamData.M_cr_0_05 * .001;

        DesignInformationViewModel.V_Rd = uls_cals.ShearResistanceCalcs[0].V_Rd * .001;
        DesignInformationViewModel.V_Rd_max = uls_cals.ShearResistanceCalcs[0].V_Rd_max * .001;

        // Stiffnesses are scaled by 10^-6, and the depth values X_ch and X_creep by 1000.
        DesignInformationViewModel.EI_creep = BeamData.DesignCalculations.StiffnessCalculations.EI_Creep * Math.Pow(10, -6);
        DesignInformationViewModel.EI_ch = BeamData.DesignCalculations.StiffnessCalculations.EI_Ch * Math.Pow(10, -6);

        DesignInformationViewModel.Relative_EI_ch = BeamData.DesignCalculations.StiffnessCalculations.Relative_EI_ch;
        DesignInformationViewModel.Relative_EI_creep = BeamData.DesignCalculations.StiffnessCalculations.Relative_EI_creep;

        A_s_main = BeamData.A_s_main_tot * Math.Pow(10, 6);

        DesignInformationViewModel.Relative_Weigth = BeamData.RelativeWeigthRebar;

        DesignInformationViewModel.X_ch = BeamData.DesignCalculations.StiffnessCalculations.X_ch * 1000;
        DesignInformationViewModel.X_creep = BeamData.DesignCalculations.StiffnessCalculations.X_creep * 1000;
    }

    /// <summary>
    /// Go back to StartView
    /// </summary>
    private void GoBack()
    {
        _mainViewModel.ChangeToStartView();
    }

    #endregion Private methods

    /// <summary>
    /// Copies the stored beam into every input property, and each setter writes its value back to
    /// BeamData and recalculates. TwoRowsOfMainRebar and As_NumberOrSpacing run after the counts
    /// and spacings, so they restore BeamData from fields that already hold this beam's values, and
    /// the loads come last.
    /// </summary>
    private void SetUpUIControls()
    {
        DesignCalculationULS cals = BeamData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS] as DesignCalculationULS;
        DesignCalculationSLS_QP cals_qp = BeamData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP] as DesignCalculationSLS_QP;

        // Each quality class is shown as the string that SelectedQualityClass maps back to it.
        SelectedQualityClass = _beamData.QualityClass == QualityClass.One ? "1" : _beamData.QualityClass == QualityClass.Two ? "2" : _beamData.QualityClass == QualityClass.Acc ? "Acc" : "3";
        // Geometry is scaled by 1000 for display and the setters divide again, so 0.3 shows as 300
        // and is written back as 0.3.
        Width = (_beamData.CrossSection.Width * 1000);
        Height = (_beamData.CrossSection.Height * 1000);

        SelectedMaterial = _beamData.CrossSection.Material.Name;
        As_main_Anchored_p = _beamData.AnchoredAsPercentage;
        c_nom = (_beamData.c_nom * 1000);
        ReinfMainD1 = _beamData.d_main1 * 1000;
        ReinfMainD2 = _beamData.d_main2 * 1000;
        NoOfMainRebar1 = _beamData.n_main1;
        NoOfMainRebar2 = _beamData.n_main2;

        RebarSpacing1 = (_beamData.RebarSpacing1 * 1000);
        RebarSpacing2 = (_beamData.RebarSpacing2 * 1000);

        TwoRowsOfMainRebar = _beamData.TwoRowsOfMainRebar;
        As_NumberOrSpacing = !_beamData.MainRebarGivenAsSpacing;

        StirrupSpacing = (_beamData.s_spacing * 1000);
        ReinfStirrupD = (_beamData.d_stirrup * 1000);
        NoOfRebarsInStirrup = _beamData.NoOfShearRebars;
        ConcreteStrutAngle = (_beamData.Theta * 180 / Math.PI);

        UseStirrups = _beamData.UseShearReinforcement;
        
        w_k_limit = (_beamData.w_k_limit * 1000);

        CreepCoefficient = _beamData.CreepCoefficientCalculation.CreepCoefficient;
        // Loads are read from InternalForces[0] and scaled by 0.001, the inverse of the M_Ed,
        // M_k_qp and V_Ed setters.
        M_Ed = cals.InternalForces[0].My * .001;
        M_k_qp = cals_qp.InternalForces[0].My * .001;
        V_Ed = cals.InternalForces[0].Vz * .001;
    }
}
