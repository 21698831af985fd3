/*
 * Common base for materials, holding the modulus E, a new random Id for each instance, a name and
 * a comment, while subclasses supply density Rhoo, Poisson ratio v, stress lookup and cloning.
 */
using System;
using WeldeFen.Base.General;

namespace WeldeFen.Base.Material
{
    public abstract class MaterialBase : IMaterial
    {
        public double E { get; set; }
        public abstract double Rhoo { get; }
        public abstract double v { get; }
        public abstract double GetStress(double strain, LimitState limitState);

        public double GetShearModulus()
        {
            // Isotropic relation G = E / (2(1 + v)); E = 210e9 with v = 0.3 gives about 80.8e9.
            return E / (2 * (1 + v));
        }

        public Guid Id { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
        public string Comment { get; set; }

        public abstract object DeepClone();
    }
}
