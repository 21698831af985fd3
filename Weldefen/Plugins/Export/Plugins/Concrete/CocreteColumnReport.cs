/*
 * Builds a QuestPDF table section for concrete columns. For each checked report item it loads that
 * item's column into the shared design view model and reads the view model's properties into three
 * label/value sections: general information, reinforcement, and one group of rows per
 * internal-force entry. The chart images follow each group. Because ShowOnPDF changes the view
 * model, the column it held beforehand is saved first and written back after every block is done.
 * Cells are added in sequence, and QuestPDF places each one in the next free slot of the
 * five-column grid.
 */
using Export;
using WeldeFen.App.Models;
using WeldeFen.ConcreteColumn.Frontend.Models;
using WeldeFen.ConcreteColumn.Frontend.ViewModels;
using LiveChartsCore.SkiaSharpView.WPF;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace Weldefen.Plugins.Export.Plugins.Concrete
{
    /// <summary>
    /// Report section for columns. The values come from the view model given at construction,
    /// pointed at each checked column in turn, so every column block shows its own column's data.
    /// </summary>
    public class CocreteColumnReport : PluginReportDesign
    {
        /// <summary>
        /// Supplies every value in the report. Its ConcreteColumn is reassigned for each block, so
        /// what its properties return depends on which column was assigned last.
        /// </summary>
        private readonly ConcreteColumnDesignViewModel? _concreteColumnDesignViewModel;

        /// <summary>
        /// The same array is drawn under every column block, with its charts stacked one above
        /// another by ComposeCharts.
        /// </summary>
        private readonly CartesianChart[] cartesianCharts;

        /// <summary>
        /// Stores the chart array reference itself, so the charts are rendered as they stand when
        /// ShowOnPDF runs.
        /// </summary>
        public CocreteColumnReport(ConcreteColumnDesignViewModel concreteColumnDesignViewModel, CartesianChart[] cartesianCharts) : base()
        {
            // Name is also the prefix of the Name row: a column model named C1 appears as "Column
            // C1".
            Name = "Column";
            _concreteColumnDesignViewModel = concreteColumnDesignViewModel;
            this.cartesianCharts = cartesianCharts;
        }

        public override void ShowOnPDF(IContainer container)
        {

            container.Table(table =>
            {
                // Columns one, three and five are fixed at 100 points, and the two relative
                // columns share the rest equally. A general or reinforcement row is 2+2+1 = 5
                // cells wide, so each one fills exactly one table row.
                table.ColumnsDefinition(columns =>
                {
                    columns.ConstantColumn(100);
                    columns.RelativeColumn();
                    columns.ConstantColumn(100);
                    columns.RelativeColumn();
                    columns.ConstantColumn(100);
                });

                // The column shown before is given back after the last block.
                var shown = _concreteColumnDesignViewModel.ConcreteColumn;
                // A null IsChecked counts as unchecked, and items keep their order in Items. Cast
                // throws InvalidCastException if a checked item is not a PluginReportItem.
                foreach (var design in Items.Where(x => x.IsChecked ?? false).Cast<PluginReportItem>())
                {
                    // ModelData has to be a ColumnModel, or the cast throws InvalidCastException.
                    // The ! only silences the compiler's null warning.
                    var column = (ColumnModel)design.ModelData!;
                    // This assignment has to come before the lists below, because each view-model
                    // property is read when its list entry is built.
                    _concreteColumnDesignViewModel.ConcreteColumn = column.ConcreteColumn;
                    // Numbers are turned into text with plain ToString under the current culture,
                    // with no rounding or unit conversion.
                    var generalFields = new List<(string Field, string Value, string Unit)>
                    {
                        ("Name", $"{Name} {column.Name}", "" ),

                        ("Cross Section",column.Comment,"" ),

                        ("Created Date", column.CreationDate.ToString(), ""),

                        ("Material", _concreteColumnDesignViewModel.SelectedMaterial, ""),

                        ("Width", _concreteColumnDesignViewModel.Width.ToString(), "mm"),

                        ("Height", _concreteColumnDesignViewModel.Height.ToString(), "mm"),

                        ("Diameter", _concreteColumnDesignViewModel.Diameter.ToString(), "mm"),

                        ("Quality Class", _concreteColumnDesignViewModel.SelectedQualityClass, ""),

                        ("Creep Coefficient", _concreteColumnDesignViewModel.CreepCoefficient.ToString(), ""),

                        ("Length", _concreteColumnDesignViewModel.Lenght.ToString(), "mm"),

                        ("Ky", _concreteColumnDesignViewModel.Ky.ToString(), "" ),

                        ("Kz", _concreteColumnDesignViewModel.Kz.ToString(), "" ),

                        ("M0Eqp/M0Ed", _concreteColumnDesignViewModel.Mqp_per_MEd.ToString(), "" ),

                    };

                    table.Cell().ColumnSpan(4).LabelCell("General Information");

                    for (int i = 0; i < generalFields.Count; i++)
                    {
                        // The index restarts at zero in each section, so every section starts with
                        // a grey row and then alternates grey, white, grey.
                        var color = i % 2 == 0 ? Colors.Grey.Lighten3 : Colors.White;

                        var field = generalFields[i];

                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Field);

                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Value);

                        table.Cell()
                            .ValueCell()
                            .Background(color)
                            .Text(field.Unit);
                    }

                    var reinforcement = new List<(string Field, string Value, string Unit)>
                    {
                        ("Main Diameter",_concreteColumnDesignViewModel.MainD.ToString(),"mm" ),

                        ("No. of reinf.",_concreteColumnDesignViewModel.NoOfRebarCircle.ToString(),"" ),

                        ("No. of reinf. W",_concreteColumnDesignViewModel.NoOfReinfW.ToString(),"" ),

                        ("No. of reinf. H",_concreteColumnDesignViewModel.NoOfReinfH.ToString(),"" ),

                        ("Stirrup diameter",_concreteColumnDesignViewModel.StirrupD.ToString(),"mm" ),

                        ("Cnom",_concreteColumnDesignViewModel.C_nom.ToString(),"mm" ),
                    };

                    table.Cell().ColumnSpan(4).LabelCell("Reinforcement");

                    for (int i = 0; i < reinforcement.Count; i++)
                    {
                        var color = i % 2 == 0 ? Colors.Grey.Lighten3 : Colors.White;

                        var field = reinforcement[i];

                        // The labels are fixed and non-empty, so index 0 always exists. Only Cnom
                        // gets its tail as subscript (C followed by subscript nom); every other
                        // label is rebuilt from its two spans as the same plain text.
                        var field1FirstChar = field.Field[0].ToString();
                        var remainingFieldText = field.Field.Substring(1);
                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(t =>
                            {
                                t.Span($"{field1FirstChar}");
                                if (field.Field == "Cnom")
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

                    table.Cell().ColumnSpan(4).LabelCell("Grid Information");

                    // Get fields dynamically from grid items
                    var gridFields = GetGridFields();

                    // Grid rows have only a label and a value, 2+2 = 4 cells, with no unit cell.
                    // With two internal forces there are 18 rows, nine per force. Because i runs
                    // over the flattened list, the shading keeps alternating across the forces.
                    for (int i = 0; i < gridFields.Count; i++)
                    {
                        var color = i % 2 == 0 ? Colors.Grey.Lighten3 : Colors.White;

                        var field = gridFields[i];

                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Field);

                        table.Cell().ColumnSpan(2)
                            .ValueCell()
                            .Background(color)
                            .Text(field.Value);
                    }


                    // Every chart in the array is drawn for every block, in a cell spanning four
                    // columns.
                    table.Cell().ColumnSpan(4)
                          .Element(ComposeCharts);
                }
                // This also runs when no item is checked, in which case it writes back the same
                // column.
                _concreteColumnDesignViewModel.ConcreteColumn = shown;

            });
        }

        /// <summary>
        /// Flattens the view model's ColumnInternalForces into nine (label, value) pairs per entry,
        /// in a fixed order starting with Number. An empty collection gives an empty list, leaving
        /// the Grid Information heading with no rows under it. The view model is read at call time,
        /// so this has to run after the block's column is assigned.
        /// </summary>
        private List<(string Field, string Value)> GetGridFields()
        {
            return _concreteColumnDesignViewModel.ColumnInternalForces
                .SelectMany(internalForce => new List<(string Field, string Value)>
                {
                        ("Number",internalForce.Number.ToString()),
                        ("N [kN]",internalForce.N.ToString()  ),
                        ("My Start [kNm]",internalForce.MyStart.ToString()),
                        ("Mz Start [kNm]",internalForce.MzStart.ToString()),
                        ("My End [kNm]",internalForce.MyEnd.ToString()),
                        ("Mz End [kNm]",internalForce.MzEnd.ToString()),
                        ("Mdy [kNm]",internalForce.Mdy.ToString()),
                        ("Mdz [kNm]",internalForce.Mdz.ToString()),
                        ("Utilization",internalForce.Utilization.ToString()),
                })
                .ToList();
        }

        /// <summary>
        /// Stacks the charts of the array vertically, passing 900 and 600 to DrawChart for each
        /// one. An empty array leaves the cell holding an empty column.
        /// </summary>
        void ComposeCharts(IContainer container)
        {
            container.Column(c =>
            {
                foreach (var chart in cartesianCharts)
                {
                    c.Item().DrawChart(chart, 900, 600);
                }

            });
        }

    }

}
