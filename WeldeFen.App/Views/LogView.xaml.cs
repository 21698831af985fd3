using System.Windows.Controls;

namespace WeldeFen.App.Views;

/// <summary>
/// Interaction logic for LogView.xaml
/// </summary>
public partial class LogView : UserControl
{
    

    /// <summary>
    /// No DataContext is set here, so bindings depend on the host.
    /// </summary>
    public LogView()
    {
        InitializeComponent();

    }
}
