/*
 * Defines one Rhino command per module screen; running any of them hands the command to
 * ModuleWindows.Show. Show keys the window, the view model in the plug-in's OpenModules and the
 * module's saved data in ProjectData by EnglishName, so renaming a command leaves data saved under
 * the old name unloaded. It calls CreateViewModel with the shared app model, then CreateView, and
 * sets the view model as DataContext; a second run only activates the open window and calls
 * neither.
 */
using BrinoNor.RFEMLink.Frontend.ViewModels;
using BrinoNor.RFEMLink.Frontend.Views;
using Rhino;
using Rhino.Commands;
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.App.Views;
using WeldeFen.ConcreteBeam.Frontend.ViewModels;
using WeldeFen.ConcreteColumn.Frontend.ViewModels;
using WeldeFen.Footing.Frontend.ViewModels;
using WeldeFen.Freedom.Frontend.ViewModels;
using WeldeFen.Freedom.Frontend.Views;
using WeldeFen.SteelTruss.Frontend.ViewModels;
using WeldeFen.SteelTruss.Frontend.Views;
using WeldeFen.TeklaLink.Frontend.ViewModels;
using WeldeFen.TeklaLink.Frontend.Views;
using WeldeFen.Windload.Frontend.ViewModels;
using WeldeFen.Windload.Frontend.Views;

namespace Weldefen.Commands
{
    /// <summary>
    /// Shows one module's screen in a window over a view model made from the shared app model;
    /// one window per module. The view and view model are returned as objects so that no
    /// signature here holds a WPF type.
    /// </summary>
    public abstract class ModuleCommand : Command
    {
        /// <summary>
        /// Called once per window, before CreateView; the result stays in OpenModules until the
        /// window closes, and if it derives from DesignMainViewModelBase and the open project holds
        /// data under this command's name, that data is loaded into it at once.
        /// </summary>
        internal abstract object CreateViewModel(WeldeFenAppModel appModel);
        /// <summary>
        /// Must return a FrameworkElement, because Show casts the result to one before setting its
        /// DataContext.
        /// </summary>
        internal abstract object CreateView();

        /// <summary>
        /// Reports success whether a new window opened or an open one was only activated; the
        /// document and run mode are not used.
        /// </summary>
        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            ModuleWindows.Show(WeldefenPlugIn.Instance, this);
            return Result.Success;
        }
    }

    public class ConcreteBeamCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenConcreteBeam";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new ConcreteBeamMainViewModel(appModel);
        /// <summary>
        /// Beam, column and footing each get a new DesignMainView; only the view model tells them
        /// apart.
        /// </summary>
        internal override object CreateView() => new DesignMainView();
    }

    public class ConcreteColumnCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenConcreteColumn";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new ConcreteColumnMainViewModel(appModel);
        internal override object CreateView() => new DesignMainView();
    }

    public class ColumnFootingCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenColumnFooting";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new ColumnFootingMainViewModel(appModel);
        internal override object CreateView() => new DesignMainView();
    }

    public class SteelTrussCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenSteelTruss";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new SteelTrussMainViewModel(appModel);
        internal override object CreateView() => new SteelTrussMainView();
    }

    public class WindLoadCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenWindLoad";
        /// <summary>
        /// Made without the app model, so this screen does not see the shared log or analysis
        /// model.
        /// </summary>
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new WindLoadViewModel();
        internal override object CreateView() => new WindLoadView();
    }

    public class TeklaLinkCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenTeklaLink";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new TeklaLinkMainViewModel(appModel);
        internal override object CreateView() => new TeklaLinkMainView();
    }

    public class RFEMLinkCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenRFEMLink";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new RFEMLinkMainViewModel(appModel);
        internal override object CreateView() => new RFEMLinkMainView();
    }

    public class FreedomCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenFreedom";
        /// <summary>
        /// Like the wind load screen, this view model is made without the app model.
        /// </summary>
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new MainViewModel();
        internal override object CreateView() => new FreedomMainView();
    }

    public class LogCommand : ModuleCommand
    {
        public override string EnglishName => "WeldeFenLog";
        internal override object CreateViewModel(WeldeFenAppModel appModel) => new LogViewModel(appModel);
        internal override object CreateView() => new LogView();
    }
}
