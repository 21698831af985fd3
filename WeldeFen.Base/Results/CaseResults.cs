/*
 * Results for one case: member internal-force lists and support forces, each held in an
 * IdDictionary keyed by Guid.
 */
using WeldeFen.Base.Misc;
using System;

namespace WeldeFen.Base.Results
{
    public class CaseResults
    {
        public IdDictionary<Guid, MemberInternalForces> MemberInternalForces { get; set; } = new IdDictionary<Guid, MemberInternalForces>();
        public IdDictionary<Guid, SupportForce> SupportForces { get; set; } = new IdDictionary<Guid, SupportForce>();
    }
}
