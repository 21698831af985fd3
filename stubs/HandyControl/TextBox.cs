// Small working replacement for HandyControl's TextBox (HandyControl is not served here):
// a plain WPF TextBox, mapped to the XAML namespace QuestionView uses as hc:TextBox.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
    }
}
