/*
 * One result point along a member: axial force N, shears Vy and Vz, moments Mx, My and Mz, and its
 * Location.
 */
using WeldeFen.Base.Analysis;

namespace WeldeFen.Base.Results
{
    public class MemberInternalForce
    {
        /// <summary>
        /// Private, so code outside the class must use the constructor that sets all seven values.
        /// </summary>
        private MemberInternalForce()
        {

        }
        public MemberInternalForce(double n, double vy, double vz, double mx, double my, double mz, double location)
        {
            N = n;
            Vy = vy;
            Vz = vz;
            Mx = mx;
            My = my;
            Mz = mz;
            Location = location;
        }

        public double N { get; set; }
        public double Vy { get; set; }
        public double Vz { get; set; }
        public double Mx { get; set; }
        public double My { get; set; }
        public double Mz { get; set; }
        public double Location { get; set; }
    }
}
