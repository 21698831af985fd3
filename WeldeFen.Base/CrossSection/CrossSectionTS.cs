/*
 * A T-shaped section made of two rectangles, a flange at the bottom and a web standing on it. A,
 * Iy, Iz and the centroid height come from ComposeRectangles over those rectangles. Ix adds
 * OpenTorsion of the same two rectangles, with the web height Height − FlangeThickness in both
 * places. Copy shares the Material; DeepClone clones it.
 */
using WeldeFen.Base.Material;
using Rhino.Geometry;

using Newtonsoft.Json;
using WeldeFen.Base.General;


namespace WeldeFen.Base.CrossSection
{
    public class CrossSectionTS : CrossSectionBase
    {
        public override string Name => $"TS {Mm(Height)}/{Mm(FlangeWidth)}/{Mm(WebThickness)}";
        public double Height { get; set; }
        public double WebThickness { get; set; }
        public double FlangeWidth { get; set; }
        public double FlangeThickness { get; set; }
        /// <summary>
        /// Bottom flange FlangeWidth × FlangeThickness with the web above it up to Height.
        /// </summary>
        private (double A, double zc, double Iy, double Iz) Properties => ComposeRectangles(
            (FlangeWidth, FlangeThickness, 0, 1),
            (WebThickness, Height - FlangeThickness, FlangeThickness, 1));
        /// <summary>
        /// Properties is recomputed on each read, so A, Iy, Iz and Centroid each rerun
        /// ComposeRectangles. For example, Height 0.3 and FlangeThickness 0.02 give a web 0.28 high
        /// starting at 0.02.
        /// </summary>
        public override double A => Properties.A;
        public override double Iy => Properties.Iy;
        public override double Iz => Properties.Iz;
        public override double Ix => OpenTorsion(FlangeWidth, FlangeThickness) + OpenTorsion(WebThickness, Height - FlangeThickness);
        /// <summary>
        /// x is half of FlangeWidth and y is the combined centroid height zc.
        /// </summary>
        public override Point2d Centroid => new Point2d(FlangeWidth / 2, Properties.zc);
        public override ICrossSection Copy()
        {
            return new CrossSectionTS()
            {
                Height = Height,
                WebThickness = WebThickness,
                FlangeWidth = FlangeWidth,
                FlangeThickness = FlangeThickness,
                Material = Material,
                Comment = Comment
            };
        }
        public override object DeepClone()
        {
            return new CrossSectionTS()
            {
                Height = Height,
                WebThickness = WebThickness,
                FlangeWidth = FlangeWidth,
                FlangeThickness = FlangeThickness,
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
            return FlangeWidth;
        }
    }
}
