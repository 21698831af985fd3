/*
 * Code-behind for the optimize view that only loads its XAML layout through InitializeComponent
 * and adds no behaviour.
 */
using WeldeFen.ConcreteColumn.Frontend.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.ConcreteColumn.Frontend.Views
{
    /// <summary>
    /// Interaction logic for ConcreteColumnOptimizeView.xaml
    /// </summary>
    public partial class ConcreteColumnOptimizeView : UserControl
    {
        public ConcreteColumnOptimizeView()
        {
            InitializeComponent();
        }
    }
}
