/*
 * Holds Hx and Hy for display and raises change notifications through SetProperty. The design view
 * model fills both values in millimetres from the footing data's hx and hy.
 */
using WeldeFen.MVVM;

namespace WeldeFen.Footing.Frontend.ViewModels
{
    public class DesignInformationViewModel : BasicViewModel
    {

        private double _hx;
        public double Hx
        {
            get => _hx;
            set { SetProperty(ref _hx, value); }
        }

        private double _hy;

        public double Hy
        {
            get => _hy;
            set { SetProperty(ref _hy, value); }
        }

        public DesignInformationViewModel()
        {
        }
    }
}
