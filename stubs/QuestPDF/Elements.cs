// Small working replacement for QuestPDF's layout engine (the package is not served here): the element tree the
// fluent calls build, measured and laid out onto pages and drawn through PdfSharpCore. Text wraps at spaces, rows
// share their width by relative size, table cells fill the rows in order with their spans, and the content runs on
// to a new page at a column item or table row that passes the bottom.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using QuestPDF.Fluent;
using QuestPDF.Infrastructure;

namespace QuestPDF.Elements
{
    internal sealed class RenderContext
    {
        /// <summary>
        /// All text is drawn in this one family. QuestPDF lets a text style choose its font family.
        /// </summary>
        public const string FontFamily = "DejaVu Sans";

        public XGraphics Graphics;
        public int PageNumber;
        public int TotalPages;
        public readonly Dictionary<ImageElement, XImage> Images = new Dictionary<ImageElement, XImage>();
        private readonly Dictionary<(double, bool), XFont> fonts = new Dictionary<(double, bool), XFont>();

        public XFont Font(double size, bool bold)
        {
            if (!fonts.TryGetValue((size, bold), out var font))
            {
                font = new XFont(FontFamily, size, bold ? XFontStyle.Bold : XFontStyle.Regular);
                fonts[(size, bold)] = font;
            }
            return font;
        }

        public static XColor ToXColor(Color color) => XColor.FromArgb(unchecked((int)color.Argb));
    }

    /// <summary>A block of content that a page break may not cut, drawn at x, y into width w and height h.</summary>
    internal sealed class Slice
    {
        public double Height;
        public Action<RenderContext, double, double, double, double> Draw;
    }

    internal abstract class Box
    {
        public abstract double Measure(RenderContext context, double width);
        public abstract void Draw(RenderContext context, double x, double y, double width, double height);
        public virtual double NaturalWidth(RenderContext context, double width) => width;

        /// <summary>
        /// An element that does not override this becomes one unbreakable slice, so it always moves
        /// whole to the next page. In QuestPDF, rows and other content can also continue across a
        /// page break.
        /// </summary>
        public virtual List<Slice> Split(RenderContext context, double width)
        {
            return new List<Slice> { new Slice { Height = Measure(context, width), Draw = Draw } };
        }
    }

    internal sealed class Container : Box, ITableCellContainer
    {
        public Box Child;
        public int Span = 1;

        public override double Measure(RenderContext context, double width) => Child?.Measure(context, width) ?? 0;
        public override void Draw(RenderContext context, double x, double y, double width, double height) => Child?.Draw(context, x, y, width, height);
        public override double NaturalWidth(RenderContext context, double width) => Child?.NaturalWidth(context, width) ?? 0;
        public override List<Slice> Split(RenderContext context, double width) => Child?.Split(context, width) ?? new List<Slice>();
    }

    internal abstract class WrapperElement : Box
    {
        public readonly Container Inner = new Container();

        public override double Measure(RenderContext context, double width) => Inner.Measure(context, width);
        public override double NaturalWidth(RenderContext context, double width) => Inner.NaturalWidth(context, width);
    }

    internal sealed class PaddingElement : WrapperElement
    {
        public double Left, Top, Right, Bottom;

        public override double Measure(RenderContext context, double width) => Inner.Measure(context, width - Left - Right) + Top + Bottom;
        public override double NaturalWidth(RenderContext context, double width) => Inner.NaturalWidth(context, width - Left - Right) + Left + Right;

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            Inner.Draw(context, x + Left, y + Top, width - Left - Right, height - Top - Bottom);
        }

