// Does Rhino's part of the start on the RhinoCommon stand-in: makes the document, loads the WeldeFen plug-in and
// runs the command named on the command line; its prompts are answered from standard input.
// Usage: dotnet run --project examples/WeldeFenHost -- WeldeFenRegister < answers.txt
using System;
using System.IO;
using Rhino;
using Rhino.PlugIns;

var document = Path.Combine(Environment.CurrentDirectory, "WeldeFen.3dm");
RhinoDoc.ActiveDoc.SaveAs(document);
if (!PlugIn.LoadPlugIn(Path.Combine(AppContext.BaseDirectory, "Weldefen.dll"), out _))
    return 1;
foreach (var command in args)
{
    if (!RhinoApp.RunScript(command, true))
        return 1;
}
return 0;
