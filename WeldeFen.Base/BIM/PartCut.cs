/*
 * Links a cutting part to the part it cuts, both held as plain references.
 */
namespace WeldeFen.Base.BIM
{
    public class PartCut
    {
        private PartBase _cutterPart;
        public PartBase CutterPart
        {
            get
            {
                return _cutterPart;
            }
            set
            {
                _cutterPart = value;
            }
        }

        private PartBase _partToBeCutted;
        public PartBase PartToBeCutted
        {
            get
            {
                return _partToBeCutted;
            }
            set
            {
                _partToBeCutted = value;
            }
        }
        /// <summary>
        /// The cutter is deep-cloned so the copy owns a separate cutter. The cut part is the one
        /// passed in; BimModel.DeepCopyObject passes its new clone.
        /// </summary>
        public PartCut DeepClone(PartBase partToBeCutted)
        {
            return new PartCut()
            {
                PartToBeCutted = partToBeCutted,
                CutterPart = CutterPart.DeepClone() as PartBase
            };
        }
    }
}
