using WeldeFen.Base.Misc;
using WeldeFen.MVVM;
using System.Windows.Controls;
using WeldeFen.App.Models;
using WeldeFen.App.Views;

namespace WeldeFen.App.ViewModels;

/// <summary>
/// Hosts the start view or a design or optimize view in ContentWindow. Subclasses supply the
/// navigation, save and load logic.
/// </summary>
public abstract class DesignMainViewModelBase : BaseViewModel
{
    /// <summary>
    /// A subclass must assign this before ChangeToStartView. If it is null, setting DataContext on
    /// ContentWindow throws.
    /// </summary>
    protected DesignStartView _startView;
    protected UserControl     _contentWindow;

    private DesignStartViewModelBase startViewModel;


    #region Public Properties

    /// <inheritdoc cref="DesignStartViewModelBase"/>
    public DesignStartViewModelBase StartViewModel
    {
        get => startViewModel;
        set
        {
            startViewModel = value;

            RaisePropertyChanged();
        }
    }

    /// <inheritdoc cref="WeldeFenAppModel"/>
    public WeldeFenAppModel AppModel
    {
        get;
        set;
    }
    public UserControl ContentWindow
    {
        get => _contentWindow;
        set
        {
            _contentWindow = value;

            RaisePropertyChanged();
        }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Changes the view to the start <see cref="DesignStartView"/>. Sets the <see cref="DesignStartViewModelBase"/> with <see cref="StartViewModel"/>.
    /// </summary>
    public void ChangeToStartView()
    {
        // The view is set first, then its DataContext, then the item refresh. StartViewModel must
        // not be null.
        ContentWindow = _startView;

        ContentWindow.DataContext = StartViewModel;

        StartViewModel.UpdateDesignItems();
    }

    /// <summary>
    /// Changes the view to the design view of the given <see cref="DesignItemBaseModel"/>.
    /// </summary>    
    public abstract void ChangeToDesignView(DesignItemBaseModel model);

    /// <summary>
    /// Changes the view to the optimize view.
    /// </summary>    
    public abstract void ChangeToOptimizeView();

    /// <summary>
    /// Saves the project to an <see cref="ISaveWrapper"/> which is returned.
    /// </summary>
    /// <returns></returns>
    public abstract ISaveWrapper Save();

    /// <summary>
    /// Loads the project from an <see cref="ISaveWrapper"/>.
    /// </summary>
    /// <param name="wrapper"></param>
    public abstract void Load(ISaveWrapper wrapper);

    /// <summary>
    /// Clears the set design item and all design items from the project.
    /// </summary>
    public abstract void NewModel();
    #endregion
    /// <summary>
    /// The log comes from appModel.MainLog, so appModel must not be null.
    /// </summary>
    protected DesignMainViewModelBase(WeldeFenAppModel appModel) : base(appModel.MainLog)
    {
        AppModel = appModel;
    }
}
