/*
 * A plain MvvmCross view model with no logging.
 */
using MvvmCross.ViewModels;

namespace WeldeFen.MVVM
{
    public class BasicViewModel : MvxViewModel
    {
        public BasicViewModel()
        {
        }
    }
}
