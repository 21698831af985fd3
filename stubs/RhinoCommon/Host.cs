// Stand-in for the host side of RhinoCommon (Rhino is the host program and can't be had here): loading a
// plug-in assembly, its commands, running a command by name, and command-line prompts answered from
// standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Rhino
{
    public static class RhinoApp
    {
        internal static Dictionary<string, Command> Commands { get; } = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Prints on the command line.</summary>
        public static void WriteLine(string message) => Console.WriteLine(message);

        /// <summary>Runs the command named by the script (a leading '_' or '-' is ignored) on the active document.</summary>
        public static bool RunScript(string script, bool echo)
        {
            string name = script.Trim().TrimStart('_', '-');
            if (!Commands.TryGetValue(name, out var command))
            {
                Console.WriteLine($"Unknown command: {name}");
                return false;
            }
            var result = command.Run(RhinoDoc.ActiveDoc, RunMode.Scripted);
            if (echo)
                Console.WriteLine($"{command.EnglishName}: {result}");
            return result == Result.Success;
        }
    }
}

namespace Rhino.PlugIns
{
    public enum LoadReturnCode
    {
        Success,
        ErrorShowDialog,
        ErrorNoDialog
    }

    public abstract class PlugIn
    {
        /// <summary>Called once when the host loads the plug-in.</summary>
        protected virtual LoadReturnCode OnLoad(ref string errorMessage) => LoadReturnCode.Success;

        /// <summary>
        /// Loads the assembly, makes its plug-in and calls OnLoad, then registers every command the
        /// assembly defines, as the host does.
        /// </summary>
        public static bool LoadPlugIn(string path, out Guid plugInId)
        {
            var assembly = Assembly.LoadFrom(path);
            plugInId = assembly.ManifestModule.ModuleVersionId;
            var plugInType = assembly.GetTypes().Single(t => typeof(PlugIn).IsAssignableFrom(t) && !t.IsAbstract);
            var plugIn = (PlugIn)Activator.CreateInstance(plugInType, true);
            string errorMessage = null;
            if (plugIn.OnLoad(ref errorMessage) != LoadReturnCode.Success)
            {
                Console.WriteLine(errorMessage);
                return false;
            }
            foreach (var type in assembly.GetTypes().Where(t => typeof(Command).IsAssignableFrom(t) && !t.IsAbstract))
            {
                var command = (Command)Activator.CreateInstance(type, true);
                RhinoApp.Commands[command.EnglishName] = command;
            }
            return true;
        }
    }
}

namespace Rhino.Commands
{
    public enum Result
    {
        Success,
        Cancel,
        Nothing,
        Failure
    }

    public enum RunMode
    {
        Interactive,
        Scripted
    }

    public abstract class Command
    {
        public abstract string EnglishName { get; }

        protected abstract Result RunCommand(RhinoDoc doc, RunMode mode);

        internal Result Run(RhinoDoc doc, RunMode mode) => RunCommand(doc, mode);
    }
}

namespace Rhino.Input
{
    public static class RhinoGet
    {
        /// <summary>Prompts on the command line and reads the answer from standard input.</summary>
        public static Result GetString(string prompt, bool acceptNothing, ref string outputString)
        {
            Console.Write($"{prompt}: ");
            string line = Console.In.ReadLine();
            if (line == null || (line.Length == 0 && !acceptNothing))
                return Result.Cancel;
            outputString = line;
            return Result.Success;
        }
    }
}
