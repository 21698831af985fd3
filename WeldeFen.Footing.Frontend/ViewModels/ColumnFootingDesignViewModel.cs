/*
 * Edits one column footing in the design view. Each input property takes a display value in
 * millimetres, kN or kNm, writes it to FootingData in metres or N and N·m, and reruns the
 * calculation. Assigning FootingData pushes the stored values back through those same setters,
 * multiplying metres by 1000, so loading a footing recalculates once per input. The two selected
 * load groups choose which ULS and SLS_QP calculation holders the force setters edit and the
 * results are read from. After each calculation the outline is redrawn, the splitting utilization
 * is shown in percent and hx and hy are passed on in millimetres.
 */
using WeldeFen.App.ViewModels;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Material;
using WeldeFen.Footing.Backend;
using WeldeFen.MVVM;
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
using System.Linq;
using System.Windows.Input;

namespace WeldeFen.Footing.Frontend.ViewModels
{
    public class ColumnFootingDesignViewModel : BasicViewModel
    {
        private ColumnFootingMainViewModel _mainViewModel;


        /// <summary>
        /// Key into DesignCalculationsULS. The moment and axial force setters and the calculation
        /// pass all index with it, so the current footing must have a holder under this
        /// combination.
        /// </summary>
        private LoadGroup _selectedLoadGroup_ULS;
        public LoadGroup SelectedLoadGroup_ULS { get => _selectedLoadGroup_ULS; set => SetProperty(ref _selectedLoadGroup_ULS, value); }

        public UtilizationViewModel As_min_Utilization { get;} 
        public UtilizationViewModel Splitting_Utilization { get; }
        public UtilizationViewModel Vd_Utilization { get; }
        public UtilizationViewModel Mk_cr_Utilization { get; }

        public DesignInformationViewModel DesignInformationViewModel { get; }

  


        private ColumnFootingData _footingData = null;
        /// <summary>
        /// Setting null only clears the field. Any non-null value runs SetUpUIControls, which
        /// overwrites every input property from the new data and recalculates.
        /// </summary>
        public ColumnFootingData FootingData
        {
            get
            {
                return _footingData;
            }
            set
            {
                _footingData = value;
                if (_footingData != null)
                {
                    SetUpUIControls();
                }
            }
        }

        public Axis[] XAxes { get; set; }

        public Axis[] YAxes { get; set; }

        private LoadGroup _selectedLoadGroup_SLS_QP;
        public LoadGroup SelectedLoadGroup_SLS_QP { get => _selectedLoadGroup_SLS_QP; set => SetProperty(ref _selectedLoadGroup_SLS_QP, value); }

        private double _reinfMainD;

        private double _noOfMainRebar;

        /// <summary>
        /// Diameter entered in mm and stored in metres, e.g. 16 becomes 0.016. Like the other input
        /// setters, this one needs FootingData to be set. It recalculates even when the value is
        /// unchanged, because the result of SetProperty is ignored.
        /// </summary>
        public double ReinfMainD
        {
            get { return _reinfMainD; }
            set
            {
                SetProperty(ref _reinfMainD, value);
                FootingData.d_main = _reinfMainD * 0.001;
                DoCalculationAndPostProsessing();
            }
        }

        private double _reinfSideD;
        public double ReinfSideD
        {
            get { return _reinfSideD; }
            set
            {
                SetProperty(ref _reinfSideD, value);
                FootingData.d_side = _reinfSideD * 0.001;
                DoCalculationAndPostProsessing();
            }
        }


        private double _SideSpacing;

        public double SideSpacing
        {
            get { return _SideSpacing; }
            set
            {
                SetProperty(ref _SideSpacing, value);
                FootingData.s_spacing = _SideSpacing * 0.001;
                DoCalculationAndPostProsessing();
            }
        }

        private double _c_nom;

        public double c_nom
        {
            get { return _c_nom; }
            set
            {
                SetProperty(ref _c_nom, value);
                FootingData.c_nom = _c_nom * 0.001;
                DoCalculationAndPostProsessing();
            }
        }

        private double _height;

