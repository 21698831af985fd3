/*
 * Code-behind that only loads the view's XAML markup through InitializeComponent and holds no
 * further logic.
 */
using BrinoNor.RFEMLink.Frontend.ViewModels;
using System.Windows.Controls;

namespace BrinoNor.RFEMLink.Frontend.Views
{
    /// <summary>
    /// Interaction logic for RFEMLinkMainView.xaml
    /// </summary>
    public partial class RFEMLinkMainView : UserControl
    {
        public RFEMLinkMainView()
        {
            InitializeComponent();
        }
    }
}
