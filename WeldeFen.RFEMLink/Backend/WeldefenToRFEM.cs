/*
 * Converts the analysis model in an ImportContainer into RFEM objects and writes them into an RFEM
 * model. SendGeometryToRFEMModel opens or creates the model. It then runs the Convert methods,
 * each of which reads one collection of the container and appends RFEM objects to a private list.
 * Those lists are written in modification blocks, followed by load cases with their member loads
 * and then load combinations. Each RFEM object takes its No from the container's Number, and
 * references between objects are resolved from GUIDs to those same numbers, which keeps lines,
 * members, surfaces and supports pointing at matching RFEM objects. Failures are recorded as error
 * messages and conversion gaps as warnings on the container instead of being thrown to the caller.
 */
using Dlubal.RFEM5;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Node = Dlubal.RFEM5.Node;
using Line = Dlubal.RFEM5.Line;
using Material = Dlubal.RFEM5.Material;
using CrossSection = Dlubal.RFEM5.CrossSection;
using Member = Dlubal.RFEM5.Member;
using Surface = Dlubal.RFEM5.Surface;
using NodalSupport = Dlubal.RFEM5.NodalSupport;
using LoadCase = Dlubal.RFEM5.LoadCase;
using LoadCombination = Dlubal.RFEM5.LoadCombination;
using MemberLoad = Dlubal.RFEM5.MemberLoad;

namespace WeldeFen.RFEMLink.Backend
{
    /// <summary>
    /// Holds one list per RFEM object kind; the Convert methods fill them and
    /// SendGeometryToRFEMModel reads them, so each Convert call has to run before its matching
    /// write loop. Member loads are grouped by the LoadCase instance they belong to.
    /// </summary>
    public class WeldefenToRFEM : RFEMConnection
    {
        #region Rfem Objects

        /// <summary>
        /// Nodes of the RFEM model.
        /// </summary>
        List<Node> _rNodes = new List<Node>();

        /// <summary>
        /// Lines of the RFEM model.
        /// </summary>
        List<Line> _rLines = new List<Line>();

        /// <summary>
        /// Materials of the RFEM model.
        /// </summary>
        List<Material> _rMaterials = new List<Material>();

        /// <summary>
        /// CrossSections of the RFEM model.
        /// </summary>
        List<CrossSection> _rCrossSections = new List<CrossSection>();

        /// <summary>
        /// Members of the RFEM model.
        /// Item1: Definition of the member.
        /// Item2: Effective lengths of the member.
        /// </summary>
        List<(Member, MemberEffectiveLengths)> _rMembers = new List<(Member, MemberEffectiveLengths)>();

        /// <summary>
        /// Surfaces of the RFEM model.
        /// </summary>
        List<Surface> _rSurfaces = new List<Surface>();

        /// <summary>
        /// NodalSupports of the RFEM model.
        /// </summary>
        List<NodalSupport> _rNodalSupports = new List<NodalSupport>();

        /// <summary>
        /// LoadCases of the RFEM model.
        /// </summary>
        List<LoadCase> _rLoadCases = new List<LoadCase>();

        /// <summary>
        /// LoadCombinations of the RFEM model.
        /// Item1: Definition of the LoadCombination.
        /// Item2: Individual loadings and their loadfactors.
        /// </summary>
        List<(LoadCombination, CombinationLoading[])> _rLoadCombinations = new List<(LoadCombination, CombinationLoading[])>();

