/*
 * Builds one rectangular RC beam per test inside an AnalysisModel, runs Calculate and compares its
 * ULS and SLS_QP design results with hand values. Beam adds a ULS combination 1 and an SLS_QP
 * combination 2 once per model, then a fresh material, section and member with one internal-force
 * point in each combination, and wraps them in RCRectBeamData; Uls and Qp read back the single
 * design calculation of each kind. Tests change bar settings between Beam and Calculate, and the
 * last test round-trips two beams sharing one model through JSON.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using WeldeFen.ConcreteBeam.Backend;
using Xunit;

namespace WeldeFen.ConcreteBeam.Tests;

/// <summary>
/// Rectangular RC beam 300 x 500 mm, C30/37, B500B, c_nom 35 mm, 4 Ø20 in one row, stirrups 2 x Ø10 / 200 mm,
/// strut angle 45°, built as the beam screen builds it (ULS combination 1, SLS_QP combination 2). Hand values:
/// f_cd = 30·0.85/1.5 = 17 MPa, f_yd = 500/1.15 = 434.78 MPa, A_s = 4·π·20²/4 = 1256.6 mm²,
/// d = 500 - 35 - 10 = 455 mm without stirrups and 445 mm with them.
/// </summary>
public class ConcreteBeamTests
{
    /// <summary>
    /// my and vz load the ULS combination and m_qp the SLS_QP one; passing a model lets several
    /// beams share its combinations.
    /// </summary>
    private static RCRectBeamData Beam(bool stirrups, double my = 0, double vz = 0, double m_qp = 0, AnalysisModel model = null)
    {
        model ??= new AnalysisModel();
        // Combinations and their result slots are added only to a model that has none yet, so a
        // second call on the same model adds just another material, section and member.
        if (model.Loads.LoadCombinations.Count == 0)
        {
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, new LoadCombination { LoadCombinationType = LoadCombinationType.ULS }));
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, new LoadCombination { LoadCombinationType = LoadCombinationType.SLS_QP }));
            // LoadCombinations[1] and [2] look up the combination numbers given above; a
            // zero-based list of two entries would have no [2].
            model.Results.LoadCombinations.Add(model.Loads.LoadCombinations[1].Value.Id, new CaseResults());
            model.Results.LoadCombinations.Add(model.Loads.LoadCombinations[2].Value.Id, new CaseResults());
        }
        var objects = model.Objects;
        IMaterial concrete = new MaterialConcrete("C30/37");
        objects.Materials.Add(new Numbered<IMaterial>(objects.Materials.GetNextNumber(), concrete));
        ICrossSection rectangle = new CrossSectionRectangle { Width = 0.3, Height = 0.5, Material = concrete };
        objects.CrossSections.Add(new Numbered<ICrossSection>(objects.CrossSections.GetNextNumber(), rectangle));
        MemberBase member = new MemberRCBeamSimple { CrossSection = rectangle };
        objects.Members.Add(new Numbered<MemberBase>(objects.Members.GetNextNumber(), member));
        var uls = model.Loads.LoadCombinations[1].Value;
        var sls = model.Loads.LoadCombinations[2].Value;
        // Each combination gets a single force point at position 0, so every check reads one set
        // of forces.
        model.Results.LoadCombinations[uls.Id].MemberInternalForces.Add(member.Id, new MemberInternalForces(member, uls) { new MemberInternalForce(0, 0, vz, 0, my, 0, 0) });
        model.Results.LoadCombinations[sls.Id].MemberInternalForces.Add(member.Id, new MemberInternalForces(member, sls) { new MemberInternalForce(0, 0, 0, 0, m_qp, 0, 0) });
        // Theta is in radians, and w_k_limit, 0.3 mm, is the denominator of the crack-width
        // utilization; n_main2 = 0 leaves one row unless a test sets it.
        return new RCRectBeamData(member, model)
        {
            ReinforcementMaterial = new MaterialSteel(500e6, "B500B"),
            c_nom = 0.035,
            d_main1 = 0.020,
            d_main2 = 0.020,
            n_main1 = 4,
            n_main2 = 0,
            d_stirrup = 0.010,
            s_spacing = 0.2,
            NoOfShearRebars = 2,
            UseShearReinforcement = stirrups,
            AnchoredAsPercentage = 50,
            Theta = 45.0 / 180 * Math.PI,
            w_k_limit = 0.0003,
            QualityClass = QualityClass.Two,
            Name = "B1",
        };
    }

    /// <summary>
    /// Single() throws unless the beam has exactly one ULS design calculation, which holds because
    /// each model has one ULS combination.
    /// </summary>
    private static DesignCalculationULS Uls(RCRectBeamData beam) => (DesignCalculationULS)beam.DesignCalculations.DesignCalculationsULS.Values.Single();
    private static DesignCalculationSLS_QP Qp(RCRectBeamData beam) => (DesignCalculationSLS_QP)beam.DesignCalculations.DesignCalculationsSLS_QP.Values.Single();

    [Fact]
    public void Bending_MatchesHandValuesAndGovernsOverallUtilization()
    {
        // The 20 kN shear is small, so the overall utilization is expected to equal the bending
        // one.
        var beam = Beam(false, my: 150e3, vz: 20e3);
        beam.Calculate();

        // block = 434.78·1256.6 / (300·17) = 107.1 mm, z = 455 - 53.6 = 401.4 mm, M_Rd = 546.4 kN · 0.4014 m = 219.33 kNm
        var bending = Uls(beam).BendingResistanceCalcs[0];
        Assert.Equal(0.455, beam.d, 9);
        Assert.Equal(219329.56, bending.M_Rd, 0);
        // 150 / 219.33 = 0.6839.
        Assert.Equal(150 / 219.32956, bending.Utilization, 5);
        Assert.Equal(bending.Utilization, beam.DesignCalculations.Utilization, 9);

        // A hogging moment is designed by its size.
        var hogging = Beam(false, my: -150e3, vz: 20e3);
        hogging.Calculate();
        Assert.Equal(bending.Utilization, hogging.DesignCalculations.Utilization, 9);
    }

    [Fact]
    public void ShearWithoutStirrups_NegativeShearGivesPositiveUtilization()
    {
        // ρ in the hand value uses 628.3 mm², half of A_s, matching AnchoredAsPercentage = 50 set
        // in Beam; 50 / 65.35 = 0.765 comes out positive although the shear is negative.
        var beam = Beam(false, vz: -50e3);
        beam.Calculate();

        // k = 1 + √(200/455) = 1.663, ρ = 628.3 / (300·455) = 0.46 %, V_Rd,c = 0.12·1.663·(100·0.0046·30)^(1/3)·0.3·0.455 = 65.35 kN
        var shear = Uls(beam).ShearResistanceCalcs[0];
        Assert.Equal(65352.26, shear.V_Rd, 1);
        Assert.Equal(50 / 65.35226, shear.Utilization, 5);
    }

    [Fact]
    public void ShearWithStirrups_TrussAndStrutResistance_AndMinimumStirrups()
    {
        var beam = Beam(true, vz: 100e3);
        beam.Calculate();

        // V_Rd,s = 157.08 / 0.2 · 0.9·0.445 · 434.78 · cot45° = 136.76 kN; V_Rd,max = 0.3·0.4005·0.528·17 / 2 = 539.23 kN
        var uls = Uls(beam);
        // With stirrups d drops to 0.445 and z = 0.9·0.445 = 0.4005; two legs of Ø10 give A_sw =
        // 157.08 mm².
        Assert.Equal(0.445, beam.d, 9);
        Assert.Equal(136761.72, uls.ShearResistanceCalcs[0].V_Rd, 1);
        Assert.Equal(539233.2, uls.ShearResistanceCalcs[0].V_Rd_max, 1);
        // The utilization divides by V_Rd,s, not by V_Rd,max: 100 / 136.76 = 0.731.
        Assert.Equal(100 / 136.76172, uls.ShearResistanceCalcs[0].Utilization, 5);
        // ρ_w,min = 0.08·√30 / 500 = 0.000876, ρ_w = 157.08 / (200·300) = 0.002618
        Assert.Equal(0.00087636 / 0.00261799, uls.MinimumShearReinforcementCalcs[0].Utilization, 4);
    }

    [Fact]
    public void CrackWidth_QuasiPermanentMoment_AndMomentAtLimit()
    {
        var beam = Beam(false, m_qp: 100e3);
        beam.Calculate();

        // E_c,eff = 32.84 GPa / 2.2, x from b x²/2 = α A_s (d - x): 180.0 mm, σ_s = 100 kNm / ((455 - 60) · 1256.6) = 201.5 MPa,
        // s_r,max = 3.4·35 + 0.8·0.5·0.425·20 / ρ_p,eff (A_c,eff = 100 · 300) = 246.7 mm, ε = 0.6 σ_s / E_s: w_k = 0.161 mm
        var crack = Qp(beam).CrackWidthCalculations[0];
        Assert.Equal(0.00016109, crack.w_k, 8);
        // 0.16109 / 0.3 = 0.537, the limit coming from w_k_limit.
        Assert.Equal(0.00016109 / 0.0003, crack.Utilization, 3);
        // w_k = 0.3 mm at σ_s = 343.4 MPa (tension stiffening branch): M = 343.4 · 0.395 · 1256.6 = 170.4 kNm
        Assert.Equal(170435.6, crack.M_Rqp, 170435.6 * 0.005);
        // X_creep, 0.18003 m, is the same 180.0 mm neutral axis used for σ_s above.
        Assert.Equal(0.18003, beam.DesignCalculations.StiffnessCalculations.X_creep, 5);
        // M_cr = b h² / 6 · f_ctm = 0.3 · 0.25 / 6 · 2.896 MPa
        Assert.Equal(36205.85, beam.M_cr_mean, 0);

        var hogging = Beam(false, m_qp: -100e3);
        hogging.Calculate();
        // A hogging quasi-permanent moment gives the same crack width to twelve decimals.
        Assert.Equal(crack.w_k, Qp(hogging).CrackWidthCalculations[0].w_k, 12);
    }

    [Fact]
    public void CrackWidth_DifferingBarDiameters_MomentAtLimitGivesLimitWidth()
    {
        // 4 Ø20 + 2 Ø12: the crack width and the search for M_Rqp take the same equivalent diameter.
        var beam = Beam(false, m_qp: 100e3);
        // Set after Beam because its initializer fixes n_main2 = 0 and d_main2 = 0.020.
        beam.n_main2 = 2;
        beam.d_main2 = 0.012;
        beam.Calculate();
        // The M_Rqp found for the first beam becomes the quasi-permanent moment of an identical
        // beam, whose crack width must then sit at the 0.3 mm limit within 0.5 %.
        var atLimit = Beam(false, m_qp: Qp(beam).CrackWidthCalculations[0].M_Rqp);
        atLimit.n_main2 = 2;
        atLimit.d_main2 = 0.012;
        atLimit.Calculate();
        Assert.Equal(1.0, Qp(atLimit).CrackWidthCalculations[0].Utilization, 0.005);
    }

    [Fact]
    public void MinimumAndMaximumMainReinforcement()
    {
        var beam = Beam(false);
        beam.Calculate();

        // A_s,min = 0.26 · 2.896 / 500 · 300 · 455 = 205.6 mm² (above 0.0013 b d); A_s,max = 0.04 · 0.96 · 300 · 500 = 5760 mm²
        var uls = Uls(beam);
        // 0.26·2.896/500·0.3·0.455 = 2.0559e-4 m², above the floor 0.0013·0.3·0.455 = 1.7745e-4
        // m².
        Assert.Equal(205.5913e-6, uls.MinimumBendingReinforcementCalcs[0].As_min, 9);
        Assert.Equal(205.5913 / 1256.637, uls.MinimumBendingReinforcementCalcs[0].Utilization, 5);
        Assert.Equal(1256.637 / 5760, uls.MaximumBendingReinforcementCalcs[0].Utilization, 5);
    }

    [Fact]
    public void MainRebarGivenAsSpacing_BarCountFollowsWidth()
    {
        var beam = Beam(false);
        // With spacing given, Calculate overwrites n_main1 from the width: 0.3 / 0.15 = 2.
        beam.MainRebarGivenAsSpacing = true;
        beam.RebarSpacing1 = 0.15;
        beam.Calculate();

        // 300 / 150 = 2 bars Ø20: A_s = 628.3 mm², d = 455 mm, M_Rd = 273.2 kN · (0.455 - 0.0268) = 116.98 kNm
        Assert.Equal(2, beam.n_main1, 9);
        Assert.Equal(0.455, beam.d, 9);
        Assert.Equal(0.020, beam.d_main_eqv, 9);
        Assert.Equal(116981.29, Uls(beam).BendingResistanceCalcs[0].M_Rd, 0);
    }

    [Fact]
    public void TwoRows_SecondRowRaisesCentroid()
    {
        var beam = Beam(false);
        // d_main2 stays 0.020 from the initializer, so the second row is 2 Ø20.
        beam.n_main2 = 2;
        beam.Calculate();

        // rows at 45 mm and 45 + 2.4·20 = 93 mm from the bottom: centroid 61 mm, d = 439 mm, A_s = 6 Ø20 = 1885 mm²
        Assert.Equal(0.439, beam.d, 9);
        // block = 434.78·1885/(300·17) = 160.7 mm, z = 439 − 80.4 = 358.6 mm, M_Rd = 819.6 kN ·
        // 0.3586 m = 293.9 kNm.
        Assert.Equal(293932.08, Uls(beam).BendingResistanceCalcs[0].M_Rd, 0);
    }

    [Fact]
    public void SaveWrapper_RoundTripGivesSameResults()
    {
        var model = new AnalysisModel();
        // Both beams go into one model, so the second call reuses combinations 1 and 2 and adds
        // only its own member.
        var first = Beam(true, my: 120e3, vz: -80e3, m_qp: 90e3, model: model);
        var second = Beam(false, my: 60e3, vz: 30e3, m_qp: 40e3, model: model);
        first.QualityClass = QualityClass.One;
        second.n_main2 = 2;
        first.CreepCoefficientCalculation.CreepCoefficient = 2.0;
        var wrapper = new ConcreteBeamSaveWrapper { AnalysisModel = model };
        wrapper.RCBeamData.Add(first);
        wrapper.RCBeamData.Add(second);
        first.Calculate();
        second.Calculate();

        // TypeNameHandling.Auto writes type names where the runtime type differs from the declared
        // one, so interface-typed members such as materials and sections come back as their
        // concrete classes.
        var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        var read = JsonConvert.DeserializeObject<ConcreteBeamSaveWrapper>(JsonConvert.SerializeObject(wrapper, settings), settings);

        Assert.Equal(2, read.RCBeamData.Count);
        for (int i = 0; i < 2; i++)
        {
            var before = wrapper.RCBeamData[i];
            var after = read.RCBeamData[i];
            // The read beam is recalculated, so the comparisons test that the saved inputs
            // reproduce the results.
            after.Calculate();
            // After reading, each beam refers to the wrapper's single model instance rather than a
            // separate copy.
            Assert.Same(read.AnalysisModel, after.AnalysisModel);
            // The design screen looks the checks up by the model's combinations 1 and 2.
            Assert.True(after.DesignCalculations.DesignCalculationsULS.ContainsKey(read.AnalysisModel.Loads.LoadCombinations[1].Value));
            Assert.True(after.DesignCalculations.DesignCalculationsSLS_QP.ContainsKey(read.AnalysisModel.Loads.LoadCombinations[2].Value));
            Assert.Equal(before.Member.Id, after.Member.Id);
            Assert.Equal(before.DesignCalculations.Utilization, after.DesignCalculations.Utilization, 12);
            Assert.Equal(Uls(before).BendingResistanceCalcs[0].M_Rd, Uls(after).BendingResistanceCalcs[0].M_Rd, 6);
            Assert.Equal(Uls(before).ShearResistanceCalcs[0].Utilization, Uls(after).ShearResistanceCalcs[0].Utilization, 12);
            Assert.Equal(Qp(before).CrackWidthCalculations[0].w_k, Qp(after).CrackWidthCalculations[0].w_k, 12);
            // EI_Creep is compared to three decimal places only.
            Assert.Equal(before.DesignCalculations.StiffnessCalculations.EI_Creep, after.DesignCalculations.StiffnessCalculations.EI_Creep, 3);
        }
    }
}
