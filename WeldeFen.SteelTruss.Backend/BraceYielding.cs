/*
 * Computes the brace-yielding utilization of a truss node through
 * Joints1_8.NKTrussJointBraceYielding, using the same chord and brace forces, node geometry and
 * chord section as the other joint checks. Construction only stores the inputs, and Calculate does
 * the work.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation;
using WeldeFen.Calculation.Steel.Eurocode3;

namespace WeldeFen.SteelTruss.Backend
{
    public class BraceYielding : IResistanceCalculation
    {
        public BraceYielding(TrussNode trussNode, MemberInternalForce chord1Force, MemberInternalForce brace1Force, MemberInternalForce brace2Force)
        {
            this.TrussNode = trussNode;
            Chord1Force = chord1Force;
            Brace1Force = brace1Force;
            Brace2Force = brace2Force;
        }
        public TrussNode TrussNode { get; }

        public MemberInternalForce Chord1Force { get; }
        public MemberInternalForce Brace1Force { get; }
        public MemberInternalForce Brace2Force { get; }

        /// <summary>
        /// Holds 0 until Calculate runs, then the value returned by the joint check.
        /// </summary>
        public double Utilization { get; set; }

        public void Calculate()
        {
            // This check is the only one here that also passes the brace yield strengths f_yk1 and
            // f_yk2 after the chord's f_yk0. A rotation of None picks My with Wy_el, and any other
            // rotation picks Mz with Wz_el. A material that is not MaterialSteel makes the cast
            // throw.
            Utilization = Joints1_8.NKTrussJointBraceYielding(Chord1Force.N, TrussNode.ChordMembers[0].Item2 == MemberRotation.None ? Chord1Force.My : Chord1Force.Mz,
                Brace1Force.N, Brace2Force.N,
                TrussNode.h_0, TrussNode.h_1, TrussNode.h_2,
                TrussNode.Delta_1, TrussNode.Delta_2,
                TrussNode.g, TrussNode.e,
                TrussNode.t_0, TrussNode.t_1, TrussNode.t_2, TrussNode.b_0, TrussNode.b_1, TrussNode.b_2, TrussNode.f_yk0, TrussNode.f_yk1, TrussNode.f_yk2,
                TrussNode.ChordMembers[0].Item3.CrossSection.A, TrussNode.ChordMembers[0].Item2 == MemberRotation.None ? TrussNode.ChordMembers[0].Item3.CrossSection.Wy_el : TrussNode.ChordMembers[0].Item3.CrossSection.Wz_el,
                ((Base.Material.MaterialSteel)TrussNode.ChordMembers[0].Item3.CrossSection.Material).gamma_M5);
        }
    }
}
