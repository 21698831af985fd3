/*
 * Severity levels for log entries; Logger here writes Info, Warning and Error.
 */
namespace WeldeFen.MVVM.Logging
{
    public enum LogMessageType
    {
        Info,
        Success,
        Warning,
        Fatal,
        Error,
        Debug
    }
}
