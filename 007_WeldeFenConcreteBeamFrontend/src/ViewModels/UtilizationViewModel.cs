namespace WeldeFen.ConcreteBeam.Frontend.ViewModels
{
    using System.Windows.Media;
    using WeldeFen.MVVM;
    using MahApps.Metro.IconPacks;
    using MvvmCross.ViewModels;

    /// <summary>
    /// Drives one utilization indicator: the percentage plus the matching icon and colour.
    /// </summary>
    public class UtilizationViewModel : BasicViewModel
    {
        // Fields
        private Brush _utilizationIconForegroundBrush;
        private double _utilization;
        private PackIconMicronsKind _utilizationIcon;

        // Properties
        public Brush UtilizationIconForegroundBrush
        {
            get => this._utilizationIconForegroundBrush;
            set
            {
                this._utilizationIconForegroundBrush = value;
                this.RaisePropertyChanged("UtilizationIconForegroundBrush");
            }
        }

        public double Utilization
        {
            get => this._utilization;
            set
            {
                this._utilization = value;
                // The icon and brush are updated before Utilization is announced, so a binding
                // reacting to it already sees the matching icon.
                this.SetIconAndColor();
                this.RaisePropertyChanged("Utilization");
            }
        }

        public PackIconMicronsKind UtilizationIcon
        {
            get => this._utilizationIcon;
            set
            {
                this._utilizationIcon = value;
                this.RaisePropertyChanged("UtilizationIcon");
            }
        }

        public void SetIconAndColor()
        {
            // Utilization is in percent. Below 100 shows green. Exactly 100 or more shows red, and
            // so does NaN, because the comparison is false.
            if (Utilization < 100)
            {
                UtilizationIcon = (PackIconMicronsKind)68;
                UtilizationIconForegroundBrush = new SolidColorBrush(Colors.Green);
            }
            else
            {
                UtilizationIcon = (PackIconMicronsKind)38;
                UtilizationIconForegroundBrush = new SolidColorBrush(Colors.Red);
            }
        }
    }
}
