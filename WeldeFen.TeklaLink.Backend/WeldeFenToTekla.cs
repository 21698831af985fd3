/*
 * Builds Tekla model objects from the beams, plates, cut planes and part cuts in a transfer
 * container. Beams and plates become Tekla parts, recorded by source object in _parts. Cut planes
 * and boolean cuts then look up their father part there, so the parts must be converted first.
 * Only after everything is built are the objects inserted: the parts first, with a commit, then
 * temporary cutter parts, the cuts and the cut planes, after which the cutters are deleted and the
 * model is committed again. Coordinates are scaled by 1000, and any exception becomes a message in
 * the container's ErrorMessages.
 */
using WeldeFen.Base.BIM;
using WeldeFen.Base.Material;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tekla.Structures.Geometry3d;

namespace Weldefen.TeklaLink.Backend
{
    public class WeldeFenToTekla : TeklaConnection
    {
        private Dictionary<Beam, Tekla.Structures.Model.Beam> _beams = new Dictionary<Beam, Tekla.Structures.Model.Beam>();
        private Dictionary<Plate, Tekla.Structures.Model.ContourPlate> _plates = new Dictionary<Plate, Tekla.Structures.Model.ContourPlate>();
        /// <summary>
        /// Cut planes and boolean cuts wait here until ConvertModel inserts them after the parts
        /// they refer to.
        /// </summary>
        private Dictionary<CutPlane, Tekla.Structures.Model.CutPlane> _cutPlanes = new Dictionary<CutPlane, Tekla.Structures.Model.CutPlane>();
        private Dictionary<PartCut, Tekla.Structures.Model.BooleanPart> _partCuts = new Dictionary<PartCut, Tekla.Structures.Model.BooleanPart>();
        /// <summary>
        /// Every converted beam and plate, keyed by its source object. Cut planes and part cuts
        /// find their Father here, and a source that was never converted makes the lookup throw.
        /// </summary>
        private Dictionary<PartBase, Tekla.Structures.Model.Part> _parts = new Dictionary<PartBase, Tekla.Structures.Model.Part>();
        /// <summary>
        /// Cutter parts built only to shape boolean cuts, keyed by the source cutter. They are
        /// inserted for the cuts and then deleted.
        /// </summary>
        private Dictionary<PartBase, Tekla.Structures.Model.Part> _booleanParts = new Dictionary<PartBase, Tekla.Structures.Model.Part>();
        /// <summary>
        /// Errors are collected in exportContainer.ErrorMessages rather than thrown, so a caller
        /// learns of a failure only by checking that list.
        /// </summary>
        public void ConvertModel(TransferContainer exportContainer, IProgress<ProgressReport> progress)
        {
            _transferContainer = exportContainer;

            ProgressReport progressReport = new ProgressReport();

            try
            {

                _teklaModel = new Tekla.Structures.Model.Model();

                // Stops early when no running Tekla instance is connected; the catch below turns
                // this into an error message.
                if (!_teklaModel.GetConnectionStatus()) { throw new Exception("Tekla 2021 is not running"); }

                // With four reports against 11 steps, the listener sees 9, 18, 27 and 36 percent
                // (1*100/11 = 9 in integer division).
                int totalSteps = 11;


                int step = 1;


                ReportProgress("Converting beams", ref step, progressReport, progress, totalSteps);
                ConvertBeams();

                ReportProgress("Converting plates", ref step, progressReport, progress, totalSteps);
                ConvertPlates();

                // Cut planes and part cuts come after beams and plates because they take their
                // fathers from _parts.
                ReportProgress("Converting cutPlanes", ref step, progressReport, progress, totalSteps);
                ConvertCutPlanes();

                ReportProgress("Converting partCuts", ref step, progressReport, progress, totalSteps);
                ConvertPartCuts();


                // The parts are inserted and committed before any object that names them as
                // Father.
                foreach (Tekla.Structures.Model.Part part in _parts.Values)
                {
                    part.Insert();
                }
                _teklaModel.CommitChanges();

                // The cutter parts have to be in the model before the boolean cuts that use them
                // as OperativePart are inserted.
                foreach (Tekla.Structures.Model.Part part in _booleanParts.Values)
                {
                    part.Insert();
                }

                foreach (Tekla.Structures.Model.BooleanPart boolPart in _partCuts.Values)
                {
                    boolPart.Insert();
                }

                foreach (Tekla.Structures.Model.CutPlane plane in _cutPlanes.Values)
                {
                    plane.Insert();
                }

                // Once the cuts have been inserted, the cutters are deleted so they do not remain
                // as separate parts.
                foreach (Tekla.Structures.Model.Part part in _booleanParts.Values)
                {
                    part.Delete();
                }

                _teklaModel.CommitChanges();
            }
            catch (Exception e)
            {
                // Any failure ends the conversion at that point; objects already inserted are not
                // removed here.
                _transferContainer.ErrorMessages.Add(e.Message);
            }
        }

