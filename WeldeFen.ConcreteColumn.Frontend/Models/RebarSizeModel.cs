/*
 * Pairs a whole-number rebar size with a selection flag; selected sizes become the diameters the
 * optimiser tries.
 */
namespace WeldeFen.ConcreteColumn.Frontend.Models
{
    public class RebarSizeModel
    {
        public RebarSizeModel(bool isSelected, int size)
        {
            IsSelected = isSelected;
            Size = size;
        }

        public bool IsSelected { get; set; }
        public int Size { get; set; }
    }
}
