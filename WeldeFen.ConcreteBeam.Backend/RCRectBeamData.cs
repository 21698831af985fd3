namespace WeldeFen.ConcreteBeam.Backend;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Design;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using WeldeFen.Base.Structure;
using WeldeFen.Calculation.Concrete.General;
using WeldeFen.Calculation.Eurocode2;
using Newtonsoft.Json;
// ReSharper disable UnusedAutoPropertyAccessor.Global

public class RCRectBeamData : RCCalculationBase
{
    private Guid _memberGuid;
    public string Name { get; set; }

    [JsonIgnore]
    public override AnalysisModel AnalysisModel
    {
        get => this._analysisModel;
        set
        {
            base.AnalysisModel = value;
            if (this._member is not null && this._analysisModel is not null)
            {
                this.DesignCalculations = new DesignCalculationsRectBeam(this, this._analysisModel.Results);
            }
        }
    }
    [JsonProperty]
    private Guid MemberGuid
    {
        get => this.Member?.Id ?? Guid.Empty;
        set => this._memberGuid = value;
    }
    [JsonIgnore]
    public override MemberBase Member
    {
        get => this._member;
        set
        {
            base.Member = value;
            if (this._member is not null && this._analysisModel is not null)
            {
                this.DesignCalculations = new DesignCalculationsRectBeam(this, this._analysisModel.Results);
            }
        }
    }

    [JsonIgnore]
    public CrossSectionRectangle CrossSection => (CrossSectionRectangle)this.Member.CrossSection;

    public DateTime CreationDate { get; set; } = DateTime.Now;
    public bool UseShearReinforcement { get; set; } = true;
    public double d_main1 { get; set; }
    public double d_main2 { get; set; }
    public double d_main_eqv { get; set; }

    public double d_stirrup { get; set; }
    public double s_spacing { get; set; }
    public int NoOfShearRebars { get; set; }
    public double n_main1 { get; set; }
    public double n_main2 { get; set; }

    public double gamma_M { get; set; } = 1.5;

    /// <summary>
    /// Second layer sits 2.4 main bar diameters above the first unless bars are given by spacing.
    /// </summary>
    public double LayerSpacing => this.MainRebarGivenAsSpacing ? 0.0 : 2.4 * this.d_main1;

    [JsonIgnore]
    public double d { get; set; }


    [JsonIgnore]
    public double A_sw => Math.Pow(this.d_stirrup, 2) * Math.PI / 4 * this.NoOfShearRebars;
    [JsonIgnore]
    public double A_s_main_tot =>
        Math.Pow(this.d_main1, 2) * Math.PI / 4 * this.n_main1 +
        Math.Pow(this.d_main2, 2) * Math.PI / 4 * this.n_main2;

    public double AnchoredAsPercentage { get; set; }
    public double Theta { get; set; }

    /// <summary>
    /// Cracking moment as b*h^2/6*f_ct. Example: b 0.3, h 0.5, f_ctm 2.9 gives 0.03625.
    /// </summary>
    public double M_cr_mean => this.CrossSection.Width * Math.Pow(this.CrossSection.Height, 2) / 6 * ((MaterialConcrete)this.CrossSection.Material).f_ctm;
    public double M_cr_0_05 => this.CrossSection.Width * Math.Pow(this.CrossSection.Height, 2) / 6 * ((MaterialConcrete)this.CrossSection.Material).f_ctk_005;
    public double M_cr_0_95 => CrossSection.Width * Math.Pow(CrossSection.Height, 2) / 6 * ((MaterialConcrete)CrossSection.Material).f_ctk_095;

    public List<ReinforcementSimple> MainReinforcements { get; } = new();

    public double RebarSpacing1
    {
        get => this._rebarSpacing1;
        set
        {
            this._rebarSpacing1 = value;
            if (this.MainRebarGivenAsSpacing)
            {
                // Bar count follows width divided by spacing and may be fractional; it needs
                // CrossSection, so Member must be set first.
                this.n_main1 = this.CrossSection.Width / this._rebarSpacing1;
            }
        }
    }

