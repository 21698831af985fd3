using WeldeFen.Base.BIM;
using WeldeFen.Base.General;
using Newtonsoft.Json;

namespace WeldeFen.Base.Material
{
    /// <summary>
    /// Material contract used by cross-sections and surfaces; Surface mass multiplies Rhoo by
    /// volume.
    /// </summary>
    public interface IMaterial : IUnique,IDeepCloneable
    {

        #region Properties
        /// <summary>
        /// "Youngs Modulus" in Mega Pascals [MPa] 
        /// </summary>
        double E { get; set; }

        /// <summary>
        /// Comment
        /// </summary>
        string Comment { get; set; }
        /// <summary>
        /// Name of the Material.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// "Density" in Kilogram per Cubic Meter [kg/m³]
        /// </summary>
        double Rhoo { get; }

        /// <summary>
        /// "Poisson's Ratio" [-]
        /// </summary>
        double v { get; }
        #endregion

        /// <summary>
        /// Stress for a given strain, with the curve chosen by limit state.
        /// </summary>
        double GetStress(double strain, LimitState limitState);
    }
}
