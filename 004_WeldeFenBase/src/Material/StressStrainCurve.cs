using System;

namespace WeldeFen.Base.Material
{
    /// <summary>
    /// How stress is derived from strain.
    /// </summary>
    [Serializable]
    public enum StressStrainCurve
    {
        BiLinear, Parabolic, Realistic
    }
}