        /// <summary>
        /// MemberLoads of the RFEM model.
        /// The key of the dictionary referes to the LoadCase of which this member load is a part.
        /// </summary>
        Dictionary<LoadCase, List<MemberLoad>> _rMemberLoads = new Dictionary<LoadCase, List<MemberLoad>>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends the geometry of the ImportContainer to the specified RFEM model.
        /// </summary>
        public void SendGeometryToRFEMModel(ImportContainer importContainer, RFEMModelType rFEMModelType, IProgress<ProgressReport> progress)
        {
            // Assigned before the try block so the catch can record an error on this container
            // even when opening RFEM fails.
            _importContainer = importContainer;
            var report = new ProgressReport();

            try
            {
                #region Open RFEM

                // The three checks are independent; the matching one opens or creates the model,
                // and a false result jumps to the catch below with the same message in every mode.
                if (rFEMModelType == RFEMModelType.ActiveModel)
                    if (!OpenActiveModel())
                        throw new Exception("Could not open active RFEM model.");

                if (rFEMModelType == RFEMModelType.ActiveApplicationNewModel)
                    if (!CreateNewModelToActiveApplication())
                        throw new Exception("Could not open active RFEM model.");

                if (rFEMModelType == RFEMModelType.NewApplicationNewModel)
                    if (!CreateNewModelToNewApplication())
                        throw new Exception("Could not open active RFEM model.");

                #endregion

                // The counter is passed by ref to each ReportProgress call, so all steps share one
                // running count measured against maxProgress.
                int maxProgress = 11;
                int progressCounter = 1;

                #region Convert Data for RFEM
                
                // Conversion only builds objects in memory; nothing reaches RFEM until the
                // modification block further down.
                ReportProgress("Exporting nodes", ref progressCounter, report, progress, maxProgress);
                ConvertNodes();

                ReportProgress("Exporting Reflines", ref progressCounter, report, progress, maxProgress);
                ConvertRefLines();
                
                ReportProgress("Exporting Materials", ref progressCounter, report, progress, maxProgress);
                ConvertMaterials();
                
                ReportProgress("Exporting CrossSections", ref progressCounter, report, progress, maxProgress);
                ConvertCrossSections();
                
                ReportProgress("Exporting Members", ref progressCounter, report, progress, maxProgress);
                ConvertMembers();
                
                ReportProgress("Exporting Surfaces", ref progressCounter, report, progress, maxProgress);
                ConvertSurfaces();
                
                ReportProgress("Exporting NodalSupports", ref progressCounter, report, progress, maxProgress);
                ConvertNodalSupports();
                
                #endregion

                #region Set Data to RFEM

                // All geometry is written inside one PrepareModification/FinishModification pair
                // in the order nodes, lines, materials, cross sections, members, surfaces,
                // supports, so each kind comes after the kinds whose numbers it references.
                _rModelData = _rModel.GetModelData();
                _rModelData.PrepareModification();

                //Nodes
                for (int i = 0; i < _rNodes.Count; i++)
                {
                    _rModelData.SetNode(_rNodes[i]);
                }

                //Lines
                for (int i = 0; i < _rLines.Count; i++)
                {
                    _rModelData.SetLine(_rLines[i]);
                }

                //Materials
                for (int i = 0; i < _rMaterials.Count; i++)
                {
                    _rModelData.SetMaterial(_rMaterials[i]);
                }

                //CrossSections
                for (int i = 0; i < _rCrossSections.Count; i++)
                {
                    _rModelData.SetCrossSection(_rCrossSections[i]);
                }

                //Members
                for (int i = 0; i < _rMembers.Count; i++)
                {
                    // SetMember returns the RFEM member interface, which is what carries the
                    // effective lengths that the Member definition itself does not hold.
                    var rMember = _rModelData.SetMember(_rMembers[i].Item1);
                    rMember.SetEffectiveLengths(_rMembers[i].Item2);
                }

                //Surfaces
                for (int i = 0; i < _rSurfaces.Count; i++)
                {
                    _rModelData.SetSurface(_rSurfaces[i]);
                }

                //NodalSupports
                for (int i = 0; i < _rNodalSupports.Count; i++)
                {
                    _rModelData.SetNodalSupport(_rNodalSupports[i]);
                }
                
                _rModelData.FinishModification();

                // Loads are handled only after the geometry block has finished, so the members
                // named in member-load object lists are already written to the model.
                _rLoads = _rModel.GetLoads();

                ReportProgress("Exporting LoadCases", ref progressCounter, report, progress, maxProgress);
                // ConvertLoadCases also fills _rMemberLoads, so it has to run before SetLoads is
                // called in the loop below.
                ConvertLoadCases();

                for (int i = 0; i < _rLoadCases.Count; i++)
                {
                    // Each load case is created in its own short block on the loads interface,
                    // then its member loads are written inside a separate block on the returned
                    // ILoadCase.
                    _rLoads.PrepareModification();
                    ILoadCase iLoadCase = _rLoads.SetLoadCase(_rLoadCases[i]);
                    _rLoads.FinishModification();
                    iLoadCase.PrepareModification();
                    // The LoadCase instance stored in _rLoadCases is the same object used as the
                    // dictionary key in ConvertLoadCases, so SetLoads finds the member loads
                    // collected for it.
                    SetLoads(iLoadCase, _rLoadCases[i]);
                    iLoadCase.FinishModification();
                }
                
                ReportProgress("Exporting LoadCombinations", ref progressCounter, report, progress, maxProgress);
                ConvertLoadCombinations();

                // All combinations are written in one block; each references load case numbers
                // already set in the loop above.
                _rLoads.PrepareModification();

                for (int i = 0; i < _rLoadCombinations.Count; i++)
                {
                    var loadCombination = _rLoads.SetLoadCombination(_rLoadCombinations[i].Item1);
                    // The loadings array pairs each load case number with its factor, as built in
                    // ConvertLoadCombinations.
                    loadCombination.SetLoadings(_rLoadCombinations[i].Item2);

                    // Every combination gets geometrically linear static analysis, whatever its
                    // combination type in the container.
                    var analysisParameters = new AnalysisParameters();
                    analysisParameters.Method = AnalysisMethodType.GeometricallyLinearStatic;
                    loadCombination.SetAnalysisParameters(analysisParameters);
                }

                _rLoads.FinishModification();
                
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message is kept; the method then returns normally and the caller finds
                // the failure in ErrorMessages.
                _importContainer.ErrorMessages.Add(ex.Message);
            }
            finally
            {
                // Runs whether conversion succeeded or threw, so CloseActiveModel is reached on
                // both paths.
                CloseActiveModel();
            }
        }

