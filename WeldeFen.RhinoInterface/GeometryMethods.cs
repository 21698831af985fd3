/*
 * Turns the analysis model and the BIM model into Rhino geometry, document layers, labels and
 * colors. CreatePlanarBrep draws each cross-section profile in the world YZ plane, centered on the
 * origin. The CreateBrepGeometry overloads extrude that profile along +X by the part's length and
 * map world XY onto the part's StartPlane. Beams and plates fill in StartPlane lazily, and their
 * Transform methods recompute it or clear it. BakeGeometry and CreateObjectLayers put objects on
 * layers found or made through FindOrCreateLayer. Every color comes from the shared Helper scale,
 * which some callers reset first and then draw from in iteration order.
 */
using System;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Misc;
using WeldeFen.Base.CrossSection;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using WeldeFen.Base.Geometry;
using System.Linq;
using WeldeFen.Base.BIM;
using System.Collections.Generic; 
using System.Drawing;  // For Color struct
using Surface = Rhino.Geometry.Surface;


namespace WeldeFen.RhinoInterface
{
    /// <summary>
    /// Every color picked here depends on how many Helper.GetNextColor calls came before it since
    /// the last Helper.ResetColorScale, so reordering loops changes which item gets which color.
    /// </summary>
    public static class GeometryMethods
    {

        #region Creating Visualisation Methods

        /// <summary>
        /// Gives one label per member, not per section, so a section used by many members is
        /// written many times. Each label sits at half the outline's length.
        /// </summary>
        public static List<(string, Point3d)> CreateCrossSectionTexts(AnalysisModel analysisModel)
        {
            List<(string, Point3d)> crossSectionTexts = new List<(string, Point3d)>();

            foreach (var member in analysisModel.Objects.Members.Values)
            {
                // Entries of Members.Values hold the member object in their Value property, which
                // is why it is read through member.Value.
                crossSectionTexts.Add((member.Value.CrossSection.Name, member.Value.RefLine.GetOutLine().PointAtNormalizedLength(0.5)));
            }
            return crossSectionTexts;


        }


        /// <summary>
        /// Each value is rounded to precision decimal places before ToString. For example, 1.23456
        /// with precision 2 becomes "1.23". Math.Round rejects precision outside 0 to 15, and
        /// ToString follows the current culture's decimal separator.
        /// </summary>
        public static List<(string, Point3d)> CreateMemberTexts(List<(double value, MemberBase member)> members, int precision)
        {
            List<(string, Point3d)> memberTexts = new List<(string, Point3d)>();

            foreach (var member in members)
            {
                memberTexts.Add((Math.Round(member.value, precision).ToString(), member.member.RefLine.GetOutLine().PointAtNormalizedLength(0.5)));
            }
            return memberTexts;


        }

        /// <summary>
        /// The scale is reset, so the first distinct section met gets the first color of the scale.
        /// Members whose sections are equal as dictionary keys share one color.
        /// </summary>
        public static Dictionary<ICrossSection, Color> CreateCrossSectionColors(AnalysisModel analysisModel)
        {
            Helper.ResetColorScale();

            Dictionary<ICrossSection, Color> crossSectionColor = new Dictionary<ICrossSection, Color>();

            foreach (var member in analysisModel.Objects.Members.Values)
            {
                if (!crossSectionColor.ContainsKey(member.Value.CrossSection))
                {
                    crossSectionColor.Add(member.Value.CrossSection, Helper.GetNextColor());
                }
            }
            return crossSectionColor;
        }
        #endregion

        #region Create Rhino Model
        /// <summary>
        /// Builds the layer tree WeldeFen &gt; Members &gt; one layer per section name, and
        /// WeldeFen &gt; Surfaces &gt; one layer per rounded thickness. The warnings list is always
        /// returned empty. A layer that already exists keeps its color, but a color is still taken
        /// from the scale for it.
        /// </summary>
        public static void CreateObjectLayers(this AnalysisModel analysisModel, RhinoDoc doc, out List<string> warnings)
        {
            Helper.ResetColorScale();

            warnings = new List<string>();
            HashSet<ICrossSection> usedCrossSections = new HashSet<ICrossSection>();

            //Find or Create WeldeFen layer   

            GeometryMethods.FindOrCreateLayer(doc, "WeldeFen");

            // The parent is found by name inside FindOrCreateLayer, so the WeldeFen layer must
            // exist before this call and Members before the section layers.
            GeometryMethods.FindOrCreateLayer(doc, "Members", "WeldeFen");

            foreach (var m in analysisModel.Objects.Members.Values)
            {
                if (!usedCrossSections.Contains(m.Value.CrossSection))
                {
                    GeometryMethods.FindOrCreateLayer(doc, m.Value.CrossSection.Name, "Members", Helper.GetNextColor());
                    usedCrossSections.Add(m.Value.CrossSection);
                }
            }

            HashSet<double> usedThicknesses = new HashSet<double>();
            GeometryMethods.FindOrCreateLayer(doc, "Surfaces", "WeldeFen");
            foreach (var s in analysisModel.Objects.Surfaces.Values)
            {
                // For example, thicknesses of 0.25 and 0.25004 both round to 0.25 and share one
                // layer.
                double rounded = Math.Round(s.Value.Thickness, 4);    //You don't want really thick so many different color.
                if (!usedThicknesses.Contains(rounded))
                {
                    // The name is the rounded thickness times 1000 with "mm" added, so 0.25 gives
                    // the layer "250mm" under Surfaces.
                    GeometryMethods.FindOrCreateLayer(doc, (rounded * 1000).ToString() + "mm", "Surfaces", Helper.GetNextColor());
                    usedThicknesses.Add(rounded);
                }
            }
        }

