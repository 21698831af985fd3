/*
 * Draws the analysis model's members and surfaces as Breps in the Rhino viewports.
 * CreateDisplayGeometries rebuilds the cached list from a model, colouring members by cross
 * section and surfaces by rounded thickness, then requests a redraw. The overridden draw callbacks
 * only read that list. Viewports whose display mode is named Wireframe get edge wires; all other
 * modes get shaded Breps.
 */
using WeldeFen.Base.Analysis;
using Rhino.Display;
using Rhino.Geometry;
using System.Collections.Generic;
using System.Drawing;
using WeldeFen.RhinoInterface.DisplayClasses.DisplayModel;

namespace WeldeFen.RhinoInterface.DisplayClasses
{
    public class GeometryDisplayConduit : DisplayConduit
    {
        private readonly List<DisplayGeometry> _displayGeometries = new List<DisplayGeometry>();

        public void CreateDisplayGeometries(AnalysisModel analysisModel)
        {
            // Clearing comes before the null check, so passing null removes everything from the
            // display.
            _displayGeometries.Clear();
            if (analysisModel == null)
            {
                return;
            }

            var crossSectionColors = GeometryMethods.CreateCrossSectionColors(analysisModel);
            foreach (var memberDictEntry in analysisModel.Objects.Members.Values)
            {
                // An object whose Brep cannot be created is skipped, so the list may hold fewer
                // entries than the model has objects.
                if (GeometryMethods.CreateBrepGeometry(memberDictEntry.Value, out var breps))
                {
                    _displayGeometries.Add(new DisplayGeometry(breps, breps.GetBoundingBox(false),
                        crossSectionColors[memberDictEntry.Value.CrossSection]));
                }
            }

            var surfaceThicknessColors = GeometryMethods.CreateSurfaceThicknessColors(analysisModel);
            foreach (var surfaceDictEntry in analysisModel.Objects.Surfaces.Values)
            {
                if (GeometryMethods.CreateBrepGeometry(surfaceDictEntry.Value, out var breps))
                {
                    // The thickness is rounded to four decimals so that it matches the keys of the
                    // thickness colour lookup.
                    _displayGeometries.Add(new DisplayGeometry(breps, breps.GetBoundingBox(false),
                        surfaceThicknessColors[System.Math.Round(surfaceDictEntry.Value.Thickness, 4)]));
                }
            }

            DocHolder.RhinoDoc.Views.Redraw();
        }

        /// <summary>
        /// Adds every cached box to the scene bounds, so the view's clipping range includes
        /// geometry that is not part of the document.
        /// </summary>
        protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            for (var i = 0; i < _displayGeometries.Count; i++)
            {
                e.IncludeBoundingBox(_displayGeometries[i].BoundingBox);
            }
        }

        protected override void PostDrawObjects(DrawEventArgs e)
        {
            //if wireframe is active
            if (e.Viewport.DisplayMode.EnglishName =="Wireframe")
            {
                for (var i = 0; i < _displayGeometries.Count; i++)
                {
                    e.Display.DrawBrepWires(_displayGeometries[i].BrepGeometry, _displayGeometries[i].Color);
                }
            }
            else
            {
                for (var i = 0; i < _displayGeometries.Count; i++)
                {
                    e.Display.DrawBrepShaded(_displayGeometries[i].BrepGeometry, _displayGeometries[i].DisplayMaterial);
                }
            }
           
        }
    }
}
