using WeldeFen.Base.Analysis;
using WeldeFen.MVVM.Logging;

namespace WeldeFen.App.Models;

/// <summary>
/// What the modules share: the log, the dialog coordinator and the analysis model.
/// </summary>
public class WeldeFenAppModel
{
    public WeldeFenAppModel(MainLog mainLog)
    {
        MainLog = mainLog;
        DialogCoordinator = new WeldeFenDialogCoordinator();
    }

    public MainLog MainLog { get; }

    public WeldeFenDialogCoordinator DialogCoordinator { get; }

    /// <summary>
    /// Set by the RFEM import, read by the column optimisation and the Tekla export.
    /// </summary>
    public AnalysisModel MainModel { get; set; }
}
