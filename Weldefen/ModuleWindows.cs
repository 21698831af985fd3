using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Weldefen.Commands;
using Weldefen.Plugins.Export.Plugins.Concrete;
using WeldeFen.App.ViewModels;
using WeldeFen.ConcreteBeam.Frontend.Models;
using WeldeFen.ConcreteBeam.Frontend.ViewModels;
using WeldeFen.ConcreteColumn.Frontend.Models;
using WeldeFen.ConcreteColumn.Frontend.ViewModels;

namespace Weldefen
{
    /// <summary>
    /// The WPF side of the plug-in: module windows, the design modules' saves and loads, and the
    /// report sections. The plug-in calls it only while a module is open.
    /// </summary>
    internal static class ModuleWindows
    {
        private static readonly Dictionary<string, Window> Windows = new Dictionary<string, Window>();

        /// <summary>Shows the command's module in a window of its own, or brings the open one forward.</summary>
        internal static void Show(WeldefenPlugIn plugIn, ModuleCommand command)
        {
            string name = command.EnglishName;
            if (Windows.TryGetValue(name, out var open))
            {
                open.Activate();
                return;
            }
            var viewModel = command.CreateViewModel(plugIn.AppModel);
            var view = (FrameworkElement)command.CreateView();
            view.DataContext = viewModel;
            var window = new MetroWindow { Title = name, Content = view, Width = 1200, Height = 800 };
            Windows[name] = window;
            plugIn.OpenModules[name] = viewModel;
            if (viewModel is DesignMainViewModelBase design && plugIn.ProjectData.TryGetValue(name, out var wrapper))
                design.Load(wrapper);
            window.Closed += (s, e) =>
            {
                Windows.Remove(name);
                plugIn.OpenModules.Remove(name);
            };
            window.Show();
        }

        /// <summary>Gives each open design module the open project's data, or clears it.</summary>
        internal static void Restore(WeldefenPlugIn plugIn)
        {
            foreach (var module in plugIn.OpenModules)
            {
                if (module.Value is not DesignMainViewModelBase design)
                    continue;
                if (plugIn.ProjectData.TryGetValue(module.Key, out var wrapper))
                    design.Load(wrapper);
                else
                    design.NewModel();
            }
        }

        internal static void Save(WeldefenPlugIn plugIn)
        {
            foreach (var module in plugIn.OpenModules)
            {
                if (module.Value is DesignMainViewModelBase design)
                    plugIn.ProjectData[module.Key] = design.Save();
            }
        }

        /// <summary>
        /// Adds the beam and column modules' report sections, each with the item its design view
        /// holds checked (the sections print that view's values), and returns the first checked
        /// item's name.
        /// </summary>
        internal static string ReportSections(WeldefenPlugIn plugIn, List<PluginReportDesign> sections)
        {
            foreach (var module in plugIn.OpenModules.Values)
            {
                (PluginReportDesign Section, object Shown) report = module switch
                {
                    ConcreteBeamMainViewModel beam => (new ConcreteBeamReport(beam.ConcreteBeamDesignViewModel, beam, beam.GetChart()), beam.ConcreteBeamDesignViewModel.BeamData),
                    ConcreteColumnMainViewModel column => (new CocreteColumnReport(column.ConcreteColumnDesignViewModel, column.GetCharts()), column.ConcreteColumnDesignViewModel.ConcreteColumn),
                    _ => (null, null),
                };
                if (report.Section == null)
                    continue;
                foreach (var item in ((DesignMainViewModelBase)module).StartViewModel.DesignItems)
                {
                    object data = item switch { BeamModel beam => beam.BeamData, ColumnModel column => column.ConcreteColumn, _ => null };
                    report.Section.Items.Add(new PluginReportItem(item) { IsChecked = data == report.Shown });
                }
                sections.Add(report.Section);
            }
            return sections.SelectMany(s => s.Items).FirstOrDefault(i => i.IsChecked == true)?.Name;
        }
    }
}
