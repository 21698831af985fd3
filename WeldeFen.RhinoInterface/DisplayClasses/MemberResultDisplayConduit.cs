/*
 * Builds and draws internal force diagrams for every member of one load case or load combination.
 * Setting ShownResult, AnalysisModel or LoadGroupNumber calls SetResultDisplay. That method
 * resolves the case results, scans all members for the global extremes of the chosen force and
 * optionally rescales. It then builds, for each member, a coloured mesh in the member's start
 * plane plus its labels, and PostDrawObjects only draws this cache. The global extremes feed both
 * the colours and the scale divisor, so they are found before any mesh is built. Changing
 * LoadGroupType alone does not rebuild, so a triggering property has to be set after it.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.Results;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using WeldeFen.RhinoInterface.DisplayClasses.DisplayModel;

namespace WeldeFen.RhinoInterface.DisplayClasses
{
    /// <summary>
    /// Force component read from each internal force record; N, Vy and Vz are labelled in kN, the
    /// moments in kNm.
    /// </summary>
    public enum ResultType
    {
        N,
        Vy,
        Vz,
        Mx,
        My,
        Mz,
    }

    /// <summary>
    /// Factor applied to label values in MemberResultGeometry: None is 1, k is 0.001 and M is
    /// 0.000001.
    /// </summary>
    public enum Multiplier
    {
        None,
        k,
        M
    }

    public class MemberResultDisplayConduit : DisplayConduit
    {
        //public fields
        public (Point3d Point, double Value) MaxValue;

        /// <summary>
        /// Together with MaxValue, this is the extreme value and its world point over all members
        /// of the current case; SetResultDisplay resets both to sentinels before scanning.
        /// </summary>
        public (Point3d Point, double Value) MinValue;
        public int TextSize { get; set; } = 11;
        public string Fontface { get; set; } = "Arial";
        private ResultType _shownResult;
        private AnalysisModel _analysisModel;
        private BoundingBox _boundingBox;
        /// <summary>
        /// One entry per member with results, rebuilt as a whole by SetResultDisplay.
        /// </summary>
        private readonly List<MemberResultGeometry> _resultGeometry = new();
        private int _loadGroupNumber = 1;
        private double _scaleFactor = 1.0;


        //constructor
        public MemberResultDisplayConduit(AnalysisModel model)
        {
            // Going through the property rather than the field builds the diagrams at once, with
            // ShownResult N, load group 1 and the default LoadGroupType value.
            AnalysisModel = model;
        }
        //public properties
        public LoadGroupType LoadGroupType { get; set; }

        /// <summary>
        /// Each of these three setters rebuilds the whole diagram and recomputes ScaleFactor.
        /// </summary>
        public ResultType ShownResult
        {
            get => _shownResult;
            set
            {
                _shownResult = value;
                SetResultDisplay(true);
            }
        }

        public AnalysisModel AnalysisModel
        {
            get => _analysisModel;
            set
            {
                _analysisModel = value;
                SetResultDisplay(true);
            }
        }

        public int LoadGroupNumber
        {
            get => _loadGroupNumber;
            set
            {
                _loadGroupNumber = value;
                SetResultDisplay(true);
            }
        }

        /// <summary>
        /// Setting ScaleFactor does not rebuild; SetResultDisplay(false) has to be called
        /// afterwards to apply a manual scale.
        /// </summary>
        public double ScaleFactor
        {
            get => _scaleFactor;
            set => _scaleFactor = value;
        }

        /// <summary>
        /// Works in two passes over the member results: the first finds the global extremes, the
        /// second builds meshes that are coloured and scaled against them. Passing false keeps the
        /// current ScaleFactor.
        /// </summary>
        public void SetResultDisplay(bool CalcScaleFactor)
        {
            if (_analysisModel == null)
            {
                return;
            }

            _resultGeometry.Clear();
            // These sentinels are replaced by the first real value compared against them.
            MinValue = new(new Point3d(), double.MaxValue);
            MaxValue = new(new Point3d(), double.MinValue);
            _boundingBox = BoundingBox.Empty;

            // If the load group or its results are missing, the cache stays empty and no redraw is
            // requested.
            if (!TryGetCaseResults(out var caseResult))
            {
                return;
            }

            foreach (var intfList in caseResult.MemberInternalForces.Values)
            {
                GetMaxAndMinValueFromLoadCasesOrCombinations(intfList);
            }

            if (CalcScaleFactor)
            {
                // Equal extremes, such as a single constant value, would make the divisor zero.
                if (MaxValue.Value == MinValue.Value)
                {
                    ScaleFactor = 1.0;
                }
                else
                {
                    // Example: extremes of 200 and -40 give 240 / 4 = 60, so the value 200 is
                    // drawn 200 / 60 ≈ 3.3 units off the member axis.
                    ScaleFactor = (MaxValue.Value - MinValue.Value) / 4;
                }
            }

            foreach (var intfList in caseResult.MemberInternalForces.Values)
            {
                CreateCaseOrCombinationMesh(intfList);
            }

            DocHolder.RhinoDoc.Views.Redraw();
        }

        /// <summary>
        /// Looks up the load group by number, then its results by the group's Guid, and returns
        /// false if either lookup fails. Any LoadGroupType other than LoadCase is treated as a
        /// combination.
        /// </summary>
        private bool TryGetCaseResults(out CaseResults caseResult)
        {
            caseResult = null;

            if (LoadGroupType == LoadGroupType.LoadCase)
            {
                if (!AnalysisModel.Loads.LoadCases.TryGetValue(LoadGroupNumber, out var lc))
                {
                    return false;
                }

                if (!AnalysisModel.Results.LoadCases.TryGetValue(lc.Guid, out caseResult))
                {
                    return false;
                }
            }
            else
            {
                if (!AnalysisModel.Loads.LoadCombinations.TryGetValue(LoadGroupNumber, out var lc))
                {
                    return false;
                }

                if (!AnalysisModel.Results.LoadCombinations.TryGetValue(lc.Guid, out caseResult))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Updates the running global MaxValue and MinValue with this member's values of the
        /// selected force, and places each new extreme at its position along the member's outline.
        /// </summary>
        private void GetMaxAndMinValueFromLoadCasesOrCombinations(MemberInternalForces intfList)
        {
            var value = 1.0;
            foreach (var intf in intfList)
            {

                switch (_shownResult)
                {
                    case ResultType.N:
                        value = intf.N;
                        break;
                    case ResultType.Vy:
                        value = intf.Vy;
                        break;
                    case ResultType.Vz:
                        value = intf.Vz;
                        break;
                    case ResultType.Mx:
                        value = intf.Mx;
                        break;
                    case ResultType.My:
                        value = intf.My;
                        break;
                    case ResultType.Mz:
                        value = intf.Mz;
                        break;
                }

                if (MaxValue.Value < value)
                {
                    var outline = intfList.Member.RefLine.GetOutLine();
                    // Location is turned into a fraction of the outline length before PointAt; for
                    // example, 1.5 on an outline of length 6 gives 0.25.
                    MaxValue = new(outline.PointAt(intf.Location / outline.GetLength()), value);

                }

                if (MinValue.Value > value)
                {
                    var outline = intfList.Member.RefLine.GetOutLine();
                    MinValue = new(outline.PointAt(intf.Location / outline.GetLength()), value);
                }
            }
        }

        /// <summary>
        /// Builds one member's diagram as a mesh in local coordinates, with X along the member and
        /// Z the scaled value, then transforms it into the member's start plane. Each step between
        /// consecutive records adds a quad, or two triangles that meet at the axis when the sign
        /// changes, and it reuses the end vertices of the previous step.
        /// </summary>
        private void CreateCaseOrCombinationMesh(MemberInternalForces intfList)
        {
            var mesh = new Mesh();
            var vals = new List<double>();

            foreach (var intf in intfList)
            {
                switch (_shownResult)
                {
                    case ResultType.N:
                        vals.Add(intf.N);
                        break;
                    case ResultType.Vy:
                        vals.Add(intf.Vy);
                        break;
                    case ResultType.Vz:
                        vals.Add(intf.Vz);
                        break;
                    case ResultType.Mx:
                        vals.Add(intf.Mx);
                        break;
                    case ResultType.My:
                        vals.Add(intf.My);
                        break;
                    case ResultType.Mz:
                        vals.Add(intf.Mz);
                        break;
                }
            }

            var memberLength = intfList.Member.GetLength();


            double crossingPoint;

            Color color;

            // After each step this is the index of the top vertex at the step's end, and vertCount
            // + 1 is the bottom vertex there; the next step's faces start from this pair.
            var vertCount = 0;
            var resultMaxValue = (new Point3d(), double.MinValue);
            var resultMinValue = (new Point3d(), double.MaxValue);
            // Equal extremes, such as zero everywhere, would divide zero by zero in the colours;
            // every value is then the minimum.
            var range = MaxValue.Value == MinValue.Value ? 1 : MaxValue.Value - MinValue.Value;

            // n records give n - 1 steps, so fewer than two records leave the mesh empty.
            for (var i = 0; i < vals.Count - 1; i++)
            {
                var startTopPoint = Point3d.Origin;
                var endTopPoint = Point3d.Origin;
                var values = Tuple.Create(vals[i], vals[i + 1]);

                // Only the first step adds its start vertices, as bottom then top; later steps
                // start from the previous step's end pair.
                if (i == 0)
                {
                    // Hue runs from 0.7 at the global minimum to 0 at the maximum. Example: with a
                    // minimum of -40, a maximum of 200 and a value of 80, (80 + 40) / 240 = 0.5
                    // gives a hue of 0.35.
                    color = new ColorHSL(0.7 -
                                         0.7 * ((values.Item1 - MinValue.Value) / range), 1,
                        0.5);

                    mesh.Vertices.Add(new Point3d(intfList[i].Location, 0, 0));
                    mesh.VertexColors.Add(color);
                    startTopPoint = new Point3d(intfList[i].Location, 0, values.Item1 / ScaleFactor);
                    mesh.Vertices.Add(startTopPoint);
                    mesh.VertexColors.Add(color);
                    // A negative product means the two values have opposite signs, so the diagram
                    // crosses the axis between them; a zero at either end does not count.
                    if (values.Item1 * values.Item2 < 0)
                    {
                        // The crossing vertex lies on the axis, so it takes the colour of the
                        // value zero.
                        color = new ColorHSL(
                            0.7 - 0.7 * ((0 - MinValue.Value) / range), 1,
                            0.5);

                        crossingPoint = CalcCrossing(values, intfList[i].Location, intfList[i + 1].Location);
                        mesh.Vertices.Add(new Point3d(crossingPoint, 0, 0));
                        mesh.VertexColors.Add(color);
                        // This triangle joins the start bottom, the start top and the crossing
                        // point; the next one joins the crossing point, the end top and the end
                        // bottom.
                        mesh.Faces.AddFace(new MeshFace(vertCount, vertCount + 1, vertCount + 2));

                        color = new ColorHSL(0.7 -
                                             0.7 * ((values.Item2 - MinValue.Value) /
                                                    range),
                            1,
                            0.5);
                        endTopPoint = new Point3d(intfList[i + 1].Location, 0, values.Item2 / ScaleFactor);
                        mesh.Vertices.Add(endTopPoint);
                        mesh.VertexColors.Add(color);
                        mesh.Vertices.Add(new Point3d(intfList[i + 1].Location, 0, 0));
                        mesh.VertexColors.Add(color);

                        mesh.Faces.AddFace(new MeshFace(vertCount + 2, vertCount + 3, vertCount + 4));
                        // Three vertices were added after the start pair (crossing, end top, end
                        // bottom), so this moves vertCount to the end top.
                        vertCount = vertCount + 3;
                    }
                    else
                    {
                        color = new ColorHSL(0.7 -
                                             0.7 * ((values.Item2 - MinValue.Value) /
                                                    range),
                            1,
                            0.5);
                        endTopPoint = new Point3d(intfList[i + 1].Location, 0, values.Item2 / ScaleFactor);
                        mesh.Vertices.Add(endTopPoint);
                        mesh.VertexColors.Add(color);
                        mesh.Vertices.Add(new Point3d(intfList[i + 1].Location, 0, 0));
                        mesh.VertexColors.Add(color);
                        mesh.Faces.AddFace(new MeshFace(vertCount, vertCount + 1, vertCount + 2, vertCount + 3));
                        vertCount = vertCount + 2;
                    }
                }
                else if (values.Item1 * values.Item2 < 0)
                {
                    crossingPoint = CalcCrossing(values, intfList[i].Location, intfList[i + 1].Location);
                    color = new ColorHSL(0.7 - 0.7 * ((0 - MinValue.Value) / range), 1,
                        0.5);
                    mesh.Vertices.Add(new Point3d(crossingPoint, 0, 0));
                    mesh.VertexColors.Add(color);
                    mesh.Faces.AddFace(new MeshFace(vertCount, vertCount + 1, vertCount + 2));
                    color = new ColorHSL(0.7 - 0.7 * ((values.Item2 - MinValue.Value) / range),
                        1,
                        0.5);
                    endTopPoint = new Point3d(intfList[i + 1].Location, 0, values.Item2 / ScaleFactor);
                    mesh.Vertices.Add(endTopPoint);
                    mesh.VertexColors.Add(color);
                    mesh.Vertices.Add(new Point3d(intfList[i + 1].Location, 0, 0));
                    mesh.VertexColors.Add(color);
                    mesh.Faces.AddFace(new MeshFace(vertCount + 2, vertCount + 3, vertCount + 4));
                    vertCount = vertCount + 3;
                }
                else
                {
                    color = new ColorHSL(0.7 - 0.7 * ((values.Item2 - MinValue.Value) / range),
                        1,
                        0.5);
                    endTopPoint = new Point3d(intfList[i + 1].Location, 0, values.Item2 / ScaleFactor);
                    mesh.Vertices.Add(endTopPoint);
                    mesh.Vertices.Add(new Point3d(intfList[i + 1].Location, 0, 0));
                    mesh.VertexColors.Add(color);
                    mesh.VertexColors.Add(color);
                    // The corners are previous top, previous bottom, new bottom, new top, taken in
                    // order around the quad.
                    mesh.Faces.AddFace(new MeshFace(vertCount, vertCount + 1, vertCount + 3, vertCount + 2));
                    vertCount = vertCount + 2;
                }

                // Tracks this member's own extremes at their top points; the start value is
                // compared only in the first step, because later starts repeat the previous end.
                if (i == 0)
                {
                    if (values.Item1 < resultMinValue.Item2)
                    {
                        resultMinValue = (startTopPoint, values.Item1);
                    }

                    if (values.Item1 > resultMaxValue.Item2)
                    {
                        resultMaxValue = (startTopPoint, values.Item1);
                    }
                }

                if (values.Item2 < resultMinValue.Item2)
                {
                    resultMinValue = (endTopPoint, values.Item2);
                }

                if (values.Item2 > resultMaxValue.Item2)
                {
                    resultMaxValue = (endTopPoint, values.Item2);
                }
            }

            var labelPoint = resultMaxValue.Item1;
            // Moves the label point 0.2 further from the axis on the side of its value so the text
            // clears the diagram edge; a zero value stays on the axis.
            labelPoint.Z = labelPoint.Z + System.Math.Sign(labelPoint.Z) * 0.2;
            // The labels are built in the same local frame as the mesh, so they get the same
            // plane-to-plane transform.
            labelPoint.Transform(
                Transform.PlaneToPlane(Plane.WorldXY, intfList.Member.StartPlane));
            resultMaxValue = new(labelPoint, resultMaxValue.Item2);

            labelPoint = resultMinValue.Item1;
            labelPoint.Z = labelPoint.Z + System.Math.Sign(labelPoint.Z) * 0.2;
            labelPoint.Transform(
                Transform.PlaneToPlane(Plane.WorldXY, intfList.Member.StartPlane));
            resultMinValue = new(labelPoint, resultMinValue.Item2);



            // Maps local X onto the start plane's X axis and local Z onto its normal, so the
            // diagram stands in that plane's X and normal directions.
            mesh.Transform(Transform.PlaneToPlane(Plane.WorldXY, intfList.Member.StartPlane));
            var meshLines = CreateMeshLines(mesh);
            // The union collects the boxes of all members into the box reported by
            // CalculateBoundingBox.
            _boundingBox.Union(mesh.GetBoundingBox(false));
            // Labels always use the k multiplier, so values are multiplied by 0.001 before kN or
            // kNm is appended.
            _resultGeometry.Add(new MemberResultGeometry(resultMaxValue, resultMinValue, mesh, meshLines, GetUnit(),
                Multiplier.k));
        }

        /// <summary>
        /// Splits each mesh edge at its midpoint and colours each half with the colour of the
        /// vertex at that end, so the outline shows the colour change along each edge.
        /// </summary>
        private List<(Line, Color)> CreateMeshLines(Mesh m)
        {
            var lines = new List<(Line, Color)>();

            for (var i = 0; i < m.TopologyEdges.Count; i++)
            {
                var edge = m.TopologyEdges.GetTopologyVertices(i);
                var edgeLine = m.TopologyEdges.EdgeLine(i);
                // A topology vertex can merge several coincident mesh vertices; the colour of the
                // first one is used.
                var vertexIndexI = m.TopologyVertices.MeshVertexIndices(edge.I)[0];
                var vertexIndexJ = m.TopologyVertices.MeshVertexIndices(edge.J)[0];

                //for every line segment we create two lines, one before half the length of the full line and up until the end
                lines.Add((new Line(edgeLine.From, edgeLine.PointAt(0.5)), m.VertexColors[vertexIndexI]));
                lines.Add((new Line(edgeLine.PointAt(0.5), edgeLine.To), m.VertexColors[vertexIndexJ]));
            }

            return lines;
        }

        /// <summary>
        ///     Calculates the crossing point of the 0 value in the displayed graphic.
        /// </summary>
        /// <param name="values">Tuple of value pair.</param>
        /// <param name="loc1">Location of start result.</param>
        /// <param name="loc2">Location of the end result.</param>
        /// <returns>Location in between loc1 and loc2 of crossing 0 value in result.</returns>
        private double CalcCrossing(Tuple<double, double> values, double loc1, double loc2)
        {
            // Interpolates linearly on the magnitudes. Example: values of 30 and -10 between
            // locations 2 and 6 give 2 + 30 / 40 * 4 = 5.
            return loc1 + (System.Math.Abs(values.Item1) /
                           (System.Math.Abs(values.Item1) + System.Math.Abs(values.Item2)) *
                           (loc2 - loc1));
        }

        /// <summary>
        /// Reports the union of all member meshes, so the view's clipping range includes the
        /// diagrams.
        /// </summary>
        protected override void CalculateBoundingBox(CalculateBoundingBoxEventArgs e)
        {
            e.IncludeBoundingBox(_boundingBox);
        }

        protected override void PostDrawObjects(DrawEventArgs e)
        {
            // Labels are projected with the viewport being drawn, so each viewport shows them at
            // its own screen positions.
            var viewport = e.Viewport;

            for (var i = 0; i < _resultGeometry.Count; i++)
            {
                for (var j = 0; j < _resultGeometry[i].MeshLines.Count; j++)
                {
                    e.Display.DrawLine(_resultGeometry[i].MeshLines[j].Item1,
                        _resultGeometry[i].MeshLines[j].Item2, 2);
                }

                // A maximum above 0.001 and a minimum below 0.001 get a label; a member that is
                // zero everywhere therefore shows only its minimum label.
                if (_resultGeometry[i].MaxValue.Item2 > System.Math.Pow(10, -3))
                {
                    var screenLocation = viewport.WorldToClient(_resultGeometry[i].MaxValue.Item1);
                    e.Display.Draw2dText(_resultGeometry[i].MaxValue.Item3, Color.Black, screenLocation,
                        true, TextSize, Fontface);
                }

                if (_resultGeometry[i].MinValue.Item2 < System.Math.Pow(10, -3))
                {
                    var screenLocation = viewport.WorldToClient(_resultGeometry[i].MinValue.Item1);
                    e.Display.Draw2dText(_resultGeometry[i].MinValue.Item3, Color.Black, screenLocation,
                        true, TextSize, Fontface);
                }
            }
        }

        /// <summary>
        /// Unit appended to the labels; ResultType values not listed here give no unit.
        /// </summary>
        private string GetUnit()
        {
            switch (ShownResult)
            {
                case ResultType.N:
                    return "kN";
                case ResultType.Vy:
                    return "kN";
                case ResultType.Vz:
                    return "kN";
                case ResultType.Mx:
                    return "kNm";
                case ResultType.My:
                    return "kNm";
                case ResultType.Mz:
                    return "kNm";

            }

            return "";
        }
    }
}
