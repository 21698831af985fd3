using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Results;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace WeldeFen.Footing.Backend
{
    /// <summary>
    /// Input set for one footing design. It builds its design calculations in the constructor, so
    /// the footing and the model with results must exist then.
    /// </summary>
    public class ColumnFootingData
    {
        private Guid _columnFootingGuid;
        private Guid _columnCrossSectionGuid;
        private MaterialConcrete _footingMaterial;

        public DateTime CreationDate { get; set; } = DateTime.Now;
        
        [JsonIgnore]
        public ColumnFooting ColumnFooting { get; set; }
        
        [JsonIgnore]
        public ICrossSection ColumnCrossSection { get; set; }

        [JsonIgnore]
        public AnalysisModel AnalysisModel { get; set; }        

        /// <summary>
        /// Footing, column section and the footing's concrete are written here and reattached from
        /// the model by SetValuesFromAnalysisModel after reading.
        /// </summary>
        [JsonProperty]
        private Guid ColumnFootingGuid
        {
            get => ColumnFooting.Id;
            set => _columnFootingGuid = value;
        }

        [JsonProperty]
        private Guid ColumnCrossSectionGuid
        {
            get => ColumnCrossSection.Id;
            set => _columnCrossSectionGuid = value;
        }

        [JsonProperty]
        private MaterialConcrete FootingMaterial
        {
            get => ColumnFooting?.Material;
            set => _footingMaterial = value;
        }

        // Diameter of Rebars in Footing
        public double d_side { get; set; }

        // Vertical distance between Rebars in Footing
        public double s_spacing {  get; set; }

        // Diameter of Stirrups in Footing
        public double d_main { get; set; }

        // Vertical distance between Stirrups in Footing
        public double StirrupDistance { get; set; }

        // Reinforcement Material (Type of Material: Rebar)
        public MaterialSteel ReinforcementMaterial { get; set; }

        // Concrete cover
        public double c_nom { get; set; }

        // Crack width limit in mm
        public double w_k_limit { get; set; }

        // Distance between rebars in mm
        public double RebarSpacing { get; set; }

        // Tension in reinforcement bars
        public double sigma_Rd { get; set; }

        public CreepCoefficientCalculation CreepCoefficientCalculation { get; set; } = new CreepCoefficientCalculation();


        // Wichtig, denn zB für die Splitting Calculation wird ja die kürzere Seite (in welche Richtung auch immer sei gross oder klein x/y) genommen
        public double hx {
            // The effective height in x is the smaller of footing length and height. Example: Lx =
            // 2.0, Height = 0.8 gives 0.8, and Lx = 0.6, Height = 0.8 gives 0.6.
            get
            {
                return Math.Min(ColumnFooting.Lx, ColumnFooting.Height);
            }
        }

        /// <summary>
        /// Same rule as hx, using Ly.
        /// </summary>
        public double hy
        {
            get
            {
                return Math.Min(ColumnFooting.Ly, ColumnFooting.Height);
            }
        }

        public string Name { get; set; }
        public string Comment { get; set; }

        [JsonIgnore]
        public DesignCalculationsColumnFooting DesignCalculations { get; set; }

        public ColumnFootingData() { }

        public ColumnFootingData(ColumnFooting columnFooting, AnalysisModel analysisModel)
        {
            ColumnFooting = columnFooting;
            AnalysisModel = analysisModel;
            // Combinations are collected from analysisModel.Results only here. Results added later
            // are picked up only by a new instance.
            DesignCalculations = new DesignCalculationsColumnFooting(this, analysisModel.Results);
        }

        /// <summary>
        /// Runs the checks of all collected combinations. Rebar, spacing, stirrup distance,
        /// material and cross section must be set before this call.
        /// </summary>
        public void Calculate()
        {
            DesignCalculations.Calculate();
        }

        internal void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            ColumnFooting = analysisModel.Objects.ColumnFootings.GetByGuid(_columnFootingGuid).Value;
            ColumnFooting.Material = _footingMaterial;
            ColumnCrossSection = analysisModel.Objects.CrossSections.GetByGuid(_columnCrossSectionGuid).Value;
            AnalysisModel = analysisModel;
            DesignCalculations = new DesignCalculationsColumnFooting(this, analysisModel.Results);
        }
    }
}
