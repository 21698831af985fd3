// Stand-in for RhinoCommon's RhinoDoc (Rhino is the host program and can't be had here).
// The document's layers and objects live in a Rhino3dm File3dm, so a baked document can be written to a .3dm file.
using System;
using Rhino.Display;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;
using Rhino.Geometry;

namespace Rhino
{
    public class RhinoDoc
    {
        private static RhinoDoc _activeDoc;

        private RhinoDoc()
        {
            Layers = new LayerTable(this);
            Objects = new ObjectTable(this);
            Views = new ViewTable(this);
        }

        /// <summary>The stand-in host's open document, opened on first read.</summary>
        public static RhinoDoc ActiveDoc => _activeDoc ??= new RhinoDoc();

        /// <summary>A document that is not shown in any window; the template file is not read.</summary>
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath) => new RhinoDoc();

        /// <summary>The model that holds the document's tables.</summary>
        internal File3dm File3dm { get; } = new File3dm();

        public LayerTable Layers { get; }
        public ObjectTable Objects { get; }
        public ViewTable Views { get; }

        public bool Write3dmFile(string path, FileWriteOptions options) => File3dm.Write(path, options?.FileVersion ?? 0);

        /// <summary>Full path of the document's file; null until it is saved.</summary>
        public string Path { get; private set; }

        /// <summary>The document's file name; null for an unsaved document.</summary>
        public string Name => Path == null ? null : System.IO.Path.GetFileName(Path);

        /// <summary>Writes the document and makes the file its path.</summary>
        public bool SaveAs(string path)
        {
            if (!Write3dmFile(path, null))
                return false;
            Path = path;
            return true;
        }
    }
}

namespace Rhino.FileIO
{
    public class FileWriteOptions
    {
        /// <summary>0 writes the current version.</summary>
        public int FileVersion { get; set; }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class LayerTable
    {
        private readonly RhinoDoc _doc;

        internal LayerTable(RhinoDoc doc)
        {
            _doc = doc;
        }

        public int Count => _doc.File3dm.AllLayers.Count;

        public Layer this[int index] => _doc.File3dm.AllLayers.FindIndex(index);

        /// <summary>The first layer with this name, whatever its parent; null if there is none.</summary>
        public Layer FindName(string layerName)
        {
            foreach (Layer layer in _doc.File3dm.AllLayers)
            {
                if (string.Equals(layer.Name, layerName, StringComparison.OrdinalIgnoreCase))
                {
                    return layer;
                }
            }
            return null;
        }

        /// <summary>Adds a copy of the layer; -1 if its parent already holds a layer of that name.</summary>
        public int Add(Layer layer)
        {
            foreach (Layer existing in _doc.File3dm.AllLayers)
            {
                if (existing.ParentLayerId == layer.ParentLayerId && string.Equals(existing.Name, layer.Name, StringComparison.OrdinalIgnoreCase))
                {
                    return -1;
                }
            }
            // As in Rhino, the table holds its own copy: the layer handed in stays without an index.
            var copy = new Layer();
            copy.CopyAttributesFrom(layer);
            copy.Name = layer.Name;
            _doc.File3dm.AllLayers.Add(copy);
            return _doc.File3dm.AllLayers.Count - 1;
        }
    }

    public class ObjectTable
    {
        private readonly RhinoDoc _doc;

        internal ObjectTable(RhinoDoc doc)
        {
            _doc = doc;
        }

        public Guid AddBrep(Brep brep) => _doc.File3dm.Objects.AddBrep(brep);

        public Guid AddBrep(Brep brep, ObjectAttributes attributes) => _doc.File3dm.Objects.AddBrep(brep, attributes);
    }

    public class ViewTable
    {
        private readonly RhinoDoc _doc;

        internal ViewTable(RhinoDoc doc)
        {
            _doc = doc;
            ActiveView = new RhinoView();
        }

        public RhinoView ActiveView { get; set; }

        /// <summary>Draws the active view: every enabled conduit runs against a pipeline that records what is drawn.</summary>
        public void Redraw()
        {
            ActiveView.Draw(_doc);
        }
    }
}
