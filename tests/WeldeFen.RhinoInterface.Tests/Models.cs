/*
 * Builds small analysis models for the tests. Node, Line and Member each create one object and
 * register it in the model's numbered collection under GetNextNumber. They return the object so
 * that calls can be nested. The section helpers return fresh sections with fixed sizes in model
 * units, and Floor combines all of them into one model.
 */
using Rhino.Geometry;
using WeldeFen.Base.Analysis;
using WeldeFen.Base.CrossSection;
using Surface = WeldeFen.Base.Analysis.Surface;

namespace WeldeFen.RhinoInterface.Tests
{
    /// <summary>Small analysis models built the way the program's imports build them.</summary>
    internal static class Models
    {
        public static Node Node(AnalysisModel model, double x, double y, double z)
        {
            var node = new Node { Location = new Point3d(x, y, z) };
            // GetNextNumber is read just before the add, so the nodes get consecutive numbers in
            // the order they are created.
            model.Objects.Nodes.Add(new Numbered<Node>(model.Objects.Nodes.GetNextNumber(), node));
            return node;
        }

        public static RefLine Line(AnalysisModel model, Node a, Node b)
        {
            var line = new RefLine();
            // The node order sets the line's direction. Floor's third line runs from (6,4) back to
            // (0,4).
            line.Nodes.Add(a);
            line.Nodes.Add(b);
            model.Objects.RefLines.Add(new Numbered<RefLine>(model.Objects.RefLines.GetNextNumber(), line));
            return line;
        }

        public static Member Member(AnalysisModel model, RefLine line, ICrossSection crossSection)
        {
            var member = new Member { RefLine = line, CrossSection = crossSection };
            // Members are stored as Numbered<MemberBase>, though a Member is created here.
            model.Objects.Members.Add(new Numbered<MemberBase>(model.Objects.Members.GetNextNumber(), member));
            return member;
        }

        public static CrossSectionI Hea200() => new CrossSectionI("HEA 200") { Height = 0.19, FlangeWidth = 0.2, FlangeThickness = 0.01, WebThickness = 0.0065, CornerRadius = 0.018 };

        public static CrossSectionRHS Rhs() => new CrossSectionRHS { Height = 0.2, Width = 0.1, Thickness = 0.008 };

        public static CrossSectionRectangle Rectangle() => new CrossSectionRectangle { Height = 0.5, Width = 0.3 };

        /// <summary>
        /// A 6 x 4 floor at z = 3 on four columns-free edges: an I beam, a hollow beam and a rectangular beam on
        /// three edges and a 0.2 thick slab over all four.
        /// </summary>
        public static AnalysisModel Floor(out Member iBeam, out Member hollow, out Member rect)
        {
            var model = new AnalysisModel();
            // The corners run counter-clockwise around the 6 x 4 rectangle at z = 3.
            Node n1 = Node(model, 0, 0, 3), n2 = Node(model, 6, 0, 3), n3 = Node(model, 6, 4, 3), n4 = Node(model, 0, 4, 3);
            // l4 closes the loop back to n1 and carries no member. Only the slab uses it.
            RefLine l1 = Line(model, n1, n2), l2 = Line(model, n2, n3), l3 = Line(model, n3, n4), l4 = Line(model, n4, n1);
            iBeam = Member(model, l1, Hea200());
            hollow = Member(model, l2, Rhs());
            rect = Member(model, l3, Rectangle());
            // Through the alias, Surface here is the analysis surface, not Rhino's geometry
            // surface.
            var slab = new Surface { Thickness = 0.2 };
            slab.RefLines.AddRange(new[] { l1, l2, l3, l4 });
            model.Objects.Surfaces.Add(new Numbered<Surface>(model.Objects.Surfaces.GetNextNumber(), slab));
            return model;
        }
    }
}
