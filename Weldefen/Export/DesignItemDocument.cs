/*
 * Builds a QuestPDF report for one design item of a project. QuestPDF calls Compose, which sets
 * the page margin and hands the header, content and footer slots to the three compose methods. The
 * header holds a logo, fixed titles, page numbering and the clock at render time. The content
 * starts with a general data table filled from the project, the user and the timestamp passed to
 * the constructor, then lets each plugin report design add its own section in list order. The
 * helper extensions give table cells their styling with no border and no padding.
 */
using WeldeFen.Base.Identity;
using WeldeFen.Base.UserProject;
using Weldefen.Plugins.Export.Plugins.Concrete;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;

namespace Export
{
    public class DesignItemDocument : IDocument
    {
        private readonly Project project;
        private readonly User user;
        private readonly List<PluginReportDesign> pluginReportDesigns;

        /// <summary>
        /// Stores the list reference as given, so sections added to or removed from it before
        /// rendering still change the output. A null list makes ComposeContent throw when it loops.
        /// </summary>
        public DesignItemDocument(Project proj, User owner, 
            List<PluginReportDesign> pluginReportDesigns, 
            string modelName, string selectedDesignItemName, DateTime lastUpdated)
        {
            this.project = proj;
            this.user = owner;
            this.pluginReportDesigns = pluginReportDesigns;
            ModelName = modelName;
            SelectedDesignItemName = selectedDesignItemName;
            LastUpdated = lastUpdated;
        }

        public string SelectedDesignItemName { get; }
        public string ModelName { get; }
        public DateTime LastUpdated { get; }

        /// <summary>
        /// Returns the first name of the user given to the constructor, or null when that user is
        /// null. The result comes from the stored user alone.
        /// </summary>
        public string GetOwnerName(Guid ownerId)
        {
            return user?.FirstName;
        }

        public void Compose(IDocumentContainer container)
        {
            // The 20-point margin applies to every side. Header and footer repeat on each page,
            // while the content flows over as many pages as it needs.
            container.Page(page =>
            {
                //Page Settings (Margins)
                page.Margin(20);
                page.Header().Element(ComposeHeader);
                page.Content().Element(ComposeContent);
                page.Footer().Element(ComposeFooter);
            });
        }

        void ComposeHeader(IContainer container)
        {
            container.Column(stack =>
            {
                stack.Item().Row(row =>
                {
                    row.RelativeItem().Column(column =>
                    {
                        // The logo path is relative to the process working directory, so rendering
                        // throws a file error if the image is not found there.
                        using (var fileStream = File.OpenRead("Resources/questpdf-logo.png"))
                        {
                            column.Item().Height(50).Image(fileStream).FitHeight();
                        }

                        column.Item().PaddingTop(13).Text("SELROZA Europe Oy");
                    });
                    row.RelativeItem().Column(column =>
                    {
                        column.Item().PaddingTop(13).PaddingLeft(30).Text("PileCalc").Bold().FontSize(23);
                        column.Item().PaddingTop(3).PaddingLeft(23).Text("Design of Piles").FontSize(15);
                    });
                    row.RelativeItem().Column(column =>
                    {
                        column.Item().AlignRight().PaddingTop(10).Text("Version 4.0.0.8");
                        // CurrentPageNumber and TotalPages are placeholders that QuestPDF fills in
                        // for each page during layout, giving for example "Page 2 / 5".
                        column.Item().PaddingTop(10).Text(txt =>
                        {
                            txt.Span($"Page ");
                            txt.CurrentPageNumber();
                            txt.Span($" / ");
                            txt.TotalPages();
                            txt.AlignRight();
                        });
                        // Uses the local time at rendering, with a 24-hour clock.
                        column.Item().AlignRight().PaddingTop(10).Text(DateTime.Now.ToString("M/d/yyyy HH:mm"));
                    });
                });

                // A one-point black rule under the header row separates it from the content.
                stack.Item().PaddingTop(8).LineHorizontal(1).LineColor(Colors.Black);
            });
        }

        void ComposeContent(IContainer container)
        {
            string modelName = this.ModelName + " " + this.SelectedDesignItemName;

            container.Column(c =>
            {
                // Table containing all relevant fields
                c.Item().PaddingTop(20).Table(table =>
                {
                    // Two fixed 100-point columns and two relative columns that share the rest
                    // equally. Each row below spans pairs of columns, so label and value halves
                    // are always the same width. With 500 points available, each relative column
                    // gets 150 and each half gets 250.
                    table.ColumnsDefinition(columns =>
                    {
                        columns.ConstantColumn(100);
                        columns.RelativeColumn();
                        columns.ConstantColumn(100);
                        columns.RelativeColumn();
                    });

                    // Cells fill left to right and wrap to new rows. Spanning all four columns
                    // makes this title a full-width row of its own.
                    table.Cell().ColumnSpan(4).Background(Colors.Grey.Lighten3).LabelCell("General Data");

                    table.Cell().ColumnSpan(2).ValueCell().Text("Project");
                    table.Cell().ColumnSpan(2).ValueCell().Text(project.Name);

                    // This grey is applied inside ValueCell's white background with no padding
                    // between them, so it covers the white and shades every second row.
                    table.Cell().ColumnSpan(2).ValueCell().Background(Colors.Grey.Lighten3).Text("Designer");
                    table.Cell().ColumnSpan(2).ValueCell().Background(Colors.Grey.Lighten3).Text(GetOwnerName(project.OwnerId));

                    table.Cell().ColumnSpan(2).ValueCell().Text("Created");
                    // Both dates use the current culture: a short date here, and the general short
                    // date and time pattern for LastUpdated.
                    table.Cell().ColumnSpan(2).ValueCell().Text(project.Created.ToShortDateString());

                    table.Cell().ColumnSpan(2).ValueCell().Background(Colors.Grey.Lighten3).Text("Last Updated");
                    table.Cell().ColumnSpan(2).ValueCell().Background(Colors.Grey.Lighten3).Text(LastUpdated.ToString("g"));
                });

                // Each plugin section gets its own column item below the table, in list order. An
                // empty list leaves only the table.
                foreach (var reportDesign in this.pluginReportDesigns)
                {
                    reportDesign.ShowOnPDF(c.Item());
                }
            });
        }

        void ComposeFooter(IContainer container)
        {
        }

        /// <summary>
        /// Only the author is set, and the other metadata keeps its defaults.
        /// </summary>
        public DocumentMetadata GetMetadata() => new DocumentMetadata { Author = "WeldeFen" };
        public DocumentSettings GetSettings() => DocumentSettings.Default;
    }

    internal static class SimpleExtension
    {
        /// <summary>
        /// Passing dark picks the light grey, otherwise white. The zero border and zero padding
        /// keep content flush with the cell edges.
        /// </summary>
        public static IContainer Cell(this IContainer container, bool dark)
        {
            return container
                .Border(0)
                .Background(dark ? Colors.Grey.Lighten2 : Colors.White)
                .Padding(0);

        }

        /// <summary>
        /// Paints no background of its own, so a background given to the cell (the general data
        /// header's grey) shows.
        /// </summary>
        public static void LabelCell(this IContainer container, string text)
        {
            // Ends the chain with text rather than returning a container, so callers cannot add
            // wrappers after it.
            container
                .Border(0)
                .Padding(0)
                .Text(text)
                .FontSize(22)
                .FontColor(Color.FromHex("#003666"))
                .Medium();
        }

        /// <summary>
        /// Always the light form of Cell: white background, no border, no padding.
        /// </summary>
        public static IContainer ValueCell(this IContainer container)
        {
            return container
                .Cell(false);
        }
    }
}
