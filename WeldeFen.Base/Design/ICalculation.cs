/*
 * Pairs a Calculate method with a settable Utilization value for design checks.
 */
using WeldeFen.Base.BIM;
using WeldeFen.Base.General;
using Newtonsoft.Json;

namespace WeldeFen.Base.Design
{
    public interface ICalculation
    {
        double Utilization { get; set; }

        void Calculate();
    }
}
