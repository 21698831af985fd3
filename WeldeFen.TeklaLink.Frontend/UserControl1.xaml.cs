using System.Windows;
using System.Windows.Controls;

namespace WeldeFen.TeklaLink.Frontend
{
    /// <summary>
    /// Interaction logic for UserControl1.xaml
    /// </summary>
    public partial class UserControl1 : UserControl
    {
        public UserControl1()
        {
            // Builds the element tree declared in the matching XAML file.
            InitializeComponent();
        }
    }
}
