/*
 * Holds a set of double values as bindable properties for display. Each setter stores the value
 * and raises a change notification: some go through the base class's SetProperty, the others
 * assign the field and raise the change by an explicit name on every set, even when the value is
 * the same.
 */
namespace WeldeFen.ConcreteBeam.Frontend.ViewModels
{
    using WeldeFen.MVVM;

    public class DesignInformationViewModel : BasicViewModel
    {
        // Fields
        private double _M_Rd;

        private double _M_Rqp;

        private double _v_Rd;

        private double _eI_ch;

        private double _eI_creep;

        private double _relative_EI_creep;

        private double _relative_EI_ch;

        private double _x_creep;

        private double _x_ch;

        private double _m_cr_0_05;

        private double _m_cr_0_95;

        private double _m_cr_mean;

        private double _relative_Weigth;

        private double _v_Rd_max;

        // Properties
        public double X_creep
        {
            get => this._x_creep;
            set => this.SetProperty(ref this._x_creep, value);
        }

        public double X_ch
        {
            get => this._x_ch;
            set => this.SetProperty(ref this._x_ch, value);
        }

        public double M_cr_0_05
        {
            get => this._m_cr_0_05;
            set => this.SetProperty(ref this._m_cr_0_05, value);
        }

        public double M_cr_0_95
        {
            get => this._m_cr_0_95;
            set => this.SetProperty(ref this._m_cr_0_95, value);
        }

        public double M_cr_mean
        {
            get => this._m_cr_mean;
            set => this.SetProperty(ref this._m_cr_mean, value);
        }

        public double Relative_Weigth
        {
            get => this._relative_Weigth;
            set => this.SetProperty(ref this._relative_Weigth, value);
        }

        /// <summary>
        /// The name passed to RaisePropertyChanged must match the property name exactly; a bound
        /// view listens by that string, so renaming one without the other stops its display
        /// updating.
        /// </summary>
        public double EI_creep
        {
            get => this._eI_creep;
            set
            {
                this._eI_creep = value;
                this.RaisePropertyChanged("EI_creep");
            }
        }

        public double Relative_EI_creep
        {
            get => _relative_EI_creep;
            set
            {
                _relative_EI_creep = value;
                this.RaisePropertyChanged("Relative_EI_creep");
            }
        }

        public double Relative_EI_ch
        {
            get => this._relative_EI_ch;
            set
            {
                this._relative_EI_ch = value;
                this.RaisePropertyChanged("Relative_EI_ch");
            }
        }

        public double EI_ch
        {
            get => this._eI_ch;
            set
            {
                this._eI_ch = value;
                this.RaisePropertyChanged("EI_ch");
            }
        }

        /// <summary>
        /// M_Rd, M_Rqp and V_Rd follow the same explicit pattern, so assigning an equal value still
        /// notifies.
        /// </summary>
        public double M_Rd
        {
            get => this._M_Rd;
            set
            {
                this._M_Rd = value;
                this.RaisePropertyChanged("M_Rd");
            }
        }

        public double M_Rqp
        {
            get => this._M_Rqp;
            set
            {
                this._M_Rqp = value;
                this.RaisePropertyChanged("M_Rqp");
            }
        }

        public double V_Rd
        {
            get => this._v_Rd;
            set
            {
                this._v_Rd = value;
                this.RaisePropertyChanged("V_Rd");
            }
        }

        /// <summary>
        /// V_Rd_max is set through SetProperty like the first group, unlike the V_Rd property above
        /// it.
        /// </summary>
        public double V_Rd_max 
        { 
            get => this._v_Rd_max;
            set => this.SetProperty(ref this._v_Rd_max, value); 
        }

    }
}