        /// <summary>
        /// Each cut gets a fresh cutter object built from the cutter's own data, separate from any
        /// Tekla part already made for that source in _parts.
        /// </summary>
        private void ConvertPartCuts()
        {
            foreach (var cut in _transferContainer.BimModel.PartCuts)
            {
                Tekla.Structures.Model.BooleanPart part = new Tekla.Structures.Model.BooleanPart();
                part.Father = _parts[cut.PartToBeCutted];

                Tekla.Structures.Model.Part cutterPart = null;

                Beam cutterBeam = cut.CutterPart as Beam;
                if (cutterBeam != null)
                {
                    cutterPart = CreateTeklaBeam(cutterBeam);
                    part.OperativePart = cutterPart;
                }
                else
                {
                    Plate cutterPlate = cut.CutterPart as Plate;
                    if (cutterPlate != null)
                    {
                        cutterPart = CreateContourPlate(cutterPlate);
                        part.OperativePart = cutterPart;
                    }
                }


                if (cutterPart == null)
                {
                    // A cutter that is neither a Beam nor a Plate skips only this cut, and the
                    // remaining cuts are still converted.
                    _transferContainer.ErrorMessages.Add($"Part {cut.CutterPart.Name} is not a beam or a plate");
                    continue;
                }


                // Add throws if the same cutter serves two cuts, and the catch in ConvertModel
                // then stops the whole conversion.
                _booleanParts.Add(cut.CutterPart, cutterPart);


                part.OperativePart = cutterPart;
                _partCuts.Add(cut, part);
            }
        }

        private void ConvertPlates()
        {
            foreach (var plate in _transferContainer.BimModel.Plates)
            {
                var tPlate = CreateContourPlate(plate);
                _plates.Add(plate, tPlate);
                // A plate that is already a key in either dictionary makes Add throw.
                _parts.Add(plate, tPlate);
            }
        }

        private Tekla.Structures.Model.ContourPlate CreateContourPlate(Plate plate)
        {
            var tPlate = new Tekla.Structures.Model.ContourPlate();
            // Thickness is in metres and the profile string in millimetres. A steel plate 0.012
            // thick becomes "PL12"; any other material gets the bare number "12". A fraction takes a
            // point in any culture ("PL12.5").
            tPlate.Profile.ProfileString = (plate.Material as MaterialSteel) == null? (plate.Thickness*1000).ToString(CultureInfo.InvariantCulture) : FormattableString.Invariant($"PL{plate.Thickness * 1000}");
            tPlate.Material.MaterialString = plate.Material.Name;
            tPlate.Position = ConvertPosition(plate.Position);
            tPlate.Contour = ConvertToTeklaContour(plate.Boundary);
            // The class is written as text from the source value's ToString.
            tPlate.Class = plate.Class.ToString();
            tPlate.Name = plate.Name;
            return tPlate;
        }

