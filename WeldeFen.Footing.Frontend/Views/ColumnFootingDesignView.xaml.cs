/*
 * Code-behind for the footing design view. It just loads the XAML, and ColumnFootingMainViewModel
 * assigns its DataContext.
 */
using System.Windows.Controls;

namespace WeldeFen.Footing.Frontend.Views
{
    /// <summary>
    /// Interaction logic for ColumnFootingDesignView.xaml
    /// </summary>
    public partial class ColumnFootingDesignView : UserControl
    {
        public ColumnFootingDesignView()
        {
            InitializeComponent();
        }
    }
}
