/*
 * Reads the model open in a running RFEM 5 instance through the Dlubal RFEM5 COM interface and
 * copies it into an ImportContainer's analysis model, either as geometry or as member internal
 * forces. The geometry import converts nodes, lines, materials, cross sections, members and
 * surfaces in that order. Each later kind looks up earlier ones by their RFEM number in the shared
 * AnalysisModel.Objects collections. The result import first makes sure the chosen load cases or
 * combinations exist in AnalysisModel.Loads, then reads internal forces for every member already
 * in the model and files them per load group under AnalysisModel.Results. Both public imports open
 * the active model, keep it in inherited fields, catch exceptions into the container's messages
 * and close the model in a finally block.
 */
using WeldeFen.Base.Analysis;
using WeldeFen.Base.Enums;
using WeldeFen.Base.CrossSection;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

using Dlubal.RFEM5;
using Rhino.Geometry;
using WeldeFen.Base.Results;

namespace WeldeFen.RFEMLink
{
    /// <summary>
    /// Uses the connection state inherited from Backend.RFEMConnection. OpenActiveModel and
    /// CloseActiveModel bracket each public call. The fields _rModel, _rModelData and
    /// _importContainer are set at the start of a public call and read by the private converters,
    /// which are only called from within those public methods.
    /// </summary>
    public class RFEMToWeldeFen : Backend.RFEMConnection
    {
        /// <summary>
        /// Takes the active rfem model and inserts it into the import container
        /// </summary>
        public void GetGeometryFromActiveModel(ImportContainer importContainer, IProgress<ProgressReport> progress)
        {
            // Stored in the field so every converter below adds to the same container without it
            // being passed along.
            _importContainer = importContainer;
            var report = new ProgressReport();
            // Six steps, one for each ReportProgress call below. startInd is passed by reference,
            // so whatever the helper does to it carries over into the next call.
            int totalSteps = 6;
            int startInd = 1;
            try
            {
                // A failed open raises an exception that the catch below turns into an error
                // message on the container, and the finally block still runs.
                if (!OpenActiveModel())
                { throw new Exception("Could not open active RFEM model."); }

                // Every converter reads counts and items from this model data object, so it has to
                // be set before the first converter runs.
                _rModelData = _rModel.GetModelData();

                ReportProgress("Importing nodes", ref startInd, report, progress, totalSteps);
                // Nodes go first because ConvertLines looks nodes up by their RFEM number.
                ConvertNodes();

                ReportProgress("Importing lines", ref startInd, report, progress, totalSteps);
                // Lines go before members and surfaces, which fetch their reference lines by RFEM
                // line number.
                ConvertLines();

                ReportProgress("Importing materials", ref startInd, report, progress, totalSteps);
                // Materials go before cross sections and surfaces, since both look up a material
                // by its RFEM number.
                ConvertMaterials();

                ReportProgress("Importing cross sections", ref startInd, report, progress, totalSteps);
                // Cross sections go before members, which pick their cross section by number.
                ConvertCrossSections();

                ReportProgress("Importing members", ref startInd, report, progress, totalSteps);
                ConvertMembers();

                ReportProgress("Importing surfaces", ref startInd, report, progress, totalSteps);
                ConvertSurfaces();
            }
            catch (Exception ex)
            {
                // An exception in any step ends the import here, so the steps after it are skipped
                // while objects already added stay in the container; only the exception message is
                // kept.
                _importContainer.ErrorMessages.Add(ex.Message);
            }
            finally
            {
                // Runs on success and on failure, including when the open itself failed.
                CloseActiveModel();
            }
        }