        /// <summary>
        /// Keeps the boundary order, scales each point to millimetres and gives it a default
        /// chamfer. An empty list yields an empty contour.
        /// </summary>
        private Tekla.Structures.Model.Contour ConvertToTeklaContour(List<Point3d> boundary)
        {
            Tekla.Structures.Model.Contour contour = new Tekla.Structures.Model.Contour();

            for (int i = 0;i < boundary.Count;i++)
            {
                contour.ContourPoints.Add(new Tekla.Structures.Model.ContourPoint(ToTeklaPoint(boundary[i]), new Tekla.Structures.Model.Chamfer()));
            }

            return contour;
        }
        private void ConvertCutPlanes()
        {
            foreach (var plane in _transferContainer.BimModel.CutPlanes)
            {
                var tPlane = new Tekla.Structures.Model.CutPlane();
                // A host part that was not converted makes this lookup throw KeyNotFoundException.
                tPlane.Father = _parts[plane.HostPart];
                tPlane.Plane = ConvertToTeklaPlane(plane.Plane);
                _cutPlanes.Add(plane, tPlane);
            }
        }

        private Tekla.Structures.Model.Plane ConvertToTeklaPlane(Rhino.Geometry.Plane plane)
        {
            // The origin is scaled to millimetres, while the axes are copied unscaled because they
            // only give the plane's directions.
            return new Tekla.Structures.Model.Plane() {Origin = ToTeklaPoint(plane.Origin), AxisX = ToTeklaVector(plane.XAxis), AxisY = ToTeklaVector(plane.YAxis) };
        }

        private Tekla.Structures.Geometry3d.Vector ToTeklaVector(Vector3d vector)
        {
            return new Tekla.Structures.Geometry3d.Vector(vector.X, vector.Y, vector.Z);
        }

        private void ConvertBeams()
        {
            foreach (var beam in _transferContainer.BimModel.Beams)
            {
                var tBeam = CreateTeklaBeam(beam);
                _beams.Add(beam, tBeam);
                _parts.Add(beam, tBeam);
            }
        }

        /// <summary>
        /// Builds the Tekla beam without inserting it; ConvertModel decides when it goes into the
        /// model.
        /// </summary>
        private Tekla.Structures.Model.Beam CreateTeklaBeam(Beam beam)
        {
            var tBeam = new Tekla.Structures.Model.Beam();

            var startPoint = beam.StartPoint;
            var endPoint = beam.EndPoint;
            var vector = endPoint - startPoint;
            if (vector.Length < 0.00101 && vector.Length > 0.00099)  // 0.001 è la minima differenza accettabile, con un margine per problemi di approssimazione
            {
                // A beam whose length lies between 0.00099 and 0.00101 is lengthened by 0.00002
                // along its own direction, so a 0.001 axis becomes 0.00102. The new end point is
                // written back to the source beam, which changes the source model too.
                beam.EndPoint += (vector / vector.Length)*0.00002;
            }

            tBeam.StartPoint = ToTeklaPoint(beam.StartPoint);
            tBeam.EndPoint = ToTeklaPoint(beam.EndPoint);
            // The profile comes from the cross-section name and the material from the
            // cross-section's material, not from the beam.
            tBeam.Profile.ProfileString = ConvertToTeklaProfileString(beam.CrossSection.Name);
            tBeam.Material.MaterialString = beam.CrossSection.Material.Name;
            tBeam.Position = ConvertPosition(beam.Position);
            tBeam.Class = beam.Class.ToString();
            tBeam.Name = beam.Name;
            return tBeam;
        }

