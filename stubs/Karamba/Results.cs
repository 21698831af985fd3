// Stand-in for Karamba3D's result calls (Karamba.Results: BeamForces, Utilization_Beam). There is no
// FE solver: each element is taken on its own as a beam simply supported at its ends (axially held at
// its start) under the loads of the asked load case (its line loads and the self weight A*gamma*g),
// and its section forces are that statics. The utilisation adds |N|/(chi*A*fy/gM1) (chi of curve c
// from the buckling lengths, for compression) or N/(A*fy/gM0) to |My|/(Wy*fy/gM0) + |Mz|/(Wz*fy/gM0).
using System;
using System.Collections.Generic;
using System.Linq;
using Karamba.CrossSections;
using Karamba.Elements;
using Karamba.Geometry;
using Karamba.Loads;
using Karamba.Models;

namespace Karamba.Results
{
    public class BeamForces
    {
        /// <summary>
        /// results[0][element][station] = N, Vy, Vz, T, My, Mz (kN, kNm) for lcName, at nSamples stations
        /// evenly from start to end (more if needed to keep them at most maxL apart).
        /// </summary>
        public static void solve(Model model, List<string> elemIds, string lcName, double maxL, int nSamples,
            out List<List<List<List<double>>>> results)
        {
            model.check_results_availability();
            var lc = new List<List<List<double>>>();
            foreach (var id in elemIds)
            {
                var elem = model.elems.First(e => e.id == id);
                lc.Add(ElementStatics.Stations(model, elem, nSamples, maxL)
                    .Select(s => ElementStatics.Forces(model, elem, elem.crosec, lcName, s).ToList()).ToList());
            }
            results = new List<List<List<List<double>>>> { lc };
        }
    }

    public class UtilizationResults
    {
        public List<double> util = new List<double>();
    }

    public class Utilization_Beam
    {
        /// <summary>Utilisation of each element of elemIds (or of elemGuids' indices, unused here) under lcName.</summary>
        public static void solve(Model model, List<string> elemIds, List<Guid> elemGuids, string lcName, int nSamples,
            bool elastic, double gammaM0, double gammaM1, bool verbose, bool bucklingCheck,
            out UtilizationResults results, out string message)
        {
            model.check_results_availability();
            results = new UtilizationResults();
            message = "";
            foreach (var id in elemIds)
            {
                var elem = model.elems.First(e => e.id == id);
                var util = ElementStatics.Utilization(model, elem, elem.crosec, lcName, nSamples, elastic, gammaM0, gammaM1, bucklingCheck);
                results.util.Add(util);
                if (verbose)
                    message += $"{id}: {util:0.000}\n";
            }
        }
    }

    internal static class ElementStatics
    {
        internal static (Vector3 x, Vector3 y, Vector3 z, double L) Axes(Model model, ModelElement elem)
        {
            var d = model.nodes[elem.node_inds[1]] - model.nodes[elem.node_inds[0]];
            var x = d.Unitized;
            var ori = elem.zOri ?? new Vector3(0, 0, 1);
            var z = ori - x * (ori * x);
            if (z.Length < 1E-9)
            {
                ori = new Vector3(-1, 0, 0);
                z = ori - x * (ori * x);
            }
            z = z.Unitized;
            return (x, Vector3.CrossProduct(z, x), z, d.Length);
        }

        internal static List<double> Stations(Model model, ModelElement elem, int nSamples, double maxL)
        {
            var length = Axes(model, elem).L;
            var n = Math.Max(Math.Max(nSamples, 2), (int)Math.Ceiling(length / maxL) + 1);
            return Enumerable.Range(0, n).Select(j => (double)j / (n - 1) * length).ToList();
        }

