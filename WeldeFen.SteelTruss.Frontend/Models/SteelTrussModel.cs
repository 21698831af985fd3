/*
 * Holds one generated truss variant: its type, diagonal count, analysis model, backend truss,
 * member utilizations and mass, and the LabelType choices used for its on-screen labels.
 */
using System;
using System.Collections.Generic;
using WeldeFen.Base.Analysis;
using WeldeFen.SteelTruss.Backend;

namespace WeldeFen.SteelTruss.Frontend.Models
{
    public enum LabelType
    {
        None,
        CrossSection,
        Utilization,
        JointUtilization
    }
    public class SteelTrussModel
    {
        private double _mass;
        public SteelTruss.Backend.SteelTruss SteelTruss { get; set; }
        public double Mass
        {
            get
            {
                return _mass;
            }
            set
            {
                // Stored rounded to one decimal, e.g. 1234.56 becomes 1234.6.
                _mass = Math.Round(value, 1);
            }
        }

        public AnalysisModel AnalysisModel { get; } = new AnalysisModel();
        public TrussType TrussType { get; set; }
        public List<(double, MemberBase)> Utilizations { get; set; } = new List<(double, MemberBase)>();

        public int NoOfDiagonals { get; set; }

    }
}
