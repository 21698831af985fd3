using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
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
            model.BakeGeometry(doc, out _);

            Assert.Empty(warnings);
            Layer members = doc.Layers.FindName("Members");
            Assert.Equal(doc.Layers.FindName("WeldeFen").Id, members.ParentLayerId);
            Assert.Equal(members.Id, doc.Layers.FindName("RHS 200x100x8").ParentLayerId);
            Assert.Equal(doc.Layers.FindName("Surfaces").Id, doc.Layers.FindName("200mm").ParentLayerId);
            // The bake finds the layers made before and adds none.
            Assert.Equal(7, doc.Layers.Count);
        }

        [Fact]
        public void BakedObjectsLandOnTheirLayersAndSurviveAFileRoundTrip()
        {
            AnalysisModel model = Models.Floor(out _, out _, out _);
            RhinoDoc doc = RhinoDoc.CreateHeadless(null);

            model.BakeGeometry(doc, out var warnings);

            Assert.Empty(warnings);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".3dm");
            try
            {
                Assert.True(doc.Write3dmFile(path, new FileWriteOptions()));
                using File3dm file = File3dm.Read(path);
                var layers = new List<string>();
                foreach (File3dmObject o in file.Objects)
                {
                    Assert.Equal(ObjectType.Brep, o.Geometry.ObjectType);
                    layers.Add(file.AllLayers.FindIndex(o.Attributes.LayerIndex)?.Name);
                }
                Assert.Equal(new[] { "HEA 200", "RHS 200x100x8", "Rectangle 500/300", "200mm" }, layers);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
