/*
 * A base for plugin report sections: each subclass draws its own part of the PDF into the
 * container that ShowOnPDF receives.
 */
using WeldeFen.App.Models;
using QuestPDF.Infrastructure;

namespace Weldefen.Plugins.Export.Plugins.Concrete
{
    public abstract class PluginReportDesign : ReportDesignSection
    {
        // Methods
        public abstract void ShowOnPDF(IContainer container);

        public PluginReportDesign()
        {
        }
    }
}
