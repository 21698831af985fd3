/*
 * End-to-end tests that load the plug-in assembly into the Rhino host, run its commands by name
 * through RhinoApp.RunScript, and feed prompt answers through standard input. A new random e-mail
 * for each test instance keeps registrations from clashing across tests and runs. Registering and
 * then signing in sets CurrentUser. Opening a project by name then creates it or reopens the same
 * one, saving records project data stamped with that user, and the report command writes a PDF
 * beside the saved .3dm file.
 */
using System;
using System.IO;
using System.Linq;
using PdfSharpCore.Pdf.IO;
using Rhino;
using Rhino.PlugIns;
using WeldeFen.EntityFramework.Repository.Services;
using Xunit;

namespace Weldefen.Tests
{
    /// <summary>The plug-in as the example host loads it, its commands run by name with prompts answered from standard input.</summary>
    public class PlugInTests
    {
        private readonly string email = $"{Guid.NewGuid():N}@example.com";

        public PlugInTests()
        {
            // Loading has to succeed before any command can run, so each test instance does it
            // first.
            Assert.True(PlugIn.LoadPlugIn(Path.Combine(AppContext.BaseDirectory, "Weldefen.dll"), out _));
        }

        private static bool Run(string command, params string[] answers)
        {
            // Each answer goes on its own line, with a trailing newline so the last prompt also
            // reads a whole line.
            Console.SetIn(new StringReader(string.Join(Environment.NewLine, answers) + Environment.NewLine));
            return RhinoApp.RunScript(command, false);
        }

        private void SignIn()
        {
            Assert.True(Run("WeldeFenRegister", "Aino", "Virtanen", email, "secret"));
            Assert.True(Run("WeldeFenSignIn", email, "secret"));
        }

        [Fact]
        public void RegisterAndSignIn()
        {
            // Opening a project fails before anyone has signed in.
            Assert.False(Run("WeldeFenOpenProject", "Harbour Hall"));
            SignIn();
            Assert.Equal("Aino", WeldefenPlugIn.Instance.CurrentUser.FirstName);
            // The e-mail is taken now, and a wrong password signs no one in.
            Assert.False(Run("WeldeFenRegister", "Other", "Person", email, "x"));
            Assert.False(Run("WeldeFenSignIn", email, "wrong"));
        }

        [Fact]
        public void OpenProjectSaveAndReport()
        {
            SignIn();
            string name = "Project " + Guid.NewGuid().ToString("N");
            Assert.True(Run("WeldeFenOpenProject", name));
            var project = WeldefenPlugIn.Instance.CurrentProject;
            Assert.Equal(WeldefenPlugIn.Instance.CurrentUser.Id, project.OwnerId);
            Assert.True(Run("WeldeFenSave"));
            Assert.True(Run("WeldeFenOpenProject", name));
            Assert.Equal(project.Id, WeldefenPlugIn.Instance.CurrentProject.Id);
            // Exactly one project has this name, so opening it a second time did not add a
            // duplicate.
            Assert.Single(WeldefenPlugIn.Instance.DbContext.Project.GetProjectsAsync().Result, p => p.Name == name);
            var data = WeldefenPlugIn.Instance.DbContext.ProjectData.GetProjectData(project.Id).Result.Single();
            Assert.Equal(WeldefenPlugIn.Instance.CurrentUser.Id, data.LastUpdatedBy);
            Assert.Empty(WeldefenPlugIn.Instance.ProjectData);
            // With the shipped empty central setting the Sync services keep the rows in the local database.
            Assert.IsType<SyncProjectService>(WeldefenPlugIn.Instance.DbContext.Project);
            // Opening the SQLite file directly confirms the project row reached the local
            // database, not only the service layer.
            var local = new WeldeFen.DataAccess.Sqlite.Services.ProjectService($"Data Source={Path.Combine(AppContext.BaseDirectory, "WeldeFen.db")}");
            Assert.Equal(project.Id, local.GetProjectByNameAsync(name).Result.Id);

            string folder = Directory.CreateTempSubdirectory("weldefen-").FullName;
            // SaveAs gives the document a path, and the report is then expected beside it as
            // Hall.pdf.
            RhinoDoc.ActiveDoc.SaveAs(Path.Combine(folder, "Hall.3dm"));
            Assert.True(Run("WeldeFenReport"));
            var pdf = PdfReader.Open(Path.Combine(folder, "Hall.pdf"), PdfDocumentOpenMode.ReadOnly);
            Assert.Equal(1, pdf.PageCount);
            Directory.Delete(folder, true);
        }
    }
}
