/*
 * Reaction at a support, made of forces Px, Py, Pz and moments Mx, My, Mz.
 */
using Newtonsoft.Json;

namespace WeldeFen.Base.Results
{
    public class SupportForce
    {
        /// <summary>
        /// Json.NET creates instances through this private empty constructor and then sets the
        /// public properties by name.
        /// </summary>
        [JsonConstructor]
        private SupportForce() { }
        public SupportForce(double px, double py, double pz, double mx, double my, double mz)
        {
            Px = px;
            Py = py;
            Pz = pz;
            Mx = mx;
            My = my;
            Mz = mz;
        }

        public double Px { get; set; }
        public double Py { get; set; }
        public double Pz { get; set; }
        public double Mx { get; set; }
        public double My { get; set; }
        public double Mz { get; set; }
    }
}
