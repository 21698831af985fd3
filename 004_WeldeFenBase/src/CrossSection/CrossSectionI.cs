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
        /// CrossSectionI. An unknown name leaves them at 0.
        /// </summary>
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
        /// Copy takes its dimensions from the catalogue again through the name, not from this
        /// instance. An uncatalogued section loses them.
        /// </summary>
        public override ICrossSection Copy()
        {
            return new CrossSectionI(Name)
            {
                Material = this.Material,
                Comment = this.Comment
            };
        }

        private readonly string _name;
        
        public override string Name
        {
            get
            {
                // When there is no name, one is built from the dimensions in mm.
                if (_name == null)
                    return $"IS {Height*1000}/{FlangeWidth*1000}/{WebThickness*1000}/{CornerRadius*1000}";
                return _name;
            }
        }

        /// <summary>
        /// These values are never assigned, so they are always 0.
        /// </summary>
        public override double A { get; }
        public override double Iy { get; }
        public override double Ix { get; }
        public override double Iz { get; }
        public override Point2d Centroid { get; }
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
        /// DeepClone copies the dimensions explicitly, so edits made after construction survive,
        /// unlike with Copy.
        /// </summary>
        public override object DeepClone()
        {
            var i = new CrossSectionI(Name)
            {
                Material = (IMaterial)this.Material.DeepClone(),
                Comment = this.Comment,
                CornerRadius = CornerRadius,
                FlangeThickness = FlangeThickness,
                FlangeWidth = FlangeWidth,
                WebThickness = WebThickness,
                Height = Height
            };
            return i;
        }
    }
