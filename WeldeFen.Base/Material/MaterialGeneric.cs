/*
 * Linear elastic material with density 1000 and Poisson ratio 0.2, whose stress is E times strain
 * for either sign of strain and either limit state.
 */
namespace WeldeFen.Base.Material
{
    public class MaterialGeneric : MaterialBase
    {
        public MaterialGeneric(string name)
        {
            Name = name;
        }

        public override double Rhoo { get; } = 1000;
        public override double v { get; } = 0.2;

        /// <summary>
        /// Copies Name and E; the clone gets a new Id.
        /// </summary>
        public override object DeepClone()
        {
            return new MaterialGeneric(Name) { E = E };
        }

        public override double GetStress(double strain, LimitState limitState)
        {
            return E * strain;
        }
    }
}
