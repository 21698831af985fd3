/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace WeldeFen.RhinoInterface.Frontend.Views
{
    public partial class MemberInternalForcesView : UserControl
    {
        public MemberInternalForcesView()
        {
            InitializeComponent();
        }
    }
}
