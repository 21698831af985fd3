// Small working replacement for QuestPDF's fluent API (the package is not served here): exactly the calls 016's
// report export makes, building the element tree that Elements.cs lays out onto pages through PdfSharpCore.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Pdf;
using QuestPDF.Elements;
using QuestPDF.Infrastructure;
using SkiaSharp;
using Svg.Skia;

namespace QuestPDF.Fluent
{
    public class PageDescriptor
    {
        internal double MarginValue;
        internal readonly Container HeaderSlot = new Container();
        internal readonly Container ContentSlot = new Container();
        internal readonly Container FooterSlot = new Container();

        public void Margin(float value) => MarginValue = value;
        public IContainer Header() => HeaderSlot;
        public IContainer Content() => ContentSlot;
        public IContainer Footer() => FooterSlot;
    }

    public class ColumnDescriptor
    {
        internal readonly ColumnElement Column = new ColumnElement();

        public IContainer Item()
        {
            var item = new Container();
            Column.Items.Add(item);
            return item;
        }
    }

    public class RowDescriptor
    {
        internal readonly RowElement Row = new RowElement();

        public IContainer RelativeItem(float size = 1)
        {
            var item = new Container();
            Row.Items.Add((size, item));
            return item;
        }
    }

    public class TableColumnsDefinitionDescriptor
    {
        internal readonly List<(bool Constant, double Value)> Columns = new List<(bool Constant, double Value)>();

        public void ConstantColumn(float width) => Columns.Add((true, width));
        public void RelativeColumn(float size = 1) => Columns.Add((false, size));
    }

    public class TableDescriptor
    {
        internal readonly TableElement Table = new TableElement();

        public void ColumnsDefinition(Action<TableColumnsDefinitionDescriptor> handler)
        {
            var descriptor = new TableColumnsDefinitionDescriptor();
            handler(descriptor);
            Table.Columns.AddRange(descriptor.Columns);
        }

        public ITableCellContainer Cell()
        {
            var cell = new Container();
            Table.Cells.Add(cell);
            return cell;
        }
    }

    public class TextSpanDescriptor
    {
        internal readonly TextSpan Span;

        internal TextSpanDescriptor(TextSpan span) => Span = span;

        public TextSpanDescriptor FontSize(float value) { Span.Size = value; return this; }
        public TextSpanDescriptor FontColor(Color color) { Span.Color = color; return this; }
        public TextSpanDescriptor Bold() { Span.Bold = true; return this; }
        // Medium weight: the PDF fonts here have regular and bold only, and medium is drawn regular.
        public TextSpanDescriptor Medium() { Span.Bold = false; return this; }
        public TextSpanDescriptor Subscript() { Span.Position = -1; return this; }
        public TextSpanDescriptor Superscript() { Span.Position = 1; return this; }
    }

    public class TextDescriptor
    {
        internal readonly TextElement Text = new TextElement();

        public TextSpanDescriptor Span(string text) => Add(new TextSpan { Text = text ?? string.Empty });
        public TextSpanDescriptor CurrentPageNumber() => Add(new TextSpan { Kind = TextSpanKind.PageNumber });
        public TextSpanDescriptor TotalPages() => Add(new TextSpan { Kind = TextSpanKind.TotalPages });
        public void AlignRight() => Text.AlignRight = true;

        private TextSpanDescriptor Add(TextSpan span)
        {
            Text.Spans.Add(span);
            return new TextSpanDescriptor(span);
        }
    }

    public class ImageDescriptor
    {
        internal readonly ImageElement Image;

        internal ImageDescriptor(ImageElement image) => Image = image;

        public ImageDescriptor FitHeight() { Image.FitHeight = true; return this; }
    }

    public class LineDescriptor
    {
        internal readonly LineElement Line;

        internal LineDescriptor(LineElement line) => Line = line;

        public LineDescriptor LineColor(Color color) { Line.Color = color; return this; }
    }

    public static class ContainerExtensions
    {
        public static void Page(this IDocumentContainer document, Action<PageDescriptor> handler)
        {
            var page = new PageDescriptor();
            handler(page);
            ((DocumentContainer)document).Pages.Add(page);
        }

        public static void Element(this IContainer container, Action<IContainer> handler)
        {
            var inner = new Container();
            Set(container, inner);
            handler(inner);
        }

