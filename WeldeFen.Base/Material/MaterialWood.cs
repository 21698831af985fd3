/*
 * Linear elastic timber material with density 500 and Poisson ratio 0.2. Stress is strain times E
 * for either limit state, and a clone copies E, Name and Comment.
 */
using WeldeFen.Base.Enums;

namespace WeldeFen.Base.Material
{
    public class MaterialWood : MaterialBase
    {
        public override double Rhoo { get => 500; }

        public override object DeepClone()
        {
            return new MaterialWood()
            {
                E = E,
                Name = Name,
                Comment = Comment,
            };
        }

        public override double GetStress(double strain, LimitState limitState)
        {
            return strain * E;
        }

        public override double v { get; } = 0.2;
    }
}
