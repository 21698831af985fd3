/*
 * Carries a BimModel, as ImportContainer carries an analysis model.
 */
using WeldeFen.Base.BIM;
using WeldeFen.Base.Misc;

namespace Weldefen.TeklaLink.Backend
{
    public class TransferContainer : ImportContainerBase
    {
        public BimModel BimModel { get; set; }
    }
}
