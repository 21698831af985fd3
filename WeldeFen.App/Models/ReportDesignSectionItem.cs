namespace WeldeFen.App.Models;

/// <summary>
/// One design item of a report section; only checked items are written to the report.
/// </summary>
public class ReportDesignSectionItem
{
    public string Name { get; set; }

    public bool? IsChecked { get; set; }
}
