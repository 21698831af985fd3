/*
 * Computes a biaxial bending utilization for one concrete column under one load combination, from
 * the internal forces at the member's start and end. Calculate takes the smaller of the two axial
 * forces as N_Ed. It picks an interaction exponent a, and reads the moment resistance about each
 * axis where a line at that axial force crosses the host column's capacity curves. It then either
 * takes design moments from the two SecondOrderMoment objects, or uses the end moments plus an
 * imperfection moment. M_Edy, M_Edz, Utilization and ImperfectionDirection are written by several
 * of the private methods in turn, so the last writer wins, and the host's capacity curves must be
 * built before Calculate runs.
 */
using Rhino.Geometry;
using System;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Base.Geometry;
using WeldeFen.Base.Misc;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class BucklingResistanceCalculation : ICalculation
    {
        public BucklingResistanceCalculation(ConcreteColumnDataBase hostColumn, MemberInternalForce internalForcesStart, MemberInternalForce internalForcesEnd)
        {
            HostColumn = hostColumn;
            InternalForcesEnd = internalForcesEnd;
            InternalForcesStart = internalForcesStart;
            // Set here so N_Ed is available before Calculate runs; Calculate recomputes it the
            // same way, and the SecondOrderMoment objects below receive this instance.
            N_Ed = Math.Min(InternalForcesEnd.N, InternalForcesStart.N);
            MomentAroundY = new SecondOrderMoment(this, MomentAround.yAxis);
            MomentAroundZ = new SecondOrderMoment(this, MomentAround.zAxis);
        }

        public MemberInternalForce InternalForcesStart { get; }
        public MemberInternalForce InternalForcesEnd { get; }
        public SecondOrderMoment MomentAroundY { get; set; }
        public SecondOrderMoment MomentAroundZ { get; set; }
        /// <summary>
        /// Written only by CalculateImperfectionDirection or by the no-imperfection second-order
        /// branch; it stays at its default if neither has run.
        /// </summary>
        public ImperfectionDirection ImperfectionDirection { get; private set; }
        public double N_Ed { get; set; }
        public double M_Edy { get; set; }
        public double M_Edz { get; set; }
        public ConcreteColumnDataBase HostColumn { get; }
        public double Utilization { get; set; }



        public void Calculate()
        {
            N_Ed = Math.Min(InternalForcesEnd.N, InternalForcesStart.N);

            double a, m_Rd_y, m_Rd_z;
            if(HostColumn is ConcreteColumnRectangleData)
            {
                // The curve points are (M, N, 0), so the middle point's Y is an axial force used
                // as the reference N_u for the ratio n.
                var center = HostColumn.CapacityCurve_Y[HostColumn.CapacityCurve_Y.Count / 2];
                var N_u = center.Y;
                var n = N_Ed / N_u;

                int i = 0;
                // Walks the table while n is above each entry's n, so i points at the first entry
                // not below n.
                for (; i < _a_values.Length && n > _a_values[i].n; i++) ;
                // n at or below 0.1, negative n included, gives a = 1.0, and n above 1.0 gives a =
                // 2.0. Otherwise a is interpolated, for example n = 0.4 lies between 0.1 and 0.7
                // and gives 1.0 + (0.3 / 0.6) * 0.5 = 1.25.
                if (i == _a_values.Length)
                    a = _a_values[_a_values.Length - 1].a;
                else if (i == 0)
                    a = _a_values[0].a;
                else
                    a = MathHelper.LinearInterpolate(_a_values[i - 1].n, _a_values[i].n, _a_values[i - 1].a, _a_values[i].a, n);
            }
            else
                a = 2;

            // Needs N_Ed already set, because the resistances are read at that axial force.
            GetResistances(a, out m_Rd_y, out m_Rd_z);


            if (HostColumn.CalculateSecondOrderMoments)
            {
                if (HostColumn.ConsiderImperfections)
                    CalculateImperfectionDirection(m_Rd_y, m_Rd_z, a);
                else
                {
                    // Uses the same true/false pairing as the first pass of
                    // CalculateImperfectionDirection, but records no imperfection direction.
                    MomentAroundY.Calculate(true);
                    MomentAroundZ.Calculate(false);

                    M_Edy = MomentAroundY.M_Ed;
                    M_Edz = MomentAroundZ.M_Ed;

                    // Sum of the two axis ratios raised to a; with a = 2, ratios 0.6 and 0.5 give
                    // 0.36 + 0.25 = 0.61.
                    Utilization = Math.Pow(M_Edz / m_Rd_z, a) + Math.Pow(M_Edy / m_Rd_y, a);
                    ImperfectionDirection = ImperfectionDirection.No_imperfection;
                }
            }
            else
            {
                double addMy = 0, addMz = 0;
               
                if (HostColumn.ConsiderImperfections)
                {
                    // This call also runs CalculateImperfectionDirection, which overwrites M_Edy,
                    // M_Edz and Utilization; the lines below then replace all three.
                    var addM = CalculateMomentFromImperfection(a, m_Rd_y, m_Rd_z);

                    // An imperfection in direction Y is added to the moment about z, and direction
                    // Z is added to the moment about y.
                    if (ImperfectionDirection == ImperfectionDirection.Y)
                        addMz = addM;
                    else
                        addMy = addM;
                }


                // The imperfection moment is added to the signed end moment before taking the
                // magnitude, so with Mz = -30 and addMz = 10 the ratio uses 20.
                var u_i = Math.Pow(Math.Abs(InternalForcesStart.Mz + addMz) / m_Rd_z, a) +
                    Math.Pow(Math.Abs(InternalForcesStart.My + addMy) / m_Rd_y, a);

                var u_j = Math.Pow(Math.Abs(InternalForcesEnd.Mz + addMz) / m_Rd_z, a) + 
                    Math.Pow(Math.Abs(InternalForcesEnd.My + addMy) / m_Rd_y, a);


                // The end with the larger utilization supplies the reported moments; on a tie the
                // end values are used.
                if (u_i > u_j)
                {
                    M_Edy = Math.Abs(InternalForcesStart.My + addMy);
                    M_Edz = Math.Abs(InternalForcesStart.Mz + addMz);
                }
                else
                {
                    M_Edy = Math.Abs(InternalForcesEnd.My + addMy);
                    M_Edz = Math.Abs(InternalForcesEnd.Mz + addMz);
                }

                Utilization = Math.Max(u_i, u_j);
            }
        }


        /// <summary>
        /// Rows of (n, a) must stay in ascending n for the scan in Calculate to find the bracketing
        /// pair.
        /// </summary>
        private static (double n, double a)[] _a_values = new (double, double)[]
        {
            (0.1, 1.0),
            (0.7, 1.5),
            (1.0, 2.0)
        };

        /// <summary>
        /// Returns the imperfection moment applied along the whole member; it first sets
        /// ImperfectionDirection, because the effective length depends on it.
        /// </summary>
        private double CalculateMomentFromImperfection(double a, double m_Rd_y, double m_Rd_z)
        {
            CalculateImperfectionDirection(m_Rd_y, m_Rd_z, a);

            double L;

            // Uses the member's reference line length when it has one, otherwise LengthOverride.
            if (HostColumn.Member.RefLine is not null)
                L = HostColumn.Member.GetLength();
            else
                L = HostColumn.LengthOverride;
            
            // Direction Z takes k_0y and every other direction takes k_0z.
            var L_0 = L * (ImperfectionDirection == ImperfectionDirection.Z ? HostColumn.Member.k_0y : HostColumn.Member.k_0z);
            var imperfectionFactor_d = 0.005;//this is 1/200, and regulates the initial imperfection of the column
            // k_c is clamped to the range [2/3, 1]. For example, L_0 = 16 gives 2/4 = 0.5,
            // which is raised to 2/3.
            var k_c = Math.Min(Math.Max(2.0 / 3.0, 2 / Math.Sqrt(L_0)), 1);//this factor accounts for favorable cracked reduction of bending resistance due to N 
            var B = 1.0;//this factor is for outer columns, that also have imperfection towards the outside. This is taken to be 1, meaning there is no difference

            // The eccentricity uses L, not L_0; L = 4 gives 0.02. With L_0 = 4, k_c = 1, so N_Ed =
            // 1000 yields a moment of 20.
            var imperfectionEccentricity = L * imperfectionFactor_d;

            return imperfectionEccentricity * k_c * B * Math.Abs(N_Ed);//This is the worst internal moment from the imperfection of the column for the entire member
        }

        /// <summary>
        /// Evaluates both true/false pairings of the two SecondOrderMoment objects and keeps the
        /// one with the larger utilization, leaving its moments in M_Edy and M_Edz.
        /// </summary>
        private void CalculateImperfectionDirection(double m_Rd_y, double m_Rd_z, double a)
        {
            //1st
            MomentAroundY.Calculate(true);
            MomentAroundZ.Calculate(false);
            M_Edy = MomentAroundY.M_Ed;
            M_Edz = MomentAroundZ.M_Ed;

            var utilizationDirectionZ = Math.Pow(M_Edz / m_Rd_z, a) + Math.Pow(M_Edy / m_Rd_y, a);


            //2nd
            MomentAroundY.Calculate(false);
            // The second pass overwrites the state left by the first, which is why the Z outcome
            // below recomputes.
            MomentAroundZ.Calculate(true);
            M_Edy = MomentAroundY.M_Ed;
            M_Edz = MomentAroundZ.M_Ed;

            var utilizationDirectionY = Math.Pow(M_Edz / m_Rd_z, a) + Math.Pow(M_Edy / m_Rd_y, a);


            // A tie chooses Y. For Z both objects are recalculated, so the stored moments and
            // objects match the chosen pairing; for Y the second pass is already current.
            if (utilizationDirectionZ > utilizationDirectionY)
            {
                MomentAroundY.Calculate(true);
                MomentAroundZ.Calculate(false);

                M_Edy = MomentAroundY.M_Ed;
                M_Edz = MomentAroundZ.M_Ed;

                Utilization = Math.Pow(M_Edz / m_Rd_z, a) + Math.Pow(M_Edy / m_Rd_y, a);
                ImperfectionDirection = ImperfectionDirection.Z;
                return;
            }

            Utilization = utilizationDirectionY;
            ImperfectionDirection = ImperfectionDirection.Y;
        }

        /// <summary>
        /// Reads moment resistances where a horizontal line at N_Ed, starting at M = 0, meets each
        /// capacity curve, and takes the first crossing with positive moment in the returned order.
        /// </summary>
        private void GetResistances(double a, out double m_Rd_y, out double m_Rd_z)
        {
            // If no crossing has positive moment, 1e-5 remains, which keeps the later divisions
            // finite but makes that axis ratio very large.
            m_Rd_z = 1e-5;
            GeometryExtensions.GetIntersectionPoints(new Line(new Point3d(0, N_Ed, 0), new Point3d(100, N_Ed, 0)), HostColumn.CapacityCurve_Z, out var intersectionsZ);
            //Calculate M_rd

            //First one is the ultimate point
            foreach (var item in intersectionsZ)
            {
                if (item.X > 0)
                {
                    m_Rd_z = item.X;
                    break;
                }
            }

            // Same procedure for the y-axis curve, with the same 1e-5 fallback.
            m_Rd_y = 1e-5;
            GeometryExtensions.GetIntersectionPoints(new Line(new Point3d(0, N_Ed, 0), new Point3d(100, N_Ed, 0)), HostColumn.CapacityCurve_Y, out var intersectionsY);


            foreach (var item in intersectionsY)
            {
                if (item.X > 0)
                {
                    m_Rd_y = item.X;
                    break;
                }
            }
        }
    }
}
