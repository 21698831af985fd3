/*
 * Converts a WeldeFen analysis model held in an ImportContainer into a Karamba structural model,
 * analyzes it, optimizes member cross sections, and writes the results and chosen sections back
 * into the WeldeFen model. CreateKarambaGeometry builds the model in dependency order: materials,
 * then cross sections, beams, supports and loads, then assembly and beam sets. AnalyzeModel,
 * OptimizeModel and OptimizeTruss store their output in KarambaModelWithResults. GetMemberResults,
 * GetUtilizationOfMembers and GetCrossSectionFromKarambaModel then read that stored model. Across
 * these steps, elements, beam sets, loads and result lookups are tied together by element ids of
 * the form "no.{member number}". Most steps that call Karamba take a license first and unload it
 * at the end.
 */
using System;
using Karamba.CrossSections;
using Karamba.Elements;
using Karamba.Loads;
using Karamba.Materials;
using Karamba.Models;
using Karamba.Supports;
using Karamba.Utilities;
using KarambaCommon;
using System.Collections.Generic;
using Karamba.Geometry;
using System.Linq;
using Karamba.Licenses;
using Rhino.Geometry;
using System.Drawing;
using Karamba.Results;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Material;
using WeldeFen.Base.General;
using WeldeFen.Base.Results;
using WeldeFen.Base.Enums;
using System.Globalization;

namespace WeldeFen.KarambaLink.Backend
{
    /// <summary>
    /// Instance state is filled by CreateKarambaGeometry and read by every later method, so that
    /// method has to run first. The same instance then carries the model through analysis,
    /// optimization and result extraction.
    /// </summary>
    public class KarambaLink
    {
        /// <summary>
        /// Holds the source model and also receives the output: the assembled Karamba model,
        /// warning messages and load-case results are written back into it.
        /// </summary>
        private ImportContainer _importContainer;

        /// <summary>
        /// Created in CreateKarambaGeometry. AnalyzeModel and OptimizeModel call its Algorithms, so
        /// those methods need geometry to have been built first.
        /// </summary>
        public Toolkit k3d { get; set; }

        private MessageLogger _kLogger;

        /// <summary>
        /// Set by AnalyzeModel and replaced by every OptimizeModel call, so result readers and
        /// OptimizeTruss work on whichever model was stored last.
        /// </summary>
        public Model KarambaModelWithResults { get; private set; }

        public Model KarambaModel { get; private set; }

        /// <summary>
        /// Static and shared by all instances; filled lazily on the first read of CroSecCatalogue.
        /// </summary>
        private static CroSecCatalogue _croSecCatalogue;
        /// <summary>
        /// Karamba sections keyed by the Guid of the WeldeFen cross section; CreateKarambaBeams
        /// looks up each member's section here.
        /// </summary>
        private readonly Dictionary<Guid, CroSec> _kCrossSections = new Dictionary<Guid, CroSec>();
        /// <summary>
        /// Keyed by WeldeFen material Id. Cross sections look up their material here, so materials
        /// must be created before cross sections.
        /// </summary>
        private readonly Dictionary<Guid, FemMaterial> _kMaterials = new Dictionary<Guid, FemMaterial>();
        /// <summary>
        /// Each entry pairs the element id "no.{member number}" with its builder beam. The list
        /// order is the order in which ids are passed to the result solvers, and result arrays are
        /// read back by that same index.
        /// </summary>
        private readonly List<(string, BuilderBeam)> _kBeams = new List<(string, BuilderBeam)>();
        private readonly List<Support> _kSupports = new List<Support>();
        /// <summary>
        /// Gets one entry set per load case and a further set for each case inside every
        /// combination; each load is tagged with its group name, "LC{n}" or "CO{n}".
        /// </summary>
        private readonly List<Load> _kLoads = new List<Load>();

        public static CroSecCatalogue CroSecCatalogue
        {
            get
            {
                // On first access, the table at the relative path
                // CrossSections\CrossSectionValues.bin is read under a temporary license and
                // placed in a new catalogue. Later reads, from any instance, return that same
                // catalogue.
                if (_croSecCatalogue == null)
                {
                    License.getLicense("", "");
                    var result = new Toolkit().CroSec.ReadCrossSectionTable("CrossSections\\CrossSectionValues.bin", out _);
                    _croSecCatalogue = new CroSecCatalogue();
                    _croSecCatalogue.AddCroSections(result.crosecs);
                    License.unload();
                }
                return _croSecCatalogue;
            }
        }

        /// <summary>
        /// Each step needs the one before it: cross sections look up materials, beams look up cross
        /// sections, loads reference the beam ids, and beam sets are added to the assembled
        /// KarambaModel, so they come after AssembleModel.
        /// </summary>
        public void CreateKarambaGeometry(ImportContainer importContainer)
        {
            License.licensePath();
            License.getLicense("", "");
            _importContainer = importContainer;

            k3d = new Toolkit();
            _kLogger = new MessageLogger();
            CreateKarambaMaterials();
            CreateKarambaCrossSections();
            CreateKarambaBeams();
            CreateKarambaSupports();
            CreateKarambaLoads();

            // Only the builder beams go into assembly; the id half of each pair stays in _kBeams
            // for later result lookups. The assembled model is stored both in the container and in
            // KarambaModel.
            _importContainer.Karambamodel = k3d.Model.AssembleModel(_kBeams.Select(b => b.Item2).ToList(), _kSupports, _kLoads, out var info, out var mass, out var cog, out var message, out var warning);
            KarambaModel = _importContainer.Karambamodel;
            CreateKarambaBeamSets();
            License.unload();
        }

