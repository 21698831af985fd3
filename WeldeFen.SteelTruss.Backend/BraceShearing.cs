/*
 * Computes the brace-shearing utilization of a truss node by passing the node geometry, the chord
 * and brace forces and the first chord member's section to Joints1_8.NKTrussJointBraceShearing.
 * The constructor only stores its inputs, and nothing is evaluated until Calculate runs.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Calculation;
using WeldeFen.Calculation.Steel.Eurocode3;

namespace WeldeFen.SteelTruss.Backend
{
    public class BraceShearing : IResistanceCalculation
    {
        public BraceShearing(TrussNode trussNode, MemberInternalForce chord1Force, MemberInternalForce brace1Force, MemberInternalForce brace2Force)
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
        /// Stays 0 until Calculate is called, which overwrites it with the value returned by the
        /// joint check.
        /// </summary>
        public double Utilization { get; set; }

        public void Calculate()
        {
            // A chord rotation of None selects My and Wy_el, and any other rotation selects Mz and
            // Wz_el, so moment and modulus are always taken about the same axis. The material cast
            // throws InvalidCastException if the section's material is not MaterialSteel.
            Utilization = Joints1_8.NKTrussJointBraceShearing(Chord1Force.N, TrussNode.ChordMembers[0].Item2 == MemberRotation.None ? Chord1Force.My : Chord1Force.Mz,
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
