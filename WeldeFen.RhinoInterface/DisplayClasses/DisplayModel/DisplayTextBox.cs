/*
 * Holds one text label: the world point it is anchored to, the size of the box drawn behind it,
 * and the text itself.
 */
using Rhino.Geometry;
using System.Drawing;

namespace WeldeFen.RhinoInterface.DisplayClasses.DisplayModel
{
    public struct DisplayTextBox
    {
        public Point3d WorldLocation { get; set; }
        public SizeF RectangleSize { get; set; }
        public string Text { get; set; }

        public DisplayTextBox(Point3d worldLocation, SizeF rectangleSize, string text)
        {
            WorldLocation = worldLocation;
            RectangleSize = rectangleSize;
            Text = text;
        }
    }
}
