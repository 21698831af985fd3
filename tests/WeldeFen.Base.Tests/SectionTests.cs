using System;
using System.Globalization;
using System.Threading;
using WeldeFen.Base.CrossSection;
using Xunit;

namespace WeldeFen.Base.Tests
{
    public class SectionTests
    {
        /// <summary>
        /// Passes when the difference is at most |expected|·relative, 0.5 % by default; for
        /// expected 0.08 that accepts 0.0796 to 0.0804, and an expected value of zero accepts only
        /// an exact match.
        /// </summary>
        private static void Near(double expected, double actual, double relative = 0.005) =>
            Assert.True(Math.Abs(expected - actual) <= Math.Abs(expected) * relative, $"expected {expected}, got {actual}");

        [Fact]
        public void SolidShapesMatchHandValues()
        {
            var rect = new CrossSectionRectangle { Width = 0.2, Height = 0.4 };
            // Iy takes Height as the bending depth, 0.2·0.4³/12 = 1.0667e-3, while Iz =
            // 0.4·0.2³/12 = 2.6667e-4.
            Near(0.08, rect.A); Near(1.0667e-3, rect.Iy); Near(2.6667e-4, rect.Iz);
            // a·b³·(1/3 − 0.21·0.5·(1 − 1/192)) with a = 0.4, b = 0.2
            Near(0.4 * 0.008 * (1.0 / 3 - 0.105 * (1 - 1.0 / 192)), rect.Ix);

            // The polar moment is Ix; Iy = Iz = πD⁴/64.
            var circle = new CrossSectionCircle { Diameter = 0.4 };
            Near(1.2566e-3, circle.Iy); Near(1.2566e-3, circle.Iz); Near(2.5133e-3, circle.Ix);

            var ts = new CrossSectionTS { Height = 0.5, FlangeWidth = 0.4, FlangeThickness = 0.1, WebThickness = 0.2 };
            // Flange 0.4 × 0.1 plus web 0.2 × 0.4 gives A = 0.12; Centroid.Y = (0.04·0.05 +
            // 0.08·0.3)/0.12 = 0.21667 is measured from the outer face of the flange, and Iz =
            // 0.1·0.4³/12 + 0.4·0.2³/12 = 8.0e-4.
            Near(0.12, ts.A); Near(2.7667e-3, ts.Iy); Near(8.0e-4, ts.Iz); Near(0.21667, ts.Centroid.Y);

            var uz = new CrossSectionUZ { Height = 0.6, CorbelHeight = 0.2, BottomFlangeWidth = 0.5, TopFlangeWidth = 0.3 };
            // Parts 0.5 × 0.2 and 0.3 × 0.4 give A = 0.22; Centroid.Y = (0.12·0.2 + 0.1·0.5)/0.22
            // = 0.33636 is measured from the end of the narrower part.
            Near(0.22, uz.A); Near(6.8424e-3, uz.Iy); Near(2.9833e-3, uz.Iz); Near(0.33636, uz.Centroid.Y);

            var wq = new CrossSectionWQ { Height = 0.5, BottomFlangeWidth = 0.6, BottomFlangeThickness = 0.05, TopFlangeWidth = 0.4, TopFlangeThickness = 0.03, WebThickness = 0.02 };
            // A = 0.6·0.05 + 0.4·0.03 + 2·0.02·0.42 = 0.0588, so the section has two webs of 0.42
            // clear height between the flanges.
            Near(0.0588, wq.A); Near(2.1965e-3, wq.Iy); Near(1.6670e-3, wq.Iz); Near(0.18602, wq.Centroid.Y);
            // Bredt over the box midline 0.38 × 0.46 (flange mid to flange mid) plus the open bottom flange.
            Near(4 * Math.Pow(0.38 * 0.46, 2) / (2 * 0.46 / 0.02 + 0.38 / 0.03 + 0.38 / 0.05) + 0.6 * Math.Pow(0.05, 3) / 3, wq.Ix);
        }

        [Fact]
        public void CatalogueSectionsMatchTheSectionTables()
        {
            // Cold-formed SHS 200x8: 59.2 cm², 3566 cm⁴ (the straight walls are the midline, not the outer size).
            var shs = CrossSectionCatalogue.CrossSections["SHS 200x200x8"];
            // Wy_el = Iy/(h/2) = 3566e-8/0.1, held to a tighter 0.2 %.
            Near(59.2e-4, shs.A); Near(3566e-8, shs.Iy); Near(3566e-8, shs.Iz); Near(356.6e-6, shs.Wy_el, 0.002);
            var rhs = CrossSectionCatalogue.CrossSections["RHS 160x80x6"];
            Near(26.4e-4, rhs.A); Near(836e-8, rhs.Iy); Near(281e-8, rhs.Iz);
            var ipe = CrossSectionCatalogue.CrossSections["IPE200"];
            Near(28.5e-4, ipe.A); Near(1943e-8, ipe.Iy); Near(142e-8, ipe.Iz, 0.01);
            var chs = CrossSectionCatalogue.CrossSections["CHS88.9x3.2"];
            Assert.IsType<CrossSectionCHS>(chs);
            var chs4 = CrossSectionCatalogue.CrossSections["CHS88.9x4"];
            // A = π·(88.9 − 4)·4 mm² = 1066.9 mm²; Ix of the tube is twice Iy.
            Near(10.669e-4, chs4.A); Near(96.34e-8, chs4.Iy); Near(2 * 96.34e-8, chs4.Ix);
            Assert.True(CrossSectionCatalogue.CrossSections.ContainsKey("HEB300"));
            Assert.True(CrossSectionCatalogue.CrossSections.ContainsKey("HEA200"));

            // Copy of an I section keeps its catalogue name and dimensions.
            var copy = (CrossSectionI)new CrossSectionI("IPE200").Copy();
            Assert.Equal(0.2, copy.Height, 6);
            Assert.Equal(0.0085, copy.FlangeThickness, 6);
            // The semicolon-separated UPE record is not added, so FillCrossSection returns false.
            Assert.False(CrossSectionCatalogue.FillCrossSection("X;X;UPE;UPE200"));
        }

        [Fact]
        public void CopyOfIFromDimensionsKeepsThem()
        {
            var built = new CrossSectionI { Height = 0.3, FlangeWidth = 0.15, FlangeThickness = 0.0107, WebThickness = 0.0071, CornerRadius = 0.015 };
            var copy = built.Copy();
            Assert.Equal(built.Name, copy.Name);
            Assert.Equal(built.Iy, copy.Iy);
            Assert.Equal(built.A, copy.A);
        }

        [Fact]
        public void NamesAreInvariantAndFreeOfFloatNoise()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, so these names show that formatting ignores
                // the current culture; 0.0036 m must come out as 3.6 with no rounding noise.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("SHS 120x120x3.6", new CrossSectionSHS { Height = 0.12, Thickness = 0.0036 }.Name);
                Assert.Equal("RHS 160x80x6.3", new CrossSectionRHS { Height = 0.16, Width = 0.08, Thickness = 0.0063 }.Name);
                Assert.Equal("Rectangle 500/300", new CrossSectionRectangle { Height = 0.5, Width = 0.3 }.Name);
                Assert.Equal("CFCHS88.9X3.2", CrossSectionCatalogue.CrossSections["CHS88.9x3.2"].Name);
                foreach (var entry in CrossSectionCatalogue.CrossSections)
                    if (!(entry.Value is CrossSectionI) && !(entry.Value is CrossSectionCHS))
                        Assert.Equal(entry.Key, entry.Value.Name);
            }
            finally
            {
                // Restored in finally so later tests on the same thread keep their culture even if
                // an assert fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
