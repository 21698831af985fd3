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

        public abstract ICrossSection Copy();
        public abstract object DeepClone();

        public Guid Id { get; set; } = Guid.NewGuid();
    }
