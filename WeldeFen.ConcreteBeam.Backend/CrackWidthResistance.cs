/*
 * Handles crack width for one quasi-permanent internal force in two separate steps. First it
 * computes the crack width under the actual moment and rates it against the beam's limit. Then it
 * bisects on the moment to find the largest moment whose crack width meets that limit, giving
 * M_Rqp. Both steps use a cracked section whose stiffness is softened by creep, and cover measured
 * to the main bars.
 */
namespace WeldeFen.ConcreteBeam.Backend;

using System;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;
using WeldeFen.Base.Structure;
using WeldeFen.Calculation.Concrete.General;
using WeldeFen.Calculation.Eurocode2;

public class CrackWidthResistance : IResistanceCalculation
{
    public CrackWidthResistance() { }

    public CrackWidthResistance(RCRectBeamData beamData, MemberInternalForce memberInternalForce)
    {
        this.BeamData = beamData;
        this.MemberInternalForce = memberInternalForce;
    }

    public RCRectBeamData BeamData { get; set; }
    public MemberInternalForce MemberInternalForce { get; set; }

    public double Utilization { get; set; }
    public double w_k { get; set; }
    public double M_Rqp { get; set; }

    public void Calculate()
    {
        // The two steps share no state. The first sets w_k and Utilization, and the second sets
        // only M_Rqp.
        this.GetRealCrackWidth();
        this.IterateResistance();
    }

    private void IterateResistance()
    {
        var material = (WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material;
        // Creep lowers the effective concrete modulus, which raises the modular ratio used to find
        // the neutral axis.
        double E_cm_eff = material.E / (1 + this.BeamData.CreepCoefficientCalculation.CreepCoefficient);
        double alpha_e_eff = this.BeamData.ReinforcementMaterial.E / E_cm_eff;

        double A_s = this.BeamData.A_s_main_tot;
        double d = this.BeamData.d;

        double c_nom;
        // With stirrups present, the cover to the main bars includes the stirrup diameter.
        if (this.BeamData.UseShearReinforcement)
        {
            c_nom = this.BeamData.c_nom + this.BeamData.d_stirrup;
        }
        else
        {
            c_nom = this.BeamData.c_nom;
        }

        // The neutral axis of the cracked section depends only on the section and the steel. It is
        // solved once and reused on every pass.
        double x = ConcreteGeneral.SolveNeutralAxis(alpha_e_eff, A_s, d, this.BeamData.CrossSection.Width);
        // Starting upper bound for the moment search; the lower bound starts at zero.
        double upp = 100000000;
        double last_M_RQP = upp;
        double low = 0.0;
        double w_k_test;
        int i = 0;
        int max = 150;
        do
        {
            // Steel stress for the trial moment, using a lever arm of d - x/3 for a triangular
            // compression zone.
            double sigma_s = upp / ((d - x / 3) * A_s);

            w_k_test = General1_1.CrackWidth(
                c_nom,
                this.BeamData.d_main_eqv,
                A_s,
                this.BeamData.CrossSection.Height,
                this.BeamData.d,
                x,
                this.BeamData.CrossSection.Width,
                sigma_s,
                material.f_ctm,
                this.BeamData.ReinforcementMaterial.E,
                material.E
            );
            // Midpoint of the bracket [low, last_M_RQP]. From the second pass on, the tested
            // moment upp equals this midpoint, so each pass halves the bracket. For example, the
            // first pass moves a bound to 5e7 and the next test is at 7.5e7 or 2.5e7.
            double new_M_RED = low + (last_M_RQP - low) / 2;

            // A crack width under the limit means the moment can grow, so the lower bound rises.
            // Otherwise the upper bound falls.
            if (w_k_test < this.BeamData.w_k_limit)
            {
                low = new_M_RED;
            }
            else
            {
                last_M_RQP = new_M_RED;
            }
            upp = low + (last_M_RQP - low) / 2;
            i++;
        } while (Math.Abs(w_k_test - this.BeamData.w_k_limit) > 0.000001 && i < max);

        // A search that runs out of passes reports zero resistance rather than a partial bound.
        if (i == max)
        {
            this.M_Rqp = 0.0;
            return;
        }
        // upp already holds the next midpoint; the moment that met the tolerance is the bound just
        // set to it.
        this.M_Rqp = w_k_test < this.BeamData.w_k_limit ? low : last_M_RQP;
    }

    private void GetRealCrackWidth()
    {
        var material = (WeldeFen.Base.Material.MaterialConcrete)this.BeamData.CrossSection.Material;
        double E_cm_eff = material.E / (1 + this.BeamData.CreepCoefficientCalculation.CreepCoefficient);
        double alpha_e_eff = this.BeamData.ReinforcementMaterial.E / E_cm_eff;

        double A_s = this.BeamData.A_s_main_tot;
        double d = this.BeamData.d;
        
        double c_nom;
        if (this.BeamData.UseShearReinforcement)
        {
            c_nom = this.BeamData.c_nom + this.BeamData.d_stirrup;
        }
        else
        {
            c_nom = this.BeamData.c_nom;
        }
        
        double x = ConcreteGeneral.SolveNeutralAxis(alpha_e_eff, A_s, d, this.BeamData.CrossSection.Width);
        double M_RQP = Math.Abs(this.MemberInternalForce.My);
        // Steel stress under the actual moment, taken as absolute so that hogging and sagging are
        // treated alike.
        double sigma_s = M_RQP / ((d - x / 3) * A_s);

        this.w_k = General1_1.CrackWidth(
            c_nom,
            this.BeamData.d_main_eqv,
            A_s,
            this.BeamData.CrossSection.Height,
            this.BeamData.d,
            x,
            this.BeamData.CrossSection.Width,
            sigma_s,
            material.f_ctm,
            this.BeamData.ReinforcementMaterial.E,
            material.E
         );

        // Values above 1 mean the crack width exceeds the limit.
        this.Utilization = this.w_k / this.BeamData.w_k_limit;
    }
}
