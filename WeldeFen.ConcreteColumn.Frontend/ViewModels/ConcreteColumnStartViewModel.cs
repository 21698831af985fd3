/*
 * Configures the column module's start screen and supplies the default design item.
 * CreateDefaultItem registers a C50/60 material, a 0.5 by 0.5 rectangular section and a member in
 * the module's analysis model. It gives the member sample internal forces under load combination 1
 * and returns calculated rectangular column data. CopyItem makes a copied item's member part of
 * that same model.
 */
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.Results;
using WeldeFen.ConcreteColumn.Backend;
using WeldeFen.ConcreteColumn.Frontend.Models;
using MvvmCross;
using MvvmCross.ViewModels;
using Rhino.Geometry;
using System;
using System.Linq;
using System.Windows;

namespace WeldeFen.ConcreteColumn.Frontend.ViewModels
{
    public class ConcreteColumnStartViewModel : DesignStartViewModelBase
    {
        public ConcreteColumnStartViewModel(ConcreteColumnMainViewModel mainViewModel) : base()
        {
            _mainViewModel = mainViewModel;
            _title = "Concrete Column Designer";
            Column2Text = "Cross Section";
            ShowOptimizationButton = Visibility.Visible;
        }

        protected override void CopyItem()
        {
            // The base call appends the copy as the last item. Its cloned member, cross section and
            // material get Ids of their own and join the module's analysis model with a copy of the
            // source's internal forces; setting the model then builds the copy's own checks.
            base.CopyItem();
            // Returns early when nothing is selected, leaving the last item as it is.
            if (SelectedDesignItem == null)
                return;
            // _mainViewModel is cast to the concrete main view model to reach its AnalysisModel.
            var model = ((ConcreteColumnMainViewModel)_mainViewModel).AnalysisModel;
            var column = ((ColumnModel)DesignItems.Last()).ConcreteColumn;
            JoinCopiedMember(model, column.Member);
            column.AnalysisModel = model;
        }

        protected override DesignItemBaseModel CreateDefaultItem()
        {
            var model = ((ConcreteColumnMainViewModel)_mainViewModel).AnalysisModel;

            var analysisObjects = model.Objects;

            var designName = _newDesignItemName;
            // An empty or null name typed for the new item becomes "NoName".
            if (string.IsNullOrEmpty(designName))
                designName = "NoName";

            IMaterial material = new MaterialConcrete("C50/60");
            // Material, cross section and member each take the number that their own collection's
            // GetNextNumber returns.
            analysisObjects.Materials.Add(new Base.Analysis.Numbered<IMaterial>(analysisObjects.Materials.GetNextNumber(), material));

            var crosssection = new CrossSectionRectangle() { Width = 0.5, Height = 0.5, Material = material };

            analysisObjects.CrossSections.Add(new Numbered<ICrossSection>(analysisObjects.CrossSections.GetNextNumber(), crosssection));

            var member = new Member() { CrossSection = crosssection };
            analysisObjects.Members.Add(new Numbered<MemberBase>(analysisObjects.Members.GetNextNumber(), member));

            // Combination 1 and its results entry, keyed by its Id, are the ones the main view
            // model's constructor creates.
            var loadCombination1 = model.Loads.LoadCombinations[1].Value;

            var mForces = model.Results.LoadCombinations[loadCombination1.Id].MemberInternalForces;

            // Two force entries are stored under the member's Id; they are the same except for
            // their last argument.
            mForces.Add(member.Id, new(member, loadCombination1) { new(-1000000, 0, 0, 0, 200000, 200000, 0), new(-1000000, 0, 0, 0, 200000, 200000, 1) });

            var recSection = new ConcreteColumnRectangleData(member, model)
            {
                ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B"),
                NoOfRebarH = 5,
                NoOfRebarW = 5,
                MainD = 0.025,
                StirrupD = 0.01,
                c_nom = 0.03,
                LengthOverride = 5,
                Name = designName,
            };

            // Calculating before returning means the new item has already run its calculation when
            // it is shown.
            recSection.Calculate();

            return new ColumnModel() { ConcreteColumn = recSection };
        }
    }
}
