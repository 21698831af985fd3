/*
 * Holds one log entry with its severity, text, optional exception and creation time, and formats
 * it as a single display line.
 */
using System;

namespace WeldeFen.MVVM.Logging
{
    public class LogMessage
    {
        public LogMessage(LogMessageType type, string message, Exception exception)
        {
            // Stamped with local time when the entry is built, not when it is shown.
            LogTime = DateTime.Now;
            Type = type;
            Message = message;
            Exception = exception;
        }

        public LogMessageType Type { get; set; }
        public string Message { get; set; }
        public DateTime LogTime { get; set; }
        public Exception Exception { get; set; }

        /// <summary>
        /// Only the time of day is printed: Warning "Disk low" at 14:05:09 gives "14:05:09 :
        /// Warning : Disk low", and an exception is appended.
        /// </summary>
        public string Print
        {
            get
            {
                if (Exception != null)
                {
                    return string.Format("{0:HH:mm:ss} : {1} : {2} : Exception {3}", LogTime, Type, Message, Exception);
                }

                return string.Format("{0:HH:mm:ss} : {1} : {2}", LogTime, Type, Message);
            }
        }

        public override string ToString()
        {
            return Print;
        }
    }
}