        /// <summary>The element's loads of lcName as global line loads (kN/m) on [a, b] (m from its start).</summary>
        internal static IEnumerable<(Vector3 q, double a, double b)> LineLoads(Model model, ModelElement elem, CroSec crosec, string lcName)
        {
            var (x, y, z, L) = Axes(model, elem);
            foreach (var load in model.loads.Where(l => l.lcName == lcName))
            {
                if (load is ConstantBeamLoad beamLoad && beamLoad.beamId == elem.id)
                {
                    var dir = beamLoad.direction;
                    var q = beamLoad.orientation == LoadOrientation.local
                        ? (x * dir.X + y * dir.Y + z * dir.Z) * beamLoad.magnitude
                        : dir * beamLoad.magnitude;
                    if (beamLoad.orientation == LoadOrientation.proj)
                        q = q * Vector3.CrossProduct(x, dir.Unitized).Length;
                    yield return (q, beamLoad.from * L, beamLoad.to * L);
                }
                else if (load is SelfWeightLoad selfWeight)
                {
                    yield return (selfWeight.gravity * (((CroSec_Beam)crosec).A * crosec.material.gamma), 0, L);
                }
            }
        }

        /// <summary>N, Vy, Vz, T, My, Mz at distance s from the element start.</summary>
        internal static double[] Forces(Model model, ModelElement elem, CroSec crosec, string lcName, double s)
        {
            var (x, y, z, L) = Axes(model, elem);
            var f = new double[6];
            foreach (var (q, a, b) in LineLoads(model, elem, crosec, lcName))
                Add(f, q * x, q * y, q * z, a, b, L, s);
            return f;
        }

        // Uniform load (qx, qy, qz) on [a, b] of a simply supported span L, forces at s.
        private static void Add(double[] f, double qx, double qy, double qz, double a, double b, double L, double s)
        {
            var c = Math.Clamp(s, a, b);
            var left = c - a;
            var reaction = -(b - a) * (L - (a + b) / 2) / L;
            var moment = reaction * s + left * (s - a - left / 2);
            f[0] += qx * (b - c);
            f[1] += qy * (reaction + left);
            f[2] += qz * (reaction + left);
            f[4] += qz * moment;
            f[5] += qy * moment;
        }

        internal static double Utilization(Model model, ModelElement elem, CroSec crosec, string lcName, int nSamples,
            bool elastic, double gammaM0, double gammaM1, bool bucklingCheck)
        {
            var cs = (CroSec_Beam)crosec;
            var fy = cs.material.ft;
            var chi = 1.0;
            if (bucklingCheck)
            {
                var L = Axes(model, elem).L;
                chi = Math.Min(Chi(cs, cs.Iyy, elem.bucklingLengths[0] ?? L), Chi(cs, cs.Izz, elem.bucklingLengths[1] ?? L));
            }
            var wy = elastic ? cs.Wely_y : cs.Wply_y;
            var wz = elastic ? cs.Welz_z : cs.Wplz_z;
            var util = 0.0;
            foreach (var s in Stations(model, elem, nSamples, double.MaxValue))
            {
                var f = Forces(model, elem, crosec, lcName, s);
                var n = f[0] < 0 ? -f[0] / (chi * cs.A * fy / gammaM1) : f[0] / (cs.A * fy / gammaM0);
                util = Math.Max(util, n + Math.Abs(f[4]) / (wy * fy / gammaM0) + Math.Abs(f[5]) / (wz * fy / gammaM0));
            }
            return util;
        }

        // Flexural buckling reduction of EN 1993-1-1 6.3.1.2, curve c (alpha 0.49).
        private static double Chi(CroSec_Beam cs, double inertia, double bucklingLength)
        {
            if (bucklingLength <= 0)
                return 1;
            var ncr = Math.PI * Math.PI * cs.material.E * inertia / (bucklingLength * bucklingLength);
            var lambda = Math.Sqrt(cs.A * cs.material.ft / ncr);
            var phi = 0.5 * (1 + 0.49 * (lambda - 0.2) + lambda * lambda);
            return Math.Min(1, 1 / (phi + Math.Sqrt(phi * phi - lambda * lambda)));
        }
    }
}
