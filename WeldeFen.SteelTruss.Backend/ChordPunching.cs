/*
 * Computes the chord-punching utilization of a truss node through
 * Joints1_8.NKTrussJointChordPunching. The chord moment and elastic modulus are chosen by the
 * first chord member's rotation. Only Calculate evaluates anything; the constructor just keeps the
 * node and the three forces.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation;
using WeldeFen.Calculation.Steel.Eurocode3;

namespace WeldeFen.SteelTruss.Backend
{
    public class ChordPunching : IResistanceCalculation
    {
        public ChordPunching(TrussNode trussNode, MemberInternalForce chord1Force, MemberInternalForce brace1Force, MemberInternalForce brace2Force)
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
        /// Remains 0 until Calculate assigns the value returned by the joint check.
        /// </summary>
        public double Utilization { get; set; }

        public void Calculate()
        {
            // Only the chord yield strength f_yk0 is passed. The section area, modulus and
            // gamma_M5 always come from ChordMembers[0], even when the chord force was taken from
            // the second chord member. The cast throws for any material other than MaterialSteel.
            Utilization = Joints1_8.NKTrussJointChordPunching(Chord1Force.N, TrussNode.ChordMembers[0].Item2 == MemberRotation.None ? Chord1Force.My : Chord1Force.Mz,
                Brace1Force.N, Brace2Force.N,
                TrussNode.h_0, TrussNode.h_1, TrussNode.h_2,
                TrussNode.Delta_1, TrussNode.Delta_2,
                TrussNode.g, TrussNode.e,
                TrussNode.t_0, TrussNode.t_1, TrussNode.t_2, TrussNode.b_0, TrussNode.b_1, TrussNode.b_2, TrussNode.f_yk0,
                TrussNode.ChordMembers[0].Item3.CrossSection.A, TrussNode.ChordMembers[0].Item2 == MemberRotation.None ? TrussNode.ChordMembers[0].Item3.CrossSection.Wy_el : TrussNode.ChordMembers[0].Item3.CrossSection.Wz_el,
                ((Base.Material.MaterialSteel)TrussNode.ChordMembers[0].Item3.CrossSection.Material).gamma_M5);
        }
    }
}
