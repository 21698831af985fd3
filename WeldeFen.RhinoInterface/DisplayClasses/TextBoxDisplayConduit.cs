/*
 * Shows text labels at world points as white boxes with black borders drawn over the viewport.
 * CreateDisplayTexts measures each string once on an offscreen GDI+ surface, stores the reduced
 * size with the text and point, then requests a redraw. DrawForeground projects each point to
 * screen coordinates every frame and centres the box and text on it. ClearTexts empties the list.
 */
using Rhino.Display;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;
using WeldeFen.RhinoInterface.DisplayClasses.DisplayModel;

namespace WeldeFen.RhinoInterface.DisplayClasses
{
    public class TextBoxDisplayConduit : DisplayConduit
    {
        public int TextSize { get; set; } = 13;
        public string Fontface { get; set; } = "Arial";

        private List<DisplayTextBox> _displayTexts = new List<DisplayTextBox>();

        public void ClearTexts()
        {
            _displayTexts.Clear();
            DocHolder.RhinoDoc.Views.Redraw();
        }

        public void CreateDisplayTexts(List<(string, Point3d)> texts)
        {
            _displayTexts.Clear();
            if (texts == null)
            {
                return;
            }

            // Measuring uses the current TextSize and Fontface in pixels; changing either later
            // does not resize existing boxes until CreateDisplayTexts runs again.
            using var font = new Font(Fontface, TextSize, FontStyle.Regular, GraphicsUnit.Pixel);
            // The 1x1 bitmap only supplies a Graphics object to measure with.
            using var bitmap = new Bitmap(1, 1);
            using var graphic = Graphics.FromImage(bitmap);

            for (var i = 0; i < texts.Count; i++)
            {
                var textSizeF = graphic.MeasureString(texts[i].Item1, font);
                // The measured size is reduced to 97% of the width and 95% of the height, then
                // truncated to whole pixels: 100.0 by 20.0 becomes 97 by 19.
                textSizeF.Width = (int)(0.97 * textSizeF.Width);
                textSizeF.Height = (int)(0.95 * textSizeF.Height);

                _displayTexts.Add(
                    new DisplayTextBox(texts[i].Item2, textSizeF,
                        texts[i].Item1));
            }

            DocHolder.RhinoDoc.Views.Redraw();
        }
        /// <summary>
        /// The foreground pass draws after the scene, so the boxes sit over the model geometry.
        /// </summary>
        protected override void DrawForeground(DrawEventArgs e)
        {
            var viewport = e.Viewport;

            for (var i = 0; i < _displayTexts.Count; i++)
            {
                var screenLocation = viewport.WorldToClient(_displayTexts[i].WorldLocation);
                var width = (int)_displayTexts[i].RectangleSize.Width;
                var height = (int)_displayTexts[i].RectangleSize.Height;

                // Subtracting half the width and height centres the box on the projected point,
                // where the centred text is also drawn.
                var rectangle = new Rectangle(new System.Drawing.Point((int)screenLocation.X - width / 2, (int)screenLocation.Y - height / 2),
                    new Size(width, height));
                e.Display.Draw2dRectangle(rectangle, Color.Black, 2, Color.White);
                e.Display.Draw2dText(_displayTexts[i].Text, Color.Black, screenLocation, true, TextSize, Fontface);
            }

        }
    }
}
