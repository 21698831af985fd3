/*
 * Holds the load input for a view to bind to: four numeric values and a choice among load-type
 * labels. Each numeric setter stores its value and then raises a property-change notification, so
 * bound controls refresh. LoadTypes starts with three fixed labels and notifies only when the
 * whole list is replaced.
 */
using System.Collections.Generic;

using MvvmCross.ViewModels;

using WeldeFen.MVVM;

namespace WeldeFen.Freedom.Frontend.ViewModels
{
    public class GiveLoadsViewModel : BasicViewModel
    {
        private double _N;
        private double _My;
        private double _Mz;
        private double _Vz;

        private string _selectedLoadType;

        /// <summary>
        /// Adding to or removing from this List raises no notification; only assigning a new list
        /// through LoadTypes does.
        /// </summary>
        private IList<string> _loadTypes = new List<string>() 
        {
            "ULS",
            "SLS-CH",
            "SLS-QP"
        };

        public double N
        {
            get { return _N; }
            set
            {
                _N = value;
                RaisePropertyChanged(() => N);
            }
        }
        public double My
        {
            get { return _My; }
            set
            {
                _My = value;
                RaisePropertyChanged(() => My);
            }
        }
        public double Mz
        {
            get { return _Mz; }
            set
            {
                _Mz = value;
                RaisePropertyChanged(() => Mz);
            }
        }
        public double Vz
        {
            get { return _Vz; }
            set
            {
                _Vz = value;
                RaisePropertyChanged(() => Vz);
            }
        }


        public IList<string> LoadTypes
        {
            get { return _loadTypes; }
            set
            {
                _loadTypes = value;
                RaisePropertyChanged(() => LoadTypes);
            }
        }
        /// <summary>
        /// Stores the chosen label without raising a notification, and nothing checks it against
        /// LoadTypes.
        /// </summary>
        public string SelectedLoadType { get => _selectedLoadType; set => _selectedLoadType = value; }
    }
}
