// Stand-in for Karamba3D's Karamba.Materials: an isotropic material holding the values it is given
// (units kN, m: E, G and strengths in kN/m2, gamma in kN/m3).
using System.Drawing;

namespace Karamba.Materials
{
    public abstract class FemMaterial
    {
        public enum FlowHypothesis { huber_mises_hencky }

        public string family;
        public string name;
        public double E;
        public double G12;
        public double G3;
        public double gamma;
        public double ft;
        public double fc;
        public FlowHypothesis flowHypothesis;
        public double alphaT;
        public Color color;
    }

    public class FemMaterial_Isotrop : FemMaterial
    {
        public FemMaterial_Isotrop(string family, string name, double E, double G12, double G3, double gamma,
            double ft, double fc, FlowHypothesis flowHypothesis, double alphaT, Color color)
        {
            this.family = family;
            this.name = name;
            this.E = E;
            this.G12 = G12;
            this.G3 = G3;
            this.gamma = gamma;
            this.ft = ft;
            this.fc = fc;
            this.flowHypothesis = flowHypothesis;
            this.alphaT = alphaT;
            this.color = color;
        }
    }
}
