/*
 * Mirrors the data grid's cell selection into SelectedInternalForces on the design view model held
 * in DataContext. The property is set to the row of the first selected cell, or to null when no
 * cell is selected.
 */
using WeldeFen.ConcreteColumn.Frontend.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.ConcreteColumn.Frontend.Views
{
    /// <summary>
    /// Interaction logic for ConcreteColumnDesignView.xaml
    /// </summary>
    public partial class ConcreteColumnDesignView : UserControl
    {
        public ConcreteColumnDesignView()
        {
            InitializeComponent();
        }

        private void DataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;

            var ForcesViewModel = (ColumnInternalForcesViewModel)dataGrid.SelectedItem;
            // The casts throw if DataContext is not a ConcreteColumnDesignViewModel.
            var DesignViewModel = (ConcreteColumnDesignViewModel)DataContext;

            // The row comes from the first selected cell, and an empty selection resets the
            // property to null.
            if(dataGrid.SelectedCells.Count != 0)
            {
                var index = dataGrid.Items.IndexOf(dataGrid.SelectedCells[0].Item);

                // Update the SelectedInternalForces in ConcreteColumnDesignViewModel
                DesignViewModel.SelectedInternalForces = (ColumnInternalForcesViewModel)dataGrid.Items.GetItemAt(index);
                return;
            }
            DesignViewModel.SelectedInternalForces = null;
            return;
        }
    }
}