        public override List<Slice> Split(RenderContext context, double width)
        {
            var inner = Inner.Split(context, width - Left - Right);
            if (inner.Count < 2)
            {
                return base.Split(context, width);
            }
            var slices = new List<Slice>();
            for (int i = 0; i < inner.Count; i++)
            {
                var slice = inner[i];
                var top = i == 0 ? Top : 0;
                var bottom = i == inner.Count - 1 ? Bottom : 0;
                slices.Add(new Slice
                {
                    Height = slice.Height + top + bottom,
                    Draw = (c, x, y, w, h) => slice.Draw(c, x + Left, y + top, w - Left - Right, h - top - bottom)
                });
            }
            return slices;
        }
    }

    /// <summary>Draws something of its own under (or over) each slice of its content.</summary>
    internal abstract class DecorationElement : WrapperElement
    {
        protected abstract void DrawBefore(RenderContext context, double x, double y, double width, double height);
        protected abstract void DrawAfter(RenderContext context, double x, double y, double width, double height);

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            DrawBefore(context, x, y, width, height);
            Inner.Draw(context, x, y, width, height);
            DrawAfter(context, x, y, width, height);
        }

        public override List<Slice> Split(RenderContext context, double width)
        {
            var inner = Inner.Split(context, width);
            if (inner.Count < 2)
            {
                return base.Split(context, width);
            }
            return inner.Select(slice => new Slice
            {
                Height = slice.Height,
                Draw = (c, x, y, w, h) =>
                {
                    DrawBefore(c, x, y, w, h);
                    slice.Draw(c, x, y, w, h);
                    DrawAfter(c, x, y, w, h);
                }
            }).ToList();
        }
    }

    internal sealed class BackgroundElement : DecorationElement
    {
        public Color Color;

        protected override void DrawBefore(RenderContext context, double x, double y, double width, double height)
        {
            context.Graphics.DrawRectangle(new XSolidBrush(RenderContext.ToXColor(Color)), x, y, width, height);
        }

        protected override void DrawAfter(RenderContext context, double x, double y, double width, double height)
        {
        }
    }

    internal sealed class BorderElement : DecorationElement
    {
        public double Thickness;

        protected override void DrawBefore(RenderContext context, double x, double y, double width, double height)
        {
        }

        protected override void DrawAfter(RenderContext context, double x, double y, double width, double height)
        {
            if (Thickness > 0)
            {
                context.Graphics.DrawRectangle(new XPen(XColors.Black, Thickness), x, y, width, height);
            }
        }
    }

    internal sealed class AlignRightElement : WrapperElement
    {
        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            var natural = Math.Min(width, Inner.NaturalWidth(context, width));
            Inner.Draw(context, x + width - natural, y, natural, height);
        }
    }

    internal sealed class HeightElement : WrapperElement
    {
        public double Value;

        public override double Measure(RenderContext context, double width) => Value;
        public override void Draw(RenderContext context, double x, double y, double width, double height) => Inner.Draw(context, x, y, width, Value);
    }

    internal sealed class ColumnElement : Box
    {
        public readonly List<Container> Items = new List<Container>();

        public override double Measure(RenderContext context, double width) => Items.Sum(item => item.Measure(context, width));
        public override double NaturalWidth(RenderContext context, double width) => Items.Select(item => item.NaturalWidth(context, width)).DefaultIfEmpty(0).Max();
        public override List<Slice> Split(RenderContext context, double width) => Items.SelectMany(item => item.Split(context, width)).ToList();

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            foreach (var item in Items)
            {
                var itemHeight = item.Measure(context, width);
                item.Draw(context, x, y, width, itemHeight);
                y += itemHeight;
            }
        }
    }

    internal sealed class RowElement : Box
    {
        public readonly List<(float Size, Container Item)> Items = new List<(float Size, Container Item)>();

        private IEnumerable<(Container Item, double X, double Width)> Place(double width)
        {
            var total = Items.Sum(item => item.Size);
            double x = 0;
            foreach (var (size, item) in Items)
            {
                var itemWidth = width * size / total;
                yield return (item, x, itemWidth);
                x += itemWidth;
            }
        }

        public override double Measure(RenderContext context, double width)
        {
            return Place(width).Select(p => p.Item.Measure(context, p.Width)).DefaultIfEmpty(0).Max();
        }

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            foreach (var (item, itemX, itemWidth) in Place(width))
            {
                item.Draw(context, x + itemX, y, itemWidth, height);
            }
        }
    }

    internal sealed class TableElement : Box
    {
        public readonly List<(bool Constant, double Value)> Columns = new List<(bool Constant, double Value)>();
        public readonly List<Container> Cells = new List<Container>();

        private sealed class PlacedCell
        {
            public Container Cell;
            public double X;
            public double Width;
        }

        /// <summary>
        /// Places the cells row by row: each cell takes the next free column, and one whose span does not fit into
        /// what is left of the row starts the next row.
        /// </summary>
        private List<List<PlacedCell>> Place(double width)
        {
            var constant = Columns.Where(c => c.Constant).Sum(c => c.Value);
            var relative = Columns.Where(c => !c.Constant).Sum(c => c.Value);
            var widths = Columns.Select(c => c.Constant ? c.Value : Math.Max(0, width - constant) * c.Value / relative).ToArray();
            var rows = new List<List<PlacedCell>>();
            var column = Columns.Count;
            foreach (var cell in Cells)
            {
                var span = Math.Min(cell.Span, Columns.Count);
                if (column + span > Columns.Count)
                {
                    rows.Add(new List<PlacedCell>());
                    column = 0;
                }
                rows[rows.Count - 1].Add(new PlacedCell
                {
                    Cell = cell,
                    X = widths.Take(column).Sum(),
                    Width = widths.Skip(column).Take(span).Sum()
                });
                column += span;
            }
            return rows;
        }

        private static double RowHeight(RenderContext context, List<PlacedCell> row)
        {
            return row.Select(p => p.Cell.Measure(context, p.Width)).DefaultIfEmpty(0).Max();
        }

        private static void DrawRow(RenderContext context, List<PlacedCell> row, double x, double y, double height)
        {
            foreach (var placed in row)
            {
                placed.Cell.Draw(context, x + placed.X, y, placed.Width, height);
            }
        }

        public override double Measure(RenderContext context, double width) => Place(width).Sum(row => RowHeight(context, row));

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            foreach (var row in Place(width))
            {
                var rowHeight = RowHeight(context, row);
                DrawRow(context, row, x, y, rowHeight);
                y += rowHeight;
            }
        }

        public override List<Slice> Split(RenderContext context, double width)
        {
            return Place(width).Select(row => new Slice
            {
                Height = RowHeight(context, row),
                Draw = (c, x, y, w, h) => DrawRow(c, row, x, y, h)
            }).ToList();
        }
    }

    internal enum TextSpanKind
    {
        Text,
        PageNumber,
        TotalPages
    }

    internal sealed class TextSpan
    {
        public TextSpanKind Kind;
        public string Text = string.Empty;
        public double Size = 12;
        public bool Bold;
        public Color Color = Color.FromHex("#000000");
        // -1 subscript, 0 normal, 1 superscript
        public int Position;

        public double DrawnSize => Position == 0 ? Size : Size * 0.625;
        public double BaselineShift => Position < 0 ? Size * 0.2 : Position > 0 ? -Size * 0.35 : 0;
    }

    /// <summary>
    /// The whole text block is a single slice, because only the default Split applies here. A long
    /// paragraph therefore moves to the next page in one piece, and QuestPDF instead breaks text
    /// between lines.
    /// </summary>
    internal sealed class TextElement : Box
    {
        private static readonly Regex Words = new Regex(@"\S+|\s+");

        public readonly List<TextSpan> Spans = new List<TextSpan>();
        public bool AlignRight;

        private sealed class Run
        {
            public TextSpan Span;
            public string Text;
            public double Width;
        }

        private sealed class Line
        {
            public readonly List<Run> Runs = new List<Run>();
            public double Width;
            public double Ascent;
            public double Height;
        }

        private static string TextOf(RenderContext context, TextSpan span, bool measuring)
        {
            switch (span.Kind)
            {
                case TextSpanKind.PageNumber:
                    return measuring ? "999" : context.PageNumber.ToString();
                case TextSpanKind.TotalPages:
                    return measuring ? "999" : context.TotalPages.ToString();
                default:
                    return span.Text;
            }
        }

        /// <summary>
        /// Breaks the spans into lines at spaces; a word wider than the line stands on a line of its own. While
        /// measuring, page numbers are taken as three digits wide.
        /// </summary>
        private List<Line> Lines(RenderContext context, double width, bool measuring)
        {
            var lines = new List<Line> { new Line() };
            foreach (var span in Spans)
            {
                var font = context.Font(span.DrawnSize, span.Bold);
                foreach (Match word in Words.Matches(TextOf(context, span, measuring)))
                {
                    var line = lines[lines.Count - 1];
                    var blank = string.IsNullOrWhiteSpace(word.Value);
                    var wordWidth = context.Graphics.MeasureString(word.Value, font).Width;
                    if (!blank && line.Runs.Count > 0 && line.Width + wordWidth > width)
                    {
                        while (line.Runs.Count > 0 && string.IsNullOrWhiteSpace(line.Runs[^1].Text))
                        {
                            line.Width -= line.Runs[^1].Width;
                            line.Runs.RemoveAt(line.Runs.Count - 1);
                        }
                        line = new Line();
                        lines.Add(line);
                    }
                    if (blank && line.Runs.Count == 0 && lines.Count > 1)
                    {
                        continue;
                    }
                    line.Runs.Add(new Run { Span = span, Text = word.Value, Width = wordWidth });
                    line.Width += wordWidth;
                }
            }
            foreach (var line in lines)
            {
                var sizes = line.Runs.Count > 0 ? line.Runs.Select(r => (r.Span.Size, r.Span.Bold)) : Spans.Select(s => (s.Size, s.Bold)).DefaultIfEmpty((12.0, false));
                foreach (var (size, bold) in sizes)
                {
                    var font = context.Font(size, bold);
                    var family = font.FontFamily;
                    var style = font.Style;
                    line.Ascent = Math.Max(line.Ascent, size * family.GetCellAscent(style) / family.GetEmHeight(style));
                    line.Height = Math.Max(line.Height, font.GetHeight());
                }
            }
            return lines;
        }

        public override double Measure(RenderContext context, double width) => Lines(context, width, true).Sum(line => line.Height);
        public override double NaturalWidth(RenderContext context, double width) => Lines(context, width, true).Max(line => line.Width);

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            var format = new XStringFormat { Alignment = XStringAlignment.Near, LineAlignment = XLineAlignment.BaseLine };
            foreach (var line in Lines(context, width, false))
            {
                var runX = x + (AlignRight ? width - line.Width : 0);
                foreach (var run in line.Runs)
                {
                    var font = context.Font(run.Span.DrawnSize, run.Span.Bold);
                    var brush = new XSolidBrush(RenderContext.ToXColor(run.Span.Color));
                    context.Graphics.DrawString(run.Text, font, brush, runX, y + line.Ascent + run.Span.BaselineShift, format);
                    runX += run.Width;
                }
                y += line.Height;
            }
        }
    }

    internal sealed class ImageElement : Box
    {
        private readonly byte[] data;
        public bool FitHeight;

        public ImageElement(byte[] data) => this.data = data;

        private XImage Image(RenderContext context)
        {
            if (!context.Images.TryGetValue(this, out var image))
            {
                image = XImage.FromStream(() => new MemoryStream(data));
                context.Images[this] = image;
            }
            return image;
        }

        public override double Measure(RenderContext context, double width)
        {
            var image = Image(context);
            return width * image.PixelHeight / image.PixelWidth;
        }

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            var image = Image(context);
            var aspect = (double)image.PixelWidth / image.PixelHeight;
            var drawWidth = FitHeight ? Math.Min(width, height * aspect) : width;
            context.Graphics.DrawImage(image, x, y, drawWidth, drawWidth / aspect);
        }
    }

    internal sealed class LineElement : Box
    {
        public double Thickness;
        public Color Color = Color.FromHex("#000000");

        public override double Measure(RenderContext context, double width) => Thickness;

        public override void Draw(RenderContext context, double x, double y, double width, double height)
        {
            var pen = new XPen(RenderContext.ToXColor(Color), Thickness);
            context.Graphics.DrawLine(pen, x, y + Thickness / 2, x + width, y + Thickness / 2);
        }
    }

    /// <summary>The pages a document composes, laid out onto A4 pages.</summary>
    internal sealed class DocumentContainer : IDocumentContainer
    {
        /// <summary>
        /// Every page is laid out at this A4 size in points. In QuestPDF, the page size is a
        /// per-page setting.
        /// </summary>
        private const double PageWidth = 595.4;
        private const double PageHeight = 842;

        public readonly List<PageDescriptor> Pages = new List<PageDescriptor>();

        public void Render(PdfDocument pdf)
        {
            var context = new RenderContext
            {
                Graphics = XGraphics.CreateMeasureContext(new XSize(PageWidth, PageHeight), XGraphicsUnit.Point, XPageDirection.Downwards)
            };
            var laidOut = new List<(PageDescriptor Page, double Header, double Footer, List<(Slice Slice, double Y)> Slices)>();
            foreach (var page in Pages)
            {
                var width = PageWidth - 2 * page.MarginValue;
                var header = page.HeaderSlot.Measure(context, width);
                var footer = page.FooterSlot.Measure(context, width);
                var available = PageHeight - 2 * page.MarginValue - header - footer;
                var current = new List<(Slice Slice, double Y)>();
                double y = 0;
                foreach (var slice in page.ContentSlot.Split(context, width))
                {
                    // A slice taller than the space left on an empty page is still placed there
                    // and runs past the footer and the page edge. QuestPDF instead stops with a
                    // layout exception when content can never fit.
                    if (current.Count > 0 && y + slice.Height > available)
                    {
                        laidOut.Add((page, header, footer, current));
                        current = new List<(Slice Slice, double Y)>();
                        y = 0;
                    }
                    current.Add((slice, y));
                    y += slice.Height;
                }
                laidOut.Add((page, header, footer, current));
            }

            context.TotalPages = laidOut.Count;
            foreach (var (page, header, footer, slices) in laidOut)
            {
                var pdfPage = pdf.AddPage();
                pdfPage.Width = XUnit.FromPoint(PageWidth);
                pdfPage.Height = XUnit.FromPoint(PageHeight);
                using var graphics = XGraphics.FromPdfPage(pdfPage);
                context.Graphics = graphics;
                context.PageNumber++;
                var margin = page.MarginValue;
                var width = PageWidth - 2 * margin;
                page.HeaderSlot.Draw(context, margin, margin, width, header);
                foreach (var (slice, y) in slices)
                {
                    slice.Draw(context, margin, margin + header + y, width, slice.Height);
                }
                page.FooterSlot.Draw(context, margin, PageHeight - margin - footer, width, footer);
            }
        }
    }
}
