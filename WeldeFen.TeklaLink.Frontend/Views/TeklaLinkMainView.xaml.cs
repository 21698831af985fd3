/*
 * Code-behind for the main view, which only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.TeklaLink.Frontend.Views
{
    /// <summary>
    /// Interaction logic for TeklaLinkMainView.xaml
    /// </summary>
    public partial class TeklaLinkMainView : UserControl
    {
        public TeklaLinkMainView()
        {
            InitializeComponent();
        }
    }
}
