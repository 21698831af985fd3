/*
 * Per-type logger that records each message twice: as a LogMessage at the front of the shared
 * MainLog collection, and through a log4net logger for the same type. A call does nothing when no
 * MainLog was given or its AllowLogging is false.
 */
using System;
using log4net;

namespace WeldeFen.MVVM.Logging
{
    public class Logger
    {
        private readonly ILog _innerLogger;
        private MainLog _mainLog;
        private Type _type;

        public Logger(Type type, MainLog mainLog)
        {
            _type = type;
            _mainLog = mainLog;
            // log4net names the logger after the type, so its output can be filtered per view
            // model.
            _innerLogger = LogManager.GetLogger(type);
        }

        public MainLog MainLog => _mainLog;

        /// <summary>
        /// Inserting at index 0 keeps the list newest-first; the message also goes to the log4net
        /// logger, with the exception.
        /// </summary>
        public void Info(string txt, Exception exception = null)
        {
            if (CanLog() && _mainLog != null && _mainLog.AllowLogging)
            {
                _mainLog.LogMessages.Insert(0, new LogMessage(LogMessageType.Info, txt, exception));
                _innerLogger.Info(txt, exception);
            }
        }

        public void Warning(string txt, Exception exception = null)
        {
            // Same gate as Info; this maps to log4net's Warn level.
            if (CanLog() && _mainLog != null && _mainLog.AllowLogging)
            {
                _mainLog.LogMessages.Insert(0, new LogMessage(LogMessageType.Warning, txt, exception));
                _innerLogger.Warn(txt, exception);
            }
        }

        public void Error(string txt, Exception exception = null)
        {
            if (CanLog() && _mainLog != null && _mainLog.AllowLogging)
            {
                // The newest error appears first in the shared list, as with the other levels.
                _mainLog.LogMessages.Insert(0, new LogMessage(LogMessageType.Error, txt, exception));
                _innerLogger.Error(txt, exception);
            }
        }

        private bool CanLog()
        {
            return true;
        }
    }
}