        private void CreateKarambaBeamSets()
        {
            // Each WeldeFen set of members becomes an ElemSet named after the set. It lists the
            // members as "no.{number}", the same ids the beams got, so OptiCroSec can address the
            // set by its name.
            foreach (var value in _importContainer.AnalysisModel.Objects.SetsOfMembers.Values)
            {
                ElemSet elemSet = new ElemSet(value.Value.Name,0.001);
                foreach(var member in value.Value.Members)
                {
                    // The set stores members by Guid, so each one is resolved to its member entry
                    // to get the number used in the element id.
                    elemSet.elem_ids.Add(String.Format("no.{0}", _importContainer.AnalysisModel.Objects.Members.GetByGuid(member.Id).Number));
                }
                KarambaModel.beamsets.Add(elemSet);
            }
        }

        /// <summary>
        /// Each load case is emitted once with factor 1 under "LC{n}". Then, for every combination,
        /// each of its cases is emitted again under "CO{n}", scaled by that case's factor. For
        /// example, CO2 made of LC1×1.35 and LC3×1.5 adds LC1's loads at 1.35 and LC3's at 1.5, all
        /// named CO2.
        /// </summary>
        private void CreateKarambaLoads()
        {
            foreach (var value in _importContainer.AnalysisModel.Loads.LoadCases.Values)
            {
                SetLoadCaseLoads(value.Value,String.Format("LC{0}",value.Number), 1);
            }

            foreach (var value in _importContainer.AnalysisModel.Loads.LoadCombinations.Values)
            {
                foreach(var loadInfo in value.Value.CaseInformation)
                {
                    SetLoadCaseLoads(loadInfo.LoadCase, String.Format("CO{0}", value.Number), loadInfo.Factor);
                }
                
            }

        }

        /// <summary>
        /// Only constant member loads and self weight are converted; member loads of any other type
        /// are skipped without a warning. A constant load on several members becomes one Karamba
        /// load per member.
        /// </summary>
        private void SetLoadCaseLoads(LoadCase loadCase, string name,double factor)
        {
            foreach (var memberload in loadCase.LoadContainer.MemberLoads.Values)
            {
                if (memberload.Value.MemberLoadType == MemberLoadType.Constant)
                {
                    // Vector3d is a struct, so direction is a copy. Unitize normalizes only the
                    // copy, while Magnitude keeps its length for the load value below.
                    var direction = memberload.Value.Magnitude;
                    direction.Unitize();
                    var kDirection = GetLoadOrientation(memberload.Value.LoadOrientation);
                    foreach (var member in memberload.Value.Members)
                    {
                        // Worked example: Magnitude (0,0,-5000) with factor 1.35 gives direction
                        // (0,0,-1) and value 5000 × 0.001 × 1.35 = 6.75. The element id must match
                        // the id given in CreateKarambaBeams, or the load attaches to nothing.
                        _kLoads.Add(k3d.Load.ConstantForceLoad(ToVector3(direction), memberload.Value.Magnitude.Length * 0.001d * factor, 0, 1, kDirection, name,
                            $"no.{_importContainer.AnalysisModel.Objects.Members.GetByGuid(member.Id).Number}"));
                    }
                }
            }

            if (loadCase.SelfWeightActive)
            {
                // Self weight becomes one gravity load per load group, whose vector is
                // SelfWeightFactor scaled by the group factor.
                _kLoads.Add(k3d.Load.GravityLoad(ToVector3(loadCase.SelfWeightFactor * factor), name));
            }
        }

        private Karamba.Loads.LoadOrientation GetLoadOrientation(WeldeFen.Base.Analysis.Loads.LoadOrientation loadOrientation)
        {
            // Orientation values not listed here fall back to global.
            switch (loadOrientation)
            {
                case Base.Analysis.Loads.LoadOrientation.Global:
                    return Karamba.Loads.LoadOrientation.global;
                case Base.Analysis.Loads.LoadOrientation.Local:
                    return Karamba.Loads.LoadOrientation.local;
                case Base.Analysis.Loads.LoadOrientation.Projected:
                    return Karamba.Loads.LoadOrientation.proj;
                default:
                    return Karamba.Loads.LoadOrientation.global;
            }
        }

        private Vector3 ToVector3(Vector3d v)
        {
            // Copies the components from Rhino's vector type into Karamba's vector type, which the
            // Karamba load and beam calls take.
            return new Vector3(v.X, v.Y, v.Z);
        }

        public void AnalyzeModel()
        {
            License.getLicense("", "");
            // Works on KarambaModel as built by CreateKarambaGeometry. The availability check runs
            // before the result is stored as KarambaModelWithResults.
            var result = k3d.Algorithms.AnalyzeThI(KarambaModel, out var initialStress, out var compressionForce, out var tensionForce, out var messages);
            result.check_results_availability();
            KarambaModelWithResults = result;
            License.unload();
        }

        public void OptimizeModel(List<CroSec> croSecs,List<string> elemIds,List<string> beamSetIds,Model karambaModel, double targetUtil)
        {
            // Returns without taking a license when both id lists are null or both are empty.
            // OptimizeTruss always passes non-null lists, so its diagonal and vertical calls skip
            // optimization when no member carries the matching comment.
            if((elemIds == null && beamSetIds == null) || (elemIds.Count == 0 && beamSetIds.Count == 0))
            {
                return;
            }

            License.getLicense("", "");
            // Besides the model, the candidate list, the two id lists and targetUtil, every
            // numeric and boolean argument is fixed. The returned model replaces
            // KarambaModelWithResults whatever model was passed in.
            var result = k3d.Algorithms.OptiCroSec(karambaModel, croSecs, out _, out _, out var message,100,
                targetUtil,5,-1,10,false,true, elemIds,beamSetIds,1,1,false);

            KarambaModelWithResults = result;
            if (message != "")
            {
                // A non-empty optimizer message is kept as a warning instead of being raised.
                _importContainer.WarningMessages.Add(message);
            }
            License.unload();
        }

