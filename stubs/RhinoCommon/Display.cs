// Stand-in for RhinoCommon's display classes (Rhino is the host program and can't be had here).
// A view draws by running the enabled conduits against a DisplayPipeline that records each draw call.
using System;
using System.Collections.Generic;
using System.Drawing;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayConduit
    {
        internal static readonly List<DisplayConduit> EnabledConduits = new List<DisplayConduit>();

        public bool Enabled
        {
            get => EnabledConduits.Contains(this);
            set
            {
                EnabledConduits.Remove(this);
                if (value)
                {
                    EnabledConduits.Add(this);
                }
            }
        }

        internal void Run(RhinoDoc doc, RhinoView view, DisplayPipeline pipeline)
        {
            var bbox = new CalculateBoundingBoxEventArgs();
            CalculateBoundingBox(bbox);
            pipeline.BoundingBox = BoundingBox.Union(pipeline.BoundingBox, bbox.BoundingBox);
            var e = new DrawEventArgs(doc, view.ActiveViewport, pipeline);
            PostDrawObjects(e);
            DrawForeground(e);
        }

        protected virtual void CalculateBoundingBox(CalculateBoundingBoxEventArgs e) { }
        protected virtual void PostDrawObjects(DrawEventArgs e) { }
        protected virtual void DrawForeground(DrawEventArgs e) { }
    }

    public class CalculateBoundingBoxEventArgs : EventArgs
    {
        private BoundingBox _bbox = BoundingBox.Empty;

        public BoundingBox BoundingBox => _bbox;

        public void IncludeBoundingBox(BoundingBox box)
        {
            _bbox.Union(box);
        }
    }

    public class DrawEventArgs : EventArgs
    {
        internal DrawEventArgs(RhinoDoc doc, RhinoViewport viewport, DisplayPipeline display)
        {
            RhinoDoc = doc;
            Viewport = viewport;
            Display = display;
        }

        public RhinoDoc RhinoDoc { get; }
        public RhinoViewport Viewport { get; }
        public DisplayPipeline Display { get; }
    }

    /// <summary>One recorded draw call: the method, what it drew, its colour and, for 2D calls, text and screen place.</summary>
    public record DrawCall(string Method, object Geometry, Color Color, string Text = null, Point2d ScreenPoint = default);

    public class DisplayPipeline
    {
        /// <summary>What the last redraw drew, in order.</summary>
        public List<DrawCall> Calls { get; } = new List<DrawCall>();

        /// <summary>The union of the boxes the conduits reported.</summary>
        public BoundingBox BoundingBox { get; internal set; } = BoundingBox.Empty;

        public void DrawBrepWires(Brep brep, Color color) => Calls.Add(new DrawCall(nameof(DrawBrepWires), brep, color));

        public void DrawBrepShaded(Brep brep, DisplayMaterial material) => Calls.Add(new DrawCall(nameof(DrawBrepShaded), brep, material.Diffuse));

        public void DrawLine(Line line, Color color, int thickness) => Calls.Add(new DrawCall(nameof(DrawLine), line, color));

        public void Draw2dText(string text, Color color, Point2d screenCoordinate, bool middleJustified, int height, string fontface)
            => Calls.Add(new DrawCall(nameof(Draw2dText), null, color, text, screenCoordinate));

        public void Draw2dRectangle(Rectangle rectangle, Color strokeColor, int thickness, Color fillColor)
            => Calls.Add(new DrawCall(nameof(Draw2dRectangle), rectangle, strokeColor, null, new Point2d(rectangle.X, rectangle.Y)));
    }

    public class DisplayMaterial
    {
        public DisplayMaterial(Color diffuse)
        {
            Diffuse = diffuse;
        }

        public Color Diffuse { get; set; }
    }

    public class DisplayModeDescription
    {
        private DisplayModeDescription(string englishName)
        {
            EnglishName = englishName;
        }

        public string EnglishName { get; }

        /// <summary>Rhino's built-in modes are found by name; any name gives a mode here.</summary>
        public static DisplayModeDescription FindByName(string englishName) => new DisplayModeDescription(englishName);
    }

    public class RhinoView
    {
        public RhinoViewport ActiveViewport { get; } = new RhinoViewport();

        /// <summary>The pipeline of the last redraw.</summary>
        public DisplayPipeline DisplayPipeline { get; private set; } = new DisplayPipeline();

        internal void Draw(RhinoDoc doc)
        {
            DisplayPipeline = new DisplayPipeline();
            foreach (var conduit in DisplayConduit.EnabledConduits.ToArray())
            {
                conduit.Run(doc, this, DisplayPipeline);
            }
        }
    }

    /// <summary>A Top view, parallel projection, 1000 x 800 pixels showing world X -50..50 and Y -40..40.</summary>
    public class RhinoViewport
    {
        private readonly ViewportInfo _info = new ViewportInfo();

        public RhinoViewport()
        {
            _info.ChangeToParallelProjection(true);
            _info.SetCameraLocation(new Point3d(0, 0, 100));
            _info.SetCameraDirection(-Vector3d.ZAxis);
            _info.SetCameraUp(Vector3d.YAxis);
            _info.SetFrustum(-50, 50, -40, 40, 1, 1000);
            _info.SetScreenPort(0, 1000, 800, 0, 0, 0);
        }

        public DisplayModeDescription DisplayMode { get; set; } = DisplayModeDescription.FindByName("Shaded");

        public Point2d WorldToClient(Point3d worldPoint)
        {
            Point3d p = _info.GetXform(CoordinateSystem.World, CoordinateSystem.Screen) * worldPoint;
            return new Point2d(p.X, p.Y);
        }
    }
}
