/*
 * Provides the circular cross-section's internal axial force and moment for a given pair of edge
 * strains, and places bars evenly on a ring. The concrete is cut into 20 slices bounded by chords
 * at evenly stepped angles, and each slice's force acts at an estimated lever arm. Bar forces are
 * then added using each bar's Y or X coordinate depending on the moment direction. The base class
 * calls these methods while sweeping strain states to build the capacity curves.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Structure;
using Newtonsoft.Json;
using Rhino.Geometry;
using System;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class ConcreteColumnCircleData : ConcreteColumnDataBase
    {
        public ConcreteColumnCircleData(MemberBase member, AnalysisModel analysisModel) : base(member, analysisModel)
        {
        }

        [JsonIgnore]
        public CrossSectionCircle CrossSection => (CrossSectionCircle)Member.CrossSection;
        public int NoOfRebar { get; set; }


        /// <summary>
        /// Returns (M, N, 0) so the point can be added directly to a capacity-curve polyline.
        /// </summary>
        protected override Point3d CalculateCapasityWithStrains(double botStrain, double topStrain, MomentDirection direction)
        {
            double N = 0, M = 0, y;

            double D = CrossSection.Diameter;
            double cs_area = CrossSection.A;

            var prevAngle = 0.0;
            var angle = Math.PI / _noOfDivisions;

            //First we iterate over the cross-section for normal stresses
            for (int i = 0; i < _noOfDivisions; i++)
            {
                // GetSliceArea gives the area cut off by a chord, so the difference between two
                // angles is the strip between neighbouring chords; the first slice runs from angle
                // 0 to pi/20.
                var prevArea = GetSliceArea(prevAngle, D, cs_area);
                var circleSliceArea = GetSliceArea(angle, D, cs_area) - prevArea;

                // At angle 0 the cos term is 1, so the first slices lie near y = +D/2 and later
                // ones move toward -D/2. The concrete slices are the same for both moment
                // directions, because the section is round.
                y = GetCenterOfGravity(prevAngle, angle, D);
                var strain = MathHelper.LinearInterpolate(-D / 2.0, D / 2.0, botStrain, topStrain, y);
                var stress = CrossSection.Material.GetStress(strain, Base.Material.LimitState.ULS);
                var addN = stress * circleSliceArea;
                N += addN;
                // The moment is taken about the centre with sign -y, the same convention used for
                // the bars below.
                M += addN * (0 - y);

                prevAngle = angle;
                angle += Math.PI / _noOfDivisions;
            }

            //Then we add the reinforcement
            for (int i = 0; i < Reinforcements.Count; i++)
            {
                var pos = direction == MomentDirection.My ? Reinforcements[i].Location.Y : Reinforcements[i].Location.X;
                var strain = MathHelper.LinearInterpolate(-D / 2.0, D / 2.0, botStrain, topStrain, pos);
                var force = ReinforcementMaterial.GetStress(strain, Base.Material.LimitState.ULS, Base.Material.steelPartialSafetyFactor.gamma_r) * Reinforcements[i].Area;
                N += force;
                M += force * (0 - pos);
            }

            return new Point3d(M, N, 0);
        }

        /// <summary>
        /// Returns a lever arm on the axis for the strip between the chords at the two angles,
        /// scaled by the radius.
        /// </summary>
        private double GetCenterOfGravity(double prevAngle, double angle, double diameter)
        {
            //This formula comes from this: https://math.stackexchange.com/questions/1237702/find-the-centroid-of-a-circular-sector

            var sin1 = Math.Sin(prevAngle);
            var sin2 = Math.Sin(angle);
            var cos1 = Math.Cos(prevAngle);
            var cos2 = Math.Cos(angle);

            return (cos1 + ((cos2 - cos1) / 3) * (sin1 + 2 * sin2) / (sin1 + sin2)) * (diameter / 2);
        }

        /// <summary>
        /// Gives r^2 (theta - sin theta cos theta), because (theta / pi) times the full area equals
        /// theta r^2; theta = pi/2 gives half the circle, and pi gives all of it.
        /// </summary>
        private double GetSliceArea(double angle, double diameter, double area)
        {
            //This formula comes from this: https://www.omnicalculator.com/math/circular-sector

            var a = (angle / Math.PI) * area;
            var b = Math.Sin(angle) * Math.Cos(angle) * Math.Pow(diameter / 2, 2);

            return a - b;
        }

        /// <summary>
        /// Rebuilds the bar list from scratch, so repeated calls do not accumulate bars.
        /// </summary>
        public override void SetRebarLocations()
        {
            Reinforcements.Clear();
            //This is in radians
            double angle = 0;

            // For D = 400, c_nom = 30, StirrupD = 10 and MainD = 20, the bar centres sit at r =
            // 200 - 30 - 10 - 10 = 150.
            var r = CrossSection.Diameter / 2 - c_nom - StirrupD - MainD / 2;
            for (int j = 0; j < NoOfRebar; j++)
            {
                Reinforcements.Add(new ReinforcementSimple()
                {
                    Location = new Point2d(Math.Cos(angle) * r, Math.Sin(angle) * r),
                    Diameter = MainD,
                });

                // The first bar is on the positive X axis and the spacing is 360 / NoOfRebar
                // degrees, 60 for six bars; a NoOfRebar of 0 adds no bars.
                angle += (2 * Math.PI) / NoOfRebar;
            }
        }
    }
}
