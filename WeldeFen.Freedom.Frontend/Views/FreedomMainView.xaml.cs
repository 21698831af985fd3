/*
 * Code-behind for a WPF UserControl whose constructor only loads its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace WeldeFen.Freedom.Frontend.Views
{
    /// <summary>
    /// Interaction logic for FreedomMainView.xaml
    /// </summary>
    public partial class FreedomMainView : UserControl
    {
        public FreedomMainView()
        {
            InitializeComponent();
        }
    }
}
