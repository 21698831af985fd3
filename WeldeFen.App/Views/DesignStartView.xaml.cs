using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.App.Views;

/// <summary>
/// Interaction logic for DesignStartView.xaml
/// </summary>
public partial class DesignStartView : UserControl
{
    /// <summary>
    /// DataContext is assigned by DesignMainViewModelBase.ChangeToStartView, not in this
    /// constructor.
    /// </summary>
    public DesignStartView()
    {
        InitializeComponent();
    }

}
