/*
 * MvvmCross view-model base giving subclasses a Logger named after their runtime type, writing to
 * the given MainLog.
 */
using WeldeFen.MVVM.Logging;
using MvvmCross.ViewModels;

namespace WeldeFen.MVVM
{
    public class BaseViewModel : MvxViewModel
    {
        public BaseViewModel() { }

        public BaseViewModel(MainLog mainLog)
        {
            Log = new Logger(GetType(), mainLog);
        }

        public Logger Log { get; }

    }
}
