/*
 * Carries the percentage and message sent to an IProgress listener.
 */
using System;

namespace Weldefen.TeklaLink.Backend
{
    public class ProgressReport
    {
        public int Progress { get; internal set; }
        public string Message { get; internal set; }
    }
}