        public static void Column(this IContainer container, Action<ColumnDescriptor> handler)
        {
            var descriptor = new ColumnDescriptor();
            Set(container, descriptor.Column);
            handler(descriptor);
        }

        public static void Row(this IContainer container, Action<RowDescriptor> handler)
        {
            var descriptor = new RowDescriptor();
            Set(container, descriptor.Row);
            handler(descriptor);
        }

        public static void Table(this IContainer container, Action<TableDescriptor> handler)
        {
            var descriptor = new TableDescriptor();
            Set(container, descriptor.Table);
            handler(descriptor);
        }

        public static ITableCellContainer ColumnSpan(this ITableCellContainer cell, uint value)
        {
            ((Container)cell).Span = (int)value;
            return cell;
        }

        public static IContainer Height(this IContainer container, float value) => Wrap(container, new HeightElement { Value = value });
        public static IContainer Padding(this IContainer container, float value) => Wrap(container, new PaddingElement { Left = value, Top = value, Right = value, Bottom = value });
        public static IContainer PaddingTop(this IContainer container, float value) => Wrap(container, new PaddingElement { Top = value });
        public static IContainer PaddingLeft(this IContainer container, float value) => Wrap(container, new PaddingElement { Left = value });
        public static IContainer AlignRight(this IContainer container) => Wrap(container, new AlignRightElement());
        public static IContainer Border(this IContainer container, float value) => Wrap(container, new BorderElement { Thickness = value });
        public static IContainer Background(this IContainer container, Color color) => Wrap(container, new BackgroundElement { Color = color });

        public static TextSpanDescriptor Text(this IContainer container, string text)
        {
            var descriptor = new TextDescriptor();
            Set(container, descriptor.Text);
            return descriptor.Span(text);
        }

        public static void Text(this IContainer container, Action<TextDescriptor> handler)
        {
            var descriptor = new TextDescriptor();
            Set(container, descriptor.Text);
            handler(descriptor);
        }

        /// <summary>Reads the image from the stream now; the stream may be closed afterwards.</summary>
        public static ImageDescriptor Image(this IContainer container, Stream stream)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            var image = new ImageElement(copy.ToArray());
            Set(container, image);
            return new ImageDescriptor(image);
        }

        public static LineDescriptor LineHorizontal(this IContainer container, float thickness)
        {
            var line = new LineElement { Thickness = thickness };
            Set(container, line);
            return new LineDescriptor(line);
        }

        /// <summary>
        /// Takes an SVG file path or SVG text, reads it now and draws it through Svg.Skia to a picture at twice its
        /// own size, placed as an image fitted to the width.
        /// </summary>
        public static void Svg(this IContainer container, string svg)
        {
            var text = File.Exists(svg) ? File.ReadAllText(svg) : svg;
            using var document = new SKSvg();
            var picture = document.FromSvg(text);
            var bounds = picture.CullRect;
            const float scale = 2;
            using var bitmap = new SKBitmap((int)Math.Ceiling(bounds.Width * scale), (int)Math.Ceiling(bounds.Height * scale));
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.White);
                canvas.Scale(scale);
                canvas.Translate(-bounds.Left, -bounds.Top);
                canvas.DrawPicture(picture);
            }
            using var png = bitmap.Encode(SKEncodedImageFormat.Png, 100);
            Set(container, new ImageElement(png.ToArray()));
        }

        private static IContainer Wrap(IContainer container, WrapperElement element)
        {
            Set(container, element);
            return element.Inner;
        }

        private static void Set(IContainer container, Box element)
        {
            var slot = (Container)container;
            if (slot.Child != null)
            {
                throw new InvalidOperationException("The container already holds content.");
            }
            slot.Child = element;
        }
    }

    public static class GenerateExtensions
    {
        /// <summary>Composes the document and writes it as a PDF file.</summary>
        public static void GeneratePdf(this IDocument document, string filePath)
        {
            var container = new DocumentContainer();
            document.Compose(container);
            using var pdf = new PdfDocument();
            var metadata = document.GetMetadata();
            pdf.Info.Author = metadata.Author ?? string.Empty;
            container.Render(pdf);
            pdf.Save(filePath);
        }
    }
}
