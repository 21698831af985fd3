/*
 * Holds a single settable creep coefficient that starts at 1.2.
 */
namespace WeldeFen.Base.Misc
{
    public class CreepCoefficientCalculation
    {
        public double CreepCoefficient { get; set; } = 1.2;
    }
}