    public double RebarSpacing2
    {
        get => this._rebarSpacing2;
        set
        {
            this._rebarSpacing2 = value;
            if (this.MainRebarGivenAsSpacing)
            {
                this.n_main2 = this.CrossSection.Width / this._rebarSpacing2;
            }
        }
    }

    public double RelativeWeigthRebar
    {
        get
        {
            double stirrupWeigth = GetStirrupWeigth();
            double mainRebarWeigth = GetMainRebarWeigth();
            double concreteVolume = GetConcreteVolume();

            // Rebar mass per unit beam length over net concrete area.
            return (stirrupWeigth + mainRebarWeigth) / concreteVolume;
        }
    }

    public bool TwoRowsOfMainRebar { get; set; }
    public bool MainRebarGivenAsSpacing { get; set; }
    private double _rebarSpacing1 = 0.15;
    private double _rebarSpacing2 = 0.15;
    public double w_k_limit { get; set; }
    [JsonIgnore]
    public DesignCalculationsRectBeam DesignCalculations { get; set; }

    public RCRectBeamData() { }

    public RCRectBeamData(MemberBase member, AnalysisModel analysisModel)
    {
        this.Member = member;
        this.AnalysisModel = analysisModel;
    }

    private double GetConcreteVolume()
    {
        return CrossSection.Width * CrossSection.Height - GetMainRebarVolume() - GetStirrupVolume();
    }

    /// <summary>
    /// This method calculates the weight of the main rebar.
    /// It takes into account both the main rebar volume and the rebar material density.
    /// </summary>
    /// <returns>
    /// The weight of the main rebar.
    /// </returns>
    private double GetMainRebarWeigth()
    {
        return this.GetMainRebarVolume() * this.ReinforcementMaterial.Rhoo;
    }

    /// <summary>
    /// This method calculates the volume of the main rebar in a beam.
    /// It takes into account both the diameter of the main rebars and the number of main rebars.
    /// </summary>
    /// <returns>
    /// The volume of the main rebar.
    /// </returns>
    private double GetMainRebarVolume()
    {
        return Math.Pow(this.d_main1, 2) * Math.PI / 4 * this.n_main1 +
               Math.Pow(this.d_main2, 2) * Math.PI / 4 * this.n_main2;
    }

    /// <summary>
    /// This method calculates the weight of the stirrup in a beam.
    /// It takes into account both the volume of the stirrup and the rebar material density.
    /// </summary>
    /// <returns>
    /// The weight of the stirrup.
    /// </returns>
    private double GetStirrupWeigth()
    {
        return this.GetStirrupVolume() * this.ReinforcementMaterial.Rhoo;
    }

    /// <summary>
    /// This method calculates the volume of the stirrup in a beam.
    /// It takes into account the width and height of the cross section, the nominal cover, the stirrup diameter
    /// and the stirrup spacing.
    /// </summary>
    /// <returns>
    /// The volume of the stirrup. If the beam does not use shear reinforcement, it returns 0.
    /// </returns>
    private double GetStirrupVolume()
    {
        if (!this.UseShearReinforcement)
        {
            return 0;
        }
        // Stirrup perimeter at bar centreline plus 20 stirrup diameters, times bar area, divided
        // by spacing to get volume per length.
        return ((CrossSection.Width + CrossSection.Height) * 2 - (this.c_nom + this.d_stirrup / 2) * 8 + this.d_stirrup * 20) * Math.Pow(this.d_stirrup, 2) * Math.PI / 4 / this.s_spacing;
    }

    public void Calculate()
    {
        // Bar layout must come first because it sets d and d_main_eqv, which the checks read.
        this.SetReinforcements();
        this.DesignCalculations.Calculate();
    }

