namespace WeldeFen.ConcreteBeam.Frontend.ViewModels
{
    using System;
    using System.Linq;
    using System.Windows;
    using FastDeepCloner;
    using WeldeFen.App.Models;
    using WeldeFen.App.ViewModels;
    using WeldeFen.Base.Analysis;
    using WeldeFen.Base.CrossSection;
    using WeldeFen.Base.Enums;
    using WeldeFen.Base.Material;
    using WeldeFen.Base.Results;
    using WeldeFen.ConcreteBeam.Backend;
    using WeldeFen.ConcreteBeam.Frontend.Models;

    /// <summary>
    /// Start (list) view model. It creates default beams and makes a copied item a beam of its own
    /// in the module's model.
    /// </summary>
    public class ConcreteBeamStartViewModel : DesignStartViewModelBase
    {
        // Constructors
        public ConcreteBeamStartViewModel(ConcreteBeamMainViewModel mainViewModel)
        {
            _mainViewModel = mainViewModel;
            _title = "Concrete Beam Designer";
            this.Column2Text = "Cross Section";
        }

        // Methods
        protected override void CopyItem()
        {
            // The base call appends the copy as the last item. Its cloned member, cross section and
            // material get Ids of their own and join the module's analysis model with a copy of the
            // source's internal forces; setting the model then builds the copy's own checks.
            base.CopyItem();
            if (this.SelectedDesignItem == null)
            {
                return;
            }
            var analysisModel = ((ConcreteBeamMainViewModel)_mainViewModel).AnalysisModel;
            var copiedBeam = ((BeamModel)this.DesignItems.Last());
            JoinCopiedMember(analysisModel, copiedBeam.BeamData.Member);
            copiedBeam.BeamData.AnalysisModel = analysisModel;
        }

        protected override DesignItemBaseModel CreateDefaultItem()
        {
            var analysisModel = ((ConcreteBeamMainViewModel)_mainViewModel).AnalysisModel;
            var analysisObjects = analysisModel.Objects;
            string name = _newDesignItemName;
            // A null or empty name falls back to "NoName".
            if (string.IsNullOrEmpty(name))
            {
                name = "NoName";
            }

            IMaterial concrete = new MaterialConcrete("C30/37");
            // Each new beam adds its own material, cross section and member to the shared analysis
            // model, under the next free number, so beams never share these objects.
            analysisObjects.Materials.Add(new Numbered<IMaterial>(analysisObjects.Materials.GetNextNumber(), concrete));
            ICrossSection rectangle = new CrossSectionRectangle { Width = 0.5, Height = 0.5, Material = concrete };
            analysisObjects.CrossSections.Add(new Numbered<ICrossSection>(analysisObjects.CrossSections.GetNextNumber(), rectangle));
            MemberBase member = new MemberRCBeamSimple { CrossSection = rectangle };
            analysisObjects.Members.Add(new Numbered<MemberBase>(analysisObjects.Members.GetNextNumber(), member));
            // Relies on combinations 1 (ULS) and 2 (SLS_QP) created by the main view model
            // constructor.
            var uls = analysisModel.Loads.LoadCombinations[1].Value;
            var sls = analysisModel.Loads.LoadCombinations[2].Value;
            var analysisResults = analysisModel.Results;
            // One all-zero internal force per combination gives the member a result before any
            // analysis runs. Add throws if the member Id is already present.
            analysisResults.LoadCombinations[uls.Id].MemberInternalForces.Add(member.Id, new MemberInternalForces(member, uls) { new MemberInternalForce(0, 0, 0, 0, 0, 0, 0) });
            analysisResults.LoadCombinations[sls.Id].MemberInternalForces.Add(member.Id, new MemberInternalForces(member, sls) { new MemberInternalForce(0, 0, 0, 0, 0, 0, 0) });
            // Values are in SI units: steel strength 500 × 10^6 = 5e8 Pa, lengths in metres (0.025
            // = 25 mm), and Theta 45/180·π ≈ 0.785 rad.
            var beamData = new RCRectBeamData(member, analysisModel)
            {
                ReinforcementMaterial = new MaterialSteel(500 * Math.Pow(10, 6), "B500B"),
                c_nom = 0.035, // 1,5cm + 2cm distance lower side of bar to top of concrete
                d_main1 = 0.025, // 25mm diameter
                d_main2 = 0.025, // 25mm diameter
                d_stirrup = 0.012,
                s_spacing = 0.2, // 200mm
                AnchoredAsPercentage = 50,
                gamma_M = 1.15,
                n_main1 = 5,
                n_main2 = 0,
                Theta = 45.0 / 180 * Math.PI,
                NoOfShearRebars = 2,
                w_k_limit = 0.0003,
                QualityClass = QualityClass.Two,
                Name = name,
            };
            return new BeamModel { BeamData = beamData };
        }
    }
}
