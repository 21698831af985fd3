/*
 * Builds a QuestPDF table section for concrete beams. For each checked report item it assigns the
 * item's BeamData to the shared design view model. It then looks up that beam's ULS and SLS
 * quasi-permanent calculations for the load groups captured at construction, writes a general
 * section and a design section, and adds one chart. Values come from three places: the beam's own
 * BeamData, its design calculations, and the DesignInformationViewModel taken from the design view
 * model. Label and unit cells pick subscript and superscript spans by their exact text, so
 * renaming a row or a unit also changes how it is drawn.
 */
using Export;
using WeldeFen.App.Models;
using WeldeFen.Base.Design;
using WeldeFen.ConcreteBeam.Backend;
using WeldeFen.ConcreteBeam.Frontend.Models;
using WeldeFen.ConcreteBeam.Frontend.ViewModels;
using LiveChartsCore.SkiaSharpView.WPF;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Weldefen.Plugins.Export.Plugins.Concrete
{
    public class ConcreteBeamReport : PluginReportDesign
    {
        /// <summary>
        /// Shared with the rest of the application. ShowOnPDF changes its BeamData for each block
        /// and puts the original back at the end.
        /// </summary>
        private readonly ConcreteBeamDesignViewModel? _concreteBeamDesignViewModel;

        /// <summary>
        /// Taken once from the design view model in the constructor. It supplies every
        /// design-section row from MRD to Xqp except As.main; those other rows read the beam's
        /// BeamData or its calculations directly.
        /// </summary>
        public DesignInformationViewModel DesignInformationViewModel { get; set; }

        /// <summary>
        /// The key into each beam's ULS calculations. It is copied from the design view model at
        /// construction, so a later change of selection there is seen only if this property is set
        /// again.
        /// </summary>
        public WeldeFen.Base.Analysis.LoadGroup? SelectedLoadGroup_ULS { get; set; }

        /// <summary>
        /// Works like the ULS group, but for the SLS quasi-permanent calculations that feed the Mcr
        /// utilization row.
        /// </summary>
        public WeldeFen.Base.Analysis.LoadGroup? SelectedLoadGroup_SLS_QP { get; set; }

        /// <summary>
        /// One chart instance is drawn under every checked beam; it shows the beam the design view
        /// model holds, which is the block's own.
        /// </summary>
        private readonly CartesianChart cartesianChart;

        public ConcreteBeamReport(ConcreteBeamDesignViewModel concreteBeamDesignViewModel, ConcreteBeamMainViewModel concreteBeamMainViewModel, CartesianChart cartesianChart) : base()
        {
            // Name is the prefix of the first row: a beam named B1 appears as "Beam B1".
            Name = "Beam";
            _concreteBeamDesignViewModel = concreteBeamDesignViewModel;
            this.cartesianChart = cartesianChart;
            this.DesignInformationViewModel = concreteBeamDesignViewModel.DesignInformationViewModel;
            SelectedLoadGroup_ULS = concreteBeamDesignViewModel.SelectedLoadGroup_ULS;
            SelectedLoadGroup_SLS_QP = concreteBeamDesignViewModel.SelectedLoadGroup_SLS_QP;
        }

        public override void ShowOnPDF(IContainer container)
        {
            container.Table(table =>
            {
                // Columns one, three and five are fixed at 100 points, and the two relative
                // columns share the rest. Each data row is 2+2+1 = 5 cells, so it fills one table
                // row.
                table.ColumnsDefinition(columns =>
                {
                    columns.ConstantColumn(100);
                    columns.RelativeColumn();
                    columns.ConstantColumn(100);
                    columns.RelativeColumn();
                    columns.ConstantColumn(100);
                });

                // Each block points the design view model at its own beam, so its values and chart
                // are that beam's; the beam shown before is given back after the last block.
                var shown = _concreteBeamDesignViewModel.BeamData;
                // A null IsChecked counts as unchecked, and items keep their order in Items. Cast
                // throws InvalidCastException if a checked item is not a PluginReportItem.
                foreach (var design in Items.Where(x => x.IsChecked ?? false).Cast<PluginReportItem>())
                {
                    // ModelData has to be a BeamModel, or the cast throws InvalidCastException.
                    // The ! only silences the compiler's null warning.
                    var beam = (BeamModel)design.ModelData!;
                    _concreteBeamDesignViewModel.BeamData = beam.BeamData;
                    // Each beam holds its own calculation per load group, so these lookups use the
                    // same key for every block but return that beam's results. The as casts give
                    // null when the stored entry is of another type.
                    var designCalcULS = beam.BeamData.DesignCalculations.DesignCalculationsULS[SelectedLoadGroup_ULS!] as DesignCalculationULS;
                    var designCalcSLS_QP = beam.BeamData.DesignCalculations.DesignCalculationsSLS_QP[SelectedLoadGroup_SLS_QP!] as DesignCalculationSLS_QP;
                    // Lengths are multiplied by 1000 for the mm column, so a width of 0.3 shows as
                    // 300. MEd and VEd use only the first internal force, scaled by 0.001, so an
                    // My of 150000 shows as 150 kNm.
                    var generalFields = new List<(string Field, string Value, string Unit)>
                    {
                        ("Name", $"{Name} {beam.Name}", "" ),

                        ("Cross Section",beam.Comment,"" ),

                        ("Created Date", beam.CreationDate.ToString(), ""),

                        ("Quality Class", beam.BeamData.QualityClass.ToString(), ""),

                        ("Width",(beam.BeamData.CrossSection.Width * 1000).ToString(),"mm" ),

                        ("Height", (beam.BeamData.CrossSection.Height * 1000).ToString(),"mm" ),

                        ("Material",beam.BeamData.CrossSection.Material.Name,"" ),

                        ("Creep Coefficient", beam.BeamData.CreepCoefficientCalculation.CreepCoefficient.ToString(),"" ),

                        ("Crack Width Limit",(beam.BeamData.w_k_limit * 1000).ToString(),"mm" ),

                        ("MEd",(designCalcULS.InternalForces.First().My * .001).ToString(),"kNm" ),

                        ("VEd",(designCalcULS.InternalForces.First().Vz * .001).ToString(),"kN" ),

                    };

                    // Section labels span all five columns.
                    table.Cell().ColumnSpan(5).LabelCell("General Information");

                    // Rows alternate grey and white from a grey first row. Each row writes label
                    // 2, value 2 and unit 1 cells.
                    for (int i = 0; i < generalFields.Count; i++)
                    {
                        var color = i % 2 == 0 ? Colors.Grey.Lighten3 : Colors.White;

                        var field = generalFields[i];

                        // MEd and VEd draw M or V plainly with the rest as subscript. Every other
                        // label is rebuilt unchanged from its two spans.
                        var field1FirstChar = field.Field[0].ToString();
                        var remainingFieldText = field.Field.Substring(1);
                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{field1FirstChar}");
                                if (field.Field == "MEd" || field.Field == "VEd")
                                    t.Span($"{remainingFieldText}").Subscript(); // Render remaining chars as subscript
                                else
                                    t.Span($"{remainingFieldText}");
                            });

                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Value);

                        table.Cell()
                            .ValueCell()
                            .Background(color)
                            .Text(field.Unit);
                    }

                    // Values from the model are converted to the units shown, as the design view
                    // shows them; utilizations are stored as fractions and shown as percentages.
                    var designInfo = new List<(string Field, double Value, string Unit)>
                    {
                         ("MRD", DesignInformationViewModel.M_Rd , "kNm" ),

                         ("MR.qp",DesignInformationViewModel.M_Rqp,"kNm" ),

                         ("Mcr0.05",DesignInformationViewModel.M_cr_0_05,"kNm" ),

                         ("Mcr.mean", DesignInformationViewModel.M_cr_mean,"kNm" ),

                         ("Mcr0.95", DesignInformationViewModel.M_cr_0_95,"kNm" ),

                         ("Vrd",DesignInformationViewModel.V_Rd,"kN" ),

                         ("EIch", DesignInformationViewModel.EI_ch,"MN×m2" ),

                         ("EIcreep", DesignInformationViewModel.EI_creep,"MN×m2" ),

                         ("ReIEI.ch",DesignInformationViewModel.Relative_EI_ch,"" ),

                         ("ReIEI.creep",DesignInformationViewModel.Relative_EI_creep,"" ),

                         ("As.main", beam.BeamData.A_s_main_tot * Math.Pow(10, 6), "mm2" ),

                         ("ReIweigth", DesignInformationViewModel.Relative_Weigth, "kg/m3" ),

                         ("Xch",DesignInformationViewModel.X_ch,"mm" ),

                         ("Xqp",DesignInformationViewModel.X_creep,"mm" ),

                         ("Main diameter 1.row=",beam.BeamData.d_main1 * 1000,"mm" ),

                         ("Main diameter 2.row=",beam.BeamData.d_main2 * 1000,"mm" ),

                         ("No. of main rebar 1.row=",beam.BeamData.n_main1,"" ),

                         ("No. of main rebar 2.row=",beam.BeamData.n_main2,"" ),

                         ("Rebar spacing 1. layer=", beam.BeamData.RebarSpacing1, "" ),

                         ("Rebar spacing 2. layer=", beam.BeamData.RebarSpacing2, "" ),

                         ("Stirrup diameter=",beam.BeamData.d_stirrup * 1000,"mm" ),

                         ("Stirrup spacing=",beam.BeamData.s_spacing * 1000,"mm" ),

                         ("nstirrup", beam.BeamData.NoOfShearRebars,"" ),

                         ("Concrete Strut angle=",beam.BeamData.Theta * 180 / Math.PI,"°" ),

                         ("As.mainanchored %=",beam.BeamData.AnchoredAsPercentage,"%" ),

                         ("Cnom",beam.BeamData.c_nom * 1000,"mm" ),

                         ("Md",designCalcULS.BendingResistanceCalcs[0].Utilization * 100,"%" ),

                         ("Vd",designCalcULS.ShearResistanceCalcs[0].Utilization * 100,"%" ),

                         ("Mcr",designCalcSLS_QP.Utilization * 100,"%" ),

                         ("As.min",designCalcULS.MinimumBendingReinforcementCalcs[0].Utilization * 100,"%" ),

                         ("As.max", designCalcULS.MaximumBendingReinforcementCalcs[0].Utilization * 100,"%" ),

                         ("Asw.min",designCalcULS.MinimumShearReinforcementCalcs[0].Utilization * 100,"%" ),


                    };

                    table.Cell().ColumnSpan(5).LabelCell("Design Information");

                    // Worked conversions: As.main of 0.0012 times 10^6 shows as 1200 mm2; a Theta
                    // of 0.7854 times 180/π shows as about 45°; a utilization of 0.85 shows as
                    // 85%.
                    for (int i = 0; i < designInfo.Count; i++)
                    {
                        var color = i % 2 == 0 ? Colors.Grey.Lighten3 : Colors.White;

                        var field = designInfo[i];

                        var field1FirstChar = field.Field[0].ToString();
                        var remainingFieldText = field.Field.Substring(1);
                        // The label style is picked by exact text, in this order. EIch and EIcreep
                        // get EI plus a subscript. The listed names ending in '=' are plain.
                        // As.mainanchored %= gets a three-way split. The three ReI labels get ReI
                        // plus a subscript. Any other label longer than one character gets its
                        // first character plain and the rest as subscript.
                        if (field.Field == "EIch" || field.Field == "EIcreep")
                        {
                            var field1TwoChars = field.Field.Substring(0, 2);
                            var remainingFieldText2 = field.Field.Substring(2);

                            table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{field1TwoChars}");
                                t.Span($"{remainingFieldText2}").Subscript(); // Render remaining chars as subscript
                            });

                        }
                        else if (field.Field == "Main diameter 1.row=" || field.Field == "Main diameter 2.row=" ||
                            field.Field == "No. of main rebar 1.row=" || field.Field == "No. of main rebar 2.row=" ||
                            field.Field == "Rebar spacing 1. layer=" || field.Field == "Rebar spacing 2. layer=" ||
                            field.Field == "Stirrup diameter=" || field.Field == "Stirrup spacing=" ||
                            field.Field == "Concrete Strut angle=")
                        {
                            table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Field);
                        }
                        else if (field.Field == "As.mainanchored %=")
                        {
                            // IndexOf gives 0, and 0+6 < 18, so the label splits into A, then
                            // subscript s.main, then anchored %=. The length test keeps the three
                            // Substring calls within the string.
                            int indexOfA = field.Field.IndexOf("A");
                            if (indexOfA >= 0 && indexOfA + 6 < field.Field.Length)
                            {
                                string firstAlphabet = field.Field.Substring(0, indexOfA + 1);
                                string secondSixAlphabets = field.Field.Substring(indexOfA + 1, 6);
                                string textAfterSixAlphabets = field.Field.Substring(indexOfA + 7);
                                table.Cell().ColumnSpan(2)
                                .ValueCell()
                                .Background(color)
                                .Text(t =>
                                {
                                    t.Span($"{firstAlphabet}");
                                    t.Span($"{secondSixAlphabets}").Subscript();
                                    t.Span($"{textAfterSixAlphabets}");
                                });
                            }
                            else
                            {
                                table.Cell().ColumnSpan(2)
                                .ValueCell()
                                .Background(color)
                                .Text(field.Field);
                            }
                        }
                        else if (field.Field == "ReIEI.ch" || field.Field == "ReIEI.creep" || field.Field == "ReIweigth")
                        {
                            // ReIEI.ch becomes ReI followed by subscript EI.ch, and ReIweigth
                            // becomes ReI followed by subscript weigth.
                            var field1ThreeChars = field.Field.Substring(0, 3);
                            var remainingFieldText2 = field.Field.Substring(3);

                            table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{field1ThreeChars}");
                                t.Span($"{remainingFieldText2}").Subscript(); // Render remaining chars as subscript
                            });
                        }
                        else if (field.Field.Length > 1)
                        {
                            // Covers the remaining rows. For example, MRD becomes M with subscript
                            // RD, Mcr0.05 becomes M with subscript cr0.05, and As.min becomes A
                            // with subscript s.min.
                            table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{field1FirstChar}");
                                t.Span($"{remainingFieldText}").Subscript();
                            });
                        }
                        else
                        {
                            // Reached only by a label of one character, which is drawn unchanged.
                            table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Field);
                        }

                        // The "n2" format gives two decimals with the current culture's group
                        // separators; 1234.567 shows as 1,234.57 under en-US.
                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Value.ToString("n2"));

                        // Only these three units end in a power digit. Their last character is
                        // raised, so mm2 becomes mm with superscript 2 and kg/m3 becomes kg/m with
                        // superscript 3. Any other unit is written as given.
                        if (field.Unit == "MN×m2" || field.Unit == "mm2" || field.Unit == "kg/m3")
                        {
                            string unitMain = field.Unit.Substring(0, field.Unit.Length - 1);
                            string unitSuperscript = field.Unit.Substring(field.Unit.Length - 1);

                            table.Cell()
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{unitMain}");
                                t.Span($"{unitSuperscript}").Superscript();
                            });
                        }
                        else
                        {
                            table.Cell()
                            .ValueCell()
                            .Background(color)
                            .Text(field.Unit);
                        }

                    }

                    // The chart spans four columns.
                    table.Cell().ColumnSpan(4)
                          .Element(ComposeChart);
                }
                // This also runs when no item is checked, in which case it writes back the same
                // BeamData.
                _concreteBeamDesignViewModel.BeamData = shown;
            });
        }

        /// <summary>
        /// Used once per checked beam with the same chart instance. It passes 900 and 600 to
        /// DrawChart, the same figures the column report uses.
        /// </summary>
        void ComposeChart(IContainer container)
        {

            container.DrawChart(cartesianChart, 900, 600);

        }

    }

}
