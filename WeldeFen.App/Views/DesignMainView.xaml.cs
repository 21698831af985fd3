using System.Windows.Controls;

namespace WeldeFen.App.Views;

/// <summary>
/// Interaction logic for DesignMainView.xaml
/// </summary>
public partial class DesignMainView : UserControl
{
    /// <summary>
    /// Builds the XAML content only; no DataContext is set here.
    /// </summary>
    public DesignMainView()
    {
        InitializeComponent();
    }
}
