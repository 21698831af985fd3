/*
 * Builds the floor model, makes its object layers in a new headless document, then bakes its
 * geometry into that same document. The checks cover the layer tree: Members under WeldeFen,
 * section layers under Members, thickness layers under Surfaces.
 */
using Rhino;
using Rhino.DocObjects;
using WeldeFen.Base.Analysis;
using Xunit;

namespace WeldeFen.RhinoInterface.Tests
{
    [Collection("Rhino")]
    public class DocumentTests
    {
        [Fact]
        public void ObjectLayersFormTheWeldeFenTree()
        {
            AnalysisModel model = Models.Floor(out _, out _, out _);
            RhinoDoc doc = RhinoDoc.CreateHeadless(null);

            model.CreateObjectLayers(doc, out var warnings);
            // The bake comes after the layers are made, so the count of 7 shows that it adds no
            // layers.
            model.BakeGeometry(doc, out _);

            Assert.Empty(warnings);
            Layer members = doc.Layers.FindName("Members");
            Assert.Equal(doc.Layers.FindName("WeldeFen").Id, members.ParentLayerId);
            Assert.Equal(members.Id, doc.Layers.FindName("RHS 200x100x8").ParentLayerId);
            Assert.Equal(doc.Layers.FindName("Surfaces").Id, doc.Layers.FindName("200mm").ParentLayerId);
            // The bake finds the layers made before and adds none.
            Assert.Equal(7, doc.Layers.Count);
        }
    }
}
