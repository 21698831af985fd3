/*
 * Finds the members meeting at one analysis node and reads joint geometry for a chord and two
 * braces. The constructor calls SetProperties, which sorts members by their Comment label and
 * picks the truss plane. It then reads each member's section depth, width, thickness and yield
 * strength, and works out the brace angles and gap. Design calculations are built only when both
 * braces are found, so DesignCalculations stays null at nodes without them.
 */
using Rhino.Geometry;

using WeldeFen.Base;
using WeldeFen.Base.Analysis;

using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.SteelTruss.Backend
{
    public class TrussNode
    {
        /// <summary>
        /// ChordMembers is already an empty list here because property initializers run before this
        /// body.
        /// </summary>
        public TrussNode(AnalysisModel analysisModel, Node node)
        {
            AnalysisModel = analysisModel;
            Node = node;
            if (SetProperties())
            {
                DesignCalculations = new DesignCalculationsTrussNode(this, analysisModel.Results);
            }
        }
        /// <summary>
        /// Each tuple holds the member end that touches this node, how its section is turned
        /// relative to the truss plane, and the member itself.
        /// </summary>
        public List<(MemberEnd, MemberRotation, MemberBase)> ChordMembers { get; set; } = new List<(MemberEnd, MemberRotation, MemberBase)>();
        public AnalysisModel AnalysisModel { get; set; }
        public Node Node { get; set; }
        public DesignCalculationsTrussNode DesignCalculations { get; set; }
        public (MemberEnd, MemberRotation, MemberBase) Brace1 { get; set; }
        public (MemberEnd, MemberRotation, MemberBase) Brace2 { get; set; }
        /// <summary>
        /// Index 0 is the first chord, 1 is Brace1 and 2 is Brace2; angles are in radians.
        /// </summary>
        public double Delta_1 { get; set; }
        public double Delta_2 { get; set; }
        public double b_0 { get; set; }
        public double b_1 { get; set; }
        public double b_2 { get; set; }
        public double t_0 { get; set; }
        public double t_1 { get; set; }
        public double t_2 { get; set; }
        public double h_0 { get; set; }
        public double h_1 { get; set; }
        public double h_2 { get; set; }
        public double f_yk0 { get; set; }
        public double f_yk1 { get; set; }
        public double f_yk2 { get; set; }
        public double g { get; set; }
        public double e { get; set; }
        private bool SetProperties()
        {
            //error handling for exactly two braces per node (Warren truss)
            foreach (Numbered<MemberBase> member in AnalysisModel.Objects.Members.Values)
            {
                // Chord checks use separate ifs, so a chord that starts or ends at this node is
                // added once and the loop skips the brace checks.
                if (member.Value.RefLine.Nodes[0] == Node)
                {
                    if (member.Value.Comment == "Top Chord" || member.Value.Comment == "Bottom Chord")
                    {
                        ChordMembers.Add((MemberEnd.Start, MemberRotation.None, member.Value));
                        continue;
                    }
                }

                if (member.Value.RefLine.Nodes.Last() == Node)
                {
                    if (member.Value.Comment == "Top Chord" || member.Value.Comment == "Bottom Chord")
                    {
                        ChordMembers.Add((MemberEnd.End, MemberRotation.None, member.Value));
                        continue;
                    }
                }

                // A later member with the same label overwrites an earlier brace, so only the last
                // one found is kept.
                if (member.Value.RefLine.Nodes[0] == Node)
                {
                    if (member.Value.Comment == "DiagonalCompression")
                    {
                        Brace1 = (MemberEnd.Start, MemberRotation.None, member.Value);
                        continue;
                    }
                }
                else if (member.Value.RefLine.Nodes.Last() == Node)
                {
                    if (member.Value.Comment == "DiagonalCompression")
                    {
                        Brace1 = (MemberEnd.End, MemberRotation.None, member.Value);
                        continue;
                    }
                }

                if (member.Value.RefLine.Nodes[0] == Node)
                {
                    if (member.Value.Comment == "DiagonalTension")
                    {
                        Brace2 = (MemberEnd.Start, MemberRotation.None, member.Value);
                        continue;
                    }
                }
                else if (member.Value.RefLine.Nodes.Last() == Node)
                {
                    if (member.Value.Comment == "DiagonalTension")
                    {
                        Brace2 = (MemberEnd.End, MemberRotation.None, member.Value);
                        continue;
                    }
                }
            }

            // An unassigned tuple equals the default (Start, None, null) because Start and None
            // are the first enum values, so this tests for a missing brace.
            if (Brace1 == (MemberEnd.Start, MemberRotation.None, null) || Brace2 == (MemberEnd.Start, MemberRotation.None, null))
            {
                return false;
            }

            // Both chord and Brace1 pass through this node, so their four end points lie in the
            // truss plane that TryGetPlane fits.
            Polyline polyline = new Polyline();

            // ChordMembers[0] is read without a count check, so at least one chord must meet the
            // node.
            polyline.Add(ChordMembers[0].Item3.RefLine.Nodes[0].Location);
            polyline.Add(ChordMembers[0].Item3.RefLine.Nodes.Last().Location);
            polyline.Add(Brace1.Item3.RefLine.Nodes[0].Location);
            polyline.Add(Brace1.Item3.RefLine.Nodes.Last().Location);

            polyline.ToNurbsCurve().TryGetPlane(out Plane plane);

            //ChordMembers[0]
            GetCrossSectionValues(plane, ChordMembers[0].Item3, out double h, out double b, out double t, out MemberRotation memberRotation);
            h_0 = h;
            b_0 = b;
            t_0 = t;
            ChordMembers[0] = (ChordMembers[0].Item1, memberRotation, ChordMembers[0].Item3);

            //Brace1
            GetCrossSectionValues(plane, Brace1.Item3, out h, out b, out t, out memberRotation);
            h_1 = h;
            b_1 = b;
            t_1 = t;
            Brace1 = (Brace1.Item1, memberRotation, Brace1.Item3);

            //Brace2
            GetCrossSectionValues(plane, Brace2.Item3, out h, out b, out t, out memberRotation);
            h_2 = h;
            b_2 = b;
            t_2 = t;
            Brace2 = (Brace2.Item1, memberRotation, Brace2.Item3);

            // CalculategValue needs the depths and angles set above, so it must run after the
            // cross sections are read and GetBraceAngles has run.
            GetBraceAngles();
            CalculategValue();

            // Each cast needs a steel material, and a different material type throws
            // InvalidCastException.
            f_yk0 = ((Base.Material.MaterialSteel)ChordMembers[0].Item3.CrossSection.Material).f_yk;
            f_yk1 = ((Base.Material.MaterialSteel)Brace1.Item3.CrossSection.Material).f_yk;
            f_yk2 = ((Base.Material.MaterialSteel)Brace2.Item3.CrossSection.Material).f_yk;

            return true;
        }
        private void CalculategValue()
        {
            // s1 and s2 are the lengths along the chord cut by half of each brace depth. For
            // example, with h_0 = 100, h_1 = h_2 = 50 and both angles π/4, s1 = s2 ≈ 35.36,
            // theta_3 = π/2 and s3 = 100, giving g ≈ 29.29.
            double s1 = (h_1 / 2) / Math.Sin(Delta_1);
            double s2 = (h_2 / 2) / Math.Sin(Delta_2);
            double theta_3 = Math.PI - (Delta_1 + Delta_2);
            double s3 = (h_0 / 2) / Math.Sin(Delta_1) / Math.Sin(Delta_2) * Math.Sin(theta_3);

            g = s3 - s1 - s2;
        }
        private void GetBraceAngles()
        {
            Vector3d brace1Vector;
            double angle;

            // Each vector points from this node along the member, so the angle is measured at the
            // joint.
            if (Brace1.Item1 == MemberEnd.Start)
            {
                brace1Vector = Brace1.Item3.RefLine.Nodes.Last().Location - Brace1.Item3.RefLine.Nodes[0].Location;
            }
            else
            {
                brace1Vector = Brace1.Item3.RefLine.Nodes[0].Location - Brace1.Item3.RefLine.Nodes.Last().Location;
            }

            Vector3d brace2Vector;
            if (Brace2.Item1 == MemberEnd.Start)
            {
                brace2Vector = Brace2.Item3.RefLine.Nodes.Last().Location - Brace2.Item3.RefLine.Nodes[0].Location;
            }
            else
            {
                brace2Vector = Brace2.Item3.RefLine.Nodes[0].Location - Brace2.Item3.RefLine.Nodes.Last().Location;
            }

            Vector3d chordVector;
            if (ChordMembers[0].Item1 == MemberEnd.Start)
            {
                chordVector = ChordMembers[0].Item3.RefLine.Nodes.Last().Location - ChordMembers[0].Item3.RefLine.Nodes[0].Location;
            }
            else
            {
                chordVector = ChordMembers[0].Item3.RefLine.Nodes[0].Location - ChordMembers[0].Item3.RefLine.Nodes.Last().Location;
            }

            // VectorAngle returns a value from 0 to π, and it is folded to the acute side. For
            // example, 2π/3 becomes π/3.
            angle = Vector3d.VectorAngle(chordVector, brace1Vector);
            Delta_1 = angle > Math.PI / 2 ? Math.PI - angle : angle;
            angle = Vector3d.VectorAngle(chordVector, brace2Vector);
            Delta_2 = angle > Math.PI / 2 ? Math.PI - angle : angle;
        }
        private void GetCrossSectionValues(Plane plane, MemberBase member, out double h, out double b, out double t, out MemberRotation memberRotation)
        {
            memberRotation = MemberRotation.None;
            // IsParallelTo returns non-zero for parallel or antiparallel axes. When the section's
            // local Y axis is not along the plane normal, height and width are swapped and the
            // rotation is marked Ninety.
            if (member.StartPlane.YAxis.IsParallelTo(plane.ZAxis, 0.001) != 0)
            {
                h = member.CrossSection.GetHeight();
                b = member.CrossSection.GetWidth();
            }
            else
            {
                h = member.CrossSection.GetWidth();
                b = member.CrossSection.GetHeight();
                memberRotation = MemberRotation.Ninety;
            }

            // Only cold-formed rectangular pipe sections pass this cast, and any other section
            // throws.
            t = ((Base.CrossSection.CrossSectionColdFormedRectangularPipeBase)member.CrossSection).Thickness;
        }
    }

    /// <summary>
    /// Marks which end of a member's reference line sits at the node.
    /// </summary>
    public enum MemberEnd
    {
        Start,
        End
    }

    /// <summary>
    /// Ninety means the section's height and width were swapped relative to the truss plane.
    /// </summary>
    public enum MemberRotation
    {
        None,
        Ninety
    }
}
