using Export;
using Newtonsoft.Json;
using Rhino;
using Rhino.PlugIns;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Weldefen.Plugins.Export.Plugins.Concrete;
using WeldeFen.App.Models;
using WeldeFen.Base.Db;
using WeldeFen.Base.Identity;
using WeldeFen.Base.Misc;
using WeldeFen.Base.UserProject;
using WeldeFen.DataAccess.Sync;
using WeldeFen.EntityFramework.Repository.Services;
using WeldeFen.MVVM.Logging;
using QuestPDF.Fluent;

namespace Weldefen
{
    /// <summary>
    /// The program's start: Rhino loads this plug-in, which makes the shared app model and the
    /// project database, and keeps the open module screens (one window per module), the signed-in
    /// user and the open project. No field or signature here holds a WPF type, so the plug-in
    /// loads where WPF does not run; the screens go through <see cref="ModuleWindows"/>.
    /// </summary>
    public class WeldefenPlugIn : PlugIn
    {
        private static readonly JsonSerializerSettings SaveSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        public static WeldefenPlugIn Instance { get; private set; }

        public WeldeFenAppModel AppModel { get; private set; }
        public WeldeFenDbContext DbContext { get; private set; }
        public User CurrentUser { get; set; }
        public Project CurrentProject { get; private set; }

        /// <summary>The open modules' view models by command name.</summary>
        public Dictionary<string, object> OpenModules { get; } = new Dictionary<string, object>();

        /// <summary>The open project's saved module data by command name.</summary>
        public Dictionary<string, ISaveWrapper> ProjectData { get; private set; } = new Dictionary<string, ISaveWrapper>();

        /// <summary>
        /// The local database is a SQLite file beside the plug-in; the central connection string
        /// comes from Weldefen.settings.json beside it (empty: none).
        /// </summary>
        protected override LoadReturnCode OnLoad(ref string errorMessage)
        {
            Instance = this;
            AppModel = new WeldeFenAppModel(new MainLog());
            string folder = Path.GetDirectoryName(typeof(WeldefenPlugIn).Assembly.Location);
            string local = $"Data Source={Path.Combine(folder, "WeldeFen.db")}";
            string central = JsonConvert.DeserializeAnonymousType(File.ReadAllText(Path.Combine(folder, "Weldefen.settings.json")), new { CentralConnectionString = "" }).CentralConnectionString;
            new SyncMigrationService(local, central).Run();
            DbContext = new WeldeFenDbContext(central, local);
            return LoadReturnCode.Success;
        }

        /// <summary>
        /// Opens the project of that name, made with the signed-in user as owner if there is none,
        /// and gives each open design module its data back.
        /// </summary>
        public bool OpenProject(string name)
        {
            var project = DbContext.Project.GetProjectByNameAsync(name).Result;
            if (project == null)
            {
                project = new Project { Id = Guid.NewGuid(), Name = name, OwnerId = CurrentUser.Id, Created = DateTime.Now };
                if (!DbContext.Project.AddProjectAsync(project).Result)
                    return false;
            }
            CurrentProject = project;
            var data = GetData();
            ProjectData = data == null ? new Dictionary<string, ISaveWrapper>() : JsonConvert.DeserializeObject<Dictionary<string, ISaveWrapper>>(data.JsonData, SaveSettings);
            if (OpenModules.Count > 0)
                ModuleWindows.Restore(this);
            return true;
        }

        /// <summary>Stores each open design module's save in the project's data.</summary>
        public bool SaveProject()
        {
            if (OpenModules.Count > 0)
                ModuleWindows.Save(this);
            var data = GetData();
            bool add = data == null;
            data ??= new Data { Id = Guid.NewGuid(), ProjectId = CurrentProject.Id };
            data.JsonData = JsonConvert.SerializeObject(ProjectData, SaveSettings);
            data.LastUpdatedBy = CurrentUser.Id;
            data.LastUpdated = DateTime.Now;
            return add ? DbContext.ProjectData.AddProjectDataAsync(data).Result : DbContext.ProjectData.UpdateProjectDataAsync(data).Result;
        }

        private Data GetData() => DbContext.ProjectData.GetProjectData(CurrentProject.Id).Result.FirstOrDefault();

        /// <summary>
        /// Writes the report of the open beam and column modules, each with the item its design
        /// view holds, as a PDF beside the Rhino document, and returns its path.
        /// </summary>
        public string WriteReport(RhinoDoc doc)
        {
            var sections = new List<PluginReportDesign>();
            string selectedItemName = OpenModules.Count > 0 ? ModuleWindows.ReportSections(this, sections) : null;
            string path = Path.ChangeExtension(doc.Path, ".pdf");
            // The report header reads its logo from Resources/ under the working directory.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(WeldefenPlugIn).Assembly.Location);
            new DesignItemDocument(CurrentProject, CurrentUser, sections, doc.Name, selectedItemName, GetData()?.LastUpdated ?? CurrentProject.Created).GeneratePdf(path);
            return path;
        }
    }
}
