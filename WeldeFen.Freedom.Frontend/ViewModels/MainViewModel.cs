/*
 * Top-level view model that creates its GiveLoadsViewModel in the constructor. It exposes a
 * command whose action sets TestString, which notifies bound views. It also holds a chart series
 * array for callers to assign.
 */
using WeldeFen.MVVM;
using LiveChartsCore;
using MvvmCross.Commands;

namespace WeldeFen.Freedom.Frontend.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        public MainViewModel()
        {
            GiveLoadsViewModel = new GiveLoadsViewModel();
        }

        public GiveLoadsViewModel GiveLoadsViewModel { get; set; }

        /// <summary>
        /// Each read builds a new MvxCommand wrapping TestMethod, so repeated reads return
        /// different instances.
        /// </summary>
        public IMvxCommand TestCommand
        {
            get
            {
                return new MvxCommand(TestMethod);
            }
        }

        private string _testString;
        public string TestString
        {
            get => _testString;
            set
            {
                _testString = value;
                RaisePropertyChanged(() => TestString);
            }
        }

        private void TestMethod()
        {
            TestString = "jupe";
        }

        public ISeries[] Series { get; set; }

    }
}
