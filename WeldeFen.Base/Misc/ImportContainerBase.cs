/*
 * Abstract base carrying three message lists, for errors, warnings and log lines, which can be
 * filled but not replaced.
 */
using System.Collections.Generic;

namespace WeldeFen.Base.Misc
{
    public abstract class ImportContainerBase
    {
        public List<string> ErrorMessages { get; } = new List<string>();
        public List<string> WarningMessages { get; } = new List<string>();
        public List<string> LogMessages { get; } = new List<string>();
    }
}
