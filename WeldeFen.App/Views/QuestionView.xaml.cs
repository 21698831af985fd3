#region

using System.Windows;
using MahApps.Metro.Controls;

#endregion

namespace WeldeFen.App.Views;

/// <summary>
/// Interaction logic for QuestionView.xaml
/// </summary>
public partial class QuestionView : MetroWindow
{
    public string Answer
    {
        get;
        set;
    }

    /// <summary>
    /// With this overload the title text block stays empty.
    /// </summary>
    public QuestionView(string question)
    {
        InitializeComponent();

        QuestionTextBlock.Text = question;
    }

    /// <summary>
    /// The title is shown prefixed, for example "Beam1" becomes "Rename Beam1".
    /// </summary>
    public QuestionView(string question, string title) : this(question)
    {
        txtTitle.Text = "Rename " + title;
    }

    /// <summary>
    /// Closes the window when 'Ok' is clicked, sets the result to true and stores the answer.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult needs the window shown with ShowDialog. Answer is read from this
        // instance after ShowDialog returns.
        DialogResult = true;
        Answer = txtAnswer.Text;
        Close();
    }

    /// <summary>
    /// Closes the window when 'Cancel' is clicked, and sets result to false.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
        // Also reached with Esc, because the Cancel button has IsCancel set.
        DialogResult = false;
        Close();
    }
}
