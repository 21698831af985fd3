/*
 * Holds one Brep to draw, its precomputed bounding box and a colour. The constructor resolves the
 * colour and builds a display material from it, so drawing code can reuse both without
 * recalculating them.
 */
using System.Drawing;
using Rhino.Display;
using Rhino.Geometry;

namespace WeldeFen.RhinoInterface.DisplayClasses.DisplayModel
{
    public struct DisplayGeometry
    {
        public Brep BrepGeometry { get; }
        public Color Color { get; }
        public DisplayMaterial DisplayMaterial { get; set; }
        public BoundingBox BoundingBox { get; }

        public DisplayGeometry(Brep brepGeometry, BoundingBox boundingBox, Color color = default)
        {
            BrepGeometry = brepGeometry;
            BoundingBox = boundingBox;
            // A colour left at default becomes black, and the material below is built from this
            // resolved colour, not from the argument.
            Color = color == default ? Color.Black : color;
            DisplayMaterial = new DisplayMaterial(Color);
        }
    }
}
