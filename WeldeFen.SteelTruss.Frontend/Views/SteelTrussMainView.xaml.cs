using System.Windows.Controls;

namespace WeldeFen.SteelTruss.Frontend.Views
{
    /// <summary>
    /// Interaction logic for SteelTrussMainView.xaml
    /// </summary>
    public partial class SteelTrussMainView : UserControl
    {
        public SteelTrussMainView()
        {
            InitializeComponent();
        }
    }
}
