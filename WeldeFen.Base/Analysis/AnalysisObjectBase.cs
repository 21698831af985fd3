using WeldeFen.Base.General;
using Newtonsoft.Json;
using System;

namespace WeldeFen.Base.Analysis
{
    /// <summary>
    /// Base Class of most Analysis Objects. All Analysis Objects that have intended to be numbered will have this class 
    /// as base.
    /// </summary>
    public class AnalysisObjectBase : IUnique
    {
        /// <summary>
        /// Free text note; not used for identity.
        /// </summary>
        public string Comment { get; set; }
        /// <summary>
        /// A new Guid is made on construction and replaced by the stored one when read back;
        /// references between objects are saved as these Ids.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Empty by default; types that store Guid references override it to look them up after
        /// loading.
        /// </summary>
        public virtual void SetValuesFromAnalysisModel(AnalysisModel analysisModel) { }

    }
}
