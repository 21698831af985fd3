using WeldeFen.Base.BIM;
using WeldeFen.Base.General;
using WeldeFen.Base.Material;
using Newtonsoft.Json;
using Rhino.Geometry;

namespace WeldeFen.Base.CrossSection
{
    /// <summary>
    /// Section properties are read-only except the section moduli, Comment and Material, which
    /// callers may set.
    /// </summary>
    public interface ICrossSection : IUnique, IDeepCloneable
    {
        #region Properties
        /// <summary>
        /// Name of the cross-section
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Area of the profile normal to the longitudinal axis
        /// </summary>
        double A { get; }

        /// <summary>
        /// Second moment of area over y-axis
        /// </summary>
        double Iy { get; }
        /// <summary>
        /// Second moment of area over x-axis
        /// </summary>
        double Ix { get; }
        /// <summary>
        /// Second moment of area over z-axis
        /// </summary>
        double Iz { get; }
        /// <summary>
        /// Elastic section modulous y
        /// </summary>
        double Wy_el { get; set; }
        /// <summary>
        /// Elastic section modulous z
        /// </summary>
        double Wz_el { get; set; }

        /// <summary>
        /// Plastic section modulous y
        /// </summary>
        double Wy_pl { get; set; }

        /// <summary>
        /// Plastic section modulous z
        /// </summary>
        double Wz_pl { get; set; }

        /// <summary>
        /// The centroid of the c-s
        /// </summary>
        Point2d Centroid { get; }
        /// <summary>
        /// Free text attached to the cross-section.
        /// </summary>
        string Comment { get; set; }

        /// <summary>
        /// <see cref="WeldeFen.Base.Material.IMaterial"/> of the cross-section
        /// </summary>
        [JsonIgnore]
        IMaterial Material { get; set; }
        #endregion


        /// <summary>
        /// Get the height of the beam
        /// </summary>
        /// <returns>Distance to Y-axis</returns>
        double GetHeight();
        /// <summary>
        /// Height of the beam to the z-axis.
        /// </summary>
        /// <returns></returns>
        double GetWidth();

        /// <summary>
        /// Typed counterpart to DeepClone from IDeepCloneable.
        /// </summary>
        ICrossSection Copy();
    }
}
