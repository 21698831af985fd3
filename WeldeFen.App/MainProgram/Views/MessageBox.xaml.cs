/*
 * Modal message dialog. The constructor fills the title and message text, stores the image and
 * shows the buttons for the chosen button set. Each button click records its result and closes the
 * window. The static Show overloads block on ShowDialog and then read that recorded result.
 */
#region

using System.Diagnostics.CodeAnalysis;
using System.Windows;
using MahApps.Metro.Controls;
using MahApps.Metro.IconPacks;

#endregion

namespace WeldeFen.MainProgram.Views;

public partial class MessageBox
{
    /// <summary>
    /// Keeps its default, MessageBoxResult.None, unless a click handler sets it. Closing the window
    /// any other way makes Show return None.
    /// </summary>
    public MessageBoxResult MessageBoxResult { get; set; }

    public MessageBoxImage MessageBoxImage
    {
        get;
        set;
    }

    public MessageBox(
        string title, string message, MessageBoxButton messageBoxButton = MessageBoxButton.OK,
        MessageBoxImage messageBoxImage = MessageBoxImage.Asterisk)
    {
        InitializeComponent();
        TitleTextBlock.Text = title;
        MessageTextBlock.Text = message;
        MessageBoxImage = messageBoxImage;
        // Runs after InitializeComponent so the named buttons already exist.
        SetButtonVisibility(messageBoxButton);
    }

    /// <summary>
    /// Ignores the outcome and shows only OK, with the constructor's Asterisk image default.
    /// </summary>
    public static void Show(string message, string title)
    {
        var messageBoxView = new MessageBox(title, message);
        messageBoxView.ShowDialog();
    }

    public static MessageBoxResult Show(
        string message, string title, MessageBoxButton messageBoxButton,
        MessageBoxImage messageBoxImage = MessageBoxImage.Question)
    {
        // Unlike the two-argument overload, the image defaults to Question here.
        var messageBoxView = new MessageBox(title, message, messageBoxButton, messageBoxImage);
        messageBoxView.ShowDialog();
        // ShowDialog blocks until a handler calls Close, so the result is already set here.
        return messageBoxView.MessageBoxResult;
    }

    private void SetButtonVisibility(MessageBoxButton messageBoxButton)
    {
        // Only makes buttons visible, never hides them. For example, YesNo shows btnYes and btnNo,
        // and a value matching no case leaves every button as the XAML set it.
        switch (messageBoxButton)
        {
            case MessageBoxButton.OK:
                btnOk.Visibility = Visibility.Visible;
                break;

            case MessageBoxButton.OKCancel:
                btnOk.Visibility = Visibility.Visible;
                btnCancel.Visibility = Visibility.Visible;
                break;

            case MessageBoxButton.YesNo:
                btnYes.Visibility = Visibility.Visible;
                btnNo.Visibility = Visibility.Visible;
                break;

            case MessageBoxButton.YesNoCancel:
                btnYes.Visibility = Visibility.Visible;
                btnNo.Visibility = Visibility.Visible;
                btnCancel.Visibility = Visibility.Visible;
                break;
        }
    }

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
        MessageBoxResult = MessageBoxResult.OK;
        Close();
    }

    private void btnYes_Click(object sender, RoutedEventArgs e)
    {
        MessageBoxResult = MessageBoxResult.Yes;
        Close();
    }

    private void btnNo_Click(object sender, RoutedEventArgs e)
    {
        MessageBoxResult = MessageBoxResult.No;
        Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
        MessageBoxResult = MessageBoxResult.Cancel;
        Close();
    }
}
