/*
 * Adds nothing to MemberBase except a public parameterless constructor.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using WeldeFen.Base.Analysis;

public class MemberRCBeamSimple : MemberBase 
{
    public MemberRCBeamSimple() { }
}
