/*
 * Builds an analysis model with load combination 1 as ULS and 2 as SLS_QP, adds column footings
 * with a vertical support force at their nodes, and runs ColumnFootingData.Calculate. The tests
 * check the splitting utilization against hand values, which combinations receive a check, and
 * that a JSON round trip through ColumnFootingSaveWrapper reattaches each footing to the objects
 * of the read model.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using WeldeFen.Footing.Backend;
using Xunit;

namespace WeldeFen.Footing.Tests;

public class FootingTests
{
    // Model as the footing screen builds it: combination 1 ULS, 2 SLS_QP, one result set each.
    private static AnalysisModel Model()
    {
        var model = new AnalysisModel();
        // Footing looks up combinations 1 and 2 by number, so Model must be built before any
        // footing is added to it.
        model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, new LoadCombination { LoadCombinationType = LoadCombinationType.ULS }));
        model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, new LoadCombination { LoadCombinationType = LoadCombinationType.SLS_QP }));
        model.Results.LoadCombinations.Add(model.Loads.LoadCombinations[1].Value.Id, new CaseResults());
        model.Results.LoadCombinations.Add(model.Loads.LoadCombinations[2].Value.Id, new CaseResults());
        return model;
    }

    // Footing 1.6 x 1.6 x 1.0 m under a 0.4 (width) x 0.6 (height) m column; bars d 12 at 150.
    private static ColumnFootingData Footing(AnalysisModel model, double pz, double stirrupDistance = 1.0, double height = 1.0)
    {
        var objects = model.Objects;
        var concrete = new MaterialConcrete("C30/37");
        // Each call adds a new material, cross-section, node and footing under the next free
        // number, so a second footing in the same model sits at number 2, as the round-trip test
        // relies on.
        objects.Materials.Add(new Numbered<IMaterial>(objects.Materials.GetNextNumber(), concrete));
        ICrossSection column = new CrossSectionRectangle { Width = 0.4, Height = 0.6, Material = concrete };
        objects.CrossSections.Add(new Numbered<ICrossSection>(objects.CrossSections.GetNextNumber(), column));
        var node = new Node();
        var footing = new ColumnFooting { Lx = 1.6, Ly = 1.6, Height = height, Material = concrete, Location = node };
        objects.Nodes.Add(new Numbered<Node>(objects.Nodes.GetNextNumber(), node));
        objects.ColumnFootings.Add(new Numbered<ColumnFooting>(objects.ColumnFootings.GetNextNumber(), footing));
        model.Results.LoadCombinations[model.Loads.LoadCombinations[1].Value.Id].SupportForces.Add(node.Id, new SupportForce(0, 0, pz, 0, 0, 0));
        // The SLS_QP force is the ULS force divided by 1.4; for -1000e3 N that is about -714.3e3
        // N.
        model.Results.LoadCombinations[model.Loads.LoadCombinations[2].Value.Id].SupportForces.Add(node.Id, new SupportForce(0, 0, pz / 1.4, 0, 0, 0));
        return new ColumnFootingData(footing, model)
        {
            ReinforcementMaterial = new MaterialSteel(500e6, "B500B"),
            ColumnCrossSection = column,
            d_side = 0.012,
            s_spacing = 0.15,
            StirrupDistance = stirrupDistance,
            Name = "F" + objects.ColumnFootings.Count,
        };
    }

    /// <summary>
    /// The ULS checks are keyed by the load combination object itself, not its number or Id.
    /// </summary>
    private static CalculationSplitting Splitting(ColumnFootingData data, int combination = 1) =>
        ((DesignCalculationHolderFootingULS)data.DesignCalculations.DesignCalculationsULS[data.AnalysisModel.Loads.LoadCombinations[combination].Value]).CalculationSplitting;

    // Hand value, SIA 262 Annex A: 1000 kN compression (Pz = -1e6 N), hx = hy = 1.0 m.
    // T_Ed,x = 0.25 (1 - 0.6/1.0) 1e6 = 100 kN; T_Ed,z = 0.25 (1 - 0.4/1.0) 1e6 = 150 kN.
    // Resistance: 2 * (1.0 / 0.15) bars * 113.097 mm2 * 434.78 MPa = 655.63 kN -> 150 / 655.63 = 0.22879.
    [Fact]
    public void Splitting_CompressionGivesHandValue()
    {
        var data = Footing(Model(), -1000e3);
        data.Calculate();

        // The third argument rounds both values to 4 decimals before comparing.
        Assert.Equal(0.22879, Splitting(data).Utilization, 4);
        Assert.Equal(0.22879, data.DesignCalculations.Utilization, 4);
        Assert.Single(data.DesignCalculations.DesignCalculationsULS);
        Assert.Single(data.DesignCalculations.DesignCalculationsSLS_QP);
    }

    // Bars count over the smaller of stirrup distance and h = min(L, height).
    [Fact]
    public void Splitting_CountsBarsOnlyWithinReach()
    {
        var model = Model();
        // A stirrup distance of 0.5 m is below h = 1.0 m, so only 0.5/0.15 bars count. That halves
        // the 655.63 kN resistance and doubles the utilization to about 0.45758.
        var reachByStirrups = Footing(model, -1000e3, stirrupDistance: 0.5);
        // A stirrup distance of 2.0 m exceeds the 0.8 m height, so the height alone limits the
        // reach.
        var lowFooting = Footing(model, -1000e3, stirrupDistance: 2.0, height: 0.8);
        reachByStirrups.Calculate();
        lowFooting.Calculate();

        Assert.Equal(2 * 0.22879, Splitting(reachByStirrups).Utilization, 4);
        // h = 0.8: T_Ed,z = 0.25 (1 - 0.4/0.8) 1e6 = 125 kN over 2 (0.8/0.15) bars: 125 / 524.51 = 0.23832.
        Assert.Equal(0.8, lowFooting.hx);
        Assert.Equal(0.23832, Splitting(lowFooting).Utilization, 4);
    }

    // Ly = 0.8 gives hy = 0.8; each direction pairs the column's size in it with the footing's:
    // T_Ed,x = 0.25 (1 - 0.6/1.0) 1e6 = 100 kN over 655.63 kN = 0.15252,
    // T_Ed,z = 0.25 (1 - 0.4/0.8) 1e6 = 125 kN over 2 (0.8/0.15) bars = 524.51 kN: 0.23832.
    [Fact]
    public void Splitting_PairsColumnAndFootingSizesPerDirection()
    {
        var data = Footing(Model(), -1000e3);
        // Ly is changed after the data was built but before Calculate, and the expected value uses
        // hy = 0.8, so the footing size is read at calculation time.
        data.ColumnFooting.Ly = 0.8;
        data.Calculate();

        // The result is the larger of the two directions, 0.23832 against 0.15252.
        Assert.Equal(0.23832, Splitting(data).Utilization, 4);
    }

    // A combination without a force at this footing's node, or of another type, gets no check.
    [Fact]
    public void Combinations_WithoutForceAtFootingAreSkipped()
    {
        var model = Model();
        var other = new LoadCombination { LoadCombinationType = LoadCombinationType.ULS };
        var characteristic = new LoadCombination { LoadCombinationType = LoadCombinationType.SLS_CH };
        model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(3, other));
        model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(4, characteristic));
        model.Results.LoadCombinations.Add(other.Id, new CaseResults());
        model.Results.LoadCombinations.Add(characteristic.Id, new CaseResults());
        // This footing supplies the 9000 kN force at its own node in combination 3, and
        // combination 4 gets a force at a node that belongs to no footing.
        var elsewhere = Footing(model, -400e3);
        model.Results.LoadCombinations[other.Id].SupportForces.Add(elsewhere.ColumnFooting.Location.Id, new SupportForce(0, 0, -9000e3, 0, 0, 0));
        model.Results.LoadCombinations[characteristic.Id].SupportForces.Add(Guid.NewGuid(), new SupportForce(0, 0, -9000e3, 0, 0, 0));

        var data = Footing(model, -1000e3);
        data.Calculate();

        // Combination 3 is ULS but has no force at this footing's node, so only combination 1 gets
        // a ULS check.
        Assert.Equal(new LoadGroup[] { model.Loads.LoadCombinations[1].Value }, data.DesignCalculations.DesignCalculationsULS.Keys.ToArray());
        Assert.Empty(data.DesignCalculations.DesignCalculationsSLS_CH);
        // The unchanged 0.22879 shows that neither 9000 kN force reached this footing's checks.
        Assert.Equal(0.22879, data.DesignCalculations.Utilization, 4);
    }

    [Fact]
    public void SaveWrapper_RoundTripReattachesFootings()
    {
        var model = Model();
        var first = Footing(model, -1000e3);
        // Different reach, height and steel factor give the second footing a different
        // utilization, which the last assertion needs.
        var second = Footing(model, -600e3, stirrupDistance: 0.5, height: 0.8);
        first.ColumnFooting.Material = new MaterialConcrete("C40/50");
        second.ReinforcementMaterial.gamma_r = 1.1;
        var wrapper = new ColumnFootingSaveWrapper { AnalysisModel = model };
        wrapper.ColumnFootingData.Add(first);
        wrapper.ColumnFootingData.Add(second);
        first.Calculate();
        second.Calculate();

        // TypeNameHandling.Auto writes type names where the runtime type differs from the declared
        // one, so members declared as IMaterial or ICrossSection read back as their concrete
        // types.
        var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
        var read = JsonConvert.DeserializeObject<ColumnFootingSaveWrapper>(JsonConvert.SerializeObject(wrapper, settings), settings);

        Assert.Equal(2, read.ColumnFootingData.Count);
        for (int i = 0; i < 2; i++)
        {
            var before = wrapper.ColumnFootingData[i];
            var after = read.ColumnFootingData[i];
            // The read copy is calculated afresh, so its results come from the deserialized
            // objects.
            after.Calculate();
            // Assert.Same checks object identity: the read data must point at the read model's own
            // footing, node and cross-section instances, not at separate copies.
            Assert.Same(read.AnalysisModel, after.AnalysisModel);
            Assert.Same(read.AnalysisModel.Objects.ColumnFootings[i + 1].Value, after.ColumnFooting);
            Assert.Same(read.AnalysisModel.Objects.Nodes[i + 1].Value, after.ColumnFooting.Location);
            Assert.Same(read.AnalysisModel.Objects.CrossSections[i + 1].Value, after.ColumnCrossSection);
            Assert.Equal(before.ColumnFooting.Material.Name, after.ColumnFooting.Material.Name);
            Assert.Equal(before.Name, after.Name);
            Assert.Equal(before.hx, after.hx);
            // Twelve decimals make this close to exact equality between the original and the
            // recalculated value.
            Assert.Equal(Splitting(before).Utilization, Splitting(after).Utilization, 12);
            Assert.Same(read.AnalysisModel.Results.LoadCombinations[read.AnalysisModel.Loads.LoadCombinations[1].Value.Id].SupportForces[after.ColumnFooting.Location.Id], Splitting(after).SupportForce);
        }
        // Different values show the two footings were not attached to the same objects on reading.
        Assert.NotEqual(Splitting(read.ColumnFootingData[0]).Utilization, Splitting(read.ColumnFootingData[1]).Utilization);
        // A project read back saves again.
        JsonConvert.SerializeObject(read, settings);
    }
}