        public List<(double, MemberBase)> GetUtilizationOfMembers()
        {
            var utilResults = new List<(double, MemberBase)>();

            // Utilization is computed for the fixed load group "CO1" only. Unlike the other
            // Karamba calls here, this one runs without taking a license.
            Utilization_Beam.solve(KarambaModelWithResults, _kBeams.Select(b => b.Item1).ToList(),
                new List<Guid>(), "CO1", 10, false, 1, 1, false, true, out var results, out _);

            int j = 0;
            foreach (var s in _kBeams.Select(b => b.Item1))
            {
                // results.util is read at the same index as the id list built from _kBeams, so the
                // j-th value belongs to the j-th beam. Substring(3) strips the "no." prefix, so
                // "no.12" gives member number 12.
                utilResults.Add((results.util[j], _importContainer.AnalysisModel.Objects.Members[int.Parse(s.Substring(3))].Value));
                j++;
            }

            return utilResults;
        }


        // Getting loadproperties over a chosen setofmembers for the time being will be ignored.
        public void GetMemberResults(LoadGroupType loadGroupType)
        {
            // Collects the load groups of the requested type, each with the name its loads were
            // given in SetLoadCaseLoads. Any other type unloads the license and returns without
            // results.
            License.getLicense("", "");
            var loads = new List<(string,LoadGroup)>();

            if (loadGroupType == LoadGroupType.LoadCase)
            {
                foreach (var lc in _importContainer.AnalysisModel.Loads.LoadCases.Values)
                {
                    loads.Add((String.Format("LC{0}",lc.Number),lc.Value));
                }
            }
            else if (loadGroupType == LoadGroupType.LoadCombination)
            {
                foreach (var lc in _importContainer.AnalysisModel.Loads.LoadCombinations.Values)
                {
                    loads.Add((String.Format("CO{0}", lc.Number), lc.Value));
                }
            }
            else
            {
                License.unload();
                return;
            }

            foreach (var ld in loads)
            {
                // d is the number of sample points per element passed to BeamForces.solve, and
                // also the divisor used for the sample positions below.
                int d = 12;
                List<List<List<List<double>>>> results = new List<List<List<List<double>>>>();
                // Results are indexed [0][beam][sample][component], and the beam index follows the
                // order of the id list taken from _kBeams.
                BeamForces.solve(KarambaModelWithResults, _kBeams.Select(b => b.Item1).ToList(), ld.Item1, 100, d, out results);
                CaseResults caseResults = GetOrCreateCaseResult(ld.Item2.Id, loadGroupType);

                for (int i = 0; i < _kBeams.Count; i++)
                {
                    // The number after the dot identifies the member: "no.7".Split('.')[1] gives
                    // "7".
                    var elemNum = Int32.Parse(_kBeams[i].Item1.Split('.')[1]);
                    MemberBase member = _importContainer.AnalysisModel.Objects.Members[elemNum].Value;
                    MemberInternalForces memberInternalForces = new MemberInternalForces(member, ld.Item2);
                    double elementLength = member.GetLength();

                    for (var j = 0; j < results[0][i].Count; j++)
                    {
                        // Order : N, Vy, Vz, T, My, Mz
                        var memberResult = results[0][i][j];
                        // Each component is scaled by 1000. Position is j/(d-1) times the member
                        // length; the cast to double comes before the division, so the result is
                        // not integer-truncated to 0. Example: length 5.5 and d = 12 give position
                        // 0.5 for j = 1 and 5.5 for j = 11.
                        memberInternalForces.Add(new MemberInternalForce(memberResult[0] * 1000,
                            memberResult[1] * 1000,
                            memberResult[2] * 1000,
                            memberResult[3] * 1000,
                            memberResult[4] * 1000,
                            memberResult[5] * 1000,
                            (double)j * 1 / (d - 1) * elementLength));
                    }
                    // Any earlier forces stored for this member under the same case are
                    // overwritten.
                    caseResults.MemberInternalForces[member.Id] = memberInternalForces;
                }
            }
            License.unload();
        }

        /// <summary>
        /// Returns the existing results entry for the load case or combination, or inserts and
        /// returns a new one. Any other group type yields null.
        /// </summary>
        private CaseResults GetOrCreateCaseResult(Guid id,LoadGroupType loadGroupType)
        {
            switch (loadGroupType)
            {
                case LoadGroupType.LoadCase:
                    if (_importContainer.AnalysisModel.Results.LoadCases.ContainsKey(id))
                    {
                        return _importContainer.AnalysisModel.Results.LoadCases[id];
                    }
                    else
                    {
                        var caseResult = new CaseResults();
                        _importContainer.AnalysisModel.Results.LoadCases.Add(id, caseResult);
                        return caseResult;
                    }

                case LoadGroupType.LoadCombination:
                    if (_importContainer.AnalysisModel.Results.LoadCombinations.ContainsKey(id))
                    {
                        return _importContainer.AnalysisModel.Results.LoadCombinations[id];
                    }
                    else
                    {
                        var caseResult = new CaseResults();
                        _importContainer.AnalysisModel.Results.LoadCombinations.Add(id, caseResult);
                        return caseResult;
                    }

                default:
                    return null;
            }
        }

        private void CreateKarambaSupports()
        {
            // Each node of a nodal support becomes its own Karamba support. A component is fixed
            // only when its value equals -1; any other value leaves it free. The flags follow the
            // order Rx, Ry, Rz, Mx, My, Mz.
            foreach (var nodalSupport in _importContainer.AnalysisModel.Objects.NodalSupports.Values)
            {
                foreach (var node in nodalSupport.Value.Nodes)
                {
                    var point = node.Location;
                    _kSupports.Add(k3d.Support.Support(new Point3(point.X, point.Y, point.Z),
                        new List<bool>()
                        {
                            nodalSupport.Value.Rx == -1,
                            nodalSupport.Value.Ry == -1,
                            nodalSupport.Value.Rz == -1,
                            nodalSupport.Value.Mx == -1,
                            nodalSupport.Value.My == -1,
                            nodalSupport.Value.Mz == -1
                        }));
                }
            }
        }