        /// <summary>
        /// This is a temp solution until we have bendingAxes implemented.
        /// </summary>
        public static void MoveBeamsToBottomOfSlab(this AnalysisModel analysisModel)
        {
            // Maps each member's RefLine to a list whose first item is that member. Two members
            // with the same RefLine key make Dictionary.Add throw.
            Dictionary<RefLine, List<AnalysisObjectBase>> coupledObjects = new Dictionary<RefLine, List<AnalysisObjectBase>>();

            foreach (var m in analysisModel.Objects.Members.Values)
            {
                coupledObjects.Add(m.Value.RefLine, new List<AnalysisObjectBase>() { m.Value });
            }

            // A surface is added to a member's list once for every one of its own RefLines that is
            // also a member's RefLine.
            foreach (var s in analysisModel.Objects.Surfaces.Values)
            {
                for (int i = 0; i < s.Value.RefLines.Count; i++)
                {
                    if (coupledObjects.ContainsKey(s.Value.RefLines[i]))
                    {
                        coupledObjects[s.Value.RefLines[i]].Add(s.Value);
                    }
                }
            }

            foreach (var item in coupledObjects)
            {
                // A count above one means at least one surface shares the line. Index 0 is always
                // the member and index 1 is the first surface found, so any further surfaces are
                // ignored.
                if (item.Value.Count != 1)
                {
                    // IsParallelTo returns 0 only when the two vectors are neither parallel nor
                    // antiparallel within the angle tolerance. Vertical members such as columns
                    // therefore keep their eccentricity. Only the first two nodes define the
                    // direction.
                    if ((item.Key.Nodes[1].Location - item.Key.Nodes[0].Location).IsParallelTo(Vector3d.ZAxis, 0.001) == 0)
                    {
                        MemberBase m = (MemberBase)item.Value[0];
                        WeldeFen.Base.Analysis.Surface s = (WeldeFen.Base.Analysis.Surface)item.Value[1];
                        // Assigned through m.Eccentricity.Z, whose local axis points up, so the
                        // offset is negative. For example, a 0.2 slab and a 0.5 deep section give
                        // -(0.1 + 0.25) = -0.35.
                        m.Eccentricity.Z = -(s.Thickness / 2d + m.CrossSection.GetHeight() / 2d);
                    }
                }
            }
        }

        /// <summary>
        /// Every member's Z eccentricity is first set to zero, so vertical members end at zero.
        /// Each other member gets -0.12 minus half its section height. For example, a height of 0.5
        /// gives -0.12 - 0.25 = -0.37.
        /// </summary>
        public static void MoveBeamsTemp(this AnalysisModel analysisModel)
        {
            foreach (var m in analysisModel.Objects.Members.Values)
            {
                m.Value.Eccentricity.Z = 0;
                if ((m.Value.RefLine.Nodes[1].Location - m.Value.RefLine.Nodes[0].Location).IsParallelTo(Vector3d.ZAxis, 0.001) == 0)
                {
                    m.Value.Eccentricity.Z = -0.12 - m.Value.CrossSection.GetHeight() / 2d;
                }
            }
        }

        /// <summary>
        /// Adds one Brep per member and per surface to the document. A member or surface whose
        /// geometry fails adds a warning and the loop goes on. Unlike CreateObjectLayers, this
        /// method does not call Helper.ResetColorScale, so new layers take whatever colors come
        /// next on the shared scale.
        /// </summary>
        public static void BakeGeometry(this AnalysisModel analysisModel, RhinoDoc doc, out List<string> warnings)
        {
            warnings = new List<string>();

            // Caches the attributes per section, so each section's layer is looked up or created
            // once however many members use it.
            Dictionary<ICrossSection, ObjectAttributes> memberAttributes = new Dictionary<ICrossSection, ObjectAttributes>();

            /// Find of Create Members Layer
            GeometryMethods.FindOrCreateLayer(doc, "Members", "");

            foreach (var m in analysisModel.Objects.Members.Values)
            {

                if (!memberAttributes.ContainsKey(m.Value.CrossSection))
                {
                    CreateObjectAttributes(memberAttributes, m.Value.CrossSection, doc);
                }

                // The cache is filled just above, so the lookup by CrossSection cannot miss here.
                if (m.Value.CreateBrepGeometry(out Brep geometry))
                {
                    doc.Objects.AddBrep(geometry, memberAttributes[m.Value.CrossSection]);
                }
                else
                {
                    // The message uses the entry's Number, not a property of the member object.
                    warnings.Add(string.Format("Couldn't create Member:{0} geometry", m.Number));
                }
            }

            /// Find of Create Surfaces Layer
            GeometryMethods.FindOrCreateLayer(doc, "Surfaces", "");


            // Surface layers are resolved lazily, keyed by rounded thickness. A thickness gets a
            // layer only when at least one surface of that thickness produced geometry.
            Dictionary<double, ObjectAttributes> surfaceLayers = new Dictionary<double, ObjectAttributes>();
            foreach (var s in analysisModel.Objects.Surfaces.Values)
            {
                if (s.Value.CreateBrepGeometry(out Brep geometry))
                {
                    double rounded = Math.Round(s.Value.Thickness, 4);    //You don't want really thick so many different color.
                    if (!surfaceLayers.ContainsKey(rounded))
                    {
                        ObjectAttributes attributes = new ObjectAttributes();
                        // The layer goes under Surfaces with the same name rule as
                        // CreateObjectLayers, for example 0.25 gives "250mm".
                        attributes.LayerIndex = GeometryMethods.FindOrCreateLayer(doc, (rounded * 1000).ToString() + "mm", "Surfaces", Helper.GetNextColor()).Index;
                        surfaceLayers.Add(rounded, attributes);
                    }

                    doc.Objects.AddBrep(geometry, surfaceLayers[rounded]);
                }
                else
                {
                    warnings.Add(string.Format("Couldn't create Surface:{0} geometry", s.Number));
                }
            }
        }

        /// <summary>
        /// Makes the section's layer under Members, with the next scale color, and stores
        /// attributes pointing at it. The caller must check the key first, because Dictionary.Add
        /// throws on a section that is already present.
        /// </summary>
        private static void CreateObjectAttributes(Dictionary<ICrossSection, ObjectAttributes> memberAttributes, ICrossSection crossSection, RhinoDoc doc)
        {
            ObjectAttributes attributes;
            attributes = new ObjectAttributes();
            attributes.LayerIndex = GeometryMethods.FindOrCreateLayer(doc, crossSection.Name, "Members", Helper.GetNextColor()).Index;
            memberAttributes.Add(crossSection, attributes);
        }
        #endregion

        /// <summary>
        /// Returns false only when CreatePlanarBrep has no profile for the section type. Otherwise
        /// the profile, which lies in world YZ, is extruded with caps along +X by the member
        /// length. It is then mapped from world XY onto StartPlane, so world X becomes the member
        /// axis and the section's Y and Z become the plane's Y and Z.
        /// </summary>
        public static bool CreateBrepGeometry(this MemberBase member, out Brep geometry)
        {
            geometry = null;

            Brep planarbrep = CreatePlanarBrep(member.CrossSection);

            if (planarbrep == null)
            {
                return false;
            }

            double length = member.GetLength();

            geometry = planarbrep.Faces[0].CreateExtrusion(new Line(Point3d.Origin, new Point3d(length, 0, 0)).ToNurbsCurve(), true);
            geometry.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, member.StartPlane));

