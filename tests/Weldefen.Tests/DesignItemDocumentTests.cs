/*
 * Checks that DesignItemDocument, rendered with QuestPDF, writes a one-page report with the
 * project header and general data when it has no design sections. Each test gets its own temp
 * folder, made in the constructor and removed in Dispose. Write renders report.pdf there, and
 * PdfSharpCore reopens it read-only. PageText rebuilds the visible text by walking the page's
 * content stream: it notes the font at each Tf operator and maps the two-byte glyph ids of each Tj
 * string through that font's ToUnicode map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Export;
using PdfSharpCore.Pdf;
using PdfSharpCore.Pdf.Content;
using PdfSharpCore.Pdf.Content.Objects;
using PdfSharpCore.Pdf.IO;
using QuestPDF.Fluent;
using Weldefen.Plugins.Export.Plugins.Concrete;
using WeldeFen.Base.Identity;
using WeldeFen.Base.UserProject;
using Xunit;

namespace Weldefen.Tests
{
    public class DesignItemDocumentTests : IDisposable
    {
        /// <summary>
        /// A Guid suffix gives each test instance its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "weldefen-report-" + Guid.NewGuid().ToString("N"));

        public DesignItemDocumentTests()
        {
            Directory.CreateDirectory(folder);
            // The header reads Resources/questpdf-logo.png from the working directory.
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }

        /// <summary>
        /// The delete is recursive, so the generated PDF goes with the folder.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Fixed dates keep the expected strings known. They are compared after formatting with the
        /// current culture, the same way the assertions below format them.
        /// </summary>
        private static readonly Project Project = new Project { Name = "Harbour Hall", OwnerId = Guid.NewGuid(), Created = new DateTime(2026, 3, 4) };
        private static readonly User Owner = new User { FirstName = "Aino", LastName = "Virtanen" };
        private static readonly DateTime Updated = new DateTime(2026, 5, 6, 14, 30, 0);

        private string Write(List<PluginReportDesign> sections)
        {
            var path = Path.Combine(folder, "report.pdf");
            new DesignItemDocument(Project, Owner, sections, "Model", "Beam 1", Updated).GeneratePdf(path);
            return path;
        }

        /// <summary>
        /// The text a page shows, read back from its content stream: each string is mapped from glyph ids to
        /// characters through the ToUnicode table of the font it is set in.
        /// </summary>
        private static string PageText(PdfPage page)
        {
            // Fonts are keyed by the resource names that Tf operators give as their first operand.
            var fonts = page.Resources.Elements.GetDictionary("/Font");
            var text = new StringBuilder();
            // The map stays null until the first Tf, so a Tj before any font is set would throw.
            Dictionary<int, char> map = null;
            void Walk(CObject item)
            {
                if (item is COperator op && op.OpCode.Name == "Tf")
                {
                    var toUnicode = fonts.Elements.GetDictionary(((CName)op.Operands[0]).Name).Elements.GetDictionary("/ToUnicode");
                    var cmap = Encoding.UTF8.GetString(toUnicode.Stream.UnfilteredValue);
                    // Each match pairs its first four-digit hex value, the glyph id, with its
                    // third, read as a character. A duplicate glyph id within one map makes
                    // ToDictionary throw.
                    map = Regex.Matches(cmap, "<([0-9A-F]{4})><([0-9A-F]{4})><([0-9A-F]{4})>")
                        .ToDictionary(m => Convert.ToInt32(m.Groups[1].Value, 16), m => (char)Convert.ToInt32(m.Groups[3].Value, 16));
                }
                else if (item is COperator shown && shown.OpCode.Name == "Tj")
                {
                    var glyphs = ((CString)shown.Operands[0]).Value;
                    // Glyph ids are two bytes, high byte first, so bytes 0x00 0x2A give id 42. The
                    // i + 1 test leaves out a trailing odd byte.
                    for (int i = 0; i + 1 < glyphs.Length; i += 2)
                    {
                        // A glyph id missing from the map throws KeyNotFoundException and fails
                        // the test.
                        text.Append(map[(glyphs[i] << 8) | glyphs[i + 1]]);
                    }
                }
                else if (item is CSequence sequence)
                {
                    // Nested sequences are walked depth first, in stream order, so the text keeps
                    // the order it was drawn in.
                    foreach (var child in sequence) Walk(child);
                }
            }
            Walk(ContentReader.ReadContent(page));
            return text.ToString();
        }

        [Fact]
        public void ReportForProjectAndOwnerIsOnePageWithHeaderAndGeneralData()
        {
            var path = Write(new List<PluginReportDesign>());

            using var pdf = PdfReader.Open(path, PdfDocumentOpenMode.ReadOnly);
            Assert.Equal(1, pdf.PageCount);
            Assert.Equal("WeldeFen", pdf.Info.Author);
            var text = PageText(pdf.Pages[0]);
            Assert.Contains("Harbour Hall", text);
            Assert.Contains("Aino", text);
            Assert.Contains("General Data", text);
            // The created date appears in the current culture's short date format, and the update
            // time in the general "g" format.
            Assert.Contains(Project.Created.ToShortDateString(), text);
            Assert.Contains(Updated.ToString("g"), text);
        }
    }
}
