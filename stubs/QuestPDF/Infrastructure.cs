// Small working replacement for QuestPDF (the package is not served here): the document, container, metadata,
// settings and colour types that 016's report export uses.
using System;
using System.Globalization;

namespace QuestPDF.Infrastructure
{
    public interface IDocument
    {
        void Compose(IDocumentContainer container);
        DocumentMetadata GetMetadata() => new DocumentMetadata();
        DocumentSettings GetSettings() => DocumentSettings.Default;
    }

    public interface IDocumentContainer
    {
    }

    public interface IContainer
    {
    }

    public interface ITableCellContainer : IContainer
    {
    }

    public class DocumentMetadata
    {
        public string Author { get; set; }
    }

    public class DocumentSettings
    {
        public static DocumentSettings Default => new DocumentSettings();
    }

    public readonly struct Color
    {
        public Color(uint argb)
        {
            Argb = argb;
        }

        public uint Argb { get; }

        /// <summary>Reads "#RGB", "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color FromHex(string hex)
        {
            var digits = hex.TrimStart('#');
            if (digits.Length == 3)
            {
                digits = string.Concat(digits[0], digits[0], digits[1], digits[1], digits[2], digits[2]);
            }
            if (digits.Length == 6)
            {
                digits = "FF" + digits;
            }
            if (digits.Length != 8)
            {
                throw new ArgumentException($"'{hex}' is not a colour in hex form.", nameof(hex));
            }
            return new Color(uint.Parse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
        }
    }
}
