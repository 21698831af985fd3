/*
 * Base view model that hands the app model's main log to BaseViewModel and keeps the app model and
 * its dialog coordinator.
 */
using WeldeFen.MVVM;
using WeldeFen.App.Models;

namespace WeldeFen.App.ViewModels;

public class WeldeFenAppViewModel : BaseViewModel
{
    public WeldeFenAppViewModel(WeldeFenAppModel appModel) : base(appModel.MainLog)
    {
        AppModel = appModel;
        DialogCoordinator = AppModel.DialogCoordinator;

    }

    public WeldeFenAppModel AppModel
    {
        get;
        set;
    }

    public WeldeFenDialogCoordinator DialogCoordinator
    {
        get;
        set;
    }
}
