/*
 * Builds and runs the ultimate-limit-state joint checks of one truss node, one set per load
 * combination. The constructor walks the analysis results and keeps only ULS combinations whose
 * results contain forces for the first chord member. For each of these, it takes the chord and
 * brace end forces from GetMemberForces and stores a DesignCalculationULS under that combination,
 * then calls the inherited Calculate. Each DesignCalculationULS builds the four check objects with
 * identical forces and registers them in its DesignCalculations list.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Design;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;
using WeldeFen.Calculation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.SteelTruss.Backend
{
    public class DesignCalculationsTrussNode : DesignCalculations
    {
        public DesignCalculationsTrussNode(TrussNode hostNode, AnalysisResults results)
        {
            foreach (var result in results.LoadCombinations)
            {
                LoadCombination loadCombination = hostNode.AnalysisModel.Loads.LoadCombinations.GetByGuid(result.Key).Value;
                if (loadCombination.LoadCombinationType == LoadCombinationType.ULS)
                {
                    // Only the first chord member is checked for presence. The braces and any
                    // second chord member are looked up later without such a test.
                    if (result.Value.MemberInternalForces.ContainsKey(hostNode.ChordMembers[0].Item3.Id))
                    {
                        GetMemberForces(hostNode, result, out MemberInternalForce chord1Force, out MemberInternalForce brace1Force, out MemberInternalForce brace2Force);
                        DesignCalculationsULS.Add(loadCombination, 
                            new DesignCalculationULS(hostNode, chord1Force, brace1Force, brace2Force));
                    }
                }
            }

            Calculate();
        }

        /// <summary>
        /// Each member tuple's Item1 gives the end that meets the node: Start takes the first force
        /// in that member's list, and any other end takes the last. With two chord members, the one
        /// with the larger absolute axial force is kept. For example, N = -120 against N = 80 keeps
        /// the first. Equal magnitudes keep the second, because the comparison is strict.
        /// </summary>
        private static void GetMemberForces(TrussNode hostNode, KeyValuePair<Guid, CaseResults> result, out MemberInternalForce chordForce, out MemberInternalForce brace1Force, out MemberInternalForce brace2Force)
        {
            MemberInternalForce firstChordForce = hostNode.ChordMembers[0].Item1 == MemberEnd.Start ? result.Value.MemberInternalForces[hostNode.ChordMembers[0].Item3.Id].First() :
                result.Value.MemberInternalForces[hostNode.ChordMembers[0].Item3.Id].Last();

            MemberInternalForce secondChordForce = null;
            if (hostNode.ChordMembers.Count > 1)
            {
                secondChordForce = hostNode.ChordMembers[1].Item1 == MemberEnd.Start ? result.Value.MemberInternalForces[hostNode.ChordMembers[1].Item3.Id].First() :
                    result.Value.MemberInternalForces[hostNode.ChordMembers[1].Item3.Id].Last();
            }
            if (secondChordForce == null)
            {
                chordForce = firstChordForce;
            }
            else if (Math.Abs(firstChordForce.N) > Math.Abs(secondChordForce.N))
            {
                chordForce = firstChordForce;
            }
            else
            {
                chordForce = secondChordForce;
            }

            brace1Force = hostNode.Brace1.Item1 == MemberEnd.Start ? result.Value.MemberInternalForces[hostNode.Brace1.Item3.Id].First() :
                result.Value.MemberInternalForces[hostNode.Brace1.Item3.Id].Last();
            brace2Force = hostNode.Brace2.Item1 == MemberEnd.Start ? result.Value.MemberInternalForces[hostNode.Brace2.Item3.Id].First() :
                result.Value.MemberInternalForces[hostNode.Brace2.Item3.Id].Last();
        }
    }

    public class DesignCalculationULS : DesignCalculationHolder
    {
        /// <summary>
        /// Leaves all four check properties null and adds nothing to DesignCalculations.
        /// </summary>
        public DesignCalculationULS() : base()
        {

        }
        public DesignCalculationULS(TrussNode trussNode, MemberInternalForce chord1Force, MemberInternalForce brace1Force, MemberInternalForce brace2Force)
            : base()
        {
            ChordPunching = new ChordPunching(trussNode, chord1Force, brace1Force, brace2Force);
            BraceShearing = new BraceShearing(trussNode, chord1Force, brace1Force, brace2Force);
            BraceYielding = new BraceYielding(trussNode, chord1Force, brace1Force, brace2Force);
            ChordYielding = new ChordYielding(trussNode, chord1Force, brace1Force, brace2Force);
            // The four checks are registered in this order: chord punching, brace shearing, brace
            // yielding, chord yielding.
            DesignCalculations.AddRange(new ICalculation[] { ChordPunching, BraceShearing, BraceYielding, ChordYielding });
        }

        public BraceShearing BraceShearing { get; set; }
        public ChordPunching ChordPunching { get; set; }
        public BraceYielding BraceYielding { get; set; }
        public ChordYielding ChordYielding { get; set; }
    }
}
