namespace WeldeFen.App.Models;

/// <summary>
/// Handed to the view models through WeldeFenAppModel; none of its members is called yet.
/// </summary>
public class WeldeFenDialogCoordinator
{
}