        private string ConvertToTeklaProfileString(string name)
        {

            if (name.StartsWith("RHS") || name.StartsWith("CHS"))
            {
                // Spaces are removed and "CF" is prefixed, so "RHS 100x50x5" becomes
                // "CFRHS100x50x5".
                return "CF" + name.Replace(" ", "");
            }
            else if (name.Contains("SHS"))
            {
                // The first size is used twice and the third as the wall: "SHS100x100x5" gives
                // ["100","100","5"] and then "CFRHS100X100X5".
                var dimensions = GetDimensions(name);
                return "CFRHS" + dimensions[0] + "X" + dimensions[0] + "X" + dimensions[2];
            }
            else if (name.StartsWith("Circle"))
            {
                // The word after the first space is the diameter, so "Circle 20" becomes "D20".
                return "D" + name.Split(' ')[1];
            }
            else if (name.StartsWith("Rectangle"))
            {
                // Two sizes separated by '/' follow the first space, so "Rectangle 100/50" becomes
                // "100*50".
                var sizes = name.Split(' ')[1].Split('/');
                return sizes[0] + "*" + sizes[1];
            }

            return name;  //nomi(catalogo) di tekla 
        }

        /// <summary>
        /// Offsets are copied as given, without the factor of 1000 applied to coordinates.
        /// </summary>
        private Tekla.Structures.Model.Position ConvertPosition(WeldeFen.Base.BIM.Position position)
        {

            var tPosition = new Tekla.Structures.Model.Position();

            tPosition.Depth = ConvertDepth(position.Depth);
            tPosition.Rotation = ConvertRotation(position.Rotation);
            tPosition.Plane = ConvertPlane(position.Plane);
            tPosition.DepthOffset = position.DepthOffset;
            tPosition.PlaneOffset = position.PlaneOffset;
            tPosition.RotationOffset = position.RotationOffset;

            return tPosition;
        }

        /// <summary>
        /// Any value outside the three listed falls back to MIDDLE.
        /// </summary>
        private Tekla.Structures.Model.Position.PlaneEnum ConvertPlane(WeldeFen.Base.BIM.PlaneEnum plane)
        {
            switch (plane)
            {
                case PlaneEnum.Middle:
                    return Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
                case PlaneEnum.Left:
                    return Tekla.Structures.Model.Position.PlaneEnum.LEFT;
                case PlaneEnum.Right:
                    return Tekla.Structures.Model.Position.PlaneEnum.RIGHT;
                default:
                    return Tekla.Structures.Model.Position.PlaneEnum.MIDDLE;
            }
        }

        /// <summary>
        /// Any value outside the four listed falls back to TOP.
        /// </summary>
        private Tekla.Structures.Model.Position.RotationEnum ConvertRotation(WeldeFen.Base.BIM.RotationEnum rotation)
        {
            switch (rotation)
            {
                case RotationEnum.Front:
                    return Tekla.Structures.Model.Position.RotationEnum.FRONT;
                case RotationEnum.Below:
                    return Tekla.Structures.Model.Position.RotationEnum.BELOW;
                case RotationEnum.Back:
                    return Tekla.Structures.Model.Position.RotationEnum.BACK;
                case RotationEnum.Top:
                    return Tekla.Structures.Model.Position.RotationEnum.TOP;
                default:
                    return Tekla.Structures.Model.Position.RotationEnum.TOP;
            }
        }

        /// <summary>
        /// Any value outside the three listed falls back to MIDDLE.
        /// </summary>
        private Tekla.Structures.Model.Position.DepthEnum ConvertDepth(WeldeFen.Base.BIM.DepthEnum depth)
        {
            switch (depth)
            {
                case DepthEnum.Middle:
                    return Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
                case DepthEnum.Front:
                    return Tekla.Structures.Model.Position.DepthEnum.FRONT;
                case DepthEnum.Behind:
                    return Tekla.Structures.Model.Position.DepthEnum.BEHIND;
                default:
                    return Tekla.Structures.Model.Position.DepthEnum.MIDDLE;
            }
        }

        /// <summary>
        /// Uses the same metre-to-millimetre factor as the plate thickness, so (1.5, 0, 0.2)
        /// becomes (1500, 0, 200).
        /// </summary>
        private Tekla.Structures.Geometry3d.Point ToTeklaPoint(Point3d point)
        {
            return new Tekla.Structures.Geometry3d.Point(point.X * 1000, point.Y * 1000, point.Z * 1000);
        }
    }
}
