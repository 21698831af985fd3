/*
 * Extends ICalculation with read-only access to the member internal forces and the beam data.
 */
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

namespace WeldeFen.ConcreteBeam.Backend
{
    public interface IResistanceCalculation : ICalculation
    {
        MemberInternalForce MemberInternalForce { get; }
        RCRectBeamData BeamData { get; }
    }
}
