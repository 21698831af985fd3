/*
 * Computes bending stiffnesses of a rectangular reinforced concrete beam from the beam data given
 * to the constructor, and stores them in settable properties. Calculate must run before those
 * properties are read. It first derives a creep-reduced concrete modulus. It then finds
 * neutral-axis depths and cracked stiffnesses for both the short-term and the creep case, and
 * finally divides each cracked stiffness by the uncracked one.
 */
using WeldeFen.Calculation.Concrete.General;

namespace WeldeFen.ConcreteBeam.Backend
{
    public class StiffnessCalculations
    {
        public StiffnessCalculations(RCRectBeamData beamData)
        {
            BeamData = beamData;
        }

        public RCRectBeamData BeamData { get; }

        public double Utilization { get; set; }
        public double X_ch { get; set; }
        public double X_creep { get; set; }
        public double EI_Uncracked { get; set; }
        public double EI_Creep { get; set; }
        public double EI_Ch { get; set; }
        public double Relative_EI_creep { get; set; }
        public double Relative_EI_ch { get; set; }

        public void Calculate()
        {
            // reduced E_c for creep cracking
            Base.Material.MaterialConcrete material = (Base.Material.MaterialConcrete)BeamData.CrossSection.Material;
            // Effective modulus E / (1 + creep coefficient); for example, E = 30000 with a creep
            // coefficient of 2 gives 10000.
            double E_c_Creep = material.E / (1 + BeamData.CreepCoefficientCalculation.CreepCoefficient);

            // Elastic modulus ratio
            double n_1 = BeamData.ReinforcementMaterial.E / E_c_Creep;
            // The short-term ratio uses the full concrete modulus, so it is smaller than n_1
            // whenever the creep coefficient is positive.
            double n = BeamData.ReinforcementMaterial.E / material.E;

            double A_s = BeamData.A_s_main_tot;
            double d = BeamData.d;
            double width = BeamData.CrossSection.Width;

            X_creep = ConcreteGeneral.SolveNeutralAxis(n_1, A_s, d, width);
            X_ch = ConcreteGeneral.SolveNeutralAxis(n, A_s, d, width);

            EI_Creep = ConcreteGeneral.CalculateRectangleBeamEI(X_creep, d, A_s, BeamData.CrossSection.Width, E_c_Creep, BeamData.ReinforcementMaterial.E);
            EI_Ch = ConcreteGeneral.CalculateRectangleBeamEI(X_ch, d, A_s, BeamData.CrossSection.Width, material.E, BeamData.ReinforcementMaterial.E);

            EI_Uncracked = ConcreteGeneral.CalculateUncrackedRectangleBeamEI(d, A_s, BeamData.CrossSection.Width, material.E,
                BeamData.ReinforcementMaterial.E, BeamData.CrossSection.Height);

            // Both ratios divide by the uncracked stiffness, which uses the full concrete modulus
            // and the total section height.
            Relative_EI_ch = EI_Ch / EI_Uncracked;
            Relative_EI_creep = EI_Creep / EI_Uncracked;
        }
    }
}
