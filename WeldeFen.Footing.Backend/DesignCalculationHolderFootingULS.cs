/*
 * Pairs one ultimate-limit-state combination's support force with a splitting check, registered in
 * the inherited DesignCalculations so it runs with the others.
 */
using WeldeFen.Base.Results;
using WeldeFen.Base.Design;

namespace WeldeFen.Footing.Backend
{
    public class DesignCalculationHolderFootingULS : DesignCalculationHolder
    {
        /// <summary>
        /// Leaves CalculationSplitting and SupportForce null and registers no check.
        /// </summary>
        public DesignCalculationHolderFootingULS() { }

        public DesignCalculationHolderFootingULS(ColumnFootingData footingData, SupportForce supportForce)
        {
            CalculationSplitting = new CalculationSplitting(supportForce, footingData);

            SupportForce = supportForce;

            DesignCalculations.Add(CalculationSplitting);
        }

        public CalculationSplitting CalculationSplitting { get; set; }

        public SupportForce SupportForce { get; set; }
    }
}
