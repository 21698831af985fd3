/*
 * Concrete member with no additions; MemberBase itself is abstract and cannot be created.
 */
namespace WeldeFen.Base.Analysis
{
    public  class Member : MemberBase
    {
    }
}
