/*
 * Holds the five wall pressures A to E and the three lengths A to C as bindable doubles, and each
 * setter goes through SetProperty so the view is told of every change. WindLoadViewModel owns one
 * instance and copies all eight values into it from WallPressureParameters after each
 * recalculation.
 */
using WeldeFen.MVVM;

namespace WeldeFen.Windload.Frontend.ViewModels
{
    public class WallPressureViewModel : BasicViewModel
    {
        
        /// <summary>
        /// Every value starts at 0 and keeps the value from the owner's last copy until the next
        /// recalculation overwrites it.
        /// </summary>
        private double _APressure;

        public double APressure
        {
            get { return _APressure; }
            set { SetProperty(ref _APressure, value); }
        }

        private double _BPressure;

        public double BPressure
        {
            get { return _BPressure; }
            set { SetProperty(ref _BPressure, value); }
        }

        private double _CPressure;

        public double CPressure
        {
            get { return _CPressure; }
            set { SetProperty(ref _CPressure, value); }
        }

        private double _DPressure;

        public double DPressure
        {
            get { return _DPressure; }
            set { SetProperty(ref _DPressure, value); }
        }

        private double _EPressure;

        public double EPressure
        {
            get { return _EPressure; }
            set { SetProperty(ref _EPressure, value); }
        }


        private double _ALenght;

        public double ALenght
        {
            get { return _ALenght; }
            set { SetProperty(ref _ALenght, value); }
        }

        private double _BLenght;

        public double BLenght
        {
            get { return _BLenght; }
            set { SetProperty(ref _BLenght, value); }
        }

        private double _CLenght;

        public double CLenght
        {
            get { return _CLenght; }
            set { SetProperty(ref _CLenght, value); }
        }



    }
}
