using System.Windows.Media;
using WeldeFen.MVVM;
using MahApps.Metro.IconPacks;

namespace WeldeFen.App.ViewModels;
public class UtilizationViewModel : BasicViewModel
{
    private Brush _utilizationIconForegroundBrush;

    /// <summary>
    /// Percent, where 100 is the limit.
    /// </summary>
    double _utilization;
    private PackIconMicronsKind _utilizationIcon;

    #region Public Properties

    public Brush UtilizationIconForegroundBrush
    {
        get
        {
            return _utilizationIconForegroundBrush;
        }
        set
        {
            _utilizationIconForegroundBrush = value;
            RaisePropertyChanged();
        }
    }

    public double Utilization
    {
        get
        {
            return _utilization;
        }
        set
        {
            _utilization = value;

            // The icon and brush are updated before Utilization's own change is raised.
            SetIconAndColor();

            RaisePropertyChanged();
        }
    }

    public PackIconMicronsKind UtilizationIcon
    {
        get
        {
            return _utilizationIcon;
        }
        set
        {
            _utilizationIcon = value;

            RaisePropertyChanged();
        }
    }
    #endregion

    /// <summary>
    /// Depending on the <see cref="Utilization"/>, the <see cref="UtilizationIcon"/> and <see cref="UtilizationIconForegroundBrush"/> will be set.
    /// Sets them to "Ok" and "Green" if the utilization is less than 100%, otherwise sets them to "Error" and "Red".
    /// </summary>
    public void SetIconAndColor()
    {
        // Exactly 100 fails. For example, 99.9 gives Ok and green, and 100 gives Error and red.
        // NaN also fails, since NaN < 100 is false.
        if (Utilization < 100)
        {
            UtilizationIcon = PackIconMicronsKind.Ok;
            // A new brush is created on every call.
            UtilizationIconForegroundBrush = new SolidColorBrush(Colors.Green);
        }
        else
        {
            UtilizationIcon = PackIconMicronsKind.Error;
            UtilizationIconForegroundBrush = new SolidColorBrush(Colors.Red);
        }
    }
}
