using System.Windows.Controls;

namespace WeldeFen.Windload.Frontend.Views
{
    /// <summary>
    /// Interaction logic for WindLoadView.xaml
    /// </summary>
    public partial class WindLoadView : UserControl
    {
        /// <summary>
        /// Only builds the named element tree; all wind load data and commands come from the bound
        /// view model.
        /// </summary>
        public WindLoadView()
        {
            InitializeComponent();
        }
    }
}
