/*
 * Code-behind for the design view: the constructor builds the XAML-declared layout through
 * InitializeComponent, and each of the three Loaded handlers has an empty body.
 */
using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.ConcreteBeam.Frontend.Views;

/// <summary>
/// Interaction logic for ConcreteBeamDesignView.xaml
/// </summary>
public partial class ConcreteBeamDesignView : UserControl
{
    public ConcreteBeamDesignView()
    {
        InitializeComponent();
    }

    private void DesignStartView_Loaded(object sender, RoutedEventArgs e)
    {
    }

    private void DesignStartView_Loaded_1(object sender, RoutedEventArgs e)
    {
    }

    private void ValueOutputBox_Loaded(object sender, RoutedEventArgs e)
    {
    }
}
