/*
 * Owns the app-wide list of log entries and sets up log4net from a config file next to the running
 * assembly. Loggers insert into LogMessages, and constructing with allowConfig true configures
 * log4net once and writes a start entry.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;

namespace WeldeFen.MVVM.Logging
{
    public class MainLog
    {
        public const string ConfigFileName = "log4net.config";

        public bool IsConfigured { get; private set; }

        /// <summary>
        /// Only code in this assembly can switch logging off; Logger checks this flag before every
        /// write.
        /// </summary>
        public bool AllowLogging { get; internal set; } = true;

        public ObservableCollection<LogMessage> LogMessages { get; } = new ObservableCollection<LogMessage>();

        private ILog _innerLogger;

        public MainLog(bool allowConfig = true)
        {
            if (allowConfig)
            {
                Configure();
                _innerLogger = LogManager.GetLogger(typeof(MainLog));
                _innerLogger.Info($"== Started Logging ==");
            }

        }

        public void Configure()
        {
            if (!IsConfigured)
            {
                // The config is looked up beside the executing assembly, not in the working
                // directory.
                string configLoc = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ConfigFileName);
                FileInfo logCfg = new FileInfo(configLoc);

                if (!logCfg.Exists)
                {
                    throw new FileNotFoundException($"Log4net config file not found. Path = {configLoc}");
                }

                // Watching reloads the log4net settings whenever the file changes.
                XmlConfigurator.ConfigureAndWatch(logCfg);
                LogManager.GetLogger(typeof(MainLog)).ToString();
                IsConfigured = true;
            }
        }
    }
}
