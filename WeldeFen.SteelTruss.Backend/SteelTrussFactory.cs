/*
 * Builds a complete analysis model of a planar truss in the XZ plane from an InputInformation. One
 * of three layout routines (K, N or KT) splits a pitched top chord and a flat, lowered bottom
 * chord into panels and joins them with web lines. CreateSteelTruss then turns every line into a
 * reference line and a member, and adds one steel material, two catalogue cross-sections, two
 * supports, two load cases and one ULS combination. Everything is written into the model held by
 * the input, and nothing is returned. AddChordLines is the shared step that cuts a line into equal
 * panels for every layout, and RotateMembers is a separate pass over all members of a model.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Analysis.Loads;
using WeldeFen.Base.CrossSection;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Geometry;
using WeldeFen.Base.Material;
using WeldeFen.Base.Misc;
using Rhino.Geometry;
using System;
using System.Collections.Generic;

namespace WeldeFen.SteelTruss.Backend
{
  /// <summary>
  /// Stateless: every method works only on its arguments.
  /// </summary>
  public static class SteelTrussFactory
  {
    #region methods
    /// <summary>
    /// Needs TrussType to be K, N or KT. For any other value all line lists stay empty, so no
    /// members are made, but the material, cross-sections, supports and loads are still added.
    /// </summary>
    public static void CreateSteelTruss(InputInformation inputInformation)
    {
      AnalysisModel model = inputInformation.AnalysisModel;

      // The lists are initialised here so that verticalLines, which only the KT layout fills, is
      // an empty list rather than unassigned when it is passed to CreateRefLines.
      List<Line> topChordLines = new List<Line>();
      List<Line> botChordLines = new List<Line>();
      List<Line> diagonalLinesTension = new List<Line>();
      List<Line> diagonalLinesCompression = new List<Line>();
      List<Line> verticalLines = new List<Line>();

      if (inputInformation.TrussType == TrussType.K)
        CreateKTruss(inputInformation, out topChordLines, out botChordLines, out diagonalLinesTension, out diagonalLinesCompression);
      else if (inputInformation.TrussType == TrussType.N)
        CreateNTrussDiagonals(inputInformation, out topChordLines, out botChordLines, out diagonalLinesTension, out diagonalLinesCompression);
      else if (inputInformation.TrussType == TrussType.KT)
        CreateKTTrussDiagonals(inputInformation, out topChordLines, out botChordLines, out diagonalLinesTension, out diagonalLinesCompression, out verticalLines);

      // Material
      IMaterial material = new MaterialSteel(355*Math.Pow(10,6), "S355J2");
      // The same material object is then assigned to both cross-sections.
      model.Objects.Materials.Add(new Numbered<IMaterial>(model.Objects.Materials.GetNextNumber(), material));
     
      // CrossSections 
      ICrossSection crossSectionChords = CrossSectionCatalogue.CrossSections["SHS 200x200x8"].Copy();
      crossSectionChords.Material = material;
      model.Objects.CrossSections.Add(new Numbered<ICrossSection>(model.Objects.CrossSections.GetNextNumber(), crossSectionChords));
      ICrossSection crossSectionWebMembers = CrossSectionCatalogue.CrossSections["RHS 160x80x6"].Copy();
      crossSectionWebMembers.Material = material;
      model.Objects.CrossSections.Add(new Numbered<ICrossSection>(model.Objects.CrossSections.GetNextNumber(), crossSectionWebMembers));

      // Create Refline
      List<RefLine> refLinesTopChord = GeometryHelper.CreateRefLines(model, topChordLines);
      List<RefLine> refLinesBottomChord = GeometryHelper.CreateRefLines(model, botChordLines);
      List<RefLine> refLinesDiagonalsTension = GeometryHelper.CreateRefLines(model, diagonalLinesTension);
      List<RefLine> refLinesDiagonalsCompression = GeometryHelper.CreateRefLines(model, diagonalLinesCompression);
      List<RefLine> refLinesVerticals = GeometryHelper.CreateRefLines(model, verticalLines);

      // Create members
      List<MemberBase> memberTopChord = new List<MemberBase>();
      // counter walks topChordLines in step with refLinesTopChord. This assumes that
      // CreateRefLines yields one reference line per input line, in input order.
      int counter = 0;
      foreach (RefLine refLine in refLinesTopChord)
      {
        Member member = new Member()
        {
          RefLine = refLine,
          CrossSection = crossSectionChords,
          Comment = "Top Chord"
        };

        // k_0y is 0.9 times HorizontalSupportSpacing divided by this panel's own length. For
        // example, a spacing of 3.0 and a panel 2.5 long give 0.9 * 1.2 = 1.08, so longer panels
        // get smaller values.
        member.k_0y = 0.9*(inputInformation.HorizontalSupportSpacing/topChordLines[counter].Length);
        member.k_0z = 0.9;
        memberTopChord.Add(member);
        var memberNumber = model.Objects.Members.GetNextNumber();
        model.Objects.Members.Add(new Numbered<MemberBase>(memberNumber, member));
        counter++;
      }
      // Only the top and bottom chord members are grouped into named sets. The web members below
      // are added to the model but to no set.
      SetOfMembers setOfMembers = new SetOfMembers() { Name = "Top Chord", Members = memberTopChord };
      model.Objects.SetsOfMembers.Add(new Numbered<SetOfMembers>(model.Objects.SetsOfMembers.GetNextNumber(), setOfMembers));

      List<MemberBase> memberBottomChord = new List<MemberBase>();
      foreach (RefLine refLine in refLinesBottomChord)
      {
        Member member = new Member()
        {
          RefLine = refLine,
          CrossSection = crossSectionChords,
          Comment = "Bottom Chord"
        };
        // Bottom-chord members keep whatever k_0y and k_0z a new Member starts with, unlike every
        // other group here.
        var memberNumber = model.Objects.Members.GetNextNumber();
        memberBottomChord.Add(member);
        model.Objects.Members.Add(new Numbered<MemberBase>(memberNumber, member));
      }
      // The variable of the top-chord set is reused here for the bottom-chord set; the set object
      // added before is not changed.
      setOfMembers = new SetOfMembers() { Name = "Bottom Chord", Members = memberBottomChord };
      model.Objects.SetsOfMembers.Add(new Numbered<SetOfMembers>(model.Objects.SetsOfMembers.GetNextNumber(), setOfMembers));

      List<MemberBase> memberDiagonalTension = new List<MemberBase>();
      foreach (RefLine refLine in refLinesDiagonalsTension)
      {
        Member member = new Member()
        {
          RefLine = refLine,
          CrossSection = crossSectionWebMembers,
          Comment = "DiagonalTension"
        };
        // Every web member group (tension, compression and vertical) gets 0.8 for both k_0 values.
        member.k_0z = 0.8;
        member.k_0y = 0.8;
        memberDiagonalTension.Add(member);
        var memberNumber = model.Objects.Members.GetNextNumber();
        model.Objects.Members.Add(new Numbered<MemberBase>(memberNumber, member));
      }


      List<MemberBase> memberDiagonalCompression = new List<MemberBase>();
      foreach (RefLine refLine in refLinesDiagonalsCompression)
      {
        Member member = new Member()
        {
          RefLine = refLine,
          CrossSection = crossSectionChords,
          Comment = "DiagonalCompression"
        };
        member.k_0z = 0.8;
        member.k_0y = 0.8;
        memberDiagonalCompression.Add(member);
        var memberNumber = model.Objects.Members.GetNextNumber();
        model.Objects.Members.Add(new Numbered<MemberBase>(memberNumber, member));
      }

      List<MemberBase> memberVertical = new List<MemberBase>();
      foreach (RefLine refLine in refLinesVerticals)
      {
        Member member = new Member()
        {
          RefLine = refLine,
          CrossSection = crossSectionChords,
          Comment = "Vertical"
        };
        member.k_0z = 0.8;
        member.k_0y = 0.8;
        memberVertical.Add(member);
        var memberNumber = model.Objects.Members.GetNextNumber();
        model.Objects.Members.Add(new Numbered<MemberBase>(memberNumber, member));
      }

      // Add Nodal Supports
      Node supportNode = GeometryHelper.GetOrCreateNode(new Point3d(0, 0, 0), model);
      // The supports sit at the two ends of the top chord, (0,0,0) and (Span,0,0), where every
      // layout starts and ends it.
      Node supportNode2 = GeometryHelper.GetOrCreateNode(new Point3d(inputInformation.Span, 0, 0), model);
      model.Objects.NodalSupports.Add(new Numbered<NodalSupport>(model.Objects.NodalSupports.GetNextNumber(), new NodalSupport()
      {
        Nodes = new List<Node> { supportNode },
        Rx = -1,
        Ry = -1,
        Rz = -1,
        Mx = -1,
        Mz = -1
      }));

      // This support lists the same restraints as the first one except Rx, which it leaves at
      // NodalSupport's default.
      model.Objects.NodalSupports.Add(new Numbered<NodalSupport>(model.Objects.NodalSupports.GetNextNumber(), new NodalSupport()
      {
        Nodes = new List<Node> { supportNode2 },
        Ry = -1,
        Rz = -1,
        Mx = -1,
        Mz = -1
      }));

      // create Loadcombinations
      model.Loads.LoadCases.Add(new Numbered<LoadCase>(1, new LoadCase()
      {
        SelfWeightActive = true,
        Description = "Dead load"
      }));

      // Load cases are stored under the fixed keys 1 and 2 instead of GetNextNumber. The member
      // loads and the combination below look them up by exactly those keys.
      model.Loads.LoadCases.Add(new Numbered<LoadCase>(2, new LoadCase()
      {
        SelfWeightActive = false,
        Description = "SnowLoad"
      }));

      // Both loads act only on the top-chord members, as a vector along global z whose sign comes
      // straight from DeadLoad and SnowLoad. Self weight is switched on only in case 1.
      model.Loads.LoadCases[1].Value.LoadContainer.MemberLoads.Add(new Numbered<MemberLoad>(1, new MemberLoad()
      {
        Magnitude = new Vector3d(0, 0, inputInformation.DeadLoad),
        Members = memberTopChord
      }));

      model.Loads.LoadCases[2].Value.LoadContainer.MemberLoads.Add(new Numbered<MemberLoad>(model.Loads.LoadCases[2].Value.LoadContainer.MemberLoads.GetNextNumber(), new MemberLoad()
      {
        Magnitude = new Vector3d(0, 0, inputInformation.SnowLoad),
        Members = memberTopChord
      }));

      // The factored sum is 1.15 × case 1 + 1.5 × case 2. For example, a DeadLoad of 2 and a
      // SnowLoad of 3 on the same member give 1.15*2 + 1.5*3 = 6.8 along z.
      model.Loads.LoadCombinations.Add(new Numbered<LoadCombination>(1, new LoadCombination
      {
        Description = "Snow Load Governing",
        CaseInformation = new List<LoadCombination.LoadCaseInformation>()
        {
          new LoadCombination.LoadCaseInformation()
          {
            LoadCase=model.Loads.LoadCases[1].Value,
            Factor=1.15d
          },
          new LoadCombination.LoadCaseInformation()
          {
            LoadCase=model.Loads.LoadCases[2].Value,
            Factor=1.5d
          }
        },
        LoadCombinationType = LoadCombinationType.ULS
      }));
    }

    /// <summary>
    /// Cuts each top half into 2·Divisions panels, and the bottom chord into 2·Divisions−1 panels
    /// twice as wide, starting half a top panel in from each end. Trace with Span 16 and Divisions
    /// 2: top nodes lie every 2 from 0 to 16, and bottom nodes lie at 2, 6, 10 and 14. Each bottom
    /// node gets a vertical to the top node above it and two diagonals to the top nodes 2 units
    /// left and right; for example, bottom node 2 joins top nodes 0, 2 and 4.
    /// </summary>
    private static void CreateKTTrussDiagonals(InputInformation input, out List<Line> topChordLines, out List<Line> botChordLines, out List<Line> diagonalLinesTension, out List<Line> diagonalLinesCompression, out List<Line> verticalLines)
    {
      // Half of one top panel's horizontal width, Span/(4·Divisions): Span 16 and Divisions 2 give
      // 2.
      var bottomChordOffset = input.Span / 2.0 / input.Divisions / 2.0;

      Line topChordFirstHalf = new Line(new Point3d(0, 0, 0), new Point3d(input.Span / 2, 0, input.RidgeExtraHeight));
      Line topChordSecondHalf = new Line(new Point3d(input.Span / 2, 0, input.RidgeExtraHeight), new Point3d(input.Span, 0, 0));

      // The bottom chord is level, MinHeight below the supports, and runs from offset to Span −
      // offset; in the example that is 2 to 14, cut into 3 panels of 4.
      Line botChordFull = new Line(new Point3d(bottomChordOffset, 0, -input.MinHeight), new Point3d(input.Span - bottomChordOffset, 0, -input.MinHeight));

      topChordLines = new List<Line>();
      AddChordLines(topChordFirstHalf, topChordLines, input.Divisions*2);
      AddChordLines(topChordSecondHalf, topChordLines, input.Divisions * 2);

      botChordLines = new List<Line>();
      AddChordLines(botChordFull, botChordLines, input.Divisions*2-1);

      diagonalLinesTension = new List<Line>();
      diagonalLinesCompression = new List<Line>();
      verticalLines = new List<Line>();

      // Index of the bottom panel whose start node the current pair of top panels attaches to. It
      // advances after each odd i, so each bottom node serves two top panels.
      var counterBottom = 0;
      for (int i = 0; i < topChordLines.Count; i++)
      {
        // The last two top panels have no bottom panel starting under them. They attach to the end
        // of the last bottom panel, which is counterBottom − 1 once all 2·Divisions−1 increments
        // have happened.
        if (i < topChordLines.Count - 2)
        {
          // In the left half, even panels add a diagonal from their start and a vertical from
          // their end. The right half mirrors this, with the even panel's diagonal going to the
          // compression list instead.
          if (i < topChordLines.Count/2)
          {
            if (i % 2 == 0)
            {
              diagonalLinesTension.Add(new Line(topChordLines[i].From, botChordLines[counterBottom].From));
              verticalLines.Add(new Line(topChordLines[i].To, botChordLines[counterBottom].From));
            }
            else
            {
              diagonalLinesCompression.Add(new Line(topChordLines[i].To, botChordLines[counterBottom].From));
              counterBottom++;
            }
          }
          else if (i % 2 == 0)
          {
            diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[counterBottom].From));
            verticalLines.Add(new Line(topChordLines[i].To, botChordLines[counterBottom].From));
          }
          else
          {
            diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[counterBottom].From));
            counterBottom++;
          }
        }
        else
        {
          if (i % 2 == 0)
          {
            diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[counterBottom-1].To));
            verticalLines.Add(new Line(topChordLines[i].To, botChordLines[counterBottom-1].To));
          }
          else
          {
            diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[counterBottom-1].To));
            counterBottom++;
          }
        }
      }
    }

    /// <summary>
    /// Cuts each top half into Divisions panels. The bottom chord, shortened by one full top panel
    /// at each end, gets 2·Divisions−2 panels of the same width, so bottom nodes lie directly under
    /// the inner top nodes. Trace with Span 12 and Divisions 3: top nodes lie at 0, 2, …, 12 and
    /// bottom nodes at 2, 4, …, 10. The compression list receives the vertical lines, such as 2 to
    /// 2, and the tension list the sloping ones: 0→2, 2→4, 4→6, 8→6, 10→8 and 12→10. Divisions must
    /// be at least 2; with 1 the bottom chord has no panels and botChordLines[0] does not exist.
    /// </summary>
    private static void CreateNTrussDiagonals(InputInformation input, out List<Line> topChordLines, out List<Line> botChordLines, out List<Line> diagonalLinesTension, out List<Line> diagonalLinesCompression)
    {
      // One full top panel's horizontal width, Span/(2·Divisions): Span 12 and Divisions 3 give 2.
      var bottomChordOffset = input.Span / input.Divisions / 2;

      Line topChordFirstHalf = new Line(new Point3d(0, 0, 0), new Point3d(input.Span / 2, 0,input.RidgeExtraHeight));
      Line topChordSecondHalf = new Line(new Point3d(input.Span / 2, 0, input.RidgeExtraHeight), new Point3d(input.Span, 0, 0));

      Line botChordFull = new Line(new Point3d(bottomChordOffset, 0, -input.MinHeight), new Point3d(input.Span - bottomChordOffset, 0, -input.MinHeight));

      topChordLines = new List<Line>();
      AddChordLines(topChordFirstHalf, topChordLines, input.Divisions);
      AddChordLines(topChordSecondHalf, topChordLines, input.Divisions);

      botChordLines = new List<Line>();
      AddChordLines(botChordFull, botChordLines, input.Divisions*2-2);

      diagonalLinesTension = new List<Line>();
      diagonalLinesCompression = new List<Line>();

      for (int i = 0; i < topChordLines.Count; i++)
      {
        if (i < topChordLines.Count - 1)
        {
          if (i < topChordLines.Count / 2)
          {
            diagonalLinesTension.Add(new Line(topChordLines[i].From, botChordLines[i].From));
            diagonalLinesCompression.Add(new Line(topChordLines[i].To, botChordLines[i].From));
          }
          else if (i == topChordLines.Count / 2)
          {
            diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[i-1].From));

          }
          else
          {
            diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[i - 1].From));
            diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[i - 1].From));
          }
        }
        else
        {
          diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[i - 2].To));
          diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[i - 2].To));
        }
      }
    }

    /// <summary>
    /// Uses the same half-panel offset as KT, but each half has only Divisions panels. The
    /// 2·Divisions−1 bottom panels therefore put a node under the horizontal middle of every top
    /// panel, and each top panel forms a V down to it. Trace with Span 12 and Divisions 3: offset
    /// is 1, top nodes lie every 2 from 0 to 12, and bottom nodes lie at 1, 3, …, 11. The panel
    /// from 0 to 2 joins bottom node 1, with its start line in the tension list on the left half
    /// and its end line there on the right half.
    /// </summary>
    private static void CreateKTruss(InputInformation input, out List<Line> topChordLines, out List<Line> botChordLines, out List<Line> diagonalLinesTension, out List<Line> diagonalLinesCompression)
    {
      var bottomChordOffset = input.Span / 2.0 / input.Divisions / 2.0;

      Line topChordFirstHalf= new Line(new Point3d(0, 0, 0), new Point3d(input.Span * 0.5, 0, input.RidgeExtraHeight));
      Line topChordSecondHalf = new Line(new Point3d(input.Span * 0.5, 0, input.RidgeExtraHeight), new Point3d(input.Span, 0, 0));

      Line botChordFull = new Line(new Point3d(bottomChordOffset, 0, -input.MinHeight), new Point3d(input.Span-bottomChordOffset, 0, -input.MinHeight));

      topChordLines = new List<Line>();
      AddChordLines(topChordFirstHalf, topChordLines,input.Divisions);
      AddChordLines(topChordSecondHalf, topChordLines, input.Divisions);

      botChordLines = new List<Line>();
      AddChordLines(botChordFull, botChordLines, input.Divisions*2-1);

      diagonalLinesTension = new List<Line>();
      diagonalLinesCompression = new List<Line>();

      for (int i = 0; i < topChordLines.Count; i++)
      {
        // The bottom chord has one panel fewer than the top, so the last top panel meets the end
        // node of bottom panel i − 1.
        if (i < topChordLines.Count-1)
        {
          if (i < topChordLines.Count/2)
          {
            diagonalLinesTension.Add(new Line(topChordLines[i].From, botChordLines[i].From));
            diagonalLinesCompression.Add(new Line(topChordLines[i].To, botChordLines[i].From));
          }
          else
          {
            diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[i].From));
            diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[i].From));
          }
        }
        else
        {
          diagonalLinesCompression.Add(new Line(topChordLines[i].From, botChordLines[i-1].To));
          diagonalLinesTension.Add(new Line(topChordLines[i].To, botChordLines[i-1].To));
        }
      }
    }

    /// <summary>
    /// Sets Rotation to π/2 on each member whose start-plane Y axis is parallel or antiparallel to
    /// world Y within 0.001 radians (IsParallelTo gives ±1 for those cases and 0 otherwise), and
    /// whose cross-section GetHeight exceeds GetWidth. Sections with equal height and width, and
    /// all other members, keep their rotation.
    /// </summary>
    public static void RotateMembers(AnalysisModel model)
    {
      foreach (Numbered<MemberBase> numberedMemberBase in model.Objects.Members.Values)
      {
        if (numberedMemberBase.Value.StartPlane.YAxis.IsParallelTo(Vector3d.YAxis, 0.001) != 0 && numberedMemberBase.Value.CrossSection.GetHeight() > numberedMemberBase.Value.CrossSection.GetWidth())
        {
          numberedMemberBase.Value.Rotation = Math.PI / 2.0;
        }
      }
    }
    #endregion

    #region helper methods
    /// <summary>
    /// Appends `divisions` equal panels from From to To, each starting where the previous one
    /// ended. Because it appends rather than replaces, two calls join both top halves into one
    /// ordered list. A divisions value of zero or less adds nothing.
    /// </summary>
    private static void AddChordLines(Line flange, List<Line> flangeLines, int divisions)
    {
      double length = flange.Length;
      for (int i = 0; i < divisions; i++)
      {
        // PointAt takes a normalised parameter; for example, divisions 4 gives 0, 0.25, 0.5, 0.75
        // and 1. Multiplying by 1.0 forces floating-point division, since i / divisions alone
        // would be integer division and give 0.
        Point3d p1 = flange.PointAt(i * 1.0 / divisions);
        Point3d p2 = flange.PointAt((i + 1.0) / divisions);
        flangeLines.Add(new Line(p1, p2));
      }
    }
    #endregion 
  }
}