            // Applied last and expressed in StartPlane axes, so an eccentricity of Z = -0.35 moves
            // the solid 0.35 along the plane's negative Z.
            geometry.Translate(member.Eccentricity.ToGlobalVector3d(member.StartPlane));

            return true;
        }

        /// <summary>
        /// Unlike the member overload, this one uses the beam's own outline length and its rotation
        /// offset, and applies no eccentricity.
        /// </summary>
        public static bool CreateBrepGeometry(this Beam beam, out Brep geometry)
        {
            geometry = null;

            Brep planarbrep = CreatePlanarBrep(beam.CrossSection);

            if (planarbrep == null)
            {
                return false;
            }
            // The rotation is about world X through the origin, done before extruding and placing,
            // so the section turns about the beam's own axis. RotationOffset holds degrees.
            planarbrep.Rotate(RhinoMath.ToRadians(beam.Position.RotationOffset), Vector3d.XAxis, Point3d.Origin);
            double length = beam.OutLine.Length;
            geometry = planarbrep.Faces[0].CreateExtrusion(new Line(Point3d.Origin, new Point3d(length, 0, 0)).ToNurbsCurve(), true);

            // A default Plane has all-zero fields. It marks a beam whose plane has not been worked
            // out yet or was never set by Transform.
            if (beam.StartPlane == default(Plane))
            {
                DetermineStartPlane(beam);
            }

            geometry.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, beam.StartPlane));

            return true;
        }

        /// <summary>
        /// Builds StartPlane from the end points, with the beam axis as X. When the ends coincide,
        /// the plane is left as it was.
        /// </summary>
        private static void DetermineStartPlane(this Beam beam)
        {
            if (beam.StartPoint == beam.EndPoint)
            {
                return;
            }

            Vector3d beamAxis = beam.EndPoint - beam.StartPoint;
            Vector3d yAxis;
            if (beamAxis.AreParallel(Vector3d.ZAxis, 0.001) == 0)
            {
                // For a horizontal axis (1,0,0), the cross product with -Z gives (0,1,0), so the
                // plane's Y is world Y and its Z points up. The else branch falls back to world Y
                // for the other outcome of the test.
                yAxis = beamAxis.CrossProduct(-Vector3d.ZAxis);
            }
            else
            {
                yAxis = Vector3d.YAxis;
            }
            // The Plane constructor takes the origin, the X direction and a Y direction that it
            // makes perpendicular to X.
            beam.StartPlane = new Plane(beam.StartPoint, beamAxis, yAxis);
        }

        /// <summary>
        /// Dispatches on the run-time type, testing Beam before Plate. Any other part gives false
        /// and a null geometry.
        /// </summary>
        public static bool CreateBrepGeometry(this PartBase part, out Brep geometry)
        {
            if (part is Beam beam)
            {
                return CreateBrepGeometry(beam, out geometry);
            }

            if (part is Plate plate)
            {
                return CreateBrepGeometry(plate, out geometry);
            }

            geometry = null;
            return false;
        }


        /// <summary>
        /// Each center line of the section is extruded along +X by the outline length and placed in
        /// StartPlane, with its wall thickness kept beside it. Member eccentricity is not applied
        /// here. Returns false when the section type yields no center lines, in which case the list
        /// is empty.
        /// </summary>
        public static bool CreateCenterLineGeometry(this MemberBase member, out List<(Surface geometry, double thickness)> centerLineGeometry)
        {
            List<(Curve, double)> centerLines = member.CrossSection.CreateCenterLines();

            centerLineGeometry = new List<(Surface, double)>();

            foreach ((Curve curve, double thickness) in centerLines)
            {
                // Taken from the RefLine outline, whereas the Brep overload uses
                // member.GetLength().
                double length = member.RefLine.GetOutLine().GetLength();

                Surface geometry = Surface.CreateExtrusion(curve, Vector3d.XAxis * length);

                geometry.Transform(Rhino.Geometry.Transform.PlaneToPlane(Plane.WorldXY, member.StartPlane));

                centerLineGeometry.Add((geometry, thickness));
            }
            return centerLines.Count > 0;

        }
        #region BIM Geoemtry Creation

        /// <summary>
        /// Builds beams, then plates, and silently skips any whose geometry fails. Each cut plane
        /// then trims its host part's solid. Several planes on one host apply one after another,
        /// because each result replaces the stored Brep. A part listed twice makes Dictionary.Add
        /// throw.
        /// </summary>
        public static List<Brep> CreateGeometry(this BimModel bimModel)
        {
            Dictionary<PartBase, Brep> createdGeometry = new Dictionary<PartBase, Brep>();

            foreach (Beam beam in bimModel.Beams)
            {
                if (beam.CreateBrepGeometry(out Brep geometry))
                {
                    createdGeometry.Add(beam, geometry);
                }
            }

            foreach (Plate plate in bimModel.Plates)
            {
                if (plate.CreateBrepGeometry(out Brep geometry))
                {
                    createdGeometry.Add(plate, geometry);
                }
            }

            foreach (var plane in bimModel.CutPlanes)
            {
                // Cut planes whose host produced no geometry are ignored.
                if (createdGeometry.ContainsKey(plane.HostPart))
                {
                    createdGeometry[plane.HostPart] = CreatePlaneCut(plane.Plane, createdGeometry[plane.HostPart]);
                }
            }


            return createdGeometry.Values.ToList();
        }

        /// <summary>
        /// Collects the center-line surfaces of every member into one flat list. Members whose
        /// sections give no center lines add nothing.
        /// </summary>
        public static List<(Surface geometry, double thickness)> CreateCenterLineGeometry(this AnalysisModel model)
        {
            List<(Surface geometry, double thickness)> createdGeometry = new List<(Surface, double)>();

            foreach (var member in model.Objects.Members.Values)
            {
                if (member.Value.CreateCenterLineGeometry(out List<(Surface, double)> geometry))
                {
                    createdGeometry.AddRange(geometry);
                }
            }
            return createdGeometry;
        }

        /// <summary>
        /// Trims the solid with the plane and caps the first resulting piece. When trimming gives
        /// nothing, the input Brep is returned unchanged, so the caller always gets a solid back.
        /// </summary>
        public static Brep CreatePlaneCut(Plane cutPlane, Brep geometry)
        {
            Brep[] brepsTrim = geometry.Trim(cutPlane, 0.0001);
            if (brepsTrim == null || brepsTrim.Length == 0)
            {
                return geometry;
            }

            return brepsTrim[0].CapPlanarHoles(0.0001);
        }
        /// <summary>
        /// Both solids are flipped in place to outward orientation when needed, which changes the
        /// caller's Breps. The result is the first piece of the boolean difference, or the original
        /// geometry when the difference fails.
        /// </summary>
        public static Brep CreatePartCut(Brep cutter, Brep geometry)
        {
            if (cutter.SolidOrientation == BrepSolidOrientation.Inward)
            {
                cutter.Flip();
            }
            if (geometry.SolidOrientation == BrepSolidOrientation.Inward)
            {
                geometry.Flip();
            }

            var differences = Brep.CreateBooleanDifference(geometry, cutter, 0.0001);
            if (differences == null || differences.Length == 0)
            {
                return geometry;
            }
            return differences[0];
        }
        public static void Transform(this Beam beam, Transform transform)
        {
            // Point3d is a struct, so each end point is copied, transformed and written back.
            // Transforming the property directly would only change a temporary copy.
            Point3d start = beam.StartPoint;
            start.Transform(transform);
            beam.StartPoint = start;
            Point3d end = beam.EndPoint;
            end.Transform(transform);
            beam.EndPoint = end;
            // StartPlane is always rebuilt from the moved end points, replacing whatever plane was
            // stored.
            DetermineStartPlane(beam);
        }
        /// <summary>
        /// Each boundary point is copied and transformed, and the boundary is replaced by a new
        /// list.
        /// </summary>
        public static void Transform(this Plate plate, Transform transform)
        {
            List<Point3d> boundaryPoints = new List<Point3d>();
            foreach (var pt in plate.Boundary)
            {
                Point3d rotatedPt = pt;
                rotatedPt.Transform(transform);
                boundaryPoints.Add(rotatedPt);
            }
            plate.Boundary = boundaryPoints;
            // The stored plane is worked out again from the moved boundary when the geometry is
            // next created.
            plate.StartPlane = default(Plane);
        }
        public static void Transform(this CutPlane cutPlane, Transform transform)
        {
            // Plane is a struct, so it uses the same copy, transform and write-back pattern as the
            // beam end points.
            Plane rotatedPlane = cutPlane.Plane;
            rotatedPlane.Transform(transform);
            cutPlane.Plane = rotatedPlane;
        }

        /// <summary>
        /// Part types other than Beam and Plate are left untouched.
        /// </summary>
        public static void Transform(this PartBase part, Transform transform)
        {
            if (part is Beam beam)
            {
                beam.Transform(transform);
                return;
            }

            if (part is Plate plate)
            {
                plate.Transform(transform);
            }
        }

        #endregion
        #region CrossSection Geometry

        /// <summary>
        /// Gives the mid-wall lines of a section in the world YZ plane, each paired with its wall
        /// thickness. Section types without a branch return an empty list, and the first matching
        /// type check wins.
        /// </summary>
        public static List<(Curve Curve, double Thickness)> CreateCenterLines(this ICrossSection crossSection)
        {
            List<(Curve curve, double thickness)> centerLines = new List<(Curve curve, double thickness)>();

            if (crossSection is CrossSectionRectangle rect)
            {
                // A rectangle gives one line across its full width at z = 0, and its thickness is
                // the section height.
                centerLines.Add((new Line(
                                   new Point3d(0, -rect.Width / 2, 0),
                                   new Point3d(0, rect.Width / 2, 0)).ToNurbsCurve(),
                                rect.Height));
            }
            else if (crossSection is CrossSectionPipeBase pipe)
            {
                // The circle runs along the midline of the wall, inset by t/2 as the hollow
                // sections' lines are.
                centerLines.Add((new Circle(Plane.WorldYZ, (pipe.Diameter - pipe.Thickness) / 2).ToNurbsCurve(), pipe.Thickness));
            }
            else if (crossSection is CrossSectionRHS rhs)
            {
                // The four RHS lines run up the left wall, across the top, down the right wall and
                // back along the bottom, forming a closed loop inset by t/2. For example, W 0.2, H
                // 0.3 and t 0.01 put the lines at y = ±0.095 and z = ±0.145.
                centerLines.Add((new Line(
                                                      new Point3d(0, -rhs.Width / 2 + rhs.Thickness / 2, -rhs.Height / 2 + rhs.Thickness / 2),
                                                      new Point3d(0, -rhs.Width / 2 + rhs.Thickness / 2, rhs.Height / 2 - rhs.Thickness / 2)).ToNurbsCurve(),
                                                   rhs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, -rhs.Width / 2 + rhs.Thickness / 2, rhs.Height / 2 - rhs.Thickness / 2),
                                                      new Point3d(0, rhs.Width / 2 - rhs.Thickness / 2, rhs.Height / 2 - rhs.Thickness / 2)).ToNurbsCurve(),
                                                   rhs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, rhs.Width / 2 - rhs.Thickness / 2, rhs.Height / 2 - rhs.Thickness / 2),
                                                      new Point3d(0, rhs.Width / 2 - rhs.Thickness / 2, -rhs.Height / 2 + rhs.Thickness / 2)).ToNurbsCurve(),
                                                   rhs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, rhs.Width / 2 - rhs.Thickness / 2, -rhs.Height / 2 + rhs.Thickness / 2),
                                                      new Point3d(0, -rhs.Width / 2 + rhs.Thickness / 2, -rhs.Height / 2 + rhs.Thickness / 2)).ToNurbsCurve(),
                                                   rhs.Thickness));
            }
            else if (crossSection is CrossSectionSHS shs)
            {

                // Same closed loop as RHS, but Height is used for both the width and the height.
                centerLines.Add((new Line(
                                                      new Point3d(0, -shs.Height / 2 + shs.Thickness / 2, -shs.Height / 2 + shs.Thickness / 2),
                                                      new Point3d(0, -shs.Height / 2 + shs.Thickness / 2, shs.Height / 2 - shs.Thickness / 2)).ToNurbsCurve(),
                                                   shs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, -shs.Height / 2 + shs.Thickness / 2, shs.Height / 2 - shs.Thickness / 2),
                                                      new Point3d(0, shs.Height / 2 - shs.Thickness / 2, shs.Height / 2 - shs.Thickness / 2)).ToNurbsCurve(),
                                                   shs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, shs.Height / 2 - shs.Thickness / 2, shs.Height / 2 - shs.Thickness / 2),
                                                      new Point3d(0, shs.Height / 2 - shs.Thickness / 2, -shs.Height / 2 + shs.Thickness / 2)).ToNurbsCurve(),
                                                   shs.Thickness));

                centerLines.Add((new Line(
                                                      new Point3d(0, shs.Height / 2 - shs.Thickness / 2, -shs.Height / 2 + shs.Thickness / 2),
                                                      new Point3d(0, -shs.Height / 2 + shs.Thickness / 2, -shs.Height / 2 + shs.Thickness / 2)).ToNurbsCurve(),
                                                   shs.Thickness));
            }
            return centerLines;
        }

        /// <summary>
        /// All profiles lie at x = 0 in the world YZ plane, centered on the origin, and are closed
        /// polylines or circles made into planar Breps. Hollow shapes are outer minus inner by
        /// boolean difference. Section types without a branch return null, which the Brep builders
        /// report as failure.
        /// </summary>
        public static Brep CreatePlanarBrep(this ICrossSection crossSection)
        {
            if (crossSection is CrossSectionRectangle rect)
            {
                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -rect.Width / 2, -rect.Height / 2));
                outer.Add(new Point3d(0, rect.Width / 2, -rect.Height / 2));
                outer.Add(new Point3d(0, rect.Width / 2, rect.Height / 2));
                outer.Add(new Point3d(0, -rect.Width / 2, rect.Height / 2));
                outer.Add(new Point3d(0, -rect.Width / 2, -rect.Height / 2));
                Curve curve = outer.ToNurbsCurve();
                return Brep.CreatePlanarBreps(curve, 0.0001)[0];
            }

            if (crossSection is CrossSectionCircle circle)
            {
                Circle c = new Circle(Plane.WorldYZ, circle.Diameter / 2);
                Curve curve = c.ToNurbsCurve();
                return Brep.CreatePlanarBreps(curve, 0.0001)[0];
            }

            if (crossSection is CrossSectionPipeBase pipe)
            {
                Circle circleOuter = new Circle(Plane.WorldYZ, pipe.Diameter / 2);
                Curve curveOuter = circleOuter.ToNurbsCurve();

                // The inner radius is (D - 2t) / 2, so D 0.2 and t 0.01 give a hole of radius
                // 0.09, while the center line above uses 0.095.
                Circle cInner = new Circle(Plane.WorldYZ, (pipe.Diameter - pipe.Thickness * 2) / 2);
                Curve curveInner = cInner.ToNurbsCurve();

                Brep brepOuter = Brep.CreatePlanarBreps(curveOuter, 0.0001)[0];
                Brep brepInner = Brep.CreatePlanarBreps(curveInner, 0.0001)[0];

                return Brep.CreateBooleanDifference(brepOuter, brepInner, 0.0001)[0];
            }

            // The inner rectangle is inset by the wall thickness on every side before
            // CreateCornerRoundings rounds both outlines.
            if (crossSection is CrossSectionRHS rhs)
            {
                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -rhs.Width / 2, -rhs.Height / 2));
                outer.Add(new Point3d(0, rhs.Width / 2, -rhs.Height / 2));
                outer.Add(new Point3d(0, rhs.Width / 2, rhs.Height / 2));
                outer.Add(new Point3d(0, -rhs.Width / 2, rhs.Height / 2));
                outer.Add(new Point3d(0, -rhs.Width / 2, -rhs.Height / 2));

                Polyline inner = new Polyline();

                inner.Add(new Point3d(0, -rhs.Width / 2 + rhs.Thickness, -rhs.Height / 2 + rhs.Thickness));
                inner.Add(new Point3d(0, rhs.Width / 2 - rhs.Thickness, -rhs.Height / 2 + rhs.Thickness));
                inner.Add(new Point3d(0, rhs.Width / 2 - rhs.Thickness, rhs.Height / 2 - rhs.Thickness));
                inner.Add(new Point3d(0, -rhs.Width / 2 + rhs.Thickness, rhs.Height / 2 - rhs.Thickness));
                inner.Add(new Point3d(0, -rhs.Width / 2 + rhs.Thickness, -rhs.Height / 2 + rhs.Thickness));

                Curve outerRadius, innerRadius;
                CreateCornerRoundings(rhs, outer, inner, out outerRadius, out innerRadius);

                Brep brepOuter = Brep.CreatePlanarBreps(outerRadius, 0.0001)[0];
                Brep brepInner = Brep.CreatePlanarBreps(innerRadius, 0.0001)[0];

                return Brep.CreateBooleanDifference(brepOuter, brepInner, 0.0001)[0];
            }

            // Square tube built like RHS, with Height used for both sides.
            if (crossSection is CrossSectionSHS shs)
            {
                Polyline outer = new Polyline();

                outer.Add(new Point3d(0, -shs.Height / 2, -shs.Height / 2));
                outer.Add(new Point3d(0, shs.Height / 2, -shs.Height / 2));
                outer.Add(new Point3d(0, shs.Height / 2, shs.Height / 2));
                outer.Add(new Point3d(0, -shs.Height / 2, shs.Height / 2));
                outer.Add(new Point3d(0, -shs.Height / 2, -shs.Height / 2));

                Polyline inner = new Polyline();

                inner.Add(new Point3d(0, -shs.Height / 2 + shs.Thickness, -shs.Height / 2 + shs.Thickness));
                inner.Add(new Point3d(0, shs.Height / 2 - shs.Thickness, -shs.Height / 2 + shs.Thickness));
                inner.Add(new Point3d(0, shs.Height / 2 - shs.Thickness, shs.Height / 2 - shs.Thickness));
                inner.Add(new Point3d(0, -shs.Height / 2 + shs.Thickness, shs.Height / 2 - shs.Thickness));
                inner.Add(new Point3d(0, -shs.Height / 2 + shs.Thickness, -shs.Height / 2 + shs.Thickness));

                Curve outerRadius, innerRadius;
                CreateCornerRoundings(shs, outer, inner, out outerRadius, out innerRadius);

                Brep brepOuter = Brep.CreatePlanarBreps(outerRadius, 0.0001)[0];
                Brep brepInner = Brep.CreatePlanarBreps(innerRadius, 0.0001)[0];

                return Brep.CreateBooleanDifference(brepOuter, brepInner, 0.0001)[0];
            }

            // The outline is a band of BottomFlangeWidth at the bottom, rising by
            // BottomFlangeThickness, with a part of TopFlangeWidth above it up to z = H/2. The
            // hole leaves WebThickness on each side and TopFlangeThickness at the top, so a hollow
            // box stands on the wider bottom band.
            if (crossSection is CrossSectionWQ wq)
            {
                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -wq.BottomFlangeWidth / 2, -wq.Height / 2));
                outer.Add(new Point3d(0, -wq.BottomFlangeWidth / 2, -wq.Height / 2 + wq.BottomFlangeThickness));
                outer.Add(new Point3d(0, -wq.TopFlangeWidth / 2, -wq.Height / 2 + wq.BottomFlangeThickness));
                outer.Add(new Point3d(0, -wq.TopFlangeWidth / 2, wq.Height / 2));
                outer.Add(new Point3d(0, wq.TopFlangeWidth / 2, wq.Height / 2));
                outer.Add(new Point3d(0, wq.TopFlangeWidth / 2, -wq.Height / 2 + wq.BottomFlangeThickness));
                outer.Add(new Point3d(0, wq.BottomFlangeWidth / 2, -wq.Height / 2 + wq.BottomFlangeThickness));
                outer.Add(new Point3d(0, wq.BottomFlangeWidth / 2, -wq.Height / 2));
                outer.Add(new Point3d(0, -wq.BottomFlangeWidth / 2, -wq.Height / 2));
                Curve outerCurve = outer.ToNurbsCurve();

                Polyline inner = new Polyline();

                inner.Add(new Point3d(0, -wq.TopFlangeWidth / 2 + wq.WebThickness, -wq.Height / 2 + wq.BottomFlangeThickness));
                inner.Add(new Point3d(0, -wq.TopFlangeWidth / 2 + wq.WebThickness, wq.Height / 2 - wq.TopFlangeThickness));
                inner.Add(new Point3d(0, wq.TopFlangeWidth / 2 - wq.WebThickness, wq.Height / 2 - wq.TopFlangeThickness));
                inner.Add(new Point3d(0, wq.TopFlangeWidth / 2 - wq.WebThickness, -wq.Height / 2 + wq.BottomFlangeThickness));
                inner.Add(new Point3d(0, -wq.TopFlangeWidth / 2 + wq.WebThickness, -wq.Height / 2 + wq.BottomFlangeThickness));
                Curve innerCurve = inner.ToNurbsCurve();

                Brep outerBrep = Brep.CreatePlanarBreps(outerCurve, 0.0001)[0];
                Brep innerBrep = Brep.CreatePlanarBreps(innerCurve, 0.0001)[0];

                return Brep.CreateBooleanDifference(outerBrep, innerBrep, 0.0001)[0];
            }

            // Solid outline: the band of BottomFlangeWidth runs from z = H/2 down by CorbelHeight,
            // and the part of TopFlangeWidth runs from there down to z = -H/2.
            if (crossSection is CrossSectionUZ uz)
            {
                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -uz.BottomFlangeWidth / 2, uz.Height / 2));
                outer.Add(new Point3d(0, -uz.BottomFlangeWidth / 2, uz.Height / 2 - uz.CorbelHeight));
                outer.Add(new Point3d(0, -uz.TopFlangeWidth / 2, uz.Height / 2 - uz.CorbelHeight));
                outer.Add(new Point3d(0, -uz.TopFlangeWidth / 2, -uz.Height / 2));
                outer.Add(new Point3d(0, uz.TopFlangeWidth / 2, -uz.Height / 2));
                outer.Add(new Point3d(0, uz.TopFlangeWidth / 2, uz.Height / 2 - uz.CorbelHeight));
                outer.Add(new Point3d(0, uz.BottomFlangeWidth / 2, uz.Height / 2 - uz.CorbelHeight));
                outer.Add(new Point3d(0, uz.BottomFlangeWidth / 2, uz.Height / 2));
                outer.Add(new Point3d(0, -uz.BottomFlangeWidth / 2, uz.Height / 2));
                Curve outerCurve = outer.ToNurbsCurve();

                return Brep.CreatePlanarBreps(outerCurve, 0.0001)[0];
            }

            // Solid outline with a flange of FlangeWidth and FlangeThickness at the bottom and a
            // centered web of WebThickness up to z = H/2.
            if (crossSection is CrossSectionTS ts)
            {
                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -ts.FlangeWidth / 2, -ts.Height / 2));
                outer.Add(new Point3d(0, ts.FlangeWidth / 2, -ts.Height / 2));
                outer.Add(new Point3d(0, ts.FlangeWidth / 2, -ts.Height / 2 + ts.FlangeThickness));
                outer.Add(new Point3d(0, ts.WebThickness / 2, -ts.Height / 2 + ts.FlangeThickness));
                outer.Add(new Point3d(0, ts.WebThickness / 2, ts.Height / 2));
                outer.Add(new Point3d(0, -ts.WebThickness / 2, ts.Height / 2));
                outer.Add(new Point3d(0, -ts.WebThickness / 2, -ts.Height / 2 + ts.FlangeThickness));
                outer.Add(new Point3d(0, -ts.FlangeWidth / 2, -ts.Height / 2 + ts.FlangeThickness));
                outer.Add(new Point3d(0, -ts.FlangeWidth / 2, -ts.Height / 2));
                Curve outerCurve = outer.ToNurbsCurve();

                return Brep.CreatePlanarBreps(outerCurve, 0.0001)[0];
            }

            // Thirteen points, the last repeating the first, give the twelve segments that
            // CreateIInnerCorners indexes. The walk starts at the bottom-left corner and goes up
            // the left side, across the top and down the right side.
            if (crossSection is CrossSectionI csI)
            {

                Polyline outer = new Polyline();
                outer.Add(new Point3d(0, -csI.FlangeWidth / 2, -csI.Height / 2));
                outer.Add(new Point3d(0, -csI.FlangeWidth / 2, -csI.Height / 2 + csI.FlangeThickness));
                outer.Add(new Point3d(0, -csI.WebThickness / 2, -csI.Height / 2 + csI.FlangeThickness));
                outer.Add(new Point3d(0, -csI.WebThickness / 2, csI.Height / 2 - csI.FlangeThickness));
                outer.Add(new Point3d(0, -csI.FlangeWidth / 2, csI.Height / 2 - csI.FlangeThickness));
                outer.Add(new Point3d(0, -csI.FlangeWidth / 2, csI.Height / 2));
                outer.Add(new Point3d(0, csI.FlangeWidth / 2, csI.Height / 2));
                outer.Add(new Point3d(0, csI.FlangeWidth / 2, csI.Height / 2 - csI.FlangeThickness));
                outer.Add(new Point3d(0, csI.WebThickness / 2, csI.Height / 2 - csI.FlangeThickness));
                outer.Add(new Point3d(0, csI.WebThickness / 2, -csI.Height / 2 + csI.FlangeThickness));
                outer.Add(new Point3d(0, csI.FlangeWidth / 2, -csI.Height / 2 + csI.FlangeThickness));
                outer.Add(new Point3d(0, csI.FlangeWidth / 2, -csI.Height / 2));
                outer.Add(new Point3d(0, -csI.FlangeWidth / 2, -csI.Height / 2));

                Curve curve = CreateIInnerCorners(csI, outer);
                return Brep.CreatePlanarBreps(curve, 0.0001)[0];
            }
            return null;
        }

        /// <summary>
        /// Moves the part together with every cutter part that cuts it and every cut plane hosted
        /// on it, so the cuts stay where they are relative to the part.
        /// </summary>
        public static void Transform(this BimModel model, PartBase part, Transform transform)
        {
            //Part
            part.Transform(transform);

            //Cutter parts
            foreach (var partCut in model.PartCuts.FindAll(pc => pc.PartToBeCutted == part).ToList())
            {
                // A cutter that appears in two part cuts of the same part is moved twice.
                partCut.CutterPart.Transform(transform);
            }

            //Cut Planes
            foreach (var cutPlane in model.CutPlanes.FindAll(pc => pc.HostPart == part).ToList())
            {
                cutPlane.Transform(transform);
            }
        }

        /// <summary>
        /// Rounds the four corners where the web meets the flanges. Segments 1, 2 and 3 are the
        /// bottom flange's top edge, the web's left side and the top flange's underside on the
        /// left. Segments 7, 8 and 9 are the matching edges on the right. When CornerRadius is zero
        /// or less, the segments are only joined.
        /// </summary>
        private static Curve CreateIInnerCorners(CrossSectionI csI, Polyline pl)
        {
            List<Curve> curves = new List<Curve>();
            foreach (Line segment in pl.GetSegments())
            {
                curves.Add(segment.ToNurbsCurve());
            }

            Curve roundings;
            if (csI.CornerRadius > 0)
            {
                // The pick points at 90% of the first curve and 10% of the second lie next to
                // their shared corner, which tells the fillet which ends to join. With join set,
                // element 0 is the joined curve.
                Curve fillet1 = Curve.CreateFilletCurves(curves[1], curves[1].PointAtNormalizedLength(0.9), curves[2], curves[2].PointAtNormalizedLength(0.1), csI.CornerRadius, true, true, true, 0.0001, 0.001)[0];
                // The second fillet starts from the first fillet's joined result, so one curve
                // runs from segment 1 through segment 3 with both corners rounded.
                Curve fillet2 = Curve.CreateFilletCurves(fillet1, fillet1.PointAtNormalizedLength(0.9), curves[3], curves[3].PointAtNormalizedLength(0.1), csI.CornerRadius, true, true, true, 0.0001, 0.001)[0];

                Curve fillet3 = Curve.CreateFilletCurves(curves[7], curves[7].PointAtNormalizedLength(0.9), curves[8], curves[8].PointAtNormalizedLength(0.1), csI.CornerRadius, true, true, true, 0.0001, 0.001)[0];
                Curve fillet4 = Curve.CreateFilletCurves(fillet3, fillet3.PointAtNormalizedLength(0.9), curves[9], curves[9].PointAtNormalizedLength(0.1), csI.CornerRadius, true, true, true, 0.0001, 0.001)[0];

                // The pieces are listed in outline order around the profile, so the join yields
                // one closed curve.
                roundings = Curve.JoinCurves(new Curve[] { curves[0], fillet2, curves[4], curves[5], curves[6], fillet4, curves[10], curves[11] })[0];
            }
            else
            {
                roundings = Curve.JoinCurves(curves)[0];
            }

            return roundings;
        }

        /// <summary>
        /// Rounds every corner of both closed outlines by chaining fillets. Each step fillets the
        /// curve built so far with the next segment. The outer radius is InnerCornerRadius plus
        /// Thickness, for example 0.01 + 0.005 = 0.015. Because the inner outline is inset by the
        /// thickness, the arcs share centers and the wall stays one thickness thick around the
        /// bends.
        /// </summary>
        private static void CreateCornerRoundings(CrossSectionColdFormedRectangularPipeBase cs, Polyline outer, Polyline inner, out Curve outerCurve, out Curve innerCurve)
        {
            List<Curve> curves = new List<Curve>();
            foreach (Line segment in outer.GetSegments())
            {
                curves.Add(segment.ToNurbsCurve());
            }

            outerCurve = null;
            for (int i = 0; i < curves.Count; i++)
            {
                Curve a = outerCurve == null ? curves[i] : outerCurve;
                // On the last step b is the running curve itself. Its pick points at 90% and 10%
                // then both sit at the closing corner, which rounds the corner between the last
                // and first segments. Four segments give four steps.
                Curve b = i < curves.Count - 1 ? curves[i + 1] : a;
                outerCurve = Curve.CreateFilletCurves(a, a.PointAtNormalizedLength(0.9), b, b.PointAtNormalizedLength(0.1), cs.InnerCornerRadius + cs.Thickness, true, true, true, 0.0001, 0.001)[0];
            }

            curves = new List<Curve>();
            foreach (Line segment in inner.GetSegments())
            {
                curves.Add(segment.ToNurbsCurve());
            }

            innerCurve = null;
            for (int i = 0; i < curves.Count; i++)
            {
                Curve a = innerCurve == null ? curves[i] : innerCurve;
                Curve b = i < curves.Count - 1 ? curves[i + 1] : a;
                innerCurve = Curve.CreateFilletCurves(a, a.PointAtNormalizedLength(0.9), b, b.PointAtNormalizedLength(0.1), cs.InnerCornerRadius, true, true, true, 0.0001, 0.001)[0];
            }
        }

        /// <summary>
        /// Returns false when CoordinateSystem is unset. The outlines of all RefLines are joined
        /// and the first joined curve is taken as the boundary, so they must form one closed planar
        /// loop.
        /// </summary>
        public static bool CreateBrepGeometry(this WeldeFen.Base.Analysis.Surface surface, out Brep geometry)
        {
            geometry = null;
            if (surface.CoordinateSystem == Plane.Unset)
            {
                return false;
            }

            List<Curve> joins = new List<Curve>();
            foreach (var rl in surface.RefLines)
            {
                joins.Add(rl.GetOutLine());
            }
            Curve outer = Curve.JoinCurves(joins, Tolerance.LinearTolerance)[0];

            Brep surfaceB = Brep.CreatePlanarBreps(outer, Tolerance.LinearTolerance)[0];
            // The face is first moved down by half the thickness and then extruded by the full
            // thickness along the plane's Z. A thickness of 0.2 therefore gives a slab from -0.1
            // to +0.1 about the reference plane.
            surfaceB.Translate(-surface.CoordinateSystem.ZAxis * surface.Thickness / 2);

            geometry = surfaceB.Faces[0].CreateExtrusion(new Line(surface.CoordinateSystem.Origin, surface.CoordinateSystem.Origin + surface.CoordinateSystem.ZAxis * surface.Thickness).ToNurbsCurve(), true);

            return true;
        }

        /// <summary>
        /// Needs at least three boundary points, otherwise it returns false. The boundary is stored
        /// open, so the first point is appended to close the profile.
        /// </summary>
        public static bool CreateBrepGeometry(this Plate plate, out Brep geometry)
        {
            geometry = null;

            if (plate.Boundary.Count < 3)
            {
                return false;
            }
            Polyline profile = new Polyline(plate.Boundary);
            profile.Add(profile[0]);
            Curve outer = profile.ToNurbsCurve();

            // Filled in lazily from the closed profile's plane, which is also what happens after
            // Transform clears it.
            if (plate.StartPlane == default(Plane))
            {
                outer.TryGetPlane(out Plane plane, Tolerance.LinearTolerance);
                plate.StartPlane = plane;
            }

            Brep surfaceB = Brep.CreatePlanarBreps(outer, Tolerance.LinearTolerance)[0];
            // Centered on the boundary plane in the same way as the analysis surfaces: moved down
            // by half the thickness, then extruded by the full thickness.
            surfaceB.Translate(-plate.StartPlane.ZAxis * plate.Thickness / 2);

            geometry = surfaceB.Faces[0].CreateExtrusion(new Line(plate.StartPlane.Origin, plate.StartPlane.Origin + plate.StartPlane.ZAxis * plate.Thickness).ToNurbsCurve(), true);

            return true;
        }
        #endregion
        #region Rhino Doc Access
        /// <summary>
        /// Looks the layer up by name only. An unknown or missing parent name leaves a new layer at
        /// the top level. The color is set only on a new layer and only when one is passed, so
        /// existing layers keep their color.
        /// </summary>
        public static Layer FindOrCreateLayer(RhinoDoc doc, string Name, string parentName = "", System.Drawing.Color layerColor = default)
        {
            var layer = doc.Layers.FindName(Name);

            if (layer == null)
            {
                layer = new Layer();
                layer.Name = Name;

                if (parentName != "")
                {
                    var parent = doc.Layers.FindName(parentName);
                    if (parent != null)
                    {
                        layer.ParentLayerId = parent.Id;
                    }
                }

                // default(Color) is Color.Empty, which stands for no color given. It is not the
                // same as Color.Black.
                if (layerColor != default(System.Drawing.Color))
                {
                    layer.Color = layerColor;
                }
            }
            // Add runs even when FindName found an existing layer, and then adds nothing (-1). A new
            // layer is read back from the table, so the returned layer has its document index. A
            // found layer is the document's, so unlocking and showing it are committed to it.
            layer.IsLocked = false;
            layer.IsVisible = true;
            layer.CommitChanges();
            int index = doc.Layers.Add(layer);
            if (index >= 0)
            {
                layer = doc.Layers[index];
            }
            return layer;
        }
        #endregion
        #region Testing
        /// <summary>
        /// Builds a 0.3 by 0.6 rectangular member from the origin to (10, 10, 10) and adds its Brep
        /// to the active document.
        /// </summary>
        public static void TestBeam()
        {
            CrossSectionRectangle cs = new CrossSectionRectangle();
            cs.Material = new WeldeFen.Base.Material.MaterialConcrete("C30/37");

            cs.Width = 0.3;
            cs.Height = 0.6;

            RefLine refLine = new RefLine();
            refLine.Nodes.Add(new Node()
            {
                Location = new Point3d(0, 0, 0)
            });
            refLine.Nodes.Add(new Node()
            {
                Location = new Point3d(10, 10, 10)
            });

            Member m = new Member();
            m.RefLine = refLine;
            m.CrossSection = cs;
            CreateBrepGeometry(m, out Brep brep);

            RhinoDoc.ActiveDoc.Objects.AddBrep(brep);
        }

        #endregion
        #region Create visualtion of Analysis Objects

        /// <summary>
        /// Starts from a reset scale, whereas CreateObjectLayers draws surface colors after the
        /// member colors, so the same thickness need not get the same color in both.
        /// </summary>
        public static Dictionary<double, Color> CreateSurfaceThicknessColors(AnalysisModel analysisModel)
        {
            Helper.ResetColorScale();
            // Track used colors
            Dictionary<double, Color> thicknessColor = new Dictionary<double, Color>();

            foreach (var s in analysisModel.Objects.Surfaces.Values)
            {
                // Uses the same 4-decimal rounding as the surface layers, so each color key
                // matches one "mm" layer.
                double rounded = Math.Round(s.Value.Thickness, 4);    //You don't want really thick so many different color.
                if (!thicknessColor.ContainsKey(rounded))
                {
                    thicknessColor.Add(rounded, Helper.GetNextColor());
                }
            }
            return thicknessColor;
        }
        #endregion
    }
}
