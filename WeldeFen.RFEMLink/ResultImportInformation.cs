using System.Collections.Generic;
using WeldeFen.Base.Enums;

namespace WeldeFen.RFEMLink
{
    /// <summary>
    /// Which load groups a result import reads, and the user's combination numbers per combination type.
    /// </summary>
    public class ResultImportInformation
    {
        public LoadGroupType LoadGroupType { get; set; }
        public List<int> LoadGroupNumbers { get; } = new List<int>();
        public LoadCombinationTypeNumbers LCTypeNumbers { get; } = new LoadCombinationTypeNumbers();
    }

    public class LoadCombinationTypeNumbers
    {
        public List<int> ULS { get; } = new List<int>();
        public List<int> SLS_CH { get; } = new List<int>();
        public List<int> SLS_FR { get; } = new List<int>();
        public List<int> SLS_QP { get; } = new List<int>();
    }
}
