using System;
using System.Collections.Generic;
using System.Linq;
using FastDeepCloner;
using Newtonsoft.Json;
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Geometry;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using WeldeFen.ConcreteColumn.Backend;
using Xunit;

namespace WeldeFen.ConcreteColumn.Tests
{
    /// <summary>
    /// Columns of C30/37 with B500B bars, c_nom 30 mm, stirrups 10 mm, main bars 20 mm, in a model
    /// with ULS combination 1; forces in N and Nm, compression negative.
    /// </summary>
    public class ConcreteColumnTests
    {
        private static AnalysisModel Model()
        {
            var model = new AnalysisModel();
            var co = new LoadCombination { LoadCombinationType = LoadCombinationType.ULS };
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, co));
            model.Results.LoadCombinations.Add(co.Id, new CaseResults());
            model.Objects.Materials.Add(new Numbered<IMaterial>(1, new MaterialConcrete("C30/37")));
            return model;
        }

        /// <summary>A member on a 4 m vertical reference line (or none), with forces in combination 1.</summary>
        private static Member AddMember(AnalysisModel model, ICrossSection section, bool refLine, double myStart, double myEnd, double mz, double n = -1000e3)
        {
            section.Material = model.Objects.Materials[1].Value;
            model.Objects.CrossSections.Add(new Numbered<ICrossSection>(model.Objects.CrossSections.GetNextNumber(), section));
            var member = new Member { CrossSection = section };
            if (refLine)
            {
                var x = model.Objects.Members.Count * 10;
                member.RefLine = GeometryHelper.CreateRefLines(model, new List<Line> { new Line(new Point3d(x, 0, 0), new Point3d(x, 0, 4)) })[0];
            }
            model.Objects.Members.Add(new Numbered<MemberBase>(model.Objects.Members.GetNextNumber(), member));
            var co = model.Loads.LoadCombinations[1].Value;
            model.Results.LoadCombinations[co.Id].MemberInternalForces.Add(member.Id, new MemberInternalForces(member, co)
            {
                new MemberInternalForce(n, 0, 0, 0, myStart, mz, 0),
                new MemberInternalForce(n, 0, 0, 0, myEnd, mz, 4)
            });
            return member;
        }

        private static T Setup<T>(T column, bool secondOrder, bool imperfection) where T : ConcreteColumnDataBase
        {
            column.ReinforcementMaterial = new MaterialSteel(500e6, "B500B");
            column.MainD = 0.02;
            column.StirrupD = 0.01;
            column.c_nom = 0.03;
            column.LengthOverride = 4;
            column.CalculateSecondOrderMoments = secondOrder;
            column.ConsiderImperfections = imperfection;
            return column;
        }

        /// <summary>400 x 400 with three bars a side: 8 bars, at ±150 mm and on the centre lines.</summary>
        private static ConcreteColumnRectangleData Rectangle(double myStart, double myEnd = double.NaN, double mz = 0, bool secondOrder = false,
            bool imperfection = false, bool refLine = false, AnalysisModel model = null, double n = -1000e3)
        {
            model ??= Model();
            var member = AddMember(model, new CrossSectionRectangle { Width = 0.4, Height = 0.4 }, refLine, myStart, double.IsNaN(myEnd) ? myStart : myEnd, mz, n);
            var column = Setup(new ConcreteColumnRectangleData(member, model) { NoOfRebarH = 3, NoOfRebarW = 3 }, secondOrder, imperfection);
            column.Calculate();
            return column;
        }

        /// <summary>Diameter 500 with 8 bars on a 200 mm radius ring.</summary>
        private static ConcreteColumnCircleData Circle(double my, double mz = 0, AnalysisModel model = null, bool secondOrder = false)
        {
            model ??= Model();
            var member = AddMember(model, new CrossSectionCircle { Diameter = 0.5 }, false, my, my, mz);
            var column = Setup(new ConcreteColumnCircleData(member, model) { NoOfRebar = 8 }, secondOrder, false);
            column.Calculate();
            return column;
        }

        private static BucklingResistanceCalculation Check(ConcreteColumnDataBase column) =>
            ((DesignCalculationULS)column.DesignCalculations.DesignCalculationsULS.Values.Single()).BucklingResistanceCalculation;

        /// <summary>
        /// Hand values: squash load 0.16 m² · 17 MPa + 8 · 314.16 mm² · 0.00175 · 210 GPa = 3643.6 kN, tension
        /// 8 · 314.16 mm² · 434.8 MPa = 1092.7 kN. At N = -1000 kN the compression depth is x = 197 mm (bilinear
        /// block 0.75x at 0.389x from the edge; outer bars yield, the middle pair near zero): M_Rd = 1006 kN ·
        /// (0.200 - 0.077) + 2 · 409.8 kN · 0.150 = 247.0 kNm. n = 1000/3643.6 = 0.274 gives a = 1.145.
        /// </summary>
        [Fact]
        public void Rectangle_CapacityCurveAndUtilizationMatchHandValues()
        {
            var column = Rectangle(myStart: 100e3);

            Assert.Equal(-3643.6e3, column.CapacityCurve_Y.Min(p => p.Y), tolerance: 100);
            Assert.Equal(1092.7e3, column.CapacityCurve_Y.Max(p => p.Y), tolerance: 100);
            Assert.Equal(-3643.6e3, column.CapacityCurve_Z.Min(p => p.Y), tolerance: 100);

            var u = column.DesignCalculations.Utilization;
            var a = 1 + (1000 / 3643.628 - 0.1) / 0.6 * 0.5;
            var m_Rd = 100e3 / Math.Pow(u, 1 / a);
            Assert.InRange(m_Rd, 247.0e3 * 0.99, 247.0e3 * 1.01);
            Assert.Equal(100e3, Check(column).M_Edy, 6);
        }

        /// <summary>
        /// Hand values: squash load π · 0.25² · 17 MPa + 8 bars at 367.5 MPa = 4261.6 kN; at N = -1000 kN the
        /// compressed segment reaches 235 mm deep, M_Rd = 278.5 kNm (segment integrated by hand in strips).
        /// Circles combine the two axes with a = 2, and the ring is the same about both axes.
        /// </summary>
        [Fact]
        public void Circle_CapacityAndBiaxialExponentMatchHandValues()
        {
            var column = Circle(my: 100e3);

            Assert.Equal(-4261.6e3, column.CapacityCurve_Y.Min(p => p.Y), tolerance: 100);
            Assert.Equal(1092.7e3, column.CapacityCurve_Y.Max(p => p.Y), tolerance: 100);
            var u = column.DesignCalculations.Utilization;
            // The polyline's chords cut inside the curve, so the code reads up to 1 % less.
            Assert.InRange(100e3 / Math.Sqrt(u), 278.5e3 * 0.99, 278.5e3 * 1.01);

            var both = Circle(my: 100e3, mz: 100e3);
            Assert.Equal(2 * u, both.DesignCalculations.Utilization, 3);
        }

        /// <summary>The start screen's copy is a clone made without a constructor; it keeps its concrete.</summary>
        [Fact]
        public void Copy_KeepsTheSquashLoad()
        {
            var column = Rectangle(myStart: 100e3);
            var copy = DeepCloner.Clone(column, FieldType.PropertyInfo);
            copy.Calculate();
            Assert.Equal(column.CapacityCurve_Y.Min(p => p.Y), copy.CapacityCurve_Y.Min(p => p.Y), 6);
        }

        [Fact]
        public void Slenderness_FromReferenceLineOrLengthOverride()
        {
            // i = 0.4 / √12 = 0.1155 m
            var model = Model();
            var withLine = Rectangle(myStart: 0, refLine: true, model: model);
            withLine.LengthOverride = 9;
            withLine.Member.k_0y = 2;
            withLine.Calculate();
            Assert.Equal(4 * 2 / 0.11547, withLine.Lambda_y, 2);
            Assert.Equal(4 / 0.11547, withLine.Lambda_z, 2);

            var without = Rectangle(myStart: 0, model: model);
            without.LengthOverride = 6;
            without.Calculate();
            Assert.Equal(6 / 0.11547, without.Lambda_y, 2);
        }

        /// <summary>
        /// Nominal curvature by hand: ε_yd/(0.45(h/2 + i_s)) = 0.0020704/(0.45 · 0.33) = 0.013942 1/m, K_r = 1
        /// (ω = 0.408, n = 0.374), K_φ = 1 + (0.35 + 30/200 - 34.64/150) · 1.2 · 0.74 = 1.2389, l_0 = 4 m.
        /// Equal end moments divide by 8: e_2 = 0.034546 m, M_2 = 34.55 kNm; unequal ends (100, 60) divide by
        /// π² and take M_0e = 0.6 · 100 + 0.4 · 60 = 84 kNm.
        /// </summary>
        [Fact]
        public void SecondOrder_NominalCurvatureMatchesHandValues()
        {
            var equal = Check(Rectangle(myStart: 100e3, mz: 50e3, secondOrder: true));
            Assert.Equal(134.546e3, equal.M_Edy, tolerance: 10);
            Assert.Equal(84.546e3, equal.M_Edz, tolerance: 10);
            Assert.Equal(ImperfectionDirection.No_imperfection, equal.ImperfectionDirection);

            var unequal = Check(Rectangle(myStart: 100e3, myEnd: 60e3, secondOrder: true));
            Assert.Equal(84e3 + 34.546e3 * 8 / (Math.PI * Math.PI), unequal.M_Edy, tolerance: 10);

            // A small axial force leaves the larger end moment governing.
            var light = Check(Rectangle(myStart: 100e3, myEnd: 60e3, secondOrder: true, n: -100e3));
            Assert.Equal(100e3, light.M_Edy, 6);
        }

        /// <summary>
        /// The imperfection e_i = l · 1/200 · α_h (α_h = 2/√4 = 1) gives 4 · 0.005 · 1000 kN = 20 kNm, put about
        /// the axis that governs; without second order it is added to the end moment.
        /// </summary>
        [Fact]
        public void Imperfection_AddsToTheGoverningAxis()
        {
            var second = Check(Rectangle(myStart: 100e3, mz: 50e3, secondOrder: true, imperfection: true));
            Assert.Equal(ImperfectionDirection.Z, second.ImperfectionDirection);
            Assert.Equal(154.546e3, second.M_Edy, tolerance: 10);
            Assert.Equal(84.546e3, second.M_Edz, tolerance: 10);

            var first = Check(Rectangle(myStart: 100e3, mz: 50e3, imperfection: true));
            Assert.Equal(120e3, first.M_Edy, 6);
            Assert.Equal(50e3, first.M_Edz, 6);
        }

        [Fact]
        public void ServiceabilityCombinationIsNotDesigned()
        {
            var model = Model();
            var sls = new LoadCombination { LoadCombinationType = LoadCombinationType.SLS_QP };
            model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(2, sls));
            model.Results.LoadCombinations.Add(sls.Id, new CaseResults());
            var column = Rectangle(myStart: 50e3, model: model);
            model.Results.LoadCombinations[sls.Id].MemberInternalForces.Add(column.Member.Id, new MemberInternalForces(column.Member, sls)
            {
                new MemberInternalForce(-3000e3, 0, 0, 0, 400e3, 0, 0), new MemberInternalForce(-3000e3, 0, 0, 0, 400e3, 0, 4)
            });
            var u = column.DesignCalculations.Utilization;

            column.RefreshDesignCalculations();

            Assert.Equal(model.Loads.LoadCombinations[1].Value, column.DesignCalculations.DesignCalculationsULS.Keys.Single());
            Assert.Equal(u, column.DesignCalculations.Utilization, 12);
        }

        /// <summary>
        /// The optimiser's steps: a column made on an imported member with the chosen quality class, then
        /// recalculated after each change of bar count or diameter.
        /// </summary>
        [Fact]
        public void Optimisation_RecalculatesAfterEachStepAndAppliesTheQualityClass()
        {
            var model = Model();
            var member = AddMember(model, new CrossSectionRectangle { Width = 0.4, Height = 0.4 }, true, 200e3, 200e3, 100e3, -2000e3);
            var column = new ConcreteColumnRectangleData(member, model)
            {
                ReinforcementMaterial = new MaterialSteel(500e6, "B500B"),
                QualityClass = QualityClass.One,
                NoOfRebarH = 2, NoOfRebarW = 2, MainD = 0.016, StirrupD = 0.008, c_nom = 0.035
            };
            Assert.Equal(1.1, column.ReinforcementMaterial.gamma_r);
            Assert.Equal(1.35, ((MaterialConcrete)member.CrossSection.Material).gamma_M);

            column.Calculate();
            var u = column.DesignCalculations.Utilization;
            Assert.True(u > 1);
            column.NoOfRebarH = 4;
            column.NoOfRebarW = 4;
            column.Calculate();
            Assert.Equal(12, column.Reinforcements.Count);
            Assert.True(column.DesignCalculations.Utilization < u);
            u = column.DesignCalculations.Utilization;
            column.MainD = 0.025;
            column.Calculate();
            Assert.True(column.DesignCalculations.Utilization < u);
        }

        /// <summary>A column read and written again before it is attached still names its member.</summary>
        [Fact]
        public void SavedAgainBeforeAttaching_KeepsTheMember()
        {
            var model = Model();
            var column = Rectangle(myStart: 100e3, model: model);
            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            var read = JsonConvert.DeserializeObject<ConcreteColumnDataBase>(JsonConvert.SerializeObject(column, typeof(ConcreteColumnDataBase), settings), settings);
            var again = JsonConvert.DeserializeObject<ConcreteColumnDataBase>(JsonConvert.SerializeObject(read, typeof(ConcreteColumnDataBase), settings), settings);
            again.SetValuesFromAnalysisModel(model);
            Assert.Same(column.Member, again.Member);
        }

        [Fact]
        public void SaveWrapper_RoundTripGivesSameResults()
        {
            var model = Model();
            var rectangle = Rectangle(myStart: 120e3, mz: 40e3, secondOrder: true, imperfection: true, refLine: true, model: model);
            var circle = Circle(my: 150e3, mz: 30e3, model: model, secondOrder: true);
            // Quality class 1 also sets γc = 1.35 on the concrete both columns share.
            circle.QualityClass = QualityClass.One;
            rectangle.Calculate();
            circle.Calculate();
            var wrapper = new ConcreteColumnSaveWrapper { AnalysisModel = model };
            wrapper.ColumnData.Add(rectangle);
            wrapper.ColumnData.Add(circle);

            var settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
            var read = JsonConvert.DeserializeObject<ConcreteColumnSaveWrapper>(JsonConvert.SerializeObject(wrapper, settings), settings);

            Assert.IsType<ConcreteColumnRectangleData>(read.ColumnData[0]);
            Assert.IsType<ConcreteColumnCircleData>(read.ColumnData[1]);
            for (int i = 0; i < 2; i++)
            {
                var before = wrapper.ColumnData[i];
                var after = read.ColumnData[i];
                after.Calculate();
                Assert.Same(read.AnalysisModel, after.AnalysisModel);
                Assert.Same(read.AnalysisModel.Objects.Members.GetByGuid(before.Member.Id).Value, after.Member);
                Assert.Equal(before.Reinforcements.Count, after.Reinforcements.Count);
                Assert.Equal(before.DesignCalculations.Utilization, after.DesignCalculations.Utilization, 12);
                Assert.Equal(Check(before).M_Edy, Check(after).M_Edy, 6);
                Assert.Equal(Check(before).M_Edz, Check(after).M_Edz, 6);
            }
        }
    }
}