        /// <summary>
        /// The height is written to the footing object itself rather than to FootingData's own
        /// fields, e.g. 1000 mm becomes 1.0 m.
        /// </summary>
        public double Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);
                FootingData.ColumnFooting.Height = _height * 0.001;
                DoCalculationAndPostProsessing();
            }
        }

        private double _lx;
        /// <summary>
        /// Raises the change notification directly instead of calling SetProperty. The millimetre
        /// field also drives SetUpCrossSectionShape, so 1600 gives 1.6 m on the footing and an
        /// outline 1600 units wide.
        /// </summary>
        public double Lx
        {
            get
            { return _lx; }
            set
            {
                _lx = value;
                RaisePropertyChanged("Lx");
                FootingData.ColumnFooting.Lx = _lx * 0.001;
                DoCalculationAndPostProsessing();

            }
        }

        private PackIconMicronsKind _vd_UtilizationIcon;
        public PackIconMicronsKind Vd_UtilizationIcon
        {
            get => _vd_UtilizationIcon;
            set
            {
                _vd_UtilizationIcon = value; RaisePropertyChanged("Vd_UtilizationIcon");
            }
        }

        private double _m_edy;
        /// <summary>
        /// The moment in kNm is stored multiplied by 1000, e.g. 250 becomes 250000. It goes on the
        /// support force of the holder that SelectedLoadGroup_ULS selects.
        /// </summary>
        public double M_Edy { get => _m_edy; set { _m_edy = value; RaisePropertyChanged("M_Edy"); ((DesignCalculationHolderFootingULS)FootingData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS]).SupportForce.My = _m_edy * 1000; DoCalculationAndPostProsessing(); } }


        private double _p_Edz;
        public double P_Edz
        {
            get => _p_Edz;
            // Axial load shown in kN with compression positive and stored in N with the support
            // force's sign (compression negative), under the same ULS load-group key.
            set { _p_Edz = value; RaisePropertyChanged("P_Edz"); ((DesignCalculationHolderFootingULS)FootingData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS]).SupportForce.Pz = -_p_Edz * 1000; DoCalculationAndPostProsessing(); }
        }

        private double _m_k_qpy;
        /// <summary>
        /// Uses the same ×1000 conversion as M_Edy, but writes to the SLS_QP holder keyed by
        /// SelectedLoadGroup_SLS_QP.
        /// </summary>
        public double M_k_qpy
        {
            get => _m_k_qpy;
            set { _m_k_qpy = value; RaisePropertyChanged("M_k_qpy"); ((DesignCalculationHolderFootingSLS_QP)FootingData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP]).SupportForce.My = _m_k_qpy * 1000; DoCalculationAndPostProsessing(); }
        }

        private double _ly;
        public double Ly
        {
            get { return _ly; }
            set
            {
                _ly = value;
                RaisePropertyChanged("Ly");
                FootingData.ColumnFooting.Ly = _ly * 0.001;
                DoCalculationAndPostProsessing();

            }
        }


        //MaterialData
        public List<string> ConcreteMaterials { get; set; }
        private string _selectedMaterial;
        /// <summary>
        /// A null value is stored but ends the setter, so no change is raised and the footing keeps
        /// its material. Any other name, such as "C30/37", builds a new MaterialConcrete, provided
        /// FootingData already exists.
        /// </summary>
        public string SelectedMaterial
        {
            get => _selectedMaterial;
            set
            {
                _selectedMaterial = value;

                if (_selectedMaterial == null) return;


                RaisePropertyChanged("SelectedMaterial");


                if (FootingData != null)
                {
                    FootingData.ColumnFooting.Material = new MaterialConcrete(_selectedMaterial);
                    DoCalculationAndPostProsessing();
                }
            }
        }

        private MvxCommand _goBackCommand;
        /// <summary>
        /// The command is created on the first read and the same instance is reused afterwards.
        /// </summary>
        public ICommand GoBackCommand
        {
            get
            {
                if (_goBackCommand == null)
                {
                    _goBackCommand = new MvxCommand(() => GoBack());
                }

                return _goBackCommand;
            }
        }

        public TimeSpan AnimationSpeed { get; }

        private ISeries[] _crossSectionShape;
        /// <summary>
        /// The series' Values must stay the ObservableCollection created in the constructor,
        /// because SetUpCrossSectionShape casts to that type.
        /// </summary>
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



        private double _creepCoefficient;


        /// <summary>
        /// The coefficient is dimensionless, so it is passed on without any unit conversion.
        /// </summary>
        public double CreepCoefficient
        {
            get => _creepCoefficient;
            set
            {
                SetProperty(ref _creepCoefficient, value);
                FootingData.CreepCoefficientCalculation.CreepCoefficient = _creepCoefficient;
                DoCalculationAndPostProsessing();

            }
        }


        private double _w_k_limit;

        /// <summary>
        /// Entered in mm and stored in metres, e.g. 0.3 becomes 0.0003.
        /// </summary>
        public double w_k_limit
        {
            get { return _w_k_limit; }
            set
            {
                SetProperty(ref _w_k_limit, value);
                FootingData.w_k_limit = w_k_limit * 0.001;
                DoCalculationAndPostProsessing();
            }
        }


        private double _rebarSpacing;

        public double RebarSpacing
        {
            get { return _rebarSpacing; }
            set
            {
                SetProperty(ref _rebarSpacing, value);
                FootingData.RebarSpacing = _rebarSpacing * 0.001;
                DoCalculationAndPostProsessing();
            }
        }

        private double _A_s_main;
        public double A_s_main { get => _A_s_main; set => SetProperty(ref _A_s_main, value); }



        public DesignStartViewModelBase DesignStartViewModelBase { get; }

        /// <summary>
        /// Selects the load groups and creates the result view models once. It also prepares an
        /// empty line series and axes starting at 0. FootingData is assigned later, so no
        /// calculation runs here.
        /// </summary>
        public ColumnFootingDesignViewModel(ColumnFootingMainViewModel mainViewModel, DesignStartViewModelBase designStartViewModelBase)
        {
            _mainViewModel = mainViewModel;
            DesignStartViewModelBase = designStartViewModelBase;

            // Combination 1 (ULS) and 2 (SLS_QP) of the module's model, as CreateDefaultItem uses them.
            SelectedLoadGroup_ULS = _mainViewModel.AnalysisModel.Loads.LoadCombinations[1].Value;
            SelectedLoadGroup_SLS_QP = _mainViewModel.AnalysisModel.Loads.LoadCombinations[2].Value;

            As_min_Utilization = new UtilizationViewModel();
            Splitting_Utilization = new UtilizationViewModel();
            Vd_Utilization = new UtilizationViewModel();
            Mk_cr_Utilization = new UtilizationViewModel();
            DesignInformationViewModel = new DesignInformationViewModel();

            ConcreteMaterials = new List<string> { "C12/15", "C16/20", "C20/25", "C25/30", "C30/37", "C35/45", "C40/50", "C45/55", "C50/60", "C55/67", "C60/75", "C70/85", "C80/95", "C90/105" };

            CrossSectionShape = new ISeries[]
            {
                new LineSeries<ObservablePoint>
                {
                    // An ObservableCollection lets the outline be cleared and refilled in place,
                    // and the chart follows the change.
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



        /// <summary>
        /// Draws the footing plan as a closed polyline of five points, with the first corner
        /// repeated at the end to close the rectangle.
        /// </summary>
        private void SetUpCrossSectionShape()
        {


            var points = (ObservableCollection<ObservablePoint>)_crossSectionShape[0].Values;

            points.Clear();

            points.Add(new ObservablePoint(0, 0));
            points.Add(new ObservablePoint(_lx, 0));
            points.Add(new ObservablePoint(_lx, _ly));
            points.Add(new ObservablePoint(0, _ly));
            points.Add(new ObservablePoint(0, 0));

            // Both axes take the larger side as their maximum so they span the same range; a 1600
            // × 1000 footing gives 0 to 1600 on each axis.
            double largerSide = Math.Max(_lx, _ly);

            XAxes[0].MaxLimit = largerSide;
            YAxes[0].MaxLimit = largerSide;
        }

        /// <summary>
        /// The outline is drawn from the view's millimetre fields. Calculate runs before the
        /// holders are read, so the values shown reflect the current inputs.
        /// </summary>
        private void DoCalculationAndPostProsessing()
        {
            SetUpCrossSectionShape();
            FootingData.Calculate();
            var designCalculationULS = (DesignCalculationHolderFootingULS)FootingData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS];
            var designCalculationSLS_QP = (DesignCalculationHolderFootingSLS_QP)FootingData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP];



            // Converts the ratio to percent, e.g. 0.85 becomes 85.
            Splitting_Utilization.Utilization = designCalculationULS.CalculationSplitting.Utilization * 100;

            DesignInformationViewModel.Hx = FootingData.hx * 1000;
            DesignInformationViewModel.Hy = FootingData.hy * 1000;
        }


        private void GoBack()
        {
            _mainViewModel.ChangeToStartView();
        }

        /// <summary>
        /// Both holders are fetched first, so the new data must already hold calculations under
        /// both selected load groups. Each later assignment goes through its setter, writing the
        /// value back to FootingData and recalculating. While Lx is set, the outline still uses the
        /// previous footing's _ly until Ly follows.
        /// </summary>
        private void SetUpUIControls()
        {

            var designCalculationDataULS = (DesignCalculationHolderFootingULS)FootingData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS];
            var designCalculationDataSLS_QP = (DesignCalculationHolderFootingSLS_QP)FootingData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP];

            Lx = _footingData.ColumnFooting.Lx * 1000;
            Ly = _footingData.ColumnFooting.Ly * 1000;
            Height = _footingData.ColumnFooting.Height * 1000;

            // Goes through SelectedMaterial, which replaces the footing's material with a new
            // MaterialConcrete of the same name.
            SelectedMaterial = _footingData.ColumnFooting.Material.Name;

            c_nom = _footingData.c_nom * 1000;


            ReinfMainD = _footingData.d_main * 1000;

            RebarSpacing = _footingData.RebarSpacing * 1000;


            SideSpacing = _footingData.s_spacing * 1000;

            ReinfSideD = _footingData.d_side * 1000;
            w_k_limit = _footingData.w_k_limit * 1000;

            CreepCoefficient = _footingData.CreepCoefficientCalculation.CreepCoefficient;

            M_Edy = designCalculationDataULS.SupportForce.My * 0.001;

            M_k_qpy = designCalculationDataSLS_QP.SupportForce.My * 0.001;

            // The sign is flipped so compression shows as positive; the P_Edz setter negates it
            // again when storing.
            P_Edz = -designCalculationDataULS.SupportForce.Pz * 0.001;


        }

    }
}
