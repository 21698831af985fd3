/*
 * A section made of a bottom flange with a closed box above it. ComposeRectangles gives A, Iy, Iz
 * and the centroid height, with the third rectangle passed with −1 and the other two with 1. Ix
 * adds a closed-cell term for the box to OpenTorsion of the bottom flange. Copy shares the
 * Material; DeepClone clones it.
 */
using WeldeFen.Base.Material;
using Newtonsoft.Json;
using Rhino.Geometry;
using WeldeFen.Base.General;

namespace WeldeFen.Base.CrossSection
{
    public class CrossSectionWQ : CrossSectionBase
    {
        public override string Name => $"WQ {Mm(BottomFlangeWidth)}/{Mm(BottomFlangeThickness)}/{Mm(WebThickness)}/{Mm(Height)}/{Mm(TopFlangeWidth)}/{Mm(TopFlangeThickness)}";
        public double Height { get; set; }
        public double WebThickness { get; set; }
        public double TopFlangeThickness { get; set; }
        public double BottomFlangeThickness { get; set; }
        public double BottomFlangeWidth { get; set; }
        public double TopFlangeWidth { get; set; }
        /// <summary>
        /// A bottom flange under a closed box TopFlangeWidth wide, whose void lies WebThickness
        /// inside its sides and between the two flanges.
        /// </summary>
        private (double A, double zc, double Iy, double Iz) Properties => ComposeRectangles(
            (BottomFlangeWidth, BottomFlangeThickness, 0, 1),
            (TopFlangeWidth, Height - BottomFlangeThickness, BottomFlangeThickness, 1),
            (TopFlangeWidth - 2 * WebThickness, Height - BottomFlangeThickness - TopFlangeThickness, BottomFlangeThickness, -1));
        /// <summary>
        /// For TopFlangeWidth 0.3, WebThickness 0.02, Height 0.4, BottomFlangeThickness 0.03 and
        /// TopFlangeThickness 0.02, the box rectangle spans from 0.03 to 0.4. The −1 rectangle is
        /// 0.26 wide and 0.35 high, from 0.03 to 0.38, so it stops TopFlangeThickness below Height.
        /// </summary>
        public override double A => Properties.A;
        public override double Iy => Properties.Iy;
        public override double Iz => Properties.Iz;
        /// <summary>
        /// The box by Bredt (4·Am² / ∮ds/t over its midline) plus the open bottom flange.
        /// </summary>
        public override double Ix
        {
            get
            {
                // b and h are the midline distances between the webs and between the flanges. With
                // the sample values, b = 0.28, h = 0.375 and b·h = 0.105, so 4·0.105² = 0.0441.
                // The denominator is 37.5 + 14 + 9.33 = 60.83, which gives a box term of about
                // 0.000725 before the flange term is added.
                double b = TopFlangeWidth - WebThickness, h = Height - (TopFlangeThickness + BottomFlangeThickness) / 2;
                return 4 * System.Math.Pow(b * h, 2) / (2 * h / WebThickness + b / TopFlangeThickness + b / BottomFlangeThickness)
                    + OpenTorsion(BottomFlangeWidth, BottomFlangeThickness);
            }
        }
        /// <summary>
        /// x is half of the wider of the two flange widths.
        /// </summary>
        public override Point2d Centroid => new Point2d(System.Math.Max(BottomFlangeWidth, TopFlangeWidth) / 2, Properties.zc);
        public override ICrossSection Copy()
        {
            return new CrossSectionWQ()
            {
                Height = Height,
                WebThickness = WebThickness,
                TopFlangeThickness = TopFlangeThickness,
                BottomFlangeThickness = BottomFlangeThickness,
                BottomFlangeWidth = BottomFlangeWidth,
                TopFlangeWidth = TopFlangeWidth,
                Material = Material,
                Comment = Comment
            };
        }
        public override object DeepClone()
        {
            return new CrossSectionWQ()
            {
                Height = Height,
                WebThickness = WebThickness,
                TopFlangeThickness = TopFlangeThickness,
                BottomFlangeThickness = BottomFlangeThickness,
                BottomFlangeWidth = BottomFlangeWidth,
                TopFlangeWidth = TopFlangeWidth,
                Material = Material.DeepClone() as IMaterial,
                Comment = Comment
            };
        }
        public override double GetHeight()
        {
            return Height;
        }

        public override double GetWidth()
        {
            return BottomFlangeWidth;
        }
    }
}
