// Stand-in for Karamba3D's scripting entry (KarambaCommon.Toolkit and its factories): builds beams,
// supports, loads and the model from what it is given, reads the section table this stand-in ships
// (CrossSectionTable.csv, the same SHS/RHS/CHS and IPE/HEA/HEB sizes as the WeldeFen catalogue under
// Karamba's names; Karamba's own binary table is not here), and runs the stand-in "analysis" and section
// optimisation (see Results.cs: element statics, no FE solver). Analysis and optimisation need a held licence.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Karamba.CrossSections;
using Karamba.Elements;
using Karamba.Geometry;
using Karamba.Licenses;
using Karamba.Loads;
using Karamba.Results;
using Karamba.Supports;
using Karamba.Utilities;

namespace KarambaCommon
{
    public class Toolkit
    {
        public CroSecFactory CroSec { get; } = new CroSecFactory();
        public PartFactory Part { get; } = new PartFactory();
        public SupportFactory Support { get; } = new SupportFactory();
        public LoadFactory Load { get; } = new LoadFactory();
        public ModelFactory Model { get; } = new ModelFactory();
        public AlgorithmFactory Algorithms { get; } = new AlgorithmFactory();
    }

    public class CroSecTable
    {
        public List<CroSec> crosecs = new List<CroSec>();
    }

    public class CroSecFactory
    {
        /// <summary>
        /// Reads the stand-in's own table (rows "family;name;country;dims in mm": height;width;thickness
        /// for boxes, diameter;thickness for circles, height;width;web;flange thickness for I sections);
        /// path names Karamba's binary file, which is not read.
        /// </summary>
        public CroSecTable ReadCrossSectionTable(string path, out string info)
        {
            var table = new CroSecTable();
            using (var reader = new StreamReader(typeof(CroSecFactory).Assembly.GetManifestResourceStream("Karamba.CrossSectionTable.csv")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var f = line.Split(';');
                    if (f.Length < 5 || line.StartsWith("#"))
                        continue;
                    var mm = f.Skip(3).Select(v => double.Parse(v, CultureInfo.InvariantCulture) / 1000).ToArray();
                    table.crosecs.Add(mm.Length == 2 ? new CroSec_Circle(f[0], f[1], f[2], Color.Black, null, mm[0], mm[1])
                        : mm.Length == 3 ? new CroSec_Box(f[0], f[1], f[2], Color.Black, null, mm[0], mm[1], mm[2])
                        : new CroSec_I(f[0], f[1], f[2], Color.Black, null, mm[0], mm[1], mm[3], mm[2]));
                }
            }
            info = $"{table.crosecs.Count} sections from the stand-in table";
            return table;
        }
    }

    public class PartFactory
    {
        public List<BuilderBeam> LineToBeam(Line3 line, string id, CroSec crosec, MessageLogger logger, out List<Point3> outPoints,
            bool bending, double limitDist, List<Vector3> zOris, Vector3? ecce, Color? color, bool bucklingY, bool bucklingZ)
        {
            if (line.Length <= limitDist)
            {
                logger.Add($"{id}: line shorter than {limitDist}, no beam made");
                outPoints = new List<Point3>();
                return new List<BuilderBeam>();
            }
            outPoints = new List<Point3> { line.PointAtStart, line.PointAtEnd };
            var beam = new BuilderBeam { id = id, crosec = crosec, line = line, bending = bending, zOri = zOris?.FirstOrDefault() };
            // a direction without buckling gets length 0 (no reduction) until a length is set
            if (!bucklingY)
                beam.BucklingLength_Set(BuilderElementStraightLine.BucklingDir.bklY, 0);
            if (!bucklingZ)
                beam.BucklingLength_Set(BuilderElementStraightLine.BucklingDir.bklZ, 0);
            return new List<BuilderBeam> { beam };
        }
    }

    public class SupportFactory
    {
        public Support Support(Point3 position, List<bool> condition)
        {
            return new Support { position = position, Condition = condition };
        }
    }

    public class LoadFactory
    {
        public Load ConstantForceLoad(Vector3 direction, double magnitude, double from, double to, LoadOrientation orientation,
            string lcName, string beamId)
        {
            return new ConstantBeamLoad
            {
                direction = direction, magnitude = magnitude, from = from, to = to, orientation = orientation,
                lcName = lcName, beamId = beamId
            };
        }

        public Load GravityLoad(Vector3 gravity, string lcName)
        {
            return new SelfWeightLoad { gravity = gravity, lcName = lcName };
        }
    }

