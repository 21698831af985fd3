using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Results;

namespace WeldeFen.Footing.Backend
{
    /// <summary>
    /// Base for footing checks run per load combination. Each subclass reads the support force and
    /// footing data given here and writes its result to Utilization.
    /// </summary>
    public abstract class CalculationFootingBase : ICalculation
    {
        /// <summary>
        /// Set by Calculate; before it runs, it holds no result.
        /// </summary>
        public double Utilization { get; set; }

        // SupportForce, damit man im Endeffekt bei einer GUI auf diese Calculation zugreifen kann, und damit die Forces daraus ablesen kann
        public SupportForce SupportForce { get; set; }

        public ColumnFootingData ColumnFootingData { get; set; }

        public CalculationFootingBase(SupportForce supportForce, ColumnFootingData columnFootingData)
        {
            SupportForce = supportForce;
            ColumnFootingData = columnFootingData;
        }

        public abstract void Calculate();
    }
}
