// Small working replacement for MahApps.Metro's MetroWindow (MahApps.Metro is not served here):
// a plain WPF Window, mapped to the XAML namespace the views use as mah:MetroWindow.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}
