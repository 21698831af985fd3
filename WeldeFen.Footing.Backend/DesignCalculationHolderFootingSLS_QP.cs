/*
 * Keeps the support force of one quasi-permanent serviceability combination; unlike the ULS
 * holder, its constructor registers no check in DesignCalculations.
 */
using WeldeFen.Base.Results;
using WeldeFen.Base.Design;

namespace WeldeFen.Footing.Backend
{
    public class DesignCalculationHolderFootingSLS_QP : DesignCalculationHolder
    {
        public DesignCalculationHolderFootingSLS_QP() { }
        public DesignCalculationHolderFootingSLS_QP(ColumnFootingData hostFooting, SupportForce supportForce) 
        {
            SupportForce = supportForce;
        }

        public SupportForce SupportForce { get; set; }
    }
}
