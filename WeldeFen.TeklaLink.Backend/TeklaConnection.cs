/*
 * Base for the model converters. It holds the transfer container and the Tekla model that a
 * converter works on, plus helpers for progress reporting and for splitting profile names into
 * their dimensions.
 */
using WeldeFen.Base.BIM;
using WeldeFen.Base.Material;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Tekla.Structures.Model;

namespace Weldefen.TeklaLink.Backend
{
    public abstract class TeklaConnection
    {
        protected TransferContainer _transferContainer;
        protected Tekla.Structures.Model.Model _teklaModel;

        /// <summary>
        /// Without a listener it returns at once, and the step counter is then left unchanged.
        /// Otherwise it reports i*100/totSteps percent, using integer division, and then advances
        /// i.
        /// </summary>
        protected void ReportProgress(string message, ref int i, ProgressReport progressReport, IProgress<ProgressReport> progress, int totSteps)
        {
            if (progress == null)
                return;

            progressReport.Progress = i * 100 / totSteps;
            progressReport.Message = message;
            progress.Report(progressReport);
            i++;
        }

        /// <summary>
        /// Skips characters up to the first digit and splits the rest on '-', '*', 'x' or 'X'. For
        /// example, "SHS100x100x5" gives ["100","100","5"], and a name with no digit gives [""].
        /// </summary>
        protected static string[] GetDimensions(string profileString)
        {
            var i = 0;
            while (i < profileString.Length && !Int32.TryParse(profileString[i].ToString(), out _))
            {
                i++;
            }
            return profileString.Substring(i).Split('-', '*', 'x', 'X').ToArray();
        }

    }
}
