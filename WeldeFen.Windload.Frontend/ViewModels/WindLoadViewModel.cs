/*
 * Drives a wind load page where inputs such as height, terrain category, design life, area and
 * internal pressure coefficients are bindable properties whose setters rerun the backend
 * calculations. CalculateWindLoad pushes design life, category and height into WindloadParameters,
 * takes the peak pressure as Q_p, redraws the red marker and then recomputes wall pressures. Those
 * wall pressures are copied into the shared WallPressureViewModel. The six chart series keep their
 * point collections, which are cleared and refilled in place. A command copies a screenshot of a
 * given element to the clipboard.
 */
using WeldeFen.App.Helpers;
using WeldeFen.MVVM;
using WeldeFen.Windload.Backend;
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Painting;
using MvvmCross.Commands;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace WeldeFen.Windload.Frontend.ViewModels
{
    /// <summary>
    /// Recalculation runs on every input setter; the constructor makes WindLoadParameters,
    /// WallPressures and the chart series before any input is set.
    /// </summary>
    public class WindLoadViewModel : BaseViewModel
    {
        /// <summary>
        /// The layout is fixed at six series, each with an
        /// ObservableCollection&lt;ObservablePoint&gt; as Values. SetQ_pCurve and SetWindLoadCurve
        /// cast to that type and use index 5 directly, so any array assigned through WindLoad must
        /// keep this shape.
        /// </summary>
        private ISeries[] _windLoad;

        public WindLoadViewModel()
        {
            WindLoadParameters = new WindloadParameters();
            WallPressures = new WallPressureViewModel();
            // The loop below reads names 0 to 4, so the enum needs at least five names.
            TerrainCategories = new List<string>(Enum.GetNames(typeof(TerrainCategory)));

            // Series 0 to 4 are the terrain category curves, series 5 the q_p marker.
            _windLoad = new ISeries[6];
            // GeometrySize 0 draws bare lines with no point markers, and a null Fill leaves the
            // area under each curve empty.
            for (int i = 0; i < 5; i++)
            {
                _windLoad[i] = new LineSeries<ObservablePoint>
                {
                    Name = TerrainCategories[i],
                    Values = new ObservableCollection<ObservablePoint>(),
                    Fill = null,
                    GeometrySize = 0
                };
            }
            // A red stroke of width 2 with LineSmoothness 0 keeps the L-shaped marker's corner
            // sharp.
            _windLoad[5] = new LineSeries<ObservablePoint>
            {
                Name = "q_p",
                Values = new ObservableCollection<ObservablePoint>(),
                Fill = null,
                Stroke = new SolidColorPaint(SKColors.Red, 2),
                LineSmoothness = 0
            };

            // MinLimit 0 on both axes puts the marker's ends at (0, Height) and (Q_p, 0) on the
            // axes.
            XAxesWindLoad = new Axis[] { new Axis { Name = "q_p [kN/m²]", MinLimit = 0 } };
            YAxesWindLoad = new Axis[] { new Axis { Name = "z [m]", MinLimit = 0 } };

            // Fields are set directly rather than through the setters, so no recalculation runs
            // per input. A single CalculateWindLoad and SetWindLoadCurves follow once all inputs
            // are in place, and both need WindLoadParameters, WallPressures and the series above
            // to exist already.
            _height = 10;
            _windwardLenght = 10;
            _perpToWindLenght = 20;
            _area = 10;
            _c_pi_plus = 0.2;
            _c_pi_minus = -0.3;
            _designLife = 50;
            _terrainCategoryIndex = (int)TerrainCategory.II;
            _terrainCategory = TerrainCategory.II;

            CalculateWindLoad();
            SetWindLoadCurves();
        }

        public WindloadParameters WindLoadParameters { get; set; }
        public WallPressureParameters WallPressureParameters { get; set; }

        public Axis[] XAxesWindLoad { get; set; }
        public Axis[] YAxesWindLoad { get; set; }

        public ISeries[] WindLoad
        {
            get { return _windLoad; }
            set { SetProperty(ref _windLoad, value); }
        }

        private double _area;

        public double Area
        {
            get { return _area; }
            set 
            { 
                SetProperty(ref _area, value); 
                // Area only affects wall pressures, so Q_p and the chart are left unchanged.
                CalculateWallPressures();
            }
        }

        public WallPressureViewModel WallPressures { get; }

        private int _terrainCategoryIndex;

        public int TerrainCategoryIndex
        {
            get { return _terrainCategoryIndex; }
            set 
            { 
                SetProperty(ref _terrainCategoryIndex, value);
                // The list position is cast straight to the enum, so index i selects the category
                // whose underlying value is i.
                TerrainCategory = (TerrainCategory)_terrainCategoryIndex;
            }
        }
        
        private TerrainCategory _terrainCategory;
        public List<string> TerrainCategories { get; set; }

        public TerrainCategory TerrainCategory
        {
            get { return _terrainCategory; }
            set
            {
                // The value is stored without SetProperty, so this setter raises no change notice
                // of its own. It only reruns CalculateWindLoad, which updates Q_p, the marker and
                // the wall pressures but not the five category curves.
                _terrainCategory = value;
                CalculateWindLoad();
            }
        }

        /// <summary>
        /// Only the constructor and the DesignLife setter call this, so the curves follow design
        /// life but not height or the selected category.
        /// </summary>
        private void SetWindLoadCurves()
        {
            List<(double z, double q_p, double v_p, double v_m)> list;
            // Fills chart series 0 to 4 with one curve per terrain category, in the order
            // Zero, I, II, III, IV. Series 5 is kept for the q_p marker.
            list = WindLoadParameters.CalculateAll_q_p_values(TerrainCategory.Zero);
            SetWindLoadCurve(list, 0); //0
            list = WindLoadParameters.CalculateAll_q_p_values(TerrainCategory.I);
            SetWindLoadCurve(list, 1);//1
            list = WindLoadParameters.CalculateAll_q_p_values(TerrainCategory.II);
            SetWindLoadCurve(list, 2);//2
            list = WindLoadParameters.CalculateAll_q_p_values(TerrainCategory.III);
            SetWindLoadCurve(list, 3);//3
            list = WindLoadParameters.CalculateAll_q_p_values(TerrainCategory.IV);
            SetWindLoadCurve(list, 4); //4   
        }

        private void CalculateWindLoad()
        {
            // Inputs must be pushed before Calculate runs. Q_p must then be set before SetQ_pCurve
            // and CalculateWallPressures, since both read it.
            WindLoadParameters.DesignLife = _designLife;
            WindLoadParameters.TerrainCategory = TerrainCategory;
            WindLoadParameters.Calculate(Height);
            // The 0.001 factor brings q_p to the kN/m² of the X axis, so 800 becomes 0.8.
            Q_p = WindLoadParameters.q_p * 0.001;
            SetQ_pCurve();
            CalculateWallPressures();
        }

        private double _c_pi_plus;

        public double C_Pi_Plus
        {
            get { return _c_pi_plus; }
            set 
            { 
                SetProperty(ref _c_pi_plus, value);
                CalculateWallPressures();
            }
        }

        private double _c_pi_minus;

        public double C_Pi_Minus
        {
            get { return _c_pi_minus; }
            set 
            { 
                SetProperty(ref _c_pi_minus, value);
                CalculateWallPressures();
            }
        }

        private double _windwardLenght;

        public double WindWardLenght
        {
            get { return _windwardLenght; }
            set 
            { 
                SetProperty(ref _windwardLenght, value);
                CalculateWallPressures();
            }
        }

        private double _perpToWindLenght;

        public double PerpToWindLenght
        {
            get { return _perpToWindLenght; }
            set 
            { 
                SetProperty(ref _perpToWindLenght, value);
                CalculateWallPressures();
            }
        }

        private double _height;

        public double Height
        {
            get { return _height; }
            set
            {
                SetProperty(ref _height, value);
                // Height feeds Calculate, so a change reruns Q_p, the marker and the wall
                // pressures.
                CalculateWindLoad();
            }
        }

        private double _q_p;

        public double Q_p
        {
            get { return _q_p; }
            // Setting Q_p from outside updates neither the marker nor the wall pressures.
            set { SetProperty(ref _q_p, value); }
        }

        private void CalculateWallPressures()
        {
            // A fresh WallPressureParameters is built from the current Q_p, geometry and c_pi
            // values on each call, and the previous one is dropped.
            WallPressureParameters = new WallPressureParameters(Q_p, Height,WindWardLenght, PerpToWindLenght, Area, C_Pi_Plus, C_Pi_Minus);
            SetWallPressures();
        }


        private void SetWallPressures()
        {
            // Values are copied field by field so each WallPressures property raises its own
            // change notice. The instance itself stays the same, since WallPressures has no
            // setter.
            WallPressures.ALenght = WallPressureParameters.ALenght;
            WallPressures.BLenght = WallPressureParameters.BLenght;
            WallPressures.CLenght = WallPressureParameters.CLenght;
            WallPressures.APressure = WallPressureParameters.APressure;
            WallPressures.BPressure = WallPressureParameters.BPressure;
            WallPressures.CPressure = WallPressureParameters.CPressure;
            WallPressures.DPressure = WallPressureParameters.DPressure;
            WallPressures.EPressure = WallPressureParameters.EPressure;
        }

        private double _designLife;

        public double DesignLife
        {
            get { return _designLife; }
            set 
            { 
                SetProperty(ref _designLife, value);
                CalculateWindLoad();
                // Design life changes every curve, so unlike Height it also redraws the five
                // category curves after the marker.
                SetWindLoadCurves();
            }
        }

        private void SetQ_pCurve()
        {
            // Three points draw an L, across at the current height to Q_p and then down to the X
            // axis. With Height 10 and Q_p 0.8 the points are (0,10), (0.8,10) and (0.8,0).
            var values = (ObservableCollection<ObservablePoint>)_windLoad[5].Values;
            values.Clear();
            values.Add(new ObservablePoint(0, Height));
            values.Add(new ObservablePoint(Q_p, Height));
            values.Add(new ObservablePoint(Q_p, 0));
        }

        private void SetWindLoadCurve(List<(double z, double q_p, double v_p, double v_m)> windvalues, int index)
        {
            // Clearing and refilling the same collection lets the chart update in place. The order
            // of windvalues sets the order in which the line is drawn.
            var values = (ObservableCollection<ObservablePoint>)_windLoad[index].Values;
            values.Clear();
            foreach (var item in windvalues)
            {
                // Plots q_p, scaled by 0.001 on X against height on Y.
                values.Add(new ObservablePoint(item.q_p * 0.001, item.z));
            }
        }

        private MvxCommand<FrameworkElement> _takeAScreenShotCommand;
        public ICommand TakeAScreenShotCommand
        {
            get
            {
                // The command is created on first read and the same instance is returned after
                // that.
                if (_takeAScreenShotCommand == null)
                    _takeAScreenShotCommand = new MvxCommand<FrameworkElement>(TakeAScreenShot);
                return _takeAScreenShotCommand;
            }
        }


        private void TakeAScreenShot(FrameworkElement parameter)
        {
            // A null element is ignored; otherwise the captured image replaces the clipboard
            // content.
            if (parameter != null)
            {
                Clipboard.SetImage(GeneralHelper.CaptureScreenshot(parameter));

            }
        }



    }
}
