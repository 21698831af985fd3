/*
 * Holds a concrete column's design inputs and builds its M-N capacity curves by sweeping strain
 * distributions across the section, passing each strain state to a subclass that integrates
 * concrete and bars into one (M, N) point. It also derives radii of gyration and slenderness, and
 * owns a DesignCalculationsColumn built from the analysis results. Calculate must run in the order
 * rebar, curves, geometry, then design checks, because each step reads what the previous one set.
 * The Member and AnalysisModel setters rebuild the design calculations once both are present. Only
 * the member's id is serialized, and the member is reattached after loading.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using WeldeFen.Base.Structure;
using Newtonsoft.Json;
using Rhino.Geometry;
using System;

namespace WeldeFen.ConcreteColumn.Backend
{
    [Serializable]
    public abstract class ConcreteColumnDataBase : RCCalculationBase
    {
        /// <summary>
        /// Filled from JSON and used by SetValuesFromAnalysisModel to find the member after
        /// loading.
        /// </summary>
        private Guid _memberGuid;

        [JsonProperty]
        private Guid MemberGuid
        {
            // When saving, this writes the live member's id, or the stored field while no member is
            // attached yet.
            get
            {
                if (Member is not null)
                    return Member.Id;
                return _memberGuid;
            }
            set
            {
                _memberGuid = value;
            }
        }
        /// <summary>
        /// The setter only creates DesignCalculations when an analysis model is also set, so in the
        /// public constructor the creation happens in the AnalysisModel setter instead.
        /// </summary>
        [JsonIgnore]
        public override MemberBase Member
        {
            get => _member;
            set
            {
                base.Member = value;
                if (_analysisModel is not null && Member is not null)
                    DesignCalculations = new DesignCalculationsColumn(this, AnalysisModel.Results);
            }
        }
        public DateTime CreationDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Closed loop of (M, N, 0) points that starts and ends at the same strain state; it is not
        /// serialized, so it exists only after CalculateCapacityCurve runs.
        /// </summary>
        [JsonIgnore]
        public Polyline CapacityCurve_Y { get; set; }
        [JsonIgnore]
        public Polyline CapacityCurve_Z { get; set; }
        [JsonIgnore]
        public double i_y { get; set; }
        [JsonIgnore]
        public double i_z { get; set; }
        /// <summary>
        /// Radii of gyration of the bars alone, set by CalculateIsValues.
        /// </summary>
        [JsonIgnore]
        public double i_sz { get; set; }
        [JsonIgnore]
        public double i_sy { get; set; }
        public bool ConsiderImperfections { get; set; }
        /// <summary>
        /// Slenderness L * k_0 / i; for L = 4, k_0 = 1 and a 0.4 square section with i = 0.1155,
        /// this gives about 34.6.
        /// </summary>
        [JsonIgnore]
        public double Lambda_y { get; set; }
        [JsonIgnore]
        public double Lambda_z { get; set; }
        public bool CalculateSecondOrderMoments { get; set; } = true;
        /// <summary>
        /// Used as the member length whenever the member has no reference line.
        /// </summary>
        public double LengthOverride { get; set; }
        public double MainD { get; set; }
        public double StirrupD { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public double M0Eqp_per_M0Ed { get; set; } = 0.74;
        [JsonIgnore]
        public DesignCalculationsColumn DesignCalculations { get; set; }
        [JsonIgnore]
        public override AnalysisModel AnalysisModel
        {
            get => _analysisModel;
            set
            {
                base.AnalysisModel = value;
                if (_analysisModel is not null && Member is not null)
                    DesignCalculations = new DesignCalculationsColumn(this, AnalysisModel.Results);
            }
        }

        /// <summary>
        /// Leaves Member and AnalysisModel null, so DesignCalculations stays null until
        /// SetValuesFromAnalysisModel runs.
        /// </summary>
        [JsonConstructor]
        private ConcreteColumnDataBase()
        {
        }

        public ConcreteColumnDataBase(MemberBase member, AnalysisModel analysisModel)
        {
            Member = member;
            AnalysisModel = analysisModel;
        }

        /// <summary>
        /// Replaces the design checks with ones built from the current results, but does not
        /// rebuild the bars or curves the checks read, unlike Calculate.
        /// </summary>
        public void RefreshDesignCalculations()
        {
            DesignCalculations = new DesignCalculationsColumn(this, AnalysisModel.Results);
            DesignCalculations.Calculate();
        }

        /// <summary>
        /// Sum of the bar areas; 0 when there are no bars.
        /// </summary>
        public double GetAs_main()
        {
            double As = 0;
            foreach (var item in Reinforcements)
            {
                As += item.Area;
            }

            return As;
        }

        /// <summary>
        /// The curves and the bar radii of gyration both depend on the bar positions, and the
        /// design checks read the curves, so the steps must stay in this order.
        /// </summary>
        public void Calculate()
        {
            SetRebarLocations();
            CalculateCapacityCurve(MomentDirection.My);
            CalculateCapacityCurve(MomentDirection.Mz);
            SetGeometryValues();
            DesignCalculations.Calculate();
        }

        private void SetGeometryValues()
        {
            i_y = Math.Sqrt(Member.CrossSection.Iy / Member.CrossSection.A);
            i_z = Math.Sqrt(Member.CrossSection.Iz / Member.CrossSection.A);

            double L;
            if (Member.RefLine is not null)
                L = Member.GetLength();
            else
                L = LengthOverride;

            Lambda_y = L * Member.k_0y / i_y;
            Lambda_z = L * Member.k_0z / i_z;

            CalculateIsValues();
        }

        /// <summary>
        /// Each bar contributes its own circular inertia, pi d^4 / 64, plus area times the squared
        /// distance; with no bars As is 0 and both radii become NaN.
        /// </summary>
        private void CalculateIsValues()
        {
            //steel only
            double Iy0 = 0, Iz0 = 0;
            foreach (var ls in Reinforcements)
            {
                Iy0 += Math.PI * Math.Pow(ls.Diameter, 4) / 64 + ls.Area * Math.Pow(ls.Location.Y, 2);
                Iz0 += Math.PI * Math.Pow(ls.Diameter, 4) / 64 + ls.Area * Math.Pow(ls.Location.X, 2);

            }
            double As = GetAs_main();
            i_sy = Math.Sqrt(Iy0 / As);
            i_sz = Math.Sqrt(Iz0 / As);
        }

        /// <summary>
        /// Walks the section's limit strain states in a fixed order, stepping the bottom edge, then
        /// the strain at the bar depth, then the neutral axis on each side, and stores the
        /// resulting (M, N) points as the curve for the chosen direction.
        /// </summary>
        public void CalculateCapacityCurve(MomentDirection direction)
        {
            Polyline polyline = new Polyline();
            // These values set the start state and the break points of the strain steps; each
            // stage uses 10 steps, and each neutral-axis sweep uses 20.
            double eps2 = 0.05;
            double eps_mid = 0.01;
            int divisions = 10;
            double eps_c3 = ((MaterialConcrete)Member.CrossSection.Material).eps_c3;
            double eps_cu3 = ((MaterialConcrete)Member.CrossSection.Material).eps_cu3;
            // The section depth is the height for My and the width for Mz. The bar depth is
            // measured from the other edge, so 400 - 30 - 10 - 10 gives 350.
            double length = direction == MomentDirection.My ? Member.CrossSection.GetHeight() : Member.CrossSection.GetWidth();
            double d = length - c_nom - StirrupD - MainD / 2;

            var eps_bot = eps2;
            var eps_top = eps2;
            polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            var eps_yd = ReinforcementMaterial.Get_f_yd(steelPartialSafetyFactor.gamma_r) / ReinforcementMaterial.E;
            eps_bot = 0;
            var eps1 = eps2;
            // Raises the bottom edge from 0 to eps_cu3 while the strain at bar depth stays at
            // eps2.
            for (int j = 0; j < divisions; j++)
            {
                eps_bot += (eps_cu3 - 0) / divisions;
                eps_top = CalculateEdgeStrain(length, d, eps1, eps_bot);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }
            // Then moves the strain at bar depth from eps2 to eps_mid, and then to eps_yd, with
            // the bottom edge held at eps_cu3.
            for (int j = 0; j < divisions; j++)
            {
                eps1 += (eps_mid - eps2) / divisions;

                eps_top = CalculateEdgeStrain(length, d, eps1, eps_bot);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }
            for (int j = 0; j < divisions; j++)
            {
                eps1 += (eps_yd - eps_mid) / divisions;

                eps_top = CalculateEdgeStrain(length, d, eps1, eps_bot);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }

            //Sweep of the neutral axis through and beyond the cross-section
            var neutralAxis = length - eps_yd / (eps_yd - eps_cu3) * length;
            var step = (length * 3 / 2 - neutralAxis) / divisions / 2;
            var limitDepth = (1 - eps_c3 / eps_cu3) * length;

            for (int j = 0; j < divisions * 2; j++)
            {
                neutralAxis += step;

                // While the neutral axis lies inside the section, the bottom edge stays at
                // eps_cu3; beyond the section, the strain pivots about limitDepth from eps_c3.
                eps_bot = neutralAxis < length ? eps_cu3 : eps_c3 + eps_c3 * (limitDepth / (neutralAxis - limitDepth));
                eps1 = neutralAxis < length ? eps_cu3 * (neutralAxis - length) / neutralAxis : (neutralAxis - length) / (neutralAxis - limitDepth) * eps_c3;
                eps_top = CalculateEdgeStrain(length, d, eps1, eps_bot);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }

            // Adds the uniform eps_c3 state between the two sweeps.
            polyline.Add(CalculateCapasityWithStrains(eps_c3, eps_c3, direction));

            //Same sweep with the compressed edge on the other side
            eps_top = eps_cu3;
            eps_bot = eps_c3;
            // Mirrors the first sweep from -0.5 times the depth, reusing its step size, with the
            // top edge as the compressed side.
            neutralAxis = -0.5 * length;
            var eps_bot2 = 0.0;
            for (int j = 0; j < divisions * 2; j++)
            {
                neutralAxis += step;

                eps_top = neutralAxis > 0 ? eps_cu3 : eps_c3 + eps_c3 * (limitDepth / (length - limitDepth + -neutralAxis));
                eps_bot2 = neutralAxis > 0 ? -eps_cu3 * neutralAxis / (length - neutralAxis) : -neutralAxis / (length - limitDepth + -neutralAxis) * eps_c3;
                eps_bot = CalculateEdgeStrain(length, d, eps_bot2, eps_top);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));

            }
            // The increments are fixed sizes, so eps_bot2 ends where the previous loop left it
            // plus these amounts, not necessarily at eps_mid or eps2.
            for (int j = 0; j < divisions; j++)
            {
                eps_bot2 += (eps_mid - eps_yd) / divisions;

                eps_bot = CalculateEdgeStrain(length, d, eps_bot2, eps_top);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }
            for (int j = 0; j < divisions; j++)
            {
                eps_bot2 += (eps2 - eps_mid) / divisions;

                eps_bot = CalculateEdgeStrain(length, d, eps_bot2, eps_top);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }

            //eps_u to 0
            for (int j = 0; j < divisions; j++)
            {
                eps_top += (0 - eps_cu3) / divisions;
                eps_bot = CalculateEdgeStrain(length, d, eps_bot2, eps_top);
                polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            }

            //Back to the start again
            eps_bot = eps2;
            eps_top = eps2;
            polyline.Add(CalculateCapasityWithStrains(eps_bot, eps_top, direction));
            if (direction == MomentDirection.My)
                CapacityCurve_Y = polyline;
            else
                CapacityCurve_Z = polyline;
        }


        /// <summary>
        /// Moves past the bar-depth strain by its difference from the bottom strain, scaled by
        /// (length - d) / length; with length 0.4, d 0.35, bar strain 0.05 and bottom strain 0, the
        /// result is 0.05625.
        /// </summary>
        private static double CalculateEdgeStrain(double length, double d, double topRebarStrain, double botStrain)
        {
            return topRebarStrain + (topRebarStrain - botStrain) * (length - d) / (length);
        }

        /// <summary>
        /// Member must be set before AnalysisModel, so that the second setter sees both values and
        /// builds DesignCalculations.
        /// </summary>
        public void SetValuesFromAnalysisModel(AnalysisModel analysisModel)
        {
            Member = analysisModel.Objects.Members.GetByGuid(_memberGuid).Value;
            AnalysisModel = analysisModel;
        }


        /// <summary>
        /// Implementations fill Reinforcements, which GetAs_main, CalculateIsValues and the
        /// capacity integration read.
        /// </summary>
        public abstract void SetRebarLocations();
        protected abstract Point3d CalculateCapasityWithStrains(double botStrain, double topStrain, MomentDirection direction);

        /// <summary>
        /// Number of concrete strips or slices the subclasses integrate over.
        /// </summary>
        protected const int _noOfDivisions = 20;
    }
}
