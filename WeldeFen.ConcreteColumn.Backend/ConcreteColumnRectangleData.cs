/*
 * Supplies the rectangular cross-section's internal axial force and moment for given edge strains,
 * and lays bars around its perimeter. The concrete is split into 20 equal strips across the depth
 * in the bending direction, each strip's force acting at its centre. The bars are then added at
 * their Y or X coordinate. The base class calls these methods while building the capacity curves.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Structure;
using Newtonsoft.Json;
using Rhino.Geometry;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class ConcreteColumnRectangleData : ConcreteColumnDataBase
    {
        public ConcreteColumnRectangleData(MemberBase member, AnalysisModel analysisModel) : base(member, analysisModel)
        {
        }

        [JsonIgnore]
        public CrossSectionRectangle CrossSection => (CrossSectionRectangle)Member.CrossSection;
        public int NoOfRebarH { get; set; }
        public int NoOfRebarW { get; set; }
        /// <summary>
        /// Returns (M, N, 0) for the strain line running from botStrain at -l/2 to topStrain at
        /// +l/2.
        /// </summary>
        protected override Point3d CalculateCapasityWithStrains(double botStrain, double topStrain, MomentDirection direction)
        {
            double N = 0, M = 0, y;
            double l, d;

            // For My the strips run across Height and span the full Width; for Mz the two
            // dimensions swap.
            if (direction == MomentDirection.My)
            {
                l = CrossSection.Height;
                d = CrossSection.Width;
            }
            else
            {
                l = CrossSection.Width;
                d = CrossSection.Height;
            }

            // For a height of 0.4, each strip is 0.02 deep and its area is 0.02 times the width.
            var stripDepth = l / _noOfDivisions;
            var stripArea = stripDepth * d;
            for (int i = 0; i < _noOfDivisions; i++)
            {
                // Strip centres; the first sits at -l/2 + 0.01 for l = 0.4.
                y = -l / 2 + stripDepth * (i + 0.5d);
                var strain = MathHelper.LinearInterpolate(-l / 2, l / 2, botStrain, topStrain, y);
                var force = CrossSection.Material.GetStress(strain, Base.Material.LimitState.ULS) * stripArea;
                N += force;
                // The moment about the centre uses lever arm -y, matching the sign used for the
                // bars.
                M += force * (0 - y);
            }

            for (int i = 0; i < Reinforcements.Count; i++)
            {
                // Bars use their Y coordinate for My and their X coordinate for Mz, matching the
                // strip axis above.
                var pos = direction== MomentDirection.My ? Reinforcements[i].Location.Y : Reinforcements[i].Location.X;
                var strain = MathHelper.LinearInterpolate(-l / 2, l / 2, botStrain, topStrain, pos);
                var force = ReinforcementMaterial.GetStress(strain, Base.Material.LimitState.ULS, Base.Material.steelPartialSafetyFactor.gamma_r) * Reinforcements[i].Area;
                N += force;
                M += force * (0 - pos);
            }

            return new Point3d(M, N, 0);
        }

        /// <summary>
        /// Rebuilds the list with a full row of NoOfRebarW bars at each of the startH and endH
        /// edges, plus NoOfRebarH - 2 bars on each side. W = 3 and H = 4 therefore give 6 + 4 = 10
        /// bars.
        /// </summary>
        public override void SetRebarLocations()
        {
            Reinforcements.Clear();
            //For width
            double startW = -CrossSection.Width / 2 + c_nom + StirrupD + MainD / 2; //left rebar
            // The layout is symmetric, so the far bar lines are simply the negated start
            // coordinates.
            double endW = -startW;
            double startH = -CrossSection.Height / 2 + c_nom + StirrupD + MainD / 2; //top rebar
            double endH = -startH;

            // Spacing divides by NoOfRebarW - 1, so the row expects at least two bars; i = 0 and
            // the last i fall on the corners.
            for (int i = 0; i < NoOfRebarW; i++)
            {
                Reinforcements.Add(new ReinforcementSimple()
                {
                    Diameter = MainD,
                    Location = new Point2d(startW + (1.0 * i / (NoOfRebarW - 1)) * (endW - startW), startH)
                });
            }

            // Starting at 1 and stopping before NoOfRebarH - 1 skips the corners already placed by
            // the rows.
            for (int i = 1; i < NoOfRebarH - 1; i++)
            {
                Reinforcements.Add(new ReinforcementSimple()
                {
                    Diameter = MainD,
                    Location = new Point2d(startW, startH + (1.0 * i / (NoOfRebarH - 1)) * (endH - startH))
                });
            }

            for (int i = 1; i < NoOfRebarH - 1; i++)
            {
                Reinforcements.Add(new ReinforcementSimple()
                {
                    Diameter = MainD,
                    Location = new Point2d(endW, startH + (1.0 * i / (NoOfRebarH - 1)) * (endH - startH))
                });
            }
            // The second full row sits at endH and again includes both corners.
            for (int i = 0; i < NoOfRebarW; i++)
            {
                Reinforcements.Add(new ReinforcementSimple()
                {
                    Diameter = MainD,
                    Location = new Point2d(startW + (1.0 * i / (NoOfRebarW - 1)) * (endW - startW), endH)
                });
            }

        }
    }
}
