/*
 * Carries truss settings: type, analysis model, support spacing, ridge height, division count,
 * minimum height, span, and dead and snow loads. It also holds lists of member ids grouped by
 * role.
 */
using WeldeFen.Base.Analysis;
using System;
using System.Collections.Generic;

namespace WeldeFen.SteelTruss.Backend
{
    public class InputInformation
    {
        public TrussType TrussType { get; set; }
        public AnalysisModel AnalysisModel { get; set; }
        public double HorizontalSupportSpacing { get; set; }
        public double RidgeExtraHeight { get; set; }
        public int Divisions { get; set; }
        /// <summary>
        /// The id lists are get-only and start empty, so they are never null and callers fill them
        /// in place.
        /// </summary>
        public List<string> TopChordIds { get; } = new List<string>();

        public List<string> BottomChordIds { get; } = new List<string>();

        public List<string> DiagonalIds { get; } = new List<string>();

        public List<string> VerticalIds { get; } = new List<string>();
        public double MinHeight { get; set; }
        public double Span { get; set; }
        public double DeadLoad { get; set; }
        public double SnowLoad { get; set; }
    }
}
