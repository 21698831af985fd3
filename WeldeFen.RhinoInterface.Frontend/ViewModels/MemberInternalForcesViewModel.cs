/*
 * Turns an analysis model's load cases and combinations into text labels, and turns user
 * selections back into settings on a member result display conduit that draws in the Rhino views.
 * Setting the model rebuilds the labels. A selected label is parsed into a group type and number
 * for the conduit, and a selected result name is mapped to a ResultType. Changing the result type
 * or the visibility redraws the document views.
 */
using WeldeFen.Base;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.MVVM;
using WeldeFen.RhinoInterface.DisplayClasses;
using MvvmCross.ViewModels;
using Rhino.Commands;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace WeldeFen.RhinoInterface.Frontend.ViewModels
{
    public class MemberInternalForcesViewModel : BasicViewModel
    {
        public MemberInternalForcesViewModel(AnalysisModel analysisModel)
        {
            // The model is assigned while MemberResultDisplay is still null, so the setter only
            // builds the load groups; the conduit then gets the model directly and starts hidden,
            // matching _showResults being false.
            AnalysisModel = analysisModel;
            MemberResultDisplay = new MemberResultDisplayConduit(analysisModel);
            MemberResultDisplay.Enabled = false;
        }

        public AnalysisModel AnalysisModel
        {
            get { return _analysisModel; }
            set
            {
                _analysisModel = value;
                // This null check covers the constructor's first assignment, which runs before the
                // conduit exists.
                if (MemberResultDisplay != null) MemberResultDisplay.AnalysisModel = value;
                CreateLoadGroups();
            }
        }
        private AnalysisModel _analysisModel;

        /// <summary>
        /// Builds one label per load case, then one per combination, e.g. case 3 described as Dead
        /// gives "LC3 Dead"; the prefix and number are what SelectedLoadGroup parses back. A null
        /// model leaves LoadGroups unchanged.
        /// </summary>
        private void CreateLoadGroups()
        {
            if (_analysisModel == null) return;
            List<string> loadGroups = new List<string>();
            foreach (var loadCase in _analysisModel.Loads.LoadCases.Values)
            {
                loadGroups.Add(string.Format("LC{0} {1}",loadCase.Number, loadCase.Value.Description));
            }
            foreach (var loadCombination in _analysisModel.Loads.LoadCombinations.Values)
            {
                loadGroups.Add(string.Format("CO{0} {1}",loadCombination.Number, loadCombination.Value.Description));
            }

            LoadGroups = loadGroups;
        }

        public List<string> LoadGroups
        {
            get { return _loadGroups; }
            set
            {
                SetProperty(ref _loadGroups, value);
            }
        }
        private List<string> _loadGroups;

        public string SelectedLoadGroup
        {
            get { return _selectedLoadGroup; }
            set
            {
                SetProperty(ref _selectedLoadGroup, value);
                if (_selectedLoadGroup != null)
                {
                    if (_selectedLoadGroup.StartsWith("LC"))
                    {
                        // Drops the two-letter prefix and reads up to the first space, so "LC12
                        // Wind" yields 12; a label without a number there makes int.Parse throw.
                        int loadCaseNumber = int.Parse(_selectedLoadGroup.Substring(2).Split(' ')[0]);
                        // The type is set before the number, so the conduit already has the
                        // matching group type when the number arrives.
                        if (MemberResultDisplay.LoadGroupType != LoadGroupType.LoadCase) MemberResultDisplay.LoadGroupType = LoadGroupType.LoadCase;
                        MemberResultDisplay.LoadGroupNumber = loadCaseNumber;
                    }
                    else if (_selectedLoadGroup.StartsWith("CO"))
                    {
                        // Same parse as for load cases, e.g. "CO4 ULS" yields 4.
                        int loadCombinationNumber = int.Parse(_selectedLoadGroup.Substring(2).Split(' ')[0]);
                        if (MemberResultDisplay.LoadGroupType != LoadGroupType.LoadCombination) MemberResultDisplay.LoadGroupType = LoadGroupType.LoadCombination;
                        MemberResultDisplay.LoadGroupNumber = loadCombinationNumber;
                    }
                }
            }
        }
        private string _selectedLoadGroup;

        public List<string> ResultTypes
        {
            get { return _resultTypes; }
            set { 
                SetProperty(ref _resultTypes, value);
            }
        }
        /// <summary>
        /// These strings must match the checks in SetSelectedResultType exactly; an entry not
        /// handled there leaves the shown result unchanged.
        /// </summary>
        private List<string> _resultTypes = new List<string>
        {
            "N",
            "Vy",
            "Vz",
            "Mx",
            "My",
            "Mz",
        };

        public string SelectedResultType
        {
            get { return _selectedResultType; }
            set
            {
                SetProperty(ref _selectedResultType, value);
                SetSelectedResultType();
            }
        }
        private string _selectedResultType;

        /// <summary>
        /// Maps the selected label to the conduit's ResultType; null or an unmatched label keeps
        /// the previous result, but the views are redrawn either way.
        /// </summary>
        private void SetSelectedResultType()
        {
            if (_selectedResultType != null)
            {
                if (_selectedResultType == "N")
                {
                    MemberResultDisplay.ShownResult = ResultType.N;
                }
                else if (_selectedResultType == "Vy")
                {
                    MemberResultDisplay.ShownResult = ResultType.Vy;
                }
                else if (_selectedResultType == "Vz")
                {
                    MemberResultDisplay.ShownResult = ResultType.Vz;
                }
                else if (_selectedResultType == "Mx")
                {
                    MemberResultDisplay.ShownResult = ResultType.Mx;
                }
                else if (_selectedResultType == "My")
                {
                    MemberResultDisplay.ShownResult = ResultType.My;
                }
                else if (_selectedResultType == "Mz")
                {
                    MemberResultDisplay.ShownResult = ResultType.Mz;
                }
            }
            DocHolder.RhinoDoc.Views.Redraw();
        }

        /// <summary>
        /// Must be non-null before SelectedLoadGroup, SelectedResultType or ShowResults is set,
        /// since their setters use it unchecked.
        /// </summary>
        public MemberResultDisplayConduit MemberResultDisplay { get; set; }

        public bool ShowResults
        {
            get { return _showResults; }
            set
            {
                SetProperty(ref _showResults, value);
                // Toggling Enabled switches the conduit's drawing on or off, and the redraw shows
                // the change at once.
                MemberResultDisplay.Enabled = _showResults;
                DocHolder.RhinoDoc.Views.Redraw();
            }
        }
        private bool _showResults;
    }
}
