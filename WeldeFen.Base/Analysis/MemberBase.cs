/*
 * A structural member along a RefLine with a cross-section, a rotation about its axis, an
 * eccentricity and the factors k_0y and k_0z. In JSON the ref line and the cross-section are saved
 * as Guids through private properties, and SetValuesFromAnalysisModel resolves them. StartPlane is
 * derived rather than saved: setting RefLine or Rotation rebuilds it from the first two ref-line
 * nodes. GetLength and GetMass walk the ref line's full node chain.
 */
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Geometry;
using WeldeFen.Base.General;
using Newtonsoft.Json;
using Rhino.Geometry;
using System;


namespace WeldeFen.Base.Analysis
{
    public abstract class MemberBase : AnalysisObjectBase
    {
        private System.Guid _refLineGuid;
        /// <summary>
        /// The getter reports the current RefLine's Id, or default when there is none; the setter
        /// only stores the read Guid for SetValuesFromAnalysisModel.
        /// </summary>
        [JsonProperty]
        private System.Guid RefLineGuid
        {
            get
            {
                if (_refLine != null)
                {
                    return _refLine.Id;
                }
                return default;
            }
            set
            {
                _refLineGuid = value;
            }
        }
        private System.Guid _crossSectionGuid;
        /// <summary>
        /// Saves default when no cross-section is assigned, so the section is left unset when read
        /// back.
        /// </summary>
        [JsonProperty]
        private System.Guid CrossSectionGuid
        {
            get
            {
                return CrossSection?.Id ?? default;
            }
            set
            {
                _crossSectionGuid = value;
            }
        }

        [JsonIgnore]
        public ICrossSection CrossSection { get; set; }
        private RefLine _refLine;

        [JsonIgnore]
        public RefLine RefLine
        {
            get
            {
                return _refLine;
            }
            set
            {
                _refLine = value;
                // A RefLine with fewer than two nodes makes this throw; a null RefLine, or one
                // with null Nodes, leaves StartPlane unchanged.
                DetermineStartPlane();
            }
        }
        [JsonIgnore]
        public Plane StartPlane { get; set; }

        private double _rotation;
        public double Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                _rotation = value;
                // During loading, RefLine is still null when Rotation is set, so the plane is
                // first built when SetValuesFromAnalysisModel assigns RefLine, using the loaded
                // Rotation.
                DetermineStartPlane();
            }
        }
        /// <summary>
        /// Sums the straight distances between consecutive nodes. For example, nodes (0,0,0),
        /// (3,0,0), (3,4,0) give 3 + 4 = 7.
        /// </summary>
        public double GetLength()
        {
            if (RefLine == null || RefLine.Nodes == null || RefLine.Nodes.Count < 2)
            {
                throw new Exception("RefLine is not defined or has less than 2 nodes.");
            }
            double length = 0;
            for (int i = 1; i < RefLine.Nodes.Count; i++)
                length += RefLine.Nodes[i - 1].Location.DistanceTo(RefLine.Nodes[i].Location);
            return length;
        }
        private void DetermineStartPlane()
        {
            if (RefLine == null || RefLine.Nodes == null) return;
            if (RefLine.Nodes.Count < 2)
            {
                throw new Exception("has less than 2 nodes.");
            }
            else
            {
                // Only the first segment orients the plane; later nodes don't affect it.
                var xaxis = RefLine.Nodes[1].Location - RefLine.Nodes[0].Location;
                Vector3d yaxis;
                // For a non-vertical axis, y is x × (−Z), which is horizontal: x = (1,0,0) gives y
                // = (0,1,0). An axis parallel or antiparallel to Z within the 0.001 tolerance
                // falls back to world Y, because the cross product would be near zero.
                if (xaxis.AreParallel(Vector3d.ZAxis, 0.001) == 0)
                {
                    yaxis = xaxis.CrossProduct(-Vector3d.ZAxis);
                }
                else
                {
                    yaxis = Vector3d.YAxis;
                }
                // Vector3d.Rotate takes radians and turns y about the member axis; for x =
                // (1,0,0), Rotation π/2 turns y = (0,1,0) into (0,0,1).
                yaxis.Rotate(Rotation, xaxis);
                StartPlane = new Plane(RefLine.Nodes[0].Location, xaxis, yaxis);
            }
        }
        public Eccentricity Eccentricity { get; } = new Eccentricity();
        public double k_0y { get; set; } = 1;
        public double k_0z { get; set; } = 1;

        /// <summary>
        /// Guids left at default are skipped, so a member saved without a ref line or cross-section
        /// keeps them null. Assigning RefLine here triggers DetermineStartPlane.
        /// </summary>
        public override void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            if (_refLineGuid != default(Guid))
            {
                RefLine = analysisModel.Objects.RefLines.GetByGuid(_refLineGuid).Value;
            }
            if (_crossSectionGuid != default(Guid))
            {
                CrossSection = analysisModel.Objects.CrossSections.GetByGuid(_crossSectionGuid).Value;
            }
        }

        /// <summary>
        /// Multiplies A by the material's Rhoo and by the length. For example, A 0.01, Rhoo 7.85
        /// and length 6 give 0.471.
        /// </summary>
        internal double GetMass()
        {
            return CrossSection.A * CrossSection.Material.Rhoo * GetLength();
        }
    }
}
