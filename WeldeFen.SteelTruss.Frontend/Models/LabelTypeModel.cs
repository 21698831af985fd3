/*
 * Turns one label choice into the texts shown on the selected truss, by filling the main view
 * model's text display conduit. The main view model holds one instance per LabelType. When the
 * selected truss changes, it calls ChangeTextBoxDisplay on all of them. Only the selected instance
 * with a truss present acts, so the conduit ends up with that one label set.
 */
using System;
using System.Collections.Generic;
using WeldeFen.Base.Design;
using WeldeFen.RhinoInterface;
using WeldeFen.SteelTruss.Frontend.ViewModels;
using Rhino.Geometry;

namespace WeldeFen.SteelTruss.Frontend.Models
{
    public class LabelTypeModel
    {
        public LabelTypeModel(SteelTrussMainViewModel mainView)
        {
            _mainView = mainView;
        }
        private SteelTrussMainViewModel _mainView;
        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected; 
            }
            // Only setting true redraws; setting false leaves the conduit as it is. LabelType must
            // already be assigned, because ChangeTextBoxDisplay reads it.
            set
            {
                _isSelected = value;
                if(_isSelected)
                    ChangeTextBoxDisplay();
            }
        }

        /// <summary>
        /// Gets the texts for this entry's LabelType from the selected truss and pushes them to the
        /// shared text conduit; None clears the conduit instead.
        /// </summary>
        public void ChangeTextBoxDisplay()
        {
            if (_mainView.SelectedSteelTruss == null || !_isSelected)
            {
                return;
            }

            if (LabelType == LabelType.CrossSection)
            {
                _mainView.TextBoxDisplayConduit.CreateDisplayTexts(GeometryMethods.CreateCrossSectionTexts(_mainView.SelectedSteelTruss.AnalysisModel));
            }
            else if (LabelType == LabelType.None)
            {
                _mainView.TextBoxDisplayConduit.ClearTexts();
            }
            else if (LabelType == LabelType.JointUtilization)
            {
                _mainView.TextBoxDisplayConduit.CreateDisplayTexts(GetJointUtilizations(_mainView.SelectedSteelTruss.SteelTruss));
            }
            else
            {
                _mainView.TextBoxDisplayConduit.CreateDisplayTexts(GeometryMethods.CreateMemberTexts(_mainView.SelectedSteelTruss.Utilizations, 2));
            }
        }

        /// <summary>
        /// Labels each truss node at its location with its utilization rounded to two decimals,
        /// e.g. 0.8765 becomes 0.88. Nodes whose DesignCalculations is null are skipped, so a truss
        /// with no node calculations gives an empty list.
        /// </summary>
        private List<(string, Point3d)> GetJointUtilizations(SteelTruss.Backend.SteelTruss steelTruss)
        {
            List<(string, Point3d)> result = new List<(string, Point3d)>();

            foreach (var trussNode in steelTruss.TrussNodes)
            {
                if (trussNode.DesignCalculations != null)
                {
                    result.Add((Math.Round(trussNode.DesignCalculations.Utilization, 2).ToString(), trussNode.Node.Location));
                }
            }

            return result;
        }
        public LabelType LabelType { get; set; }
    }
}