        /// <summary>
        /// Copies each RFEM surface as a surface with its material, boundary lines and thickness,
        /// keyed by the RFEM surface number. It looks up the results of ConvertMaterials and
        /// ConvertLines by number, so it must run after both.
        /// </summary>
        private void ConvertSurfaces()
        {
            // The count is read once. Items are fetched by position from 0 to end-1, while the
            // stored key is the surface's own No.
            for (int i = 0, end = _rModelData.GetSurfaceCount(); i < end; i++)
            {
                var surfaceRFEM = _rModelData.GetSurface(i, ItemAt.AtIndex).GetData();
                var surface = new Base.Analysis.Surface();

                surface.Material = _importContainer.AnalysisModel.Objects.Materials[surfaceRFEM.MaterialNo].Value;
                // The helper turns the boundary line list text into RFEM line numbers. Each number
                // is then looked up among the reference lines built by ConvertLines and added in
                // the order the list gives.
                List<int> refLineIndices = new List<int>(); Base.Misc.Helper.ConvertStringToList(surfaceRFEM.BoundaryLineList, out refLineIndices);
                foreach (int refLineInd in refLineIndices)
                {
                    surface.RefLines.Add(_importContainer.AnalysisModel.Objects.RefLines[refLineInd].Value);
                }

                // A thickness type other than constant only produces a warning; the constant value
                // is still read and used below.
                if (surfaceRFEM.Thickness.Type != SurfaceThicknessType.E_TYPE_CONSTANT)
                {
                    _importContainer.WarningMessages.Add(string.Format("NonConstantThicknesses not implemented yet for surfaces." +
                        " Constant thickness is used for surface{0}", surfaceRFEM.No));
                }
                surface.Thickness = surfaceRFEM.Thickness.Constant;
                _importContainer.AnalysisModel.Objects.Surfaces.Add(new Numbered<Base.Analysis.Surface>(surfaceRFEM.No, surface));
            }
        }

        /// <summary>
        /// Turns each non-rigid RFEM member into a member that refers to the imported cross section
        /// and reference line found by their RFEM numbers.
        /// </summary>
        private void ConvertMembers()
        {
            // members
            int memberCount = _rModelData.GetMemberCount();
            for (int i = 0; i < memberCount; i++)
            {
                // Read by position; the member's own No becomes its key.
                Dlubal.RFEM5.Member mem = _rModelData.GetMember(i, ItemAt.AtIndex).GetData();
                // Only non-rigid members are converted; a rigid member leaves no entry under its
                // number.
                if (mem.Type != MemberType.E_TYPE_RIGID)
                {
                    var member = new Base.Analysis.Member();
                    // Only the start cross section number is read, so a member with different
                    // start and end sections gets the start one.
                    member.CrossSection = _importContainer.AnalysisModel.Objects.CrossSections[mem.StartCrossSectionNo].Value;
                    // The rotation angle is copied as RFEM gives it, with no unit scaling.
                    member.Rotation = mem.Rotation.Angle;
                    member.RefLine = _importContainer.AnalysisModel.Objects.RefLines[mem.LineNo].Value;

                    // Wrapped as Numbered<MemberBase>. Its Number is what
                    // GetMemberResultsFromActiveModel later hands to RFEM with ItemAt.AtNo to
                    // fetch this member's forces.
                    _importContainer.AnalysisModel.Objects.Members.Add(new Numbered<MemberBase>(mem.No, member));
                }
            }

            _importContainer.WarningMessages.Add("Rigid members were not imported");
        }

