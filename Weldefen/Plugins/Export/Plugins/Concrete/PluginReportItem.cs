/*
 * Wraps a design item model as a report section item and copies the model's name into Name at
 * construction, so a null model throws.
 */
using WeldeFen.App.Models;

namespace Weldefen.Plugins.Export.Plugins.Concrete
{
    public class PluginReportItem : ReportDesignSectionItem
    {
        public DesignItemBaseModel ModelData { get; set; }

        // Methods
        public PluginReportItem(DesignItemBaseModel modelData)
        {
            this.ModelData = modelData;
            this.Name = this.ModelData.Name;
        }
    }


}