        private void CreateKarambaBeams()
        {
            foreach (var member in _importContainer.AnalysisModel.Objects.Members.Values)
            {
                // Only straight two-node members can be converted. Members with more nodes are
                // skipped with a warning, so they have no beam, loads or results.
                if (member.Value.RefLine.Nodes.Count > 2)
                {
                    _importContainer.WarningMessages.Add($"Member no. {member.Number} had more than 2 nodes. Couldn't convert to karamba");
                    continue;
                }

                var startLocation = member.Value.RefLine.Nodes[0].Location;
                var endLocation = member.Value.RefLine.Nodes[1].Location;
                var beamline = new Line3(new Point3(startLocation.X, startLocation.Y, startLocation.Z),
                    new Point3(endLocation.X, endLocation.Y, endLocation.Z));
               

                // The member's cross section must already be in _kCrossSections, or the indexer
                // throws KeyNotFoundException. The start plane's Z axis is passed as the
                // orientation vector, and only the first beam returned is used.
                var beams = k3d.Part.LineToBeam(beamline, $"no.{member.Number}", _kCrossSections[member.Value.CrossSection.Id], _kLogger,
                    out _, true, 5E-3, new List<Vector3>() { ToVector3(member.Value.StartPlane.ZAxis) },null, null, true, true);

                ((BuilderElementStraightLine)beams[0]).BucklingLength_Set(BuilderElementStraightLine.BucklingDir.bklZ,
                    member.Value.k_0z * member.Value.GetLength());

                ((BuilderElementStraightLine)beams[0]).BucklingLength_Set(BuilderElementStraightLine.BucklingDir.bklY,
                    member.Value.k_0y * member.Value.GetLength());

                // The id "no.{number}" is the key that loads, beam sets, optimizer id lists and
                // result parsing all rely on.
                _kBeams.Add((elementID : $"no.{member.Number}", beams[0]));
            }
        }

        

        private void CreateKarambaMaterials()
        {
            // Every material becomes an isotropic Karamba material with the same shear modulus in
            // both slots. Weight per volume is Rhoo × 9.81 / 1000; for example, Rhoo 7850 gives
            // 77.0085.
            foreach (var kvp in _importContainer.AnalysisModel.Objects.Materials)
            {
                FemMaterial kMaterial;
                if(kvp.Value.Value is MaterialConcrete)
                {
                    var concreteMaterial = kvp.Value.Value as MaterialConcrete;
                    // Stiffness and strength values are scaled by 1E-3 before being passed on, the
                    // same factor as in the steel branch.
                    var shearModulus = concreteMaterial.GetShearModulus() * 1E-3;
                    kMaterial = new FemMaterial_Isotrop(
                        "Concrete",concreteMaterial.Name,
                        concreteMaterial.E * 1E-3, shearModulus,shearModulus,concreteMaterial.Rhoo * 9.81 /1000,
                        concreteMaterial.f_ctk_095 * 1E-3,concreteMaterial.f_ck * 1E-3 ,FemMaterial.FlowHypothesis.huber_mises_hencky,1E-6 * 10.5,Color.Black);
                }
                else if(kvp.Value.Value is MaterialSteel)
                {
                    var steelMaterial = kvp.Value.Value as MaterialSteel;
                    double shearModulus = steelMaterial.GetShearModulus() * 1E-3;
                    // Steel gets a symmetric strength pair, +f_yk and -f_yk, both scaled by 1E-3.
                    kMaterial = new FemMaterial_Isotrop(
                        "Steel", steelMaterial.Name,
                        steelMaterial.E *1E-3, shearModulus,shearModulus,steelMaterial.Rhoo * 9.81 / 1000,
                        steelMaterial.f_yk * 1E-3,-steelMaterial.f_yk*1E-3, FemMaterial.FlowHypothesis.huber_mises_hencky, 1E-6 * 12, Color.Black);
                }
                else
                {
                    // Materials of unrecognized types get fixed steel values instead, with a
                    // warning. Here the shear modulus is 210E9 / 2.4 × 1E-3 = 87.5E6.
                    double shearModulus = 210E9 / 2.4 * 1E-3;
                    kMaterial = new FemMaterial_Isotrop(
                        "Steel", "S355",
                        210E9* 1E-3, shearModulus, shearModulus, 77.0085 , 
                        355 * 1E3, -355 * 1E3, FemMaterial.FlowHypothesis.huber_mises_hencky, 1E-6 * 12, Color.Black);
                    _importContainer.WarningMessages.Add("Material: " + kvp.Value.Value.Name + " couldn't be converted to karamba material. Steel S355 material was used instead");
                }
                // Dictionary.Add throws ArgumentException if two materials share an Id.
                _kMaterials.Add(kvp.Value.Value.Id, kMaterial);
            }
        }

