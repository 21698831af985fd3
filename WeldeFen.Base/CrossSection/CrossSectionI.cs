using WeldeFen.Base.Material;
using Rhino.Geometry;

namespace WeldeFen.Base.CrossSection;

    public class CrossSectionI : CrossSectionBase
    {
        public CrossSectionI()
        {
        }

        /// <summary>
        /// Dimensions are copied from the catalogue only when name matches an existing
        /// CrossSectionI. An unknown name leaves them at 0. JSON reading comes through here too,
        /// so a section read back keeps its catalogue name.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CrossSectionI(string name)
        {
            _name = name;
            if (CrossSectionCatalogue.CrossSections.TryGetValue(name, out var crossSection))
            {
                if (crossSection is CrossSectionI csi)
                {
                    Height = csi.Height;
                    FlangeWidth = csi.FlangeWidth;
                    FlangeThickness = csi.FlangeThickness;
                    WebThickness = csi.WebThickness;
                    CornerRadius = csi.CornerRadius;
                }
            }
        }
        
        /// <summary>
        /// Copy keeps the name and shares the Material instance; the dimensions are taken from
        /// this instance, so a section built from dimensions or edited keeps them.
        /// </summary>
        public override ICrossSection Copy()
        {
            return new CrossSectionI(Name)
            {
                Material = this.Material,
                Comment = this.Comment,
                CornerRadius = CornerRadius,
                FlangeThickness = FlangeThickness,
                FlangeWidth = FlangeWidth,
                WebThickness = WebThickness,
                Height = Height
            };
        }

        private readonly string _name;
        
        public override string Name
        {
            get
            {
                // When there is no name, one is built from the dimensions in mm.
                if (_name == null)
                    return $"IS {Mm(Height)}/{Mm(FlangeWidth)}/{Mm(WebThickness)}/{Mm(CornerRadius)}";
                return _name;
            }
        }

        /// <summary>
        /// Rolled I section with four root fillets of CornerRadius (section-table formulas).
        /// </summary>
        public override double A => 2 * FlangeWidth * FlangeThickness + (Height - 2 * FlangeThickness) * WebThickness + (4 - System.Math.PI) * CornerRadius * CornerRadius;
        public override double Iy => (FlangeWidth * System.Math.Pow(Height, 3) - (FlangeWidth - WebThickness) * System.Math.Pow(Height - 2 * FlangeThickness, 3)) / 12
            + 0.03 * System.Math.Pow(CornerRadius, 4) + 0.2146 * CornerRadius * CornerRadius * System.Math.Pow(Height - 2 * FlangeThickness - 0.4468 * CornerRadius, 2);
        public override double Ix => (2 * FlangeWidth * System.Math.Pow(FlangeThickness, 3) + (Height - 2 * FlangeThickness) * System.Math.Pow(WebThickness, 3)) / 3;
        public override double Iz => (2 * FlangeThickness * System.Math.Pow(FlangeWidth, 3) + (Height - 2 * FlangeThickness) * System.Math.Pow(WebThickness, 3)) / 12
            + 0.03 * System.Math.Pow(CornerRadius, 4) + 0.2146 * CornerRadius * CornerRadius * System.Math.Pow(WebThickness + 0.4468 * CornerRadius, 2);
        public override Point2d Centroid => new Point2d(FlangeWidth / 2, Height / 2);
        public double CornerRadius { get; set; }
        public double FlangeWidth { get; set; }
        public double FlangeThickness { get; set; }
        public double WebThickness { get; set; }
        public double Height { get; set; }

        public override double GetHeight()
        {
            return Height;
        }

        public override double GetWidth()
        {
            return FlangeWidth;
        }

        /// <summary>
        /// DeepClone is Copy with a clone of the Material, so the dimensions carry over too.
        /// </summary>
        public override object DeepClone()
        {
            var i = (CrossSectionI)Copy();
            i.Material = (IMaterial)this.Material.DeepClone();
            return i;
        }
    }