    private void SetReinforcements()
    {
        // Rebuilt from scratch each time so stale bars never remain.
        this.MainReinforcements.Clear();

        if (this.MainRebarGivenAsSpacing)
        {
            int i = 0;
            double shearReinDiameter = this.UseShearReinforcement ? this.d_stirrup : 0;
            double y = -this.CrossSection.Height / 2 + (this.c_nom + shearReinDiameter + this.d_main1 / 2);
            double x = -this.CrossSection.Width / 2 + (this.c_nom + shearReinDiameter + this.d_main1 / 2);

            for (; i < this.n_main1; i++)
            {
                if (i == this.n_main1 - 1)
                {
                    // The last bar of a spacing-defined row has the combined diameter sqrt(n)*d,
                    // so it carries the whole row area in the centroid sum.
                    this.MainReinforcements.Add(new ReinforcementSimple { Diameter = Math.Sqrt(this.n_main1 * Math.Pow(this.d_main1, 2)), Location = new Rhino.Geometry.Point2d(x, y) });
                }
                else
                {
                    this.MainReinforcements.Add(new ReinforcementSimple { Diameter = this.d_main1, Location = new Rhino.Geometry.Point2d(x, y) });
                }
                // Second row continues x from where the first ended rather than restarting.
                x += this.RebarSpacing1;
            }
            y += this.LayerSpacing;
            i = 0;
            for (; i < this.n_main2; i++)
            {
                if (i == this.n_main2 - 1)
                {
                    this.MainReinforcements.Add(new ReinforcementSimple { Diameter = Math.Sqrt(this.n_main2 * Math.Pow(this.d_main2, 2)), Location = new Rhino.Geometry.Point2d(x, y) });
                }
                else
                {
                    this.MainReinforcements.Add(new ReinforcementSimple { Diameter = this.d_main2, Location = new Rhino.Geometry.Point2d(x, y) });
                }
                x += this.RebarSpacing2;
            }
        }
        else
        {
            int i = 0;
            double shearReinDiameter = this.UseShearReinforcement ? this.d_stirrup : 0;
            double y = -this.CrossSection.Height / 2 + (this.c_nom + shearReinDiameter + this.d_main1 / 2);
            // A single bar sits on the centre line.
            double x = this.n_main1 == 1 ? 0.0 : -this.CrossSection.Width / 2 + (this.c_nom + shearReinDiameter + this.d_main1 / 2);
            // Evenly spaces the first-row bars between covers; with one bar this divides by zero
            // but x is not advanced usefully anyway.
            double delX = (this.CrossSection.Width - 2 * (this.c_nom + shearReinDiameter + this.d_main1 / 2)) / (this.n_main1 - 1);
            for (; i < this.n_main1; i++)
            {
                this.MainReinforcements.Add(new ReinforcementSimple { Diameter = this.d_main1, Location = new Rhino.Geometry.Point2d(x, y) });
                x += delX;
            }

            y += this.LayerSpacing;
            i = 0;
            x = this.n_main2 == 1 ? 0.0 : -this.CrossSection.Width / 2 + (this.c_nom + shearReinDiameter + this.d_main2 / 2);
            for (; i < this.n_main2; i++)
            {
                this.MainReinforcements.Add(new ReinforcementSimple { Diameter = this.d_main2, Location = new Rhino.Geometry.Point2d(x, y) });
                x += delX;
            }
        }

        this.CalculateD();
    }

    /// <summary>
    /// Effective depth from the centroid of bar positions weighted by diameter, not by area.
    /// Example: one bar at y=-0.2 in h=0.5 gives d=0.45.
    /// </summary>
    private void CalculateD()
    {
        Rhino.Geometry.Point2d sumLocDia = new();
        double sumDia = 0;
        foreach (var item in this.MainReinforcements)
        {
            sumLocDia += item.Location * item.Diameter;
            sumDia += item.Diameter;
        }

        Rhino.Geometry.Point2d centroid = new(sumLocDia.X / sumDia, sumLocDia.Y / sumDia);
        this.d = this.CrossSection.Height / 2 - centroid.Y;
        // Mean diameter of the bars by their count, so a spacing row's combined last bar counts as
        // its n bars; no bars divide by zero.
        this.d_main_eqv = (this.n_main1 * this.d_main1 + this.n_main2 * this.d_main2) / (this.n_main1 + this.n_main2);
    }

    internal void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
    {
        // Member is resolved before the model so that the AnalysisModel setter finds both and
        // builds the calculations.
        this.Member = analysisModel.Objects.Members.GetByGuid(this._memberGuid).Value;
        this.AnalysisModel = analysisModel;
    }
}