        private void CreateKarambaCrossSections()
        {
            var crosecs = k3d.CroSec.ReadCrossSectionTable("CrossSections\\CrossSectionValues.bin", out _);
            foreach (var kvp in _importContainer.AnalysisModel.Objects.CrossSections)
            {
                CroSec karambaCrossSection;

                if (kvp.Value.Value is CrossSectionRectangle)
                {
                    var rectangle = kvp.Value.Value as CrossSectionRectangle;
                    // Equal top and bottom widths make the trapezoid a rectangle. Dimensions are
                    // scaled by 100, so Height 0.3 becomes 30.
                    karambaCrossSection =
                        new CroSec_Trapezoid("base", rectangle.Name,"Finland",Color.Black,
                            _kMaterials[rectangle.Material.Id], rectangle.Height * 100, rectangle.Width * 100, rectangle.Width * 100);
                }
                else if (kvp.Value.Value is CrossSectionSHS)
                {
                    var shs = kvp.Value.Value as CrossSectionSHS;
                    // Invariant culture keeps '.' as the decimal separator. Height 0.08 and
                    // Thickness 0.004 give "4.0" and the name "SHSC80x4.0".
                    var thickness = (shs.Thickness * 1000).ToString("0.0", CultureInfo.InvariantCulture);
                    var name = $"SHSC{Math.Round(shs.Height * 1000, 6).ToString(CultureInfo.InvariantCulture)}x{thickness}";
                    // The catalogue instance is shared and static, so each section takes its own
                    // copy before setMaterial.
                    karambaCrossSection = CroSecCatalogue.CroSections["SHSC"]["UK"][name].Clone();
                    karambaCrossSection.setMaterial(_kMaterials[shs.Material.Id]);
                }
                else if(kvp.Value.Value is CrossSectionRHS)
                {
                    var rhs = kvp.Value.Value as CrossSectionRHS;
                    var thickness = (rhs.Thickness * 1000).ToString("0.0", CultureInfo.InvariantCulture);
                    // Height 0.1, Width 0.05 and Thickness 0.005 give "RHSC100x50x5.0". Rounding
                    // to 6 digits removes floating-point tails such as 99.99999999999999 before
                    // formatting.
                    var name = $"RHSC{Math.Round(rhs.Height * 1000, 6).ToString(CultureInfo.InvariantCulture)}x{Math.Round(rhs.Width * 1000, 6).ToString(CultureInfo.InvariantCulture)}x{thickness}";
                    karambaCrossSection = CroSecCatalogue.CroSections["RHSC"]["UK"][name].Clone();
                    karambaCrossSection.setMaterial(_kMaterials[rhs.Material.Id]);
                }
                else if(kvp.Value.Value is CrossSectionCHS)
                {
                    var chs = kvp.Value.Value as CrossSectionCHS;
                    var thickness = (chs.Thickness * 1000).ToString("0.0", CultureInfo.InvariantCulture);
                    // Diameter 0.0889 and Thickness 0.0032 give "CHSC88.9x3.2".
                    var name = $"CHSC{Math.Round(chs.Diameter * 1000, 6).ToString(CultureInfo.InvariantCulture)}x{thickness}";
                    karambaCrossSection = CroSecCatalogue.CroSections["CHSC"]["UK"][name].Clone();
                    karambaCrossSection.setMaterial(_kMaterials[chs.Material.Id]);
                }
                    
                else if(kvp.Value.Value is CrossSectionI I)
                {
                    // The name prefix picks the catalogue family, and the WeldeFen name is used
                    // unchanged as the key. Names starting with none of IPE, HEA or HEB get IPE100
                    // with a warning.
                    var name = I.Name;
                    if (name.StartsWith("IPE"))
                    {
                        karambaCrossSection = CroSecCatalogue.CroSections["IPE"]["UK"][name].Clone();
                    }
                    else if(name.StartsWith("HEA"))
                    {
                        karambaCrossSection = CroSecCatalogue.CroSections["HEA"]["UK"][name].Clone();
                    }
                    else if(name.StartsWith("HEB"))
                    {
                        karambaCrossSection = CroSecCatalogue.CroSections["HEB"]["UK"][name].Clone();
                    }
                    else
                    {
                        karambaCrossSection = CroSecCatalogue.CroSections["IPE"]["UK"]["IPE100"].Clone();
                        _importContainer.WarningMessages.Add("CrossSection: " + kvp.Value.Value.Name + " couldn't be converted to karamba Cross section. IPE100 was used instead");
                    }
                    karambaCrossSection.setMaterial(_kMaterials[I.Material.Id]);
                }
                else
                {
                    // Unrecognized section types get a fixed trapezoid with a warning, so every
                    // cross section still has an entry for CreateKarambaBeams.
                    karambaCrossSection = new CroSec_Trapezoid("base", "Dummy", "Finland", Color.Black, _kMaterials[kvp.Value.Value.Material.Id],100,100,100);
                    _importContainer.WarningMessages.Add("CrossSection: "+kvp.Value.Value.Name+" couldn't be converted to karamba Cross section. Rectangle 1000/1000 was used instead");
                }

                // Keyed by the section's Guid; CreateKarambaBeams reads it through the member's
                // CrossSection.Id.
                _kCrossSections.Add(kvp.Value.Guid, karambaCrossSection);
            }
        }

        /// <summary>
        /// Maps each Karamba element's section, after optimization, back onto the WeldeFen member
        /// with the same number. Name lookups share one dictionary, so sections created along the
        /// way are reused by later members.
        /// </summary>
        public void GetCrossSectionFromKarambaModel(AnalysisModel am)
        {
            Dictionary<string, ICrossSection> crossSections = new Dictionary<string, ICrossSection>();
            foreach (var crossSection in am.Objects.CrossSections.Values)
            {
                // Dictionary.Add throws if two existing WeldeFen cross sections have the same
                // name.
                crossSections.Add(crossSection.Value.Name, crossSection.Value);
            }
            // Does not check whether beams were used in group of members, which are not considered
            // Doesn't assume that the original chosen cross section for a member was removed,
            // in a group of work or by pressing delete.
            foreach (var modelElement in KarambaModelWithResults.elems)
            {
                var splitId = modelElement.id.Split('.');
                // Element ids whose part after the dot is not an integer are skipped.
                if (Int32.TryParse(splitId[1], out var refLineNum))
                {
                    var member = am.Objects.Members[refLineNum].Value;
                    ChangeWeldeFenCrossSectionTo(modelElement.crosec, crossSections, am, member);
                }

            }
        }

