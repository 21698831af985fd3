#region

using System.Collections.Specialized;
using WeldeFen.App.Models;
using WeldeFen.MVVM.Logging;

#endregion

namespace WeldeFen.App.ViewModels;

/// <summary>
/// ViewModel for the start and log view.
/// </summary>
public class LogViewModel : WeldeFenAppViewModel
{

    /// <summary>
    /// Flipped on every change. Its value carries no meaning; each flip gives a bound view a change
    /// notification to scroll on.
    /// </summary>
    private bool _scrollToBottom;

    #region Public Properties

    public bool ScrollToBottom
    {
        get => _scrollToBottom;
        set => SetProperty(ref _scrollToBottom, value);
    }
    #endregion

    /// <summary>
    /// Constructor for the <see cref="LogViewModel"/> class.
    /// </summary>
    /// <param name="appModel"><see cref="WeldeFenAppModel"/> that contains the application model.</param>
    public LogViewModel(WeldeFenAppModel appModel) : base(appModel)
    {
        MainLog = appModel.MainLog;
        // This handler keeps the instance referenced by MainLog.LogMessages for as long as that
        // collection lives.
        MainLog.LogMessages.CollectionChanged += LogMessages_CollectionChanged;
    }

    private void LogMessages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        ScrollToBottom = !ScrollToBottom;
    }
    #region Public Properties

    /// <inheritdoc cref="MainLog"/>
    public MainLog MainLog
    {
        get;
        set;
    }
    #endregion
}
