/*
 * Models a surface of given thickness that is bounded by reference lines and made of one material.
 * Both links are written to Json as ids only, and SetValuesFromAnalysisModel resolves them from
 * the analysis model after reading. The outlines of the reference lines are joined into one curve
 * for two purposes. One is the surface's plane, built lazily on the first read of
 * CoordinateSystem. The other is the volume that, with the material density, gives the mass.
 */
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.General;
using WeldeFen.Base.BIM;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WeldeFen.Base.Analysis
{
    public class Surface : AnalysisObjectBase
    {
        #region Properties
        /// <summary>
        /// Replace makes Json.NET hand the read ids to the setter, because the getter returns a new
        /// list built from RefLines.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        private IEnumerable<Guid> RefLineGuids
        {
            get => RefLines.Select(r => r.Id).ToList();
            set => _refLineGuids = value;
        }
        private IEnumerable<Guid> _refLineGuids;
        [JsonIgnore]
        public List<RefLine> RefLines { get; set; } = new List<RefLine>();

        /// <summary>
        /// Thickness of the surface.
        /// </summary>
        public double Thickness { get; set; }
        /// <summary>
        /// This represents the Material used on the Structural element.
        /// </summary>
        [JsonIgnore]
        public IMaterial Material { get; set; }
        /// <summary>
        /// Written in place of Material and resolved from the model's materials after reading.
        /// </summary>
        [JsonProperty]
        private Guid MaterialGuid
        {
            // Falls back to the stored id while Material is null, so a surface that was read but
            // not yet resolved writes its id back unchanged.
            get => Material?.Id ?? _materialGuid;
            set => _materialGuid = value;
        }
        private Guid _materialGuid;

        /// <summary>
        /// Returns the <see cref="CoordinateSystem"/> for the Surface.
        /// </summary>
        public Plane CoordinateSystem
        {
            get
            {
                // Plane.Unset also marks "not built yet", so a failed build stays Unset and is
                // attempted again on every read.
                if (_coordinateSystem == Plane.Unset)
                {
                    CreateCoordinateSystem();
                }

                return _coordinateSystem;
            }
        }
        private Plane _coordinateSystem = Plane.Unset;
        #endregion
        #region Methods
        private void CreateCoordinateSystem()
        {
            List<Curve> curves = new List<Curve>();
            foreach (RefLine refLine in RefLines)
            {
                curves.Add(refLine.GetOutLine());
            }

            // The outlines must join into exactly one curve; gaps or branches give several pieces
            // and leave the plane Unset.
            Curve[] outLine = Curve.JoinCurves(curves, Tolerance.LinearTolerance);
            if (outLine == null || outLine.Length != 1)
            {
                _coordinateSystem = Plane.Unset;
                return;
            }

            //Check planarity of the outline
            var outLineCurve = outLine[0];
            if (!outLineCurve.IsPlanar(0.001) || !outLineCurve.IsClosed)
            {
                _coordinateSystem = Plane.Unset;
                return;
            }

            outLineCurve.TryGetPlane(out Plane coordinateSystemTemp);
            _coordinateSystem = coordinateSystemTemp;
        }


        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            // Skipped when no ids were read, as for a surface built in code.
            if (_refLineGuids != null)
            {
                foreach (var guid in _refLineGuids)
                {
                    RefLines.Add(analysisModel.Objects.RefLines.GetByGuid(guid).Value);
                }
            }
            if (_materialGuid != Guid.Empty)
                Material = analysisModel.Objects.Materials.GetByGuid(_materialGuid).Value;
        }

        /// <summary>
        /// Requires Material to be set.
        /// </summary>
        internal double GetMass()
        {
            return Material.Rhoo * GetVolume();
        }

        /// <summary>
        /// Area enclosed by the joined reference lines times the thickness; 0 when they do not
        /// join into one polyline.
        /// </summary>
        private double GetVolume()
        {
            Curve[] outLine = Curve.JoinCurves(RefLines.Select(r => r.GetOutLine()), Tolerance.LinearTolerance);
            if (outLine == null || outLine.Length != 1 || !outLine[0].TryGetPolyline(out Polyline polyline))
                return 0;
            Vector3d area = Vector3d.Zero;
            // Summing the cross products of consecutive vertices gives twice the enclosed area as
            // a vector, and the closing edge counts only when the polyline repeats its first
            // point. Example: the square (0,0),(2,0),(2,2),(0,2),(0,0) gives the products 0, 4, 4
            // and 0. Their sum of 8 along Z means an area of 4, and a thickness of 0.5 then gives
            // a volume of 2.
            for (int i = 1; i < polyline.Count; i++)
                area += Vector3d.CrossProduct(polyline[i - 1] - Point3d.Origin, polyline[i] - Point3d.Origin);
            return area.Length / 2 * Thickness;
        }

        private Curve GetOutline()
        {

            return Line.Unset.ToNurbsCurve();
        }
        #endregion
    }
}