        /// <summary>
        /// Translates the Karamba section name into the WeldeFen naming scheme. It reuses a section
        /// with that name when one exists; otherwise it copies the section from the WeldeFen
        /// catalogue and registers it in the model. A name missing from that catalogue throws
        /// KeyNotFoundException.
        /// </summary>
        private void ChangeWeldeFenCrossSectionTo(CroSec crosec,Dictionary<string, ICrossSection> crossSections,AnalysisModel am,MemberBase member)
        {
            // Possibly the cross section doesn't have the same dimensions as an existing cross section and a completely new one has to be added.
            // if there is already a cross section with the same dimensions, just set member to have that cross section type
            if (crosec.name.StartsWith("SHSC"))
            {
                // Trace: "SHSC80x4.0" splits into "SHSC80" and "4.0". "4.0" ends in '0', so it
                // becomes "4", giving the name "SHS 80x80x4". A value such as "4.5" is kept as is.
                string[] splitted = crosec.name.Split(new char[] { 'x' });
                double height = double.Parse(splitted[0].Substring(4), NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                double thickness = double.Parse(splitted[1], NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                
                if(splitted[1].Last() == '0')
                {
                    splitted[1] = splitted[1].Split('.')[0];
                }
                // SHS 80X80X4 example
                string name = "SHS " + splitted[0].Substring(4) + "x" + splitted[0].Substring(4) + "x" + splitted[1];

                if (crossSections.ContainsKey(name))
                {
                    member.CrossSection = crossSections[name];
                    return;
                }
                else
                {
                    // The new section inherits the material of the member's current section, gets
                    // the next free number, and is added to the local dictionary so later members
                    // with the same profile reuse it.
                    var newCrosec = CrossSectionCatalogue.CrossSections[name].Copy();
                    newCrosec.Material = member.CrossSection.Material;
                    am.Objects.CrossSections.Add(new Numbered<ICrossSection>(am.Objects.CrossSections.GetNextNumber(), newCrosec));
                    crossSections.Add(name, newCrosec);
                    member.CrossSection = newCrosec;
                    return;
                }
            }
            else if (crosec.name.StartsWith("RHSC"))
            {
                // Trace: "RHSC100x50x5.0" splits into "RHSC100", "50" and "5.0", and yields "RHS
                // 100x50x5".
                string[] splitted = crosec.name.Split(new char[] { 'x' });
                double height = double.Parse(splitted[0].Substring(4), NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                double width = double.Parse(splitted[1], NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                double thickness = double.Parse(splitted[2], NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                if (splitted[2].Last() == '0')
                {
                    splitted[2] = splitted[2].Split('.')[0];
                }

                // RHS 80x50X4 example
                string name = "RHS " + splitted[0].Substring(4) + "x" + splitted[1] + "x" + splitted[2];
                if (crossSections.ContainsKey(name))
                {
                    member.CrossSection = crossSections[name];
                    return;
                }
                else
                {
                    var newCrosec = CrossSectionCatalogue.CrossSections[name].Copy();
                    newCrosec.Material = member.CrossSection.Material;
                    am.Objects.CrossSections.Add(new Numbered<ICrossSection>(am.Objects.CrossSections.GetNextNumber(), newCrosec));
                    crossSections.Add(name, newCrosec);
                    member.CrossSection = newCrosec;
                    return;
                }
            }
            else if (crosec.name.StartsWith("CHSC"))
            {
                // Trace: "CHSC88.9x3.2" splits into "CHSC88.9" and "3.2". Since "3.2" does not end
                // in '0', it stays, giving "CHS88.9x3.2", with no space after the prefix.
                string[] splitted = crosec.name.Split(new char[] { 'x' });
                double height = double.Parse(splitted[0].Substring(4), NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                double thickness = double.Parse(splitted[1], NumberStyles.Any, CultureInfo.InvariantCulture) / 1000;
                if (splitted[1].Last() == '0')
                {
                    splitted[1] = splitted[1].Split('.')[0];
                }

                //CHS 88.9 x 3.2 example
                string name = "CHS" + splitted[0].Substring(4) + "x" + splitted[1];
                if (crossSections.ContainsKey(name))
                {
                    member.CrossSection = crossSections[name];
                    return;
                }
                else
                {
                    var newCrosec = CrossSectionCatalogue.CrossSections[name].Copy();
                    newCrosec.Material = member.CrossSection.Material;
                    am.Objects.CrossSections.Add(new Numbered<ICrossSection>(am.Objects.CrossSections.GetNextNumber(), newCrosec));
                    crossSections.Add(name, newCrosec);
                    member.CrossSection = newCrosec;
                    return;
                }
            }
            else if(crosec.name.StartsWith("IPE") || crosec.name.StartsWith("HEA") || crosec.name.StartsWith("HEB"))
            {
                // IPE100 example
                if (crossSections.ContainsKey(crosec.name))
                {
                    // I-profile names are the same in both schemes, so the Karamba name is used as
                    // the key directly.
                    member.CrossSection = crossSections[crosec.name];
                    return;
                }
                else
                {
                    var newCrosec = CrossSectionCatalogue.CrossSections[crosec.name].Copy();
                    am.Objects.CrossSections.Add(new Numbered<ICrossSection>(am.Objects.CrossSections.GetNextNumber(), newCrosec));
                    newCrosec.Material = member.CrossSection.Material;
                    crossSections.Add(crosec.name, newCrosec);
                    member.CrossSection = newCrosec;
                    return;
                }
            }
            // If cross section is not yet implemented just set it to rectangle with 1 meter sides
            // The reason for this: Cross section implementation might vary from Karamba and not supporting yet those crosections.
            // Karamba doesn't actually have HEA nor HEB profiles but some I profiles which might have the same name.
            // This might lead to a situation, where a member has a cross section which is not defined in WeldeFen.
            // This means that at this time cross section information model needs to be exchanged between WeldeFen and Karamba.
            else
            {
                // The warning is emitted only when the placeholder rectangle is first created;
                // later members reuse it and return before the warning.
                if (crossSections.ContainsKey("Rectangle 1000x1000"))
                {
                    member.CrossSection = crossSections["Rectangle 1000x1000"];
                    return;
                }
                ICrossSection newCrosec = new CrossSectionRectangle() { Width = 1000/1000d, Height = 1000/1000d };
                newCrosec.Material = member.CrossSection.Material;
                am.Objects.CrossSections.Add(new Numbered<ICrossSection>(am.Objects.CrossSections.GetNextNumber(), newCrosec));
                crossSections.Add("Rectangle 1000x1000", newCrosec);
                member.CrossSection = newCrosec;
                _importContainer.WarningMessages.Add("no conversion for karamba cross section: "+crosec.name+" has been implemented yet. Rectangle 1000x1000 is used instead");
            }
        }

        public void OptimizeTruss(double targetUtil,double minWallThickness)
        {
            // ToList copies references, so the lists hold the catalogue's shared instances, and
            // SetcroSecMaterials sets the material on those shared entries.
            var squareCroSecs = CroSecCatalogue.CroSections["SHSC"]["UK"].Values.ToList();
            SetcroSecMaterials(squareCroSecs);
            RemoveNotRuukkiProfiles(squareCroSecs, minWallThickness);
            var rectCroSecs = CroSecCatalogue.CroSections["RHSC"]["UK"].Values.ToList();
            SetcroSecMaterials(rectCroSecs);
            RemoveNotRuukkiProfiles(rectCroSecs, minWallThickness);

            // Chord candidates are square sections with a width-to-thickness ratio below 35. All
            // candidate lists are then sorted by ascending area.
            var chordCroSecs = GetTopAndBottomChordCS(squareCroSecs);
            var allCroSecs = new List<CroSec>();
            allCroSecs.AddRange(squareCroSecs);
            allCroSecs.AddRange(rectCroSecs);
            // The sort comparers cast every entry to CroSec_Beam, which throws if an entry is of
            // another type.
            squareCroSecs.Sort((x, y) => { return ((CroSec_Beam)x).A.CompareTo(((CroSec_Beam)y).A); });
            allCroSecs.Sort((x, y) => { return ((CroSec_Beam)x).A.CompareTo(((CroSec_Beam)y).A); });
            rectCroSecs.Sort((x, y) => { return ((CroSec_Beam)x).A.CompareTo(((CroSec_Beam)y).A); });
            chordCroSecs.Sort((x, y) => { return ((CroSec_Beam)x).A.CompareTo(((CroSec_Beam)y).A); });
            // Top chord members are found by comment and also addressed by the beam set name. This
            // first optimization starts from the unoptimized KarambaModel.
            List<string> topChordIds = GetMemberIdsWithComment("Top Chord");
            OptimizeModel(chordCroSecs, topChordIds ,new List<string>() {"Top Chord"},KarambaModel, targetUtil);
            // Normalize top chord cs
            NormalizeCrossSections(topChordIds, KarambaModelWithResults);

            // The width is read after normalization, so every top chord element carries the
            // section it is read from.
            var topChordCroSecWidth = GetBeamSetWidth("Top Chord");

            // Bottom chord candidates are limited to chord sections whose width exactly equals the
            // top chord width.
            var selectedChordCroSec = GetCroSecsWithSameWidth(chordCroSecs, topChordCroSecWidth);

            List<string> bottomChordIds = GetMemberIdsWithComment("Bottom Chord");
            // Starts from KarambaModelWithResults, so the normalized top chord result carries into
            // every later step.
            OptimizeModel(selectedChordCroSec, bottomChordIds,new List<string>() { "Bottom Chord"},KarambaModelWithResults,targetUtil);

            NormalizeCrossSections(bottomChordIds, KarambaModelWithResults);

            List<string> diagonalCompressionIds = GetMemberIdsWithComment("DiagonalCompression");
            // Compression diagonals take square sections whose width or height lies within 0.6 to
            // 0.8 of the chord width; a chord width of 0.15 allows 0.09 to 0.12.
            var diagonalCroSecs = GetCroSecsWithWidth(squareCroSecs, topChordCroSecWidth, 0.6, 0.8);
            OptimizeModel(diagonalCroSecs, diagonalCompressionIds, new List<string>(),KarambaModelWithResults, targetUtil);

            List<string> diagonalTensionIds = GetMemberIdsWithComment("DiagonalTension");
            var diagonalTensionCroSecs = GetCroSecsWithWidth(rectCroSecs, topChordCroSecWidth, 0.6, 0.8);
            OptimizeModel(diagonalTensionCroSecs, diagonalTensionIds, new List<string>(),KarambaModelWithResults, targetUtil);

            List<string> verticalIds = GetMemberIdsWithComment("Vertical");
            // Verticals use a range of 0.3 to 0.45 of the chord width; a chord width of 0.15
            // allows 0.045 to 0.0675.
            var verticalCroSecs = GetCroSecsWithWidth(squareCroSecs, topChordCroSecWidth, 0.3, 0.45);
            OptimizeModel(verticalCroSecs, verticalIds, new List<string>(),KarambaModelWithResults, targetUtil);
        }

        private List<CroSec> GetTopAndBottomChordCS(List<CroSec> croSecs)
        {
            var chordCroSecs = new List<CroSec>();
            foreach (var croSec in croSecs)
            {
                if (croSec is CroSec_Box croSecBox)
                {
                     // Keeps box sections with a width-to-thickness ratio below 35: 0.1 / 0.004 =
                     // 25 is kept, while 0.2 / 0.005 = 40 is dropped. Sections that are not boxes
                     // are never kept.
                     if(croSecBox.uf_width / croSecBox.uf_thick < 35)
                    {
                        chordCroSecs.Add(croSec);
                    }
                }
            }

            return chordCroSecs;
        }

        private void RemoveNotRuukkiProfiles(List<CroSec> croSecs,double minWallThickness)
        {
            var i = 0;
            // Removes box sections that match any of the listed thickness and width rules, or are
            // thinner than minWallThickness. Sections that are not boxes are always kept.
            while(i < croSecs.Count)
            {
                if(croSecs[i] is CroSec_Box croSecBox)
                {
                    // These are rautaruukki profiles that don't make sense for us
                    if (croSecBox.uf_thick == 0.012 || croSecBox.uf_thick == 0.016 || Math.Abs(croSecBox.uf_thick - 0.0036) < 0.0001 ||
                        croSecBox.uf_thick == 0.0063 || croSecBox.uf_width > 0.3 || croSecBox.uf_thick == 0.0036 ||
                        (croSecBox.uf_width > 0.16 && croSecBox.uf_thick < 0.005 || (croSecBox.uf_width > 0.16 && croSecBox.uf_thick < 0.005)) ||
                        (croSecBox.uf_width > 0.2 && croSecBox.uf_thick < 0.006 || croSecBox.uf_thick < minWallThickness) ||
                        (croSecBox._height > 0.18 && croSecBox.uf_width > 0.1 && croSecBox.uf_thick < 0.005 || (croSecBox._height > 0.16 && croSecBox.uf_width > 0.12 && croSecBox.uf_thick < 0.005)))
                    {
                        // The index is not advanced after a removal, because the next entry shifts
                        // into position i and must be checked too.
                        croSecs.RemoveAt(i);
                        continue;
                    }
                }
                i++;
            }
        }

        private void SetcroSecMaterials(List<CroSec> croSecs)
        {
            foreach (var croSec in croSecs)
            {
                // Uses the first material in the dictionary's enumeration order. First throws
                // InvalidOperationException if no materials were created.
                croSec.setMaterial(_kMaterials.First().Value);
            }
        }

        private void NormalizeCrossSections(List<string> chordIds, Model karambaModel)
        {
            // Make sure that all top chord crossSections are same size properties (profiles might dissipate)
            double largestArea = 0;
            CroSec croSec = null;
            // Finds the element with the largest area among the listed ids; on equal areas the
            // first one found wins because the comparison is strict. If no element id matches,
            // nothing is changed.
            foreach (var elem in karambaModel.elems)
            {
                // The cast to CroSec_I throws for elements whose section is of another type.
                if (chordIds.Contains(elem.id) && ((CroSec_I)elem.crosec).A > largestArea)
                {
                    largestArea = ((CroSec_I)elem.crosec).A;
                    croSec = elem.crosec;
                }
            }
            foreach (var elem in karambaModel.elems)
            {
                if (chordIds.Contains(elem.id))
                {
                    // All listed elements get the same section object, so they share identical
                    // properties afterwards.
                    elem.crosec = croSec;
                }
            }
        }

        private List<string> GetMemberIdsWithComment(string comment)
        {
            var memberIds = new List<string>();
            foreach (var member in _importContainer.AnalysisModel.Objects.Members.Values)
            {
                // The comparison is exact and case-sensitive, so a comment such as "top chord"
                // does not match "Top Chord".
                if (member.Value.Comment == comment)
                {
                    memberIds.Add($"no.{member.Number}");
                }
            }
            return memberIds;
        }

        private List<CroSec> GetCroSecsWithWidth(List<CroSec> croSecs, double Width,double minFactor, double maxFactor)
        {
            var selectedCroSecs = new List<CroSec>();
            foreach (var croSec in croSecs)
            {
                if (croSec is CroSec_Box croSecBox)
                {
                    // A section is kept if either its width or its height lies inside the range;
                    // both bounds are inclusive.
                    if ((croSecBox.uf_width >= Width * minFactor && croSecBox.uf_width <= Width * maxFactor) ||
                       (croSecBox._height >= Width * minFactor && croSecBox._height <= Width * maxFactor))
                    {
                        selectedCroSecs.Add(croSec);
                    }
                }
            }
            return selectedCroSecs;
        }

        private List<CroSec> GetCroSecsWithSameWidth(List<CroSec> croSecs, double width)
        {
            var selectedChordCroSec = new List<CroSec>();
            foreach (var croSec in croSecs)
            {
                if (croSec is CroSec_Box croSecBox)
                {
                    // Uses exact floating-point equality, so only sections whose width matches the
                    // given value exactly are kept.
                    if (croSecBox.uf_width == width)
                    {
                        selectedChordCroSec.Add(croSec);
                    }
                }
            }
            return selectedChordCroSec;
        }
        private double GetBeamSetWidth(string beamSetId)
        {
            double width = 0;
            // Returns 0 when no beam set has this id. Otherwise it reads dims[2] of the element
            // named first in the set, which NormalizeCrossSections has made the same for every
            // chord member.
            for(int i = 0;i < KarambaModelWithResults.beamsets.Count; i++)
            {
                ElemSet elemset = KarambaModelWithResults.beamsets[i];
                if (elemset.id == beamSetId)
                {
                    int j = 0;
                    while (KarambaModelWithResults.elems[j].id != elemset.elem_ids[0])
                    {
                        j++;
                    }
                    width = KarambaModelWithResults.elems[j].crosec.dims[2].Value;
                    break;
                }
            }
            return width;
        }
    }
}
