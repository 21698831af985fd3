/*
 * Checks that BimModel.Transform moves a part together with what depends on it, and that
 * CreateGeometry then builds the right solid. Each test adds parts to a BimModel, transforms one
 * part, builds the geometry and compares the solid's bounding box with fixed corners through
 * PointComparer, which allows 1e-6.
 */
using System.Linq;
using Rhino.Geometry;
using WeldeFen.Base.BIM;
using Xunit;

namespace WeldeFen.RhinoInterface.Tests
{
    public class BimTests
    {
        [Fact]
        public void RolledBeamIsCutByItsPlaneAndMovesWithIt()
        {
            // 4 long along X, the 0.3 x 0.5 rectangle rolled by 90 degrees, cut off at x = 3.
            var beam = new Beam { StartPoint = new Point3d(0, 0, 0), EndPoint = new Point3d(4, 0, 0), CrossSection = Models.Rectangle() };
            // Rolling by 90 degrees turns the 0.5 height across Y and the 0.3 width onto Z, so the
            // expected box spans 0.5 in Y and 0.3 in Z.
            beam.Position.RotationOffset = 90;
            var bim = new BimModel();
            bim.Beams.Add(beam);
            // The plane's HostPart is the beam, so the test expects the later translation to carry
            // the cut with it.
            bim.CutPlanes.Add(new CutPlane { HostPart = beam, Plane = new Plane(new Point3d(3, 0, 0), Vector3d.XAxis) });

            // After the shift the beam runs from x = 1 to 5 and the cut from x = 3 to 4, so the
            // solid must stop at x = 4.
            bim.Transform(beam, Transform.Translation(1, 0, 0));
            Brep solid = bim.CreateGeometry().Single();

            BoundingBox box = solid.GetBoundingBox(false);
            Assert.Equal(new Point3d(1, -0.25, -0.15), box.Min, new PointComparer());
            Assert.Equal(new Point3d(4, 0.25, 0.15), box.Max, new PointComparer());
            // The cut face closes the solid at x = 4.
            Assert.Contains(solid.Faces, f => f.TryGetPlane(out Plane p, 1e-6) && System.Math.Abs(p.Origin.X - 4) < 1e-6 && p.ZAxis.IsParallelTo(Vector3d.XAxis) != 0);
        }

        [Fact]
        public void PlateStoodUpAfterItsGeometryWasMadeIsThickAcrossItsNewPlane()
        {
            // A 2 x 2 plate 0.1 thick in XY, its geometry made once, then turned about X into XZ.
            var plate = new Plate { Boundary = { new Point3d(0, 0, 0), new Point3d(2, 0, 0), new Point3d(2, 2, 0), new Point3d(0, 2, 0) }, Thickness = 0.1 };
            var bim = new BimModel();
            bim.Plates.Add(plate);
            // The geometry is built once before the transform, so the second build must use the
            // plate's new plane.
            bim.CreateGeometry();

            bim.Transform(plate, Transform.Rotation(System.Math.PI / 2, Vector3d.XAxis, Point3d.Origin));
            BoundingBox box = bim.CreateGeometry().Single().GetBoundingBox(false);

            // Rotating 90 degrees about X sends y to z and z to -y, so the 2 span lands on Z and
            // the 0.1 thickness, centred on the plate's plane, lies from -0.05 to 0.05 across Y.
            Assert.Equal(new Point3d(0, -0.05, 0), box.Min, new PointComparer());
            Assert.Equal(new Point3d(2, 0.05, 2), box.Max, new PointComparer());
        }
    }
}
