using MahApps.Metro.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Weldefen.Commands;
using Weldefen.Plugins.Export.Plugins.Concrete;
using WeldeFen.App.ViewModels;
using WeldeFen.ConcreteBeam.Frontend.ViewModels;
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
        /// Adds the beam and column modules' report sections, every item checked, and returns the
        /// first open design module's selected item name.
        /// </summary>
        internal static string ReportSections(WeldefenPlugIn plugIn, List<PluginReportDesign> sections)
        {
            foreach (var module in plugIn.OpenModules.Values)
            {
                PluginReportDesign section = module switch
                {
                    ConcreteBeamMainViewModel beam => new ConcreteBeamReport(beam.ConcreteBeamDesignViewModel, beam, beam.GetChart()),
                    ConcreteColumnMainViewModel column => new CocreteColumnReport(column.ConcreteColumnDesignViewModel, column.GetCharts()),
                    _ => null,
                };
                if (section == null)
                    continue;
                foreach (var item in ((DesignMainViewModelBase)module).StartViewModel.DesignItems)
                    section.Items.Add(new PluginReportItem(item) { IsChecked = true });
                sections.Add(section);
            }
            return plugIn.OpenModules.Values.OfType<DesignMainViewModelBase>().Select(m => m.StartViewModel.SelectedDesignItem?.Name).FirstOrDefault();
        }
    }
}