        #endregion

        #region LoadCases, LoadCombinations, MemberLoads

        /// <summary>
        /// Collects the Number of every member in the container and joins them with
        /// Helper.ConvertListToString; the helper's success flag is ignored here, so the returned
        /// string is whatever it produced.
        /// </summary>
        private string GetAllMemberNumberString()
        {
            var allMemberNos = new List<int>();
            foreach (var member in _importContainer.AnalysisModel.Objects.Members.Values)
            {
                allMemberNos.Add(member.Number);
            }

            Helper.ConvertListToString(allMemberNos, out var allMemberNosString);
            return allMemberNosString;
        }

        /// <summary>
        /// Writes the member loads stored for this load case; a load case without member loads has
        /// no dictionary entry and is skipped. It is called between PrepareModification and
        /// FinishModification on iLoadCase.
        /// </summary>
        private void SetLoads(ILoadCase iLoadCase, LoadCase rLoadCase)
        {
            if (_rMemberLoads.ContainsKey(rLoadCase))
            {
                for (int i = 0; i < _rMemberLoads[rLoadCase].Count; i++)
                {
                    iLoadCase.SetMemberLoad(_rMemberLoads[rLoadCase][i]);
                }
            }
        }

        /// <summary>
        /// Builds one RFEM combination per container combination, keeping its Number, and lists
        /// each contributing load case by number together with its factor.
        /// </summary>
        private void ConvertLoadCombinations()
        {
            foreach (var iLoadCombination in _importContainer.AnalysisModel.Loads.LoadCombinations.Values)
            {
                LoadCombination rLoadCombination = new LoadCombination();
                rLoadCombination.Loading = new Loading();
                rLoadCombination.Loading.No = iLoadCombination.Number;
                rLoadCombination.Loading.Type = LoadingType.LoadCombinationType;

                // A missing description is replaced by a generated sum of factor-times-load-case
                // terms.
                rLoadCombination.Description = iLoadCombination.Value.Description ?? CreateDefaultLoadCombinationDescription(iLoadCombination.Value);
                rLoadCombination.Comment = iLoadCombination.Value.Comment ?? "";
                rLoadCombination.DesignSituation = GetRFEMDesignSituation(iLoadCombination.Value.LoadCombinationType);

                var combinationLoadings = new List<CombinationLoading>();
                var caseInformation = iLoadCombination.Value.CaseInformation;
                foreach (var case_ in caseInformation)
                {
                    CombinationLoading loading = new CombinationLoading();
                    loading.Factor = case_.Factor;
                    loading.Loading = new Loading();
                    // The case's load case is looked up by GUID to get the number under which it
                    // was written to RFEM.
                    loading.Loading.No = _importContainer.AnalysisModel.Loads.LoadCases.GetByGuid(case_.LoadCase.Id).Number;
                    loading.Loading.Type = LoadingType.LoadCaseType;
                    // The criterion is left at the enum's default value.
                    loading.Criterion = default(CombinationCriterionType);
                    combinationLoadings.Add(loading);
                }

                _rLoadCombinations.Add((rLoadCombination, combinationLoadings.ToArray()));
            }
        }

