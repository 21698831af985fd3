using System;
using System.Diagnostics.CodeAnalysis;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.General;
using WeldeFen.Base.Material;
using Newtonsoft.Json;

namespace WeldeFen.Base.CrossSection;

    public abstract class CrossSectionBase : ICrossSection, IUnique, IDeepCloneable
    {
        private Guid _materialGuid;

        /// <summary>
        /// On write the Guid is only staged. SetValuesFromAnalysisModel then resolves it into
        /// Material. Reading it with a null Material throws.
        /// </summary>
        [JsonProperty] private Guid MaterialGuid
        {
            get => this.Material.Id;
            set => _materialGuid = value;
        }

        public IMaterial Material { get; set; }
        public string Comment { get; set; }

        public abstract string Name { get; }
        public abstract double A { get; }
        public abstract double Iy { get; }
        public abstract double Ix { get; }
        public abstract double Iz { get; }
        public double Wy_el { get; set; }
        public double Wz_el { get; set; }
        public double Wy_pl { get; set; }
        public double Wz_pl { get; set; }
        public abstract Point2d Centroid { get; }
        public abstract double GetHeight();
        public abstract double GetWidth();

        /// <summary>
        /// Call this after deserialization. It does nothing when no material Guid was read.
        /// </summary>
        public void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            if (_materialGuid != Guid.Empty)
                this.Material = analysisModel.Objects.Materials.GetByGuid(_materialGuid).Value;
        }

        /// <summary>
        /// A length in metres as millimetres for a Name: invariant culture, without float noise.
        /// </summary>
        protected static string Mm(double length) => Math.Round(length * 1000, 6).ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// Area, centroid height and second moments of a shape made of rectangles that are
        /// symmetric about the vertical axis; a rectangle with sign -1 is a void. Each part is
        /// (width, height, bottom edge above the shape's bottom, sign).
        /// </summary>
        protected static (double A, double zc, double Iy, double Iz) ComposeRectangles(params (double b, double h, double z0, double sign)[] parts)
        {
            double a = 0, s = 0;
            foreach (var p in parts) { a += p.sign * p.b * p.h; s += p.sign * p.b * p.h * (p.z0 + p.h / 2); }
            double zc = s / a, iy = 0, iz = 0;
            foreach (var p in parts)
            {
                iy += p.sign * (p.b * Math.Pow(p.h, 3) / 12 + p.b * p.h * Math.Pow(p.z0 + p.h / 2 - zc, 2));
                iz += p.sign * p.h * Math.Pow(p.b, 3) / 12;
            }
            return (a, zc, iy, iz);
        }

        /// <summary>
        /// Torsion constant of an open thin-walled part: length · thickness³ / 3.
        /// </summary>
        protected static double OpenTorsion(double b, double h) => Math.Max(b, h) * Math.Pow(Math.Min(b, h), 3) / 3;

        public abstract ICrossSection Copy();
        public abstract object DeepClone();

        public Guid Id { get; set; } = Guid.NewGuid();
    }
