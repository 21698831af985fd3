using System.Collections.ObjectModel;

namespace WeldeFen.App.Models;

/// <summary>
/// One section of the report with the design items that can be checked into it.
/// </summary>
public class ReportDesignSection
{
    public string Name { get; set; }

    public ObservableCollection<ReportDesignSectionItem> Items { get; set; } = new ObservableCollection<ReportDesignSectionItem>();
}