        /// <summary>
        /// Maps the container's combination type to an RFEM design situation; any type not tested
        /// here falls through to the enum's default value.
        /// </summary>
        private DesignSituationType GetRFEMDesignSituation(LoadCombinationType loadCombinationType)
        {
            if (loadCombinationType == LoadCombinationType.ULS)
            {
                return DesignSituationType.DesignSituationManual;
            }
            else if (loadCombinationType == LoadCombinationType.SLS_FR)
            {
                return DesignSituationType.DesignSituationSlsSielf;
            }
            else if (loadCombinationType == LoadCombinationType.SLS_CH)
            {
                return DesignSituationType.DesignSituationSlsRare;
            }
            else if (loadCombinationType == LoadCombinationType.SLS_QP)
            {
                return DesignSituationType.DesignSituationSlsQuasiPermanent;
            }
            else
            {
                return default(DesignSituationType);
            }
        }

        /// <summary>
        /// Joins each case as factor*LC plus the load case number, separated by ' + '; factors 1.35
        /// on load case 1 and 1.5 on load case 2 give '1.35*LC1 + 1.5*LC2'. The factor uses
        /// current-culture formatting because this interpolation is not invariant. An empty case
        /// list gives an empty string.
        /// </summary>
        private string CreateDefaultLoadCombinationDescription(WeldeFen.Base.Analysis.LoadCombination iLoadCombination)
        {
            var sb = new StringBuilder();
            int counter = 0;
            foreach (var item in iLoadCombination.CaseInformation)
            {
                if (counter > 0)
                {
                    sb.Append(" + ");
                }
                sb.Append($"{item.Factor}*LC{_importContainer.AnalysisModel.Loads.LoadCases.GetByGuid(item.LoadCase.Id).Number}");
                counter++;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates one RFEM load case per container load case and, in the same pass, converts its
        /// member loads into _rMemberLoads keyed by the new LoadCase object. A load case gets a
        /// dictionary entry only if it has at least one member load.
        /// </summary>
        private void ConvertLoadCases()
        {
            foreach (var iLoadCase in _importContainer.AnalysisModel.Loads.LoadCases.Values)
            {
                var rLoadCase = new LoadCase();
                rLoadCase.Loading = new Loading();
                rLoadCase.Loading.No = iLoadCase.Number;
                rLoadCase.Loading.Type = LoadingType.LoadCaseType;
                rLoadCase.Description = iLoadCase.Value.Description ?? "";
                rLoadCase.Comment = iLoadCase.Value.Comment ?? "";
                rLoadCase.SelfWeight = iLoadCase.Value.SelfWeightActive;
                // The self-weight factor vector is copied component by component into a Point3D.
                rLoadCase.SelfWeightFactor = ToRFEMPoint(iLoadCase.Value.SelfWeightFactor);
                // The action category is left at the enum's default value.
                rLoadCase.ActionCategory = default(ActionCategoryType);
                _rLoadCases.Add(rLoadCase);

                var memberLoads = iLoadCase.Value.LoadContainer.MemberLoads;

                foreach (var memberLoad in memberLoads.Values)
                {
                    var rMemberLoad = new MemberLoad();
                    // Every member load is written as uniform; only its direction and first
                    // magnitude are taken from the container.
                    rMemberLoad.Distribution = LoadDistributionType.UniformType;
                    var memberNosList = new List<int>();
                    foreach (var member in memberLoad.Value.Members)
                    {
                        // Member GUIDs become container numbers, which match the RFEM member
                        // numbers set in ConvertMembers.
                        memberNosList.Add(_importContainer.AnalysisModel.Objects.Members.GetByGuid(member.Id).Number);
                    }
                    // If the helper reports failure, ObjectList stays unset.
                    if (Helper.ConvertListToString(memberNosList, out string memberNosString))
                    {
                        rMemberLoad.ObjectList = memberNosString;
                    }
                    // Direction and magnitude both come from the same Magnitude vector: the axis
                    // it lies along picks the direction, and that axis's component gives the
                    // signed value.
                    rMemberLoad.Direction = SetDirection(memberLoad);
                    rMemberLoad.Magnitude1 = SetMagnitude(memberLoad);
                    rMemberLoad.No = memberLoad.Number;
                    if (!_rMemberLoads.ContainsKey(rLoadCase))
                    {
                        _rMemberLoads.Add(rLoadCase, new List<MemberLoad>());
                    }
                    _rMemberLoads[rLoadCase].Add(rMemberLoad);
                }
            }
        }

        /// <summary>
        /// IsParallelTo returns nonzero for both parallel and antiparallel vectors, so the chosen
        /// component keeps its sign; (0, 0, -5) passes the Z test and returns -5. Axes are tested
        /// in the order X, Y, Z. A vector with more than one nonzero component, such as (3, 4, 0),
        /// matches none, adds a warning and returns -1000.
        /// </summary>
        private double SetMagnitude(Numbered<WeldeFen.Base.Analysis.Loads.MemberLoad> iMemberLoad)
        {
            if (iMemberLoad.Value.Magnitude.IsParallelTo(Vector3d.XAxis) != 0)
            {
                return iMemberLoad.Value.Magnitude.X;
            }
            else if (iMemberLoad.Value.Magnitude.IsParallelTo(Vector3d.YAxis) != 0)
            {
                return iMemberLoad.Value.Magnitude.Y;
            }
            else if (iMemberLoad.Value.Magnitude.IsParallelTo(Vector3d.ZAxis) != 0)
            {
                return iMemberLoad.Value.Magnitude.Z;
            }
            else
            {
                _importContainer.WarningMessages.Add($"Magnitude of MemberLoad {iMemberLoad.Number} could not be converted. Magnitude was not one of the main directions (x,y,z).");
                return -1000;
            }
        }

        /// <summary>
        /// Picks the RFEM direction from the load orientation and the axis the magnitude vector
        /// lies along, testing X, Y and Z in turn. A vector along no axis keeps its orientation and
        /// falls back to that orientation's X direction with a warning. An orientation other than
        /// the three listed falls back to LocalX.
        /// </summary>
        private LoadDirectionType SetDirection(Numbered<WeldeFen.Base.Analysis.Loads.MemberLoad> iMemberLoad)
        {
            if (iMemberLoad.Value.LoadOrientation == WeldeFen.Base.Analysis.Loads.LoadOrientation.Global)
            {
                if (Vector3d.XAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.GlobalXComponentType;
                }
                else if (Vector3d.YAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.GlobalYComponentType;
                }
                else if (Vector3d.ZAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.GlobalZComponentType;
                }
                else
                {
                    _importContainer.WarningMessages.Add($"LoadDirection of MemberLoad {iMemberLoad.Number} could not be converted. Direction was not one of the main directions (x,y,z). GlobalX was used instead");
                    return LoadDirectionType.GlobalXComponentType;
                }
            }
            else if (iMemberLoad.Value.LoadOrientation == WeldeFen.Base.Analysis.Loads.LoadOrientation.Local)
            {
                if (Vector3d.XAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.LocalXType;
                }
                else if (Vector3d.YAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.LocalYType;
                }
                else if (Vector3d.ZAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.LocalZType;
                }
                else
                {
                    _importContainer.WarningMessages.Add($"LoadDirection of MemberLoad {iMemberLoad.Number} could not be converted. Direction was not one of the main directions (x,y,z). LocalX was used instead");
                    return LoadDirectionType.LocalXType;
                }
            }
            else if (iMemberLoad.Value.LoadOrientation == WeldeFen.Base.Analysis.Loads.LoadOrientation.Projected)
            {
                if (Vector3d.XAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.ProjectedXType;
                }
                else if (Vector3d.YAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.ProjectedYType;
                }
                else if (Vector3d.ZAxis.IsParallelTo(iMemberLoad.Value.Magnitude) != 0)
                {
                    return LoadDirectionType.ProjectedZType;
                }
                else
                {
                    _importContainer.WarningMessages.Add($"LoadDirection of MemberLoad {iMemberLoad.Number} could not be converted. Direction was not one of the main directions (x,y,z). ProjectedX was used instead");
                    return LoadDirectionType.ProjectedXType;
                }
            }
            else
            {
                _importContainer.WarningMessages.Add($"LoadDirection of MemberLoad {iMemberLoad.Number} could not be converted. LocalX was used instead");
                return LoadDirectionType.LocalXType;
            }
        }

        /// <summary>
        /// Copies X, Y and Z of the vector into a new RFEM Point3D.
        /// </summary>
        private Point3D ToRFEMPoint(Vector3d vector)
        {
            var point = new Point3D();
            point.X = vector.X;
            point.Y = vector.Y;
            point.Z = vector.Z;
            return point;
        }
        #endregion

        #region NodalSupports, Surfaces, Members

        /// <summary>
        /// Creates one RFEM nodal support per container support, listing its nodes by number; the
        /// six values Rx to Mz are copied unchanged into the support and restraint constants.
        /// </summary>
        private void ConvertNodalSupports()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.NodalSupports.Values)
            {
                var rNodalSupport = new NodalSupport();
                rNodalSupport.No = item.Number;
                rNodalSupport.Comment = item.Value.Comment ?? "";
                var nodesList = new List<int>();

                foreach (var node in item.Value.Nodes)
                {
                    // Node GUIDs resolve to the numbers given to RFEM nodes in ConvertNodes.
                    nodesList.Add(_importContainer.AnalysisModel.Objects.Nodes.GetByGuid(node.Id).Number);
                }

                if (Helper.ConvertListToString(nodesList, out string nodesString))
                {
                    rNodalSupport.NodeList = nodesString;
                }
                rNodalSupport.SupportConstantX = item.Value.Rx;
                rNodalSupport.SupportConstantY = item.Value.Ry;
                rNodalSupport.SupportConstantZ = item.Value.Rz;
                rNodalSupport.RestraintConstantX = item.Value.Mx;
                rNodalSupport.RestraintConstantY = item.Value.My;
                rNodalSupport.RestraintConstantZ = item.Value.Mz;

                _rNodalSupports.Add(rNodalSupport);
            }
        }