        /// <summary>
        /// Builds a cross section for each RFEM cross section by parsing its description text. The
        /// first space-separated word picks the shape and a later word holds the dimensions, which
        /// are parsed with the invariant culture and multiplied by 0.001. Unlike materials, there
        /// is no per-item catch here. A description with too few words or parts, or with text that
        /// does not parse as a number, throws out of the whole geometry import.
        /// </summary>
        private void ConvertCrossSections()
        {
            // crosssections
            int crossSectionCount = _rModelData.GetCrossSectionCount();
            for (int i = 0; i < crossSectionCount; i++)
            {
                // Read by position; crossSectionRFEM.No becomes the key that members use.
                var crossSectionRFEM = _rModelData.GetCrossSection(i, ItemAt.AtIndex).GetData();
                WeldeFen.Base.CrossSection.ICrossSection crossSection;

                // Split on single spaces, so "RHS 200x100x8" yields "RHS" and "200x100x8". Index 0
                // selects the branch, and most branches then read index 1.
                string[] settings = crossSectionRFEM.Description.Split(new char[] { ' ' });

                // depending on description
                if (settings[0] == "Rectangle" || settings[0] == "T-Rectangle" || settings[0] == "Flat Bar")
                {
                    // Width and height are separated by '/'. For example, "Rectangle 100/200"
                    // gives Width 0.1 and Height 0.2.
                    string[] mesuresMultiple = settings[1].Split(new char[] { '/' });
                    crossSection = new CrossSectionRectangle()
                    {
                        Width = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Height = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "Flat" && settings[1] == "Bar")
                {
                    // Here the shape name itself contains a space, so the dimensions are the third
                    // word. For example, "Flat Bar 60/8" gives Width 0.06 and Height 0.008.
                    string[] mesuresMultiple = settings[2].Split(new char[] { '/' });
                    crossSection = new CrossSectionRectangle()
                    {
                        Width = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Height = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if ((settings[0] == "Round" && !settings[1].Contains('x')) || settings[0] == "Circle")
                {
                    // A solid round takes a single diameter. For example, "Circle 50" gives
                    // Diameter 0.05; a "Round" with 'x' in its dimensions is a tube (below).
                    crossSection = new CrossSectionCircle()
                    {
                        Diameter = Double.Parse(settings[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001
                    };
                }
                else if (settings[0] == "Round" || settings[0] == "CHS")
                {
                    // Tube dimensions are diameter and thickness joined by 'x'. For example, "CHS
                    // 168.3x5" gives Diameter 0.1683 and Thickness 0.005. A "Round" whose
                    // dimensions contain 'x' also lands here, because the branch above takes only
                    // rounds without 'x'.
                    string[] mesuresMultiple = settings[1].Split(new char[] { 'x' });
                    crossSection = new CrossSectionCHS {
                        Diameter = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Thickness = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "RHS")
                {
                    // The order is height, width, thickness. For example, "RHS 200x100x8" gives
                    // Height 0.2, Width 0.1 and Thickness 0.008.
                    string[] mesuresMultiple = settings[1].Split(new char[] { 'x' });
                    crossSection = new WeldeFen.Base.CrossSection.CrossSectionRHS
                    {
                        Height = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Width = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Thickness = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "SHS")
                {
                    // Three 'x'-separated parts are expected: the first is used as Height and the
                    // third as Thickness, and the middle one is not read. For example, "SHS
                    // 100x100x5" gives Height 0.1 and Thickness 0.005.
                    string[] mesuresMultiple = settings[1].Split(new char[] { 'x' });
                    crossSection = new WeldeFen.Base.CrossSection.CrossSectionSHS
                    {
                        Height = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Thickness = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "TO")
                {
                    // Takes the same three values as RHS, separated by '/', and builds a
                    // CrossSectionRHS. For example, "TO 300/200/10" gives Height 0.3, Width 0.2
                    // and Thickness 0.01.
                    string[] mesuresMultiple = settings[1].Split(new char[] { '/' });
                    crossSection = new WeldeFen.Base.CrossSection.CrossSectionRHS
                    {
                        Height = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Width = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Thickness = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "UZ")
                {
                    // Four '/'-separated values, in the order height, bottom flange width, corbel
                    // height and top flange width, each multiplied by 0.001.
                    string[] mesuresMultiple = settings[1].Split(new char[] { '/' });
                    crossSection = new CrossSectionUZ()
                    {
                        Height = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        BottomFlangeWidth = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        CorbelHeight = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        TopFlangeWidth = Double.Parse(mesuresMultiple[3], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001
                    };
                }
                else if (settings[0] == "BOX(A)")
                {
                    // Reads the values at positions 0, 1, 2, 4, 5 and 6 of the '/'-separated list
                    // and does not read position 3, so at least seven parts are needed.
                    string[] mesuresMultiple = settings[1].Split(new char[] { '/' });
                    crossSection = new CrossSectionWQ()
                    {
                        BottomFlangeWidth = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        BottomFlangeThickness = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        WebThickness = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        Height = Double.Parse(mesuresMultiple[4], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        TopFlangeWidth = Double.Parse(mesuresMultiple[5], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        TopFlangeThickness = Double.Parse(mesuresMultiple[6], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                    };
                }
                else if (settings[0] == "TS")
                {
                    // Four '/'-separated values, in the order height, flange width, flange
                    // thickness and web thickness.
                    string[] mesuresMultiple = settings[1].Split(new char[] { '/' });
                    crossSection = new CrossSectionTS()
                    {
                        Height = Double.Parse(mesuresMultiple[0], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        FlangeWidth = Double.Parse(mesuresMultiple[1], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        FlangeThickness = Double.Parse(mesuresMultiple[2], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001,
                        WebThickness = Double.Parse(mesuresMultiple[3], NumberStyles.Any, CultureInfo.InvariantCulture) * 0.001
                    };
                }
                else if (settings[0] == "IPE" || settings[0] == "HEA" || settings[0] == "HEB")
                {
                    // Rolled shapes are taken from the catalogue under the joined key. For
                    // example, "IPE 200" is looked up as "IPE200". The material set below goes on
                    // the object Copy returns.
                    crossSection = CrossSectionCatalogue.CrossSections[settings[0] + settings[1]].Copy();
                }
                else // temporary fallback solution
                {
                    // An unrecognised shape still gets an entry under its number, so members that
                    // refer to it find a cross section. The warning names the number and the
                    // description.
                    _importContainer.WarningMessages.Add(string.Format(
                        "CrossSection no.{0} description: {1} couldn't be created. ", crossSectionRFEM.No, crossSectionRFEM.Description) +
                            "Circle 1000 was created instead.");
                    // Diameter 1 is the placeholder the warning calls "Circle 1000", on the same
                    // 0.001 scale as the parsed dimensions.
                    crossSection = new CrossSectionCircle { Diameter = 1 };
                }
                // Every branch reaches this line, so each cross section gets the material found by
                // its RFEM material number; this is why materials are converted first.
                crossSection.Material = _importContainer.AnalysisModel.Objects.Materials[crossSectionRFEM.MaterialNo].Value;
                _importContainer.AnalysisModel.Objects.CrossSections.Add(new Numbered<WeldeFen.Base.CrossSection.ICrossSection>(crossSectionRFEM.No, crossSection));
            }

        }

        /// <summary>
        /// Creates a material for each RFEM material from the first word of its description.
        /// Concrete and steel are parsed from the following words, and glulam keeps the full
        /// description as its name. Any other description, and any exception while building one,
        /// gives C30/37 concrete and a warning. Every RFEM material number therefore ends up in the
        /// collection, and the loop carries on.
        /// </summary>
        private void ConvertMaterials()
        {

            // materials
            int materialCount = _rModelData.GetMaterialCount();
            for (int i = 0; i < materialCount; i++)
            {
                // Read by position; materialRFEM.No becomes the key that cross sections and
                // surfaces use.
                Dlubal.RFEM5.Material materialRFEM = _rModelData.GetMaterial(i, ItemAt.AtIndex).GetData();
                Base.Material.IMaterial material;
                try
                {
                    if (materialRFEM.Description.StartsWith("Concrete"))
                    {
                        // The second word is handed to the concrete constructor; for example,
                        // "Concrete C30/37" passes "C30/37". A one-word description makes the [1]
                        // index throw into the catch below.
                        material = new Base.Material.MaterialConcrete(materialRFEM.Description.Split(new char[] { ' ' })[1]);
                    }
                    else if (materialRFEM.Description.StartsWith("Steel"))
                    {
                        // Needs at least three words. Fewer words, or a third word that does not
                        // parse as a number, throws into the catch below.
                        string[] steelSettings = materialRFEM.Description.Split(new char[] { ' ' });
                        // The third word is parsed as the numeric strength, and the second and
                        // third words are joined as the name. For example, "Steel S 355" gives 355 MPa
                        // and "S355".
                        material = new Base.Material.MaterialSteel(Double.Parse(steelSettings[2], CultureInfo.InvariantCulture) * 1e6, steelSettings[1] + steelSettings[2]);
                    }
                    else if (materialRFEM.Description.StartsWith("Glulam"))
                    {
                        // No value is parsed for wood; only the name is set, from the whole
                        // description.
                        material = new Base.Material.MaterialWood();
                        material.Name = materialRFEM.Description;
                    }
                    else
                    {
                        _importContainer.WarningMessages.Add(string.Format("Material no.{0} description: {1} couldn't be created. ", materialRFEM.No, materialRFEM.Description) +
                    "Concrete C30/37 was created instead");
                        material = new Base.Material.MaterialConcrete("C30/37");
                    }
                }
                catch
                {
                    // Reached for any exception in the branches above, including anything the
                    // material constructors throw. It uses the same fallback and warning text as
                    // an unknown description.
                    _importContainer.WarningMessages.Add(string.Format("Material no.{0} description: {1} couldn't be created. ", materialRFEM.No, materialRFEM.Description) +
                    "Concrete C30/37 was created instead");
                    material = new Base.Material.MaterialConcrete("C30/37");
                }

                // Keyed by the RFEM material number that cross sections and surfaces look up.
                _importContainer.AnalysisModel.Objects.Materials.Add(new Base.Analysis.Numbered<Base.Material.IMaterial>(materialRFEM.No, material));
            }

        }

        /// <summary>
        /// Copies each RFEM node as a point at its X, Y and Z coordinates, without scaling, keyed
        /// by its RFEM node number.
        /// </summary>
        private void ConvertNodes()
        {
            int nodeCount = _rModelData.GetNodeCount();
            for (int i = 0; i < nodeCount; i++)
            {
                // Read by position; nodeRFEM.No is the key that lines use.
                Dlubal.RFEM5.Node nodeRFEM = _rModelData.GetNode(i, ItemAt.AtIndex).GetData();
                var node = new Base.Analysis.Node();
                node.Location = new Point3d(nodeRFEM.X, nodeRFEM.Y, nodeRFEM.Z);
                _importContainer.AnalysisModel.Objects.Nodes.Add(new Numbered<Base.Analysis.Node>(nodeRFEM.No, node));
            }
        }

        /// <summary>
        /// Builds a reference line for each RFEM line from its node list text, collecting the
        /// already imported node objects in list order.
        /// </summary>
        private void ConvertLines()
        {
            int lineCount = _rModelData.GetLineCount();
            for (int i = 0; i < lineCount; i++)
            {
                Dlubal.RFEM5.Line lineRFEM = _rModelData.GetLine(i, ItemAt.AtIndex).GetData();
                var line = new Base.Analysis.RefLine();
                // The helper fills nodeIndices from the node list text. The values are RFEM node
                // numbers and are looked up in Nodes with those numbers.
                List<int> nodeIndices = new List<int>(); Base.Misc.Helper.ConvertStringToList(lineRFEM.NodeList, out nodeIndices);
                for (int j = 0; j < nodeIndices.Count; j++)
                {
                    line.Nodes.Add(_importContainer.AnalysisModel.Objects.Nodes[nodeIndices[j]].Value);
                }
                // Keyed by the RFEM line number that members and surfaces look up.
                _importContainer.AnalysisModel.Objects.RefLines.Add(new Numbered<Base.Analysis.RefLine>(lineRFEM.No, line));
            }
        }

        /// <summary>
        /// Reads member internal forces from RFEM for each requested load case, load combination or
        /// result combination, and stores them per member under the matching load group. Members
        /// are taken from the container's analysis model. Geometry therefore has to be imported
        /// into the same container first, or there are no members to read forces for.
        /// </summary>
        public void GetMemberResultsFromActiveModel(ImportContainer importContainer, Progress<ProgressReport> progress)
        {
            // Set first so the helpers below and the outer catch work on this container.
            _importContainer = importContainer;
            var report = new ProgressReport();
            try
            {
                if (!OpenActiveModel())
                { throw new Exception("Could not open active RFEM model."); }
                _rModelData = _rModel.GetModelData();
                // Results are fetched per load group from this calculation object.
                ICalculation calc = _rModel.GetCalculation();

                // The container's group type is turned into RFEM's loading type once, and every
                // GetResultsInFeNodes call below uses it.
                LoadingType loadingType = GetLoadingType(importContainer.ResultImportInformation.LoadGroupType);
                // An empty number list means all groups of the chosen type. GetLoadGroupNumbers
                // fills the container's own list, so the container is changed by this call.
                if (importContainer.ResultImportInformation.LoadGroupNumbers.Count == 0)
                {
                    GetLoadGroupNumbers();
                }

                // Makes sure a matching LoadCase or LoadCombination exists for each requested
                // number before results are attached; GetLoadGroup below looks them up.
                CreateLoadGroups();
                // The progress total is the number of groups. step is passed by reference into
                // ReportProgress, as in the geometry import.
                int total = _importContainer.ResultImportInformation.LoadGroupNumbers.Count;
                int step = 1;

                foreach (int loadGroupNumber in _importContainer.ResultImportInformation.LoadGroupNumbers)
                {
                    ReportProgress(string.Format("Importing loadgroup no {0}", loadGroupNumber), ref step, report, progress, total);
                    // Each group has its own try, so a failure for one number adds an error and
                    // the loop goes on with the next number.
                    try
                    {
                        // Fetched once per group and then asked for each member in turn.
                        var results = calc.GetResultsInFeNodes(loadingType, loadGroupNumber);
                        var loadGroup = GetLoadGroup(loadGroupNumber);
                        // Keyed by the load group's Guid, so importing the same group again reuses
                        // the existing entry.
                        var caseResult = getOrCreateCaseResult(loadGroup.Id);

                        foreach (var member in _importContainer.AnalysisModel.Objects.Members.Values)
                        {
                            // The member is addressed by its RFEM number (ItemAt.AtNo), not by
                            // position. Each element of the returned array is one result location
                            // along the member.
                            var memberForceResultsRFEM = results.GetMemberInternalForces(member.Number, ItemAt.AtNo, true);

                            WeldeFen.Base.Results.MemberInternalForces internalForces = new Base.Results.MemberInternalForces(member.Value, loadGroup);
                            for (int i = 0; i < memberForceResultsRFEM.Length; i++)
                            {
                                // Each RFEM row becomes one record with the three forces, the
                                // three moments and the location, copied in RFEM's order and
                                // units.
                                internalForces.Add(new MemberInternalForce(
                                    memberForceResultsRFEM[i].Forces.X, memberForceResultsRFEM[i].Forces.Y, memberForceResultsRFEM[i].Forces.Z,
                                    memberForceResultsRFEM[i].Moments.X, memberForceResultsRFEM[i].Moments.Y, memberForceResultsRFEM[i].Moments.Z,
                                    memberForceResultsRFEM[i].Location));
                            }
                            // Indexer assignment replaces any earlier forces for this member in
                            // this group, so importing a group twice keeps only the latest values.
                            caseResult.MemberInternalForces[member.Guid] = internalForces;
                        }
                    }
                    catch (Exception)
                    {
                        // The loop continues with the next load group number after this message.
                        importContainer.ErrorMessages.Add(string.Format("Result number {0} had no results.", loadGroupNumber));
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-group try, such as a failed open or a failure while
                // listing or creating load groups, end the whole result import.
                _importContainer.ErrorMessages.Add(ex.Message);
            }
            finally
            {
                // Closes the model on every path.
                CloseActiveModel();
            }
        }

        /// <summary>
        /// Returns the imported load case or combination for an RFEM number. Result combinations
        /// are held as load combinations under their number.
        /// </summary>
        private LoadGroup GetLoadGroup(int number)
        {
            // The number is the RFEM number that CreateLoadGroups used as the key when it added
            // the group.
            switch (_importContainer.ResultImportInformation.LoadGroupType)
            {
                case LoadGroupType.LoadCase:
                    return _importContainer.AnalysisModel.Loads.LoadCases[number].Value;

                case LoadGroupType.LoadCombination:
                case LoadGroupType.ResultCombination:
                    return _importContainer.AnalysisModel.Loads.LoadCombinations[number].Value;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns the stored results for a load group Guid, creating an empty entry the first
        /// time. Results from repeated imports therefore collect in one object per group. Result
        /// combinations are kept with the load combinations.
        /// </summary>
        private CaseResults getOrCreateCaseResult(Guid id)
        {
            CaseResults caseResult;
            // The group type decides which results dictionary holds the entry. Both branches check
            // before adding, so each Guid gets at most one CaseResults per dictionary.
            switch (_importContainer.ResultImportInformation.LoadGroupType)
            {
                case LoadGroupType.LoadCase:
                    if (_importContainer.AnalysisModel.Results.LoadCases.ContainsKey(id))
                    { return _importContainer.AnalysisModel.Results.LoadCases[id]; }

                    caseResult = new CaseResults();
                    _importContainer.AnalysisModel.Results.LoadCases.Add(id, caseResult);
                    return caseResult;

                case LoadGroupType.LoadCombination:
                case LoadGroupType.ResultCombination:
                    if (_importContainer.AnalysisModel.Results.LoadCombinations.ContainsKey(id))
                    { return _importContainer.AnalysisModel.Results.LoadCombinations[id]; }

                    caseResult = new CaseResults();
                    _importContainer.AnalysisModel.Results.LoadCombinations.Add(id, caseResult);
                    return caseResult;

                default:
                    return null;
            }

        }

        /// <summary>
        /// Appends every RFEM number of the chosen group type to the container's list, in the order
        /// RFEM returns them. It does not clear the list first; the caller only calls it when the
        /// list is empty.
        /// </summary>
        private void GetLoadGroupNumbers()
        {
            ILoads rLoads = _rModel.GetLoads();

            // depending on options everything gets loaded
            switch (_importContainer.ResultImportInformation.LoadGroupType)
            {
                case LoadGroupType.LoadCase:
                    foreach (Dlubal.RFEM5.LoadCase rLoadGroup in rLoads.GetLoadCases())
                    {
                        _importContainer.ResultImportInformation.LoadGroupNumbers.Add(rLoadGroup.Loading.No);
                    }
                    break;

                case LoadGroupType.LoadCombination:
                    foreach (Dlubal.RFEM5.LoadCombination rLoadGroup in rLoads.GetLoadCombinations())
                    {
                        _importContainer.ResultImportInformation.LoadGroupNumbers.Add(rLoadGroup.Loading.No);
                    }
                    break;

                case LoadGroupType.ResultCombination:
                    foreach (Dlubal.RFEM5.ResultCombination rLoadGroup in rLoads.GetResultCombinations())
                    {
                        _importContainer.ResultImportInformation.LoadGroupNumbers.Add(rLoadGroup.Loading.No);
                    }
                    break;

                default:
                    // An unknown group type leaves the list empty, so the result loop has nothing
                    // to import.
                    return;
            }
        }

        /// <summary>
        /// Adds to AnalysisModel.Loads a load case or load combination for each requested number
        /// that is not there yet, taking its description, and for combinations its type, from RFEM.
        /// Numbers already present are left untouched, so entries from an earlier import keep their
        /// description and type.
        /// </summary>
        private void CreateLoadGroups()
        {
            ILoads rLoads = _rModel.GetLoads();
            AnalysisModel analysisModel = _importContainer.AnalysisModel;

            switch (_importContainer.ResultImportInformation.LoadGroupType)
            {
                case LoadGroupType.LoadCase:
                    // Read once into a list so each requested number can be found with List.Find.
                    var rLoadCases = rLoads.GetLoadCases().ToList();
                    foreach (var number in _importContainer.ResultImportInformation.LoadGroupNumbers)
                    {
                        if (!analysisModel.Loads.LoadCases.ContainsKey(number))
                        {
                            Dlubal.RFEM5.LoadCase rLc = rLoadCases.Find(lc => lc.Loading.No == number);
                            // List.Find returns default(T) when nothing matches. Comparing against
                            // that default skips numbers RFEM does not have, and no group is
                            // created for them.
                            if (!rLc.Equals(default(Dlubal.RFEM5.LoadCase)))
                            {
                                var loadCase = new Base.Analysis.LoadCase
                                {
                                    Description = rLc.Description
                                };
                                analysisModel.Loads.LoadCases.Add(new Numbered<Base.Analysis.LoadCase>(number, loadCase));
                            }
                        }
                    }
                    break;

                case LoadGroupType.LoadCombination:
                // Result combinations become load combinations under their number, where the
                // result display looks them up. They carry no design situation here, so the
                // user's lists give their type.
                case LoadGroupType.ResultCombination:
                    // Result combinations are copied into LoadCombination values that carry only
                    // Loading and Description, so the loop below handles both kinds the same way.
                    var rLoadCombinations = _importContainer.ResultImportInformation.LoadGroupType == LoadGroupType.LoadCombination
                        ? rLoads.GetLoadCombinations().ToList()
                        : rLoads.GetResultCombinations().Select(rc => new Dlubal.RFEM5.LoadCombination { Loading = rc.Loading, Description = rc.Description }).ToList();
                    foreach (var number in _importContainer.ResultImportInformation.LoadGroupNumbers)
                    {
                        if (!analysisModel.Loads.LoadCombinations.ContainsKey(number))
                        {
                            Dlubal.RFEM5.LoadCombination rLc = rLoadCombinations.Find(lc => lc.Loading.No == number);
                            // The same not-found check as for load cases.
                            if (!rLc.Equals(default(Dlubal.RFEM5.LoadCombination)))
                            {
                                // The type comes from the design situation, or from the user's
                                // number lists when the situation gives none.
                                var loadCombination = new Base.Analysis.LoadCombination
                                {
                                    Description = rLc.Description,
                                    LoadCombinationType = GetLoadCombinationType(rLc)
                                };
                                analysisModel.Loads.LoadCombinations.Add(new Numbered<Base.Analysis.LoadCombination>(number, loadCombination));
                            }
                        }
                    }
                    break;

                default:
                    // Other group types add nothing.
                    return;
            }
        }

        /// <summary>
        /// Maps an RFEM design situation to the analysis combination type. STR situations map to
        /// ULS, the CE/DIN serviceability situations map to their SLS kinds, and the generic SLS
        /// situations stay Unset.
        /// </summary>
        private LoadCombinationType GetLoadCombinationType(Dlubal.RFEM5.LoadCombination rLc)
        {
            // Starts as Unset. The cases that set nothing, and any situation not listed, leave it
            // Unset for the fallback below.
            LoadCombinationType combinationSituation = LoadCombinationType.Unset;

            switch (rLc.DesignSituation)
            {
                // Every STR situation maps to ULS whatever its suffix. For example, STR_B_EN
                // returns ULS without the user lists being consulted.
                case DesignSituationType.STR_B_EN:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_EN:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_EN:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_EN:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_AS_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_AS_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_ASIL:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_ASIL:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_ASIL:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_ASIL:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_AIJ_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_AIJ_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_ADR:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_ADR:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_ADR:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_ADR:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_BIZ_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_CIZ_AS:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_BIZ_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_CIZ_AIJ:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_BIZ_AS_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_CIZ_AS_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_BIZ_AIJ_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_SA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_SA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_B_Y_SA_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                case DesignSituationType.STR_C_Y_SA_NA:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                // The three CE serviceability situations map to characteristic, frequent and
                // quasi-permanent, respectively.
                case DesignSituationType.SLS_CH_CE:
                    combinationSituation = LoadCombinationType.SLS_CH;
                    break;
                case DesignSituationType.SLS_FR_CE:
                    combinationSituation = LoadCombinationType.SLS_FR;
                    break;
                case DesignSituationType.SLS_QP_CE:
                    combinationSituation = LoadCombinationType.SLS_QP;
                    break;
                // Both DIN situations listed here map to characteristic.
                case DesignSituationType.NBC_DIN:
                    combinationSituation = LoadCombinationType.SLS_CH;
                    break;
                case DesignSituationType.SLS_DIN:
                    combinationSituation = LoadCombinationType.SLS_CH;
                    break;
                // RCC_EN is treated as ULS as well.
                case DesignSituationType.RCC_EN:
                    combinationSituation = LoadCombinationType.ULS;
                    break;
                // These serviceability situations set nothing, so their type comes from the user
                // lists below.
                case DesignSituationType.SLS_EN:
                    break;
                case DesignSituationType.SLS_Y_EN:
                    break;
                case DesignSituationType.SLS_AS:
                    break;
                case DesignSituationType.SLS_Y_AS:
                    break;
                case DesignSituationType.SLS_AS_NA:
                    break;
                case DesignSituationType.SLS_Y_AS_NA:
                    break;
                case DesignSituationType.SLS_AIJ:
                    break;
                case DesignSituationType.SLS_Y_AIJ:
                    break;
                case DesignSituationType.SLS_AIJ_NA:
                    break;
                case DesignSituationType.SLS_Y_AIJ_NA:
                    break;
                default:
                    break;
            }

            // When the situation gives no type, the number is checked against the user-supplied
            // lists in the order ULS, characteristic, frequent and quasi-permanent. The first list
            // that contains it wins. If none contains it, the type stays Unset.
            if (combinationSituation == LoadCombinationType.Unset)
            {
                // For example, a combination numbered 7 that is listed in SLS_CH and SLS_FR but
                // not in ULS gets SLS_CH, because the characteristic list is checked before the
                // frequent one.
                if (_importContainer.ResultImportInformation.LCTypeNumbers.ULS.Contains(rLc.Loading.No))
                    combinationSituation = LoadCombinationType.ULS;
                else if (_importContainer.ResultImportInformation.LCTypeNumbers.SLS_CH.Contains(rLc.Loading.No))
                    combinationSituation = LoadCombinationType.SLS_CH;
                else if (_importContainer.ResultImportInformation.LCTypeNumbers.SLS_FR.Contains(rLc.Loading.No))
                    combinationSituation = LoadCombinationType.SLS_FR;
                else if (_importContainer.ResultImportInformation.LCTypeNumbers.SLS_QP.Contains(rLc.Loading.No))
                    combinationSituation = LoadCombinationType.SLS_QP;
            }

            return combinationSituation;
        }

        /// <summary>
        /// Translates the container's group type into RFEM's LoadingType for the result query; an
        /// unlisted type returns the enum's default value.
        /// </summary>
        private LoadingType GetLoadingType(Base.Enums.LoadGroupType loadGroupType)
        {
            switch (loadGroupType)
            {
                case Base.Enums.LoadGroupType.LoadCase:
                    return LoadingType.E_TYPE_LOAD_CASE;
                case Base.Enums.LoadGroupType.LoadCombination:
                    return LoadingType.E_TYPE_LOAD_COMBINATION;
                case Base.Enums.LoadGroupType.ResultCombination:
                    return LoadingType.E_TYPE_RESULT_COMBINATION;
                default:
                    return default(LoadingType);
            }
        }

        /// <summary>
        /// Attaches to a running RFEM 5 instance through the COM running object table by its
        /// ProgID, takes its active model and then calls CloseActiveModel. Any exception while
        /// attaching, for example when no instance is running, is swallowed, and CloseActiveModel
        /// still runs in the finally block.
        /// </summary>
        public void FreeRFEM()
        {
            try
            {
                _rApplication = Marshal.GetActiveObject("RFEM5.Application") as IApplication;
                _rModel = _rApplication.GetActiveModel();
            }
            catch (Exception)
            { }
            finally
            {
                CloseActiveModel();
            }
        }

    }
}
