/*
 * Declares what a truss-node resistance check exposes: the checked node, optional chord and brace
 * forces, and the truss layout kinds.
 */
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

namespace WeldeFen.SteelTruss.Backend
{
    public interface IResistanceCalculation : ICalculation
    {
        TrussNode TrussNode { get; }
        MemberInternalForce? Chord1Force { get; }
        MemberInternalForce? Brace1Force { get; }
        MemberInternalForce? Brace2Force { get; }
    }

    public enum TrussType
    {
        K,
        N,
        KT
    }
}