    public class ModelFactory
    {
        /// <summary>
        /// Joins beam ends closer than 5E-3 into nodes, puts each support on its node and gathers the
        /// loads. mass (kg) and cog come from A*gamma*length of the elements.
        /// </summary>
        public Karamba.Models.Model AssembleModel(List<BuilderBeam> elems, List<Support> supports, List<Load> loads,
            out string info, out double mass, out Point3 cog, out string message, out bool warning)
        {
            const double limitDist = 5E-3;
            var model = new Karamba.Models.Model();
            var messages = new List<string>();
            int NodeAt(Point3 p)
            {
                var i = model.nodes.FindIndex(n => n.DistanceTo(p) < limitDist);
                if (i >= 0)
                    return i;
                model.nodes.Add(p);
                return model.nodes.Count - 1;
            }
            mass = 0;
            var moment = new Vector3();
            foreach (var beam in elems)
            {
                model.elems.Add(new ModelElement
                {
                    id = beam.id, crosec = beam.crosec, zOri = beam.zOri, bending = beam.bending,
                    node_inds = new[] { NodeAt(beam.line.PointAtStart), NodeAt(beam.line.PointAtEnd) },
                    bucklingLengths = (double?[])beam.bucklingLengths.Clone()
                });
                var m = ((CroSec_Beam)beam.crosec).A * beam.crosec.material.gamma * beam.line.Length / 9.81 * 1000;
                mass += m;
                moment = moment + (new Vector3(beam.line.PointAtStart.X + beam.line.PointAtEnd.X, beam.line.PointAtStart.Y + beam.line.PointAtEnd.Y,
                    beam.line.PointAtStart.Z + beam.line.PointAtEnd.Z) * (m / 2));
            }
            cog = new Point3() + moment * (mass > 0 ? 1 / mass : 0);
            foreach (var support in supports)
            {
                support.node_ind = model.nodes.FindIndex(n => n.DistanceTo(support.position) < limitDist);
                if (support.node_ind < 0)
                    messages.Add($"Support at ({support.position.X}, {support.position.Y}, {support.position.Z}) has no node.");
                model.supports.Add(support);
            }
            foreach (var load in loads)
            {
                if (load is ConstantBeamLoad beamLoad && model.elems.All(e => e.id != beamLoad.beamId))
                    messages.Add($"Load of {load.lcName} on {beamLoad.beamId}: no such element.");
                model.loads.Add(load);
            }
            info = $"{model.nodes.Count} nodes, {model.elems.Count} elements, {model.supports.Count} supports, {model.loads.Count} loads";
            message = string.Join("\n", messages);
            warning = messages.Count > 0;
            return model;
        }
    }

    public class AlgorithmFactory
    {
        /// <summary>
        /// Marks a copy of the model as analysed (first order). The stand-in computes no displacements,
        /// so maxDisplacements and energies stay empty; loadResultants holds the sum of each load case's
        /// line loads and self weight (kN), in the order of the load case names.
        /// </summary>
        public Karamba.Models.Model AnalyzeThI(Karamba.Models.Model model, out List<double> maxDisplacements,
            out List<Vector3> loadResultants, out List<double> energies, out string warning)
        {
            License.Require("analysis");
            var result = model.Clone();
            result.resultsAvailable = result.elems.Count > 0 && result.loads.Count > 0;
            maxDisplacements = new List<double>();
            energies = new List<double>();
            loadResultants = new List<Vector3>();
            foreach (var lc in result.LoadCaseNames)
            {
                var sum = new Vector3();
                foreach (var elem in result.elems)
                    foreach (var (q, from, to) in ElementStatics.LineLoads(result, elem, elem.crosec, lc))
                        sum = sum + q * (to - from);
                loadResultants.Add(sum);
            }
            warning = "Stand-in: no FE solver, element statics only.";
            return result;
        }

        /// <summary>
        /// Gives each element listed in elemIds or in the sets beamSetIds the first section of crosecs
        /// (in list order) whose utilisation under every load case stays within targetUtil, or the
        /// least utilised one when none does (noted in message). Elements are independent in the
        /// stand-in's statics, so one pass settles; the iteration counts are not needed, and it
        /// computes no displacements (a maxDisplacement limit is reported as not checked).
        /// </summary>
        public Karamba.Models.Model OptiCroSec(Karamba.Models.Model model, List<CroSec> crosecs, out List<double> utilizations,
            out List<string> chosen, out string message, int maxIterations, double targetUtil, int designIterations,
            double maxDisplacement, int nSamples, bool elastic, bool bucklingCheck, List<string> elemIds, List<string> beamSetIds,
            double gammaM0, double gammaM1, bool verbose)
        {
            License.Require("cross section optimisation");
            var result = model.Clone();
            result.resultsAvailable = true;
            var ids = new HashSet<string>(elemIds ?? new List<string>());
            foreach (var set in result.beamsets.Where(s => beamSetIds != null && beamSetIds.Contains(s.id)))
                ids.UnionWith(set.elem_ids);
            utilizations = new List<double>();
            chosen = new List<string>();
            var messages = new List<string>();
            if (maxDisplacement > 0)
                messages.Add("Stand-in: displacement limit not checked.");
            var lcs = result.LoadCaseNames;
            foreach (var elem in result.elems.Where(e => ids.Contains(e.id)))
            {
                if (crosecs.Count == 0)
                {
                    messages.Add($"{elem.id}: no cross sections to choose from.");
                    continue;
                }
                CroSec best = null;
                var bestUtil = double.MaxValue;
                foreach (var crosec in crosecs)
                {
                    var util = lcs.Select(lc => ElementStatics.Utilization(result, elem, crosec, lc, nSamples, elastic, gammaM0, gammaM1, bucklingCheck))
                        .DefaultIfEmpty(0).Max();
                    if (util <= targetUtil)
                    {
                        best = crosec;
                        bestUtil = util;
                        break;
                    }
                    if (util < bestUtil)
                    {
                        best = crosec;
                        bestUtil = util;
                    }
                }
                if (bestUtil > targetUtil)
                    messages.Add($"{elem.id}: no section within utilisation {targetUtil}.");
                elem.crosec = best;
                utilizations.Add(bestUtil);
                chosen.Add(best.name);
                if (verbose)
                    messages.Add($"{elem.id}: {best.name} {bestUtil:0.000}");
            }
            message = string.Join("\n", messages);
            return result;
        }
    }
}
