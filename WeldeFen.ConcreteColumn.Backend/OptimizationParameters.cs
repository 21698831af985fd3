/*
 * Holds the settings for a search over column reinforcement: cover, stirrup size, a utilization
 * limit, a quality class, bar-count ranges, bar sizes and step values.
 */
using WeldeFen.Base.Enums;
using System.Collections.Generic;

namespace WeldeFen.ConcreteColumn.Backend
{
    public class OptimizationParameters
    {
        public OptimizationParameters(double c_nom, double stirrupDiameter, double utilizationLimit, QualityClass qualityClass,
            (int min, int max) noOfRebarH, (int min, int max) noOfRebarW, (int min, int max) noOfRebar,
            List<double> rebarSizes, int recStep, int circleStep)
        {
            C_nom = c_nom;
            StirrupDiameter = stirrupDiameter;
            UtilizationLimit = utilizationLimit;
            QualityClass = qualityClass;
            NoOfRebarH = noOfRebarH;
            NoOfRebarW = noOfRebarW;
            NoOfRebar = noOfRebar;
            RebarSizes = rebarSizes;
            RecStep = recStep;
            CircleStep = circleStep;
        }

        public int RecStep { get; set; }
        public int CircleStep { get; set; }
        public double C_nom { get; set; }
        public double StirrupDiameter { get; set; }
        public double UtilizationLimit { get; set; }
        public QualityClass QualityClass { get; set; }
        /// <summary>
        /// Each pair holds a lower and an upper bar count. The H and W ranges match the rectangular
        /// column's NoOfRebarH and NoOfRebarW, and NoOfRebar matches the circular column's count.
        /// </summary>
        public (int min, int max) NoOfRebarH { get; set; } 
        public (int min, int max) NoOfRebarW { get; set; } 
        public (int min, int max) NoOfRebar { get; set; } 
        /// <summary>
        /// Candidate main bar diameters; the list is stored as passed in, not copied.
        /// </summary>
        public List<double> RebarSizes { get; set; }
    }
}
