/*
 * Builds a name-keyed store of catalogue sections from an embedded CSV. The static constructor
 * reads the resource line by line and passes each data line to FillCrossSection, which splits it
 * on ';'. It picks the section type from the designation field, turns the dimensions from
 * millimetres into metres, and stores the section. I, SHS, RHS and CHS rows are handled. Any other
 * designation returns false and adds nothing. Because the dictionary is public and
 * FillCrossSection is public, entries can also be added or replaced after loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeldeFen.Base.CrossSection;

    public static class CrossSectionCatalogue
    {
        /// <summary>
        /// Filled once by the static constructor. A later row or call with the same key replaces
        /// the earlier entry, because every store uses the indexer.
        /// </summary>
        public static Dictionary<string, ICrossSection> CrossSections { get; } = new Dictionary<string, ICrossSection>();

        /// <summary>
        /// The shipped catalogue (Resources/CrossSectionCatalogue.csv) is read once, when the
        /// catalogue is first used; lines starting with '#' are notes.
        /// </summary>
        static CrossSectionCatalogue()
        {
            // The resource name must match the embedded file's namespace path exactly. Otherwise
            // the stream is null and reading fails while the type is being initialised.
            using var stream = typeof(CrossSectionCatalogue).Assembly.GetManifestResourceStream("WeldeFen.Base.Resources.CrossSectionCatalogue.csv");
            using var reader = new System.IO.StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // Empty lines and '#' note lines are skipped. Every other line is treated as a
                // data row.
                if (line.Length > 0 && !line.StartsWith("#"))
                    FillCrossSection(line);
            }
        }
        
        /// <summary>
        /// Fields are read by fixed position: 2 is the designation, 3 the name, 5 onward the
        /// dimensions, and 20, 22, 25 and 26 the section moduli. A row with too few fields throws
        /// instead of returning false.
        /// </summary>
        public static bool FillCrossSection(string value)
        {
            var split = value.Split(';');
            // Decimal commas in the name become dots, so a name field "88,9" is stored as "88.9".
            var name = split[3].Replace(',', '.');
            var des = split[2];
            if (des == "IPE" || des == "HEA" || des == "HEB")
            {
                var crossSection = new CrossSectionI(name)
                {
                    Height = double.Parse(split[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    WebThickness = double.Parse(split[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    FlangeWidth = double.Parse(split[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    FlangeThickness = double.Parse(split[8], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    CornerRadius = double.Parse(split[11], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001
                };
                CrossSections[name] = crossSection;
            }
            else if (des == "SHSC")
            {
                var crossSection = new CrossSectionSHS()
                {
                    Height = double.Parse(split[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    Thickness = double.Parse(split[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    //ý-dir
                    Wy_el = double.Parse(split[20], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wy_pl = double.Parse(split[22], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    //z-dir
                    Wz_el = double.Parse(split[25], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wz_pl = double.Parse(split[26], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6)
                };
                // The object initializer has already set Height and Thickness, so Name is built
                // from the parsed dimensions.
                CrossSections[crossSection.Name] = crossSection;
            }
            else if (des == "RHSC")
            {
                var crossSection = new CrossSectionRHS()
                {
                    Height = double.Parse(split[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    Thickness = double.Parse(split[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    Width = double.Parse(split[7], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    //ý-dir
                    Wy_el = double.Parse(split[20], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wy_pl = double.Parse(split[22], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    //z-dir
                    Wz_el = double.Parse(split[25], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wz_pl = double.Parse(split[26], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6)
                };
                CrossSections[crossSection.Name] = crossSection;
            }
            else if (des == "CHSC")
            {
                // Circular hollow sections are keyed by their catalogue name, e.g. "CHS88.9x3.2".
                CrossSections[name] = new CrossSectionCHS()
                {
                    Diameter = double.Parse(split[5], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    Thickness = double.Parse(split[6], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * 0.001,
                    Wy_el = double.Parse(split[20], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wy_pl = double.Parse(split[22], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wz_el = double.Parse(split[25], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6),
                    Wz_pl = double.Parse(split[26], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture) * Math.Pow(10, -6)
                };
            }
            else
                return false;
            // True means one entry was added or replaced.
            return true;
        }

    }
