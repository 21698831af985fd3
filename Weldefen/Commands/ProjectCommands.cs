/*
 * Rhino commands for accounts and projects: sign in must come before opening a project, and a
 * project must be open before save or report. Each prompts on the command line, returns Cancel if
 * a prompt does not succeed, and waits on the async database services through .Result, so Rhino
 * blocks until each query ends. The signed-in user and the open project are kept on the plug-in
 * instance.
 */
using Rhino;
using Rhino.Commands;
using Rhino.Input;
using System;
using WeldeFen.Base.Identity;

namespace Weldefen.Commands
{
    /// <summary>Registers a user; an e-mail already taken is refused.</summary>
    public class RegisterCommand : Command
    {
        public override string EnglishName => "WeldeFenRegister";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            string firstName = null, lastName = null, email = null, password = null;
            // The prompts stop at the first that does not succeed, and every such outcome, not
            // only Escape, is reported as Cancel.
            if (RhinoGet.GetString("First name", false, ref firstName) != Result.Success
                || RhinoGet.GetString("Last name", false, ref lastName) != Result.Success
                || RhinoGet.GetString("E-mail", false, ref email) != Result.Success
                || RhinoGet.GetString("Password", false, ref password) != Result.Success)
                return Result.Cancel;
            var users = WeldefenPlugIn.Instance.DbContext.User;
            // Checked first so that an e-mail already in use is refused with a message instead of
            // reaching RegisterUserAsync.
            if (users.CheckEmailExists(email).Result)
            {
                RhinoApp.WriteLine($"The e-mail {email} is already registered.");
                return Result.Failure;
            }
            var user = new User { Id = Guid.NewGuid(), FirstName = firstName, LastName = lastName, Email = email, Password = password };
            // A false result from the service fails the command without a message.
            if (!users.RegisterUserAsync(user).Result)
                return Result.Failure;
            RhinoApp.WriteLine($"Registered {email}.");
            return Result.Success;
        }
    }

    /// <summary>
    /// Sets the plug-in's current user, which OpenProject needs as owner of new projects and
    /// SaveProject records as the last editor.
    /// </summary>
    public class SignInCommand : Command
    {
        public override string EnglishName => "WeldeFenSignIn";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            string email = null, password = null;
            if (RhinoGet.GetString("E-mail", false, ref email) != Result.Success
                || RhinoGet.GetString("Password", false, ref password) != Result.Success)
                return Result.Cancel;
            // Hashing is left at its default of true; a null result means no account matched.
            var user = WeldefenPlugIn.Instance.DbContext.User.AuthenticateUserAsync(email, password).Result;
            if (user == null)
            {
                RhinoApp.WriteLine("Wrong e-mail or password.");
                return Result.Failure;
            }
            WeldefenPlugIn.Instance.CurrentUser = user;
            RhinoApp.WriteLine($"Signed in as {user.FirstName} {user.LastName}.");
            return Result.Success;
        }
    }

    /// <summary>Opens the project of a name, or makes it with the signed-in user as owner.</summary>
    public class OpenProjectCommand : Command
    {
        public override string EnglishName => "WeldeFenOpenProject";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // Checked because OpenProject reads CurrentUser.Id when it has to make the project.
            if (WeldefenPlugIn.Instance.CurrentUser == null)
            {
                RhinoApp.WriteLine("Sign in first.");
                return Result.Failure;
            }
            string name = null;
            if (RhinoGet.GetString("Project name", false, ref name) != Result.Success)
                return Result.Cancel;
            // OpenProject returns false only when a new project could not be added; an existing
            // name opens that project.
            if (!WeldefenPlugIn.Instance.OpenProject(name))
                return Result.Failure;
            RhinoApp.WriteLine($"Project {name} is open.");
            return Result.Success;
        }
    }

    /// <summary>
    /// Writes each open design module's save into the open project's data record, adding the record
    /// on the first save.
    /// </summary>
    public class SaveCommand : Command
    {
        public override string EnglishName => "WeldeFenSave";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            if (WeldefenPlugIn.Instance.CurrentProject == null)
            {
                RhinoApp.WriteLine("Open a project first.");
                return Result.Failure;
            }
            return WeldefenPlugIn.Instance.SaveProject() ? Result.Success : Result.Failure;
        }
    }

    /// <summary>Writes the design report of the open project beside the Rhino document.</summary>
    public class ReportCommand : Command
    {
        public override string EnglishName => "WeldeFenReport";

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // An unsaved document has no path, and WriteReport needs one: it names the PDF by
            // swapping the extension, so house.3dm gives house.pdf in the same folder.
            if (WeldefenPlugIn.Instance.CurrentProject == null || doc.Path == null)
            {
                RhinoApp.WriteLine("Open a project and save the Rhino document first.");
                return Result.Failure;
            }
            // WriteReport also sets the process working directory to the plug-in folder before
            // making the PDF.
            RhinoApp.WriteLine($"Report written to {WeldefenPlugIn.Instance.WriteReport(doc)}.");
            return Result.Success;
        }
    }
}
