/*
 * A section of two stacked rectangles that meet at height Height − CorbelHeight. ComposeRectangles
 * over those two gives A, Iy, Iz and the centroid height, and Ix sums OpenTorsion over the same
 * two rectangles. Copy shares the Material; DeepClone clones it.
 */
using WeldeFen.Base.Material;
using Newtonsoft.Json;
using Rhino.Geometry;
using WeldeFen.Base.General;

namespace WeldeFen.Base.CrossSection
{
    public class CrossSectionUZ : CrossSectionBase
    {
        public override string Name => $"UZ {Mm(Height)}/{Mm(BottomFlangeWidth)}/{Mm(CorbelHeight)}/{Mm(TopFlangeWidth)}";
        public double Height { get; set; }
        public double CorbelHeight { get; set; }
        public double BottomFlangeWidth { get; set; }
        public double TopFlangeWidth { get; set; }
        /// <summary>
        /// A stem TopFlangeWidth wide from the bottom, under a corbel BottomFlangeWidth wide and
        /// CorbelHeight deep at the top.
        /// </summary>
        private (double A, double zc, double Iy, double Iz) Properties => ComposeRectangles(
            (TopFlangeWidth, Height - CorbelHeight, 0, 1),
            (BottomFlangeWidth, CorbelHeight, Height - CorbelHeight, 1));
        /// <summary>
        /// The two rectangles stack with neither gap nor overlap: Height 0.6 with CorbelHeight 0.2
        /// gives a lower block 0.4 high from 0 and an upper block from 0.4 to 0.6.
        /// </summary>
        public override double A => Properties.A;
        public override double Iy => Properties.Iy;
        public override double Iz => Properties.Iz;
        public override double Ix => OpenTorsion(TopFlangeWidth, Height - CorbelHeight) + OpenTorsion(BottomFlangeWidth, CorbelHeight);
        /// <summary>
        /// x is half the wider block: widths 0.4 and 0.25 give x = 0.2.
        /// </summary>
        public override Point2d Centroid => new Point2d(System.Math.Max(BottomFlangeWidth, TopFlangeWidth) / 2, Properties.zc);
        public override ICrossSection Copy()
        {
            return new CrossSectionUZ()
            {
                Height = Height,
                CorbelHeight = CorbelHeight,
                BottomFlangeWidth = BottomFlangeWidth,
                TopFlangeWidth = TopFlangeWidth,
                Material = Material,
                Comment = Comment
            };
        }
        public override object DeepClone()
        {
            return new CrossSectionUZ()
            {
                Height = Height,
                CorbelHeight = CorbelHeight,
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
            // Reports BottomFlangeWidth whichever width is larger.
            return BottomFlangeWidth;
        }
    }
}