        /// <summary>
        /// Each surface is bounded by the numbers of its reference lines and takes its material
        /// number and a constant thickness from the container.
        /// </summary>
        private void ConvertSurfaces()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.Surfaces.Values)
            {
                var rSurface = new Surface();
                rSurface.No = item.Number;

                var refLinesList = new List<int>();

                foreach (var refline in item.Value.RefLines)
                {
                    refLinesList.Add(_importContainer.AnalysisModel.Objects.RefLines.GetByGuid(refline.Id).Number);
                }

                if (Helper.ConvertListToString(refLinesList, out string lineString))
                {
                    rSurface.BoundaryLineList = lineString;
                }

                // The material number found here matches the RFEM material written by
                // ConvertMaterials, because both come from the same container Number.
                var mat = _importContainer.AnalysisModel.Objects.Materials.GetByGuid(item.Value.Material.Id);

                rSurface.MaterialNo = mat.Number;
                rSurface.Thickness = new SurfaceThickness();
                rSurface.Thickness.Type = SurfaceThicknessType.ConstantThicknessType;
                rSurface.Thickness.Constant = item.Value.Thickness;
                rSurface.Comment = item.Value.Comment ?? "";
                
                _rSurfaces.Add(rSurface);
            }
        }

        /// <summary>
        /// Each member sits on the RFEM line numbered like its reference line and uses its cross
        /// section's number as the start section. The rotation is written as an angle, and the two
        /// effective length factors are kept alongside for SetEffectiveLengths during the write
        /// loop.
        /// </summary>
        private void ConvertMembers()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.Members.Values)
            {
                var rMember = new Member();
                rMember.No = item.Number;
                rMember.Comment = item.Value.Comment ?? "";
                var refLine = _importContainer.AnalysisModel.Objects.RefLines.GetByGuid(item.Value.RefLine.Id);

                rMember.LineNo = refLine.Number;

                var crossSection = _importContainer.AnalysisModel.Objects.CrossSections.GetByGuid(item.Value.CrossSection.Id);

                rMember.StartCrossSectionNo = crossSection.Number;
                rMember.Rotation = new Rotation();
                rMember.Rotation.Type = RotationType.Angle;
                rMember.Rotation.Angle = item.Value.Rotation;

                MemberEffectiveLengths effectiveLengths = new MemberEffectiveLengths();
                effectiveLengths.FactorY = item.Value.k_0y;
                effectiveLengths.FactorZ = item.Value.k_0z;

                _rMembers.Add((rMember, effectiveLengths));
            }
        }

        #endregion

        #region CrossSections, Materials

        /// <summary>
        /// Builds one RFEM cross section per container section, with a description derived from its
        /// type and dimensions and its material referenced by number.
        /// </summary>
        private void ConvertCrossSections()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.CrossSections.Values)
            {
                var crossSection = new CrossSection();
                crossSection.No = item.Number;
                crossSection.Description = CreateRFEMCrossSectionName(item.Value);
                crossSection.Comment = item.Value.Comment;
                crossSection.MaterialNo = _importContainer.AnalysisModel.Objects.Materials.GetByGuid(item.Value.Material.Id).Number;
                _rCrossSections.Add(crossSection);
                
            }
        }

        /// <summary>
        /// Turns a container section into an RFEM description string by type. The TS and box
        /// descriptions scale each dimension by 1000 with invariant formatting, so a height of 0.3
        /// becomes 300 and decimals use a point regardless of culture.
        /// </summary>
        private string CreateRFEMCrossSectionName(WeldeFen.Base.CrossSection.ICrossSection iCrossSection)
        {
            if (iCrossSection is CrossSectionCircle || iCrossSection is CrossSectionUZ)
            {
                return iCrossSection.Name;
            }
            else if (iCrossSection is CrossSectionTS cTS)
            {
                return FormattableString.Invariant($"TS {cTS.Height * 1000}/{cTS.FlangeWidth * 1000}/{cTS.FlangeThickness * 1000}/{cTS.WebThickness * 1000}");
            }
            else if (iCrossSection is CrossSectionRHS || iCrossSection is CrossSectionSHS)
            {
                return iCrossSection.Name + " | Ruukki";
            }
            else if (iCrossSection is CrossSectionCHS)
            {
                // The first five characters of the name are dropped and the rest is lowercased
                // before the suffix; a name shorter than five characters makes Substring throw.
                return "CHS " + iCrossSection.Name.Substring(5).ToLower() + " | Ruukki";
            }
            else if (iCrossSection is CrossSectionI cI)
            {
                if (cI.Name.StartsWith("IPE") || cI.Name.StartsWith("HEA") || cI.Name.StartsWith("HEB") || cI.Name.StartsWith("HEM"))
                {
                    return $"{iCrossSection.Name.Substring(0, 3)} {iCrossSection.Name.Substring(3)}";
                }
                else if (cI.Name.StartsWith("I"))
                {
                    return iCrossSection.Name;
                }
            }
            else if (iCrossSection is CrossSectionWQ cWQ)
            {
                // The fourth field is the top flange width minus two web thicknesses; a top flange
                // of 0.4 with webs of 0.01 gives about 380. The last two fields are fixed at 0.
                return FormattableString.Invariant($"BOX(A) {cWQ.BottomFlangeWidth * 1000}/{cWQ.BottomFlangeThickness * 1000}/{cWQ.WebThickness * 1000}/{(cWQ.TopFlangeWidth - cWQ.WebThickness * 2) * 1000}/{cWQ.Height * 1000}/{cWQ.TopFlangeWidth * 1000}/{cWQ.TopFlangeThickness * 1000}/0/0");
            }
            else if (!(iCrossSection is CrossSectionRectangle))
            {
                // Any type not matched above, other than Rectangle, adds a warning and then shares
                // the rectangle description.
                _importContainer.WarningMessages.Add($"CrossSection {iCrossSection.Name} could not be converted. Rectangle was used instead");
            }
            // The rectangle (and fallback) description is width/height scaled by 1000, for example
            // width 0.3 and height 0.5 give "Rectangle 300/500".
            return FormattableString.Invariant($"Rectangle {iCrossSection.GetWidth() * 1000}/{iCrossSection.GetHeight() * 1000}");
        }

        /// <summary>
        /// Each material is written under its container number with a description derived from its
        /// name.
        /// </summary>
        private void ConvertMaterials()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.Materials.Values)
            {
                var material = new Material();
                material.No = item.Number;
                material.Description = CreateRFEMMaterialName(item.Value.Name);
                material.Comment = item.Value.Comment ?? "";
                _rMaterials.Add(material);
            }
        }

        private string CreateRFEMMaterialName(string name)
        {
            // Names starting with "C" (for example "C30/37") are taken as concrete grades and
            // copied into the description unchanged.
            if (name.StartsWith("C"))
            {
                return "Concrete " + name + " | EN 1992-1-1:2004/A1:2014";
            }
            else if (name.StartsWith("S"))
            {
                // Only characters two to four are kept, so 'S355J2' yields '355'; a name starting
                // with 'S' but shorter than four characters makes Substring throw.
                return "Steel S " + name.Substring(1, 3) + " | EN 10025-2:2004-11";
            }
            else
            {
                // A name starting with neither letter gets a fixed concrete grade with a warning,
                // so the material still exists for the sections and surfaces that reference it by
                // number.
                _importContainer.WarningMessages.Add($"Material {name} could not be converted. C30/37 was used instead");
                return "Concrete C30/37 | EN 1992-1-1:2004/A1:2014";
            }
        }

        #endregion

        #region RefLines, Nodes

        /// <summary>
        /// Each reference line becomes an RFEM line whose node list holds the numbers of its nodes
        /// in the container's order; if the helper fails, NodeList stays unset.
        /// </summary>
        private void ConvertRefLines()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.RefLines.Values)
            {
                var line = new Line();
                line.No = item.Number;
                var nodesList = new List<int>();

                foreach (var node in item.Value.Nodes)
                {
                    nodesList.Add(_importContainer.AnalysisModel.Objects.Nodes.GetByGuid(node.Id).Number);
                }

                if (Helper.ConvertListToString(nodesList, out string nodesString))
                {
                    line.NodeList = nodesString;
                }

                line.Comment = item.Value.Comment ?? "";
                _rLines.Add(line);
            }
        }

        /// <summary>
        /// Nodes keep the container location as Cartesian coordinates and the container Number,
        /// which is what the node references of lines and supports resolve to.
        /// </summary>
        private void ConvertNodes()
        {
            foreach (var item in _importContainer.AnalysisModel.Objects.Nodes.Values)
            {
                var node = new Node();
                node.X = item.Value.Location.X;
                node.Y = item.Value.Location.Y;
                node.Z = item.Value.Location.Z;

                node.CS = CoordinateSystemType.Cartesian;
                node.IsGenerated = false;
                node.Type = NodeType.Standard;
                node.No = item.Number;
                node.Comment = item.Value.Comment ?? "";

                _rNodes.Add(node);
            }
        }

        #endregion
    }
}
