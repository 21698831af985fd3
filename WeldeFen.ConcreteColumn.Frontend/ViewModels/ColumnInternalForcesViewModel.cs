/*
 * Wraps one load case of the concrete column design as bindable properties. Axial force and start
 * and end moments entered by the user are multiplied by 1000 and written into the first and last
 * entries of the backend's MemberInternalForces. Every input setter then reruns the ULS
 * calculation. The resulting design moments (multiplied by 0.001) and utilization are copied back,
 * rounded, and the parent design view model is asked to refresh its scatter points.
 */
using WeldeFen.Base.Design;
using WeldeFen.ConcreteColumn.Backend;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace WeldeFen.ConcreteColumn.Frontend.ViewModels
{
    public class ColumnInternalForcesViewModel : MVVM.BasicViewModel
    {
        private ConcreteColumnDesignViewModel _concreteColumnDesignViewModel;
        private DesignCalculationULS _designCalculationULS;
        /// <summary>
        /// Keeps the parent design view model, which is told to redraw after each recalculation,
        /// and the calculation that every input setter writes into and reruns.
        /// </summary>
        public ColumnInternalForcesViewModel(ConcreteColumnDesignViewModel concreteColumnDesignViewModel, DesignCalculationULS designCalculationULS)
        {
            _concreteColumnDesignViewModel = concreteColumnDesignViewModel;
            _designCalculationULS = designCalculationULS;
        }
        int _number;
        public int Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        double _n;
        public double N
        {
            get { return _n; }
            // Axial force belongs to the whole member, so it is written to both the first and the
            // last entry, e.g. entering 250 stores 250000 in each; an empty list makes the indexer
            // and Last() throw.
            set 
            { 
                // The result of SetProperty is ignored, so the backend is updated and recalculated
                // even when the same value is entered again.
                SetProperty(ref _n, value);
                _designCalculationULS.MemberInternalForces[0].N = value * 1000;
                _designCalculationULS.MemberInternalForces.Last().N = value * 1000;
                CalculateAndPostProcess();
            }
        }

        /// <summary>
        /// Calculate must run before the reads below, or they would show the previous results; e.g.
        /// an M_Edy of 45678 becomes 45.678 and is stored as 45.7 by the Mdy setter.
        /// </summary>
        private void CalculateAndPostProcess()
        {
            _designCalculationULS.Calculate();
            Mdy = _designCalculationULS.BucklingResistanceCalculation.M_Edy * 0.001;
            Mdz = _designCalculationULS.BucklingResistanceCalculation.M_Edz * 0.001;
            Utilization = _designCalculationULS.Utilization;
            _concreteColumnDesignViewModel.SetScatterSeriesPoints();
            return;
        }

        double _myStart;
        public double MyStart
        {
            get { return _myStart; }
            set
            {
                SetProperty(ref _myStart, value);
                // Start moments go only to the first entry and end moments only to Last(); with a
                // single entry both target the same object and the last setter called wins.
                _designCalculationULS.MemberInternalForces[0].My = value * 1000;
                CalculateAndPostProcess();
            }
        }

        double _mzStart;
        public double MzStart
        {
            get { return _mzStart; }
            set 
            { 
                SetProperty(ref _mzStart, value);
                _designCalculationULS.MemberInternalForces[0].Mz = value * 1000;
                CalculateAndPostProcess();
            }
        }

        double _myEnd;
        public double MyEnd
        {
            get { return _myEnd; }
            set 
            { 
                SetProperty(ref _myEnd, value);
                _designCalculationULS.MemberInternalForces.Last().My = value * 1000;
                CalculateAndPostProcess();
            }
        }

        double _mzEnd;
        public double MzEnd
        {
            get { return _mzEnd; }
            set 
            { 
                SetProperty(ref _mzEnd, value);
                _designCalculationULS.MemberInternalForces.Last().Mz = value * 1000;
                CalculateAndPostProcess();
            }
        }
        double _mdz;
        public double Mdz
        {
            get
            {
                return _mdz;
            }
            // The value is rounded before SetProperty compares and stores it, so bound controls
            // only ever see one decimal.
            set { SetProperty(ref _mdz, Math.Round(value, 1)); }
        }

        double _mdy;
        public double Mdy
        {
            get
            {
                return _mdy;
            }
            set { SetProperty(ref _mdy, Math.Round(value, 1)); }
        }

        double _utilization;
        public double Utilization
        {
            get { return _utilization; }
            // Two decimals are kept, e.g. 0.87654 is stored as 0.88.
            set { SetProperty(ref _utilization, Math.Round(value, 2)); }
        }
    }
}
