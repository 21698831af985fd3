/*
 * Groups Karamba cross-sections into a three-level lookup keyed by family, then country, then
 * name. Each load from a list replaces the lookup's earlier contents.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WeldeFen.KarambaLink.Backend
{
    /// <summary>Contains CroSecs grouped by family, country and name.</summary>
    public class CroSecCatalogue
    {
        internal void AddCroSections(List<Karamba.CrossSections.CroSec> crosecs)
        {
            // Clearing first means a call replaces the catalogue rather than merging into it; an
            // empty list leaves it empty.
            CroSections.Clear();
            foreach (var crosec in crosecs)
            {
                // Inner dictionaries are created only when a family or country key first appears.
                if (!CroSections.ContainsKey(crosec.family))
                    CroSections.Add(crosec.family, new Dictionary<string, Dictionary<string, Karamba.CrossSections.CroSec>>());
                if (!CroSections[crosec.family].ContainsKey(crosec.country_))
                    CroSections[crosec.family].Add(crosec.country_, new Dictionary<string, Karamba.CrossSections.CroSec>());
                // Indexer assignment lets duplicates through: a later entry with the same family,
                // country and name overwrites the earlier one.
                CroSections[crosec.family][crosec.country_][crosec.name] = crosec;
            }
        }
        /// <summary>The cross-sections by family, country and name.</summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, Karamba.CrossSections.CroSec>>> CroSections { get; } = new Dictionary<string, Dictionary<string, Dictionary<string, Karamba.CrossSections.CroSec>>>();
    }
}
