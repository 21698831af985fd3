/*
 * Serializable choice among four stress-strain curve shapes, from Linear to Realistic.
 */
using System;

namespace WeldeFen.Base.Enums
{
    [Serializable]
    public enum StressStrainCurve
    {
        Linear, BiLinear, Parabolic, Realistic
    }
}
