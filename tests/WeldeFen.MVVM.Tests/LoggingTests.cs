/*
 * Checks that the logger feeds both the in-app MainLog and log4net. It also checks that MainLog
 * configures log4net from a config file beside its assembly only when asked to. The first test
 * captures log4net events in memory and filters them by the view model's logger name.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using WeldeFen.MVVM;
using WeldeFen.MVVM.Logging;
using Xunit;

namespace WeldeFen.MVVM.Tests
{
    public class LoggingTests
    {
        [Fact]
        public void LoggerPutsEachLevelIntoMainLogNewestFirstAndIntoLog4Net()
        {
            var appender = new MemoryAppender();
            // This configures the repository of Logger's assembly, so events logged through it
            // reach the memory appender.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Logger).Assembly), appender);
            // Passing false skips MainLog's own log4net setup, which the second test shows through
            // IsConfigured.
            var mainLog = new MainLog(false);
            var log = new BaseViewModel(mainLog).Log;

            log.Info("first");
            log.Warning("second");
            log.Error("third", new InvalidOperationException("boom"));

            // The newest message comes first: index 0 holds the last call.
            Assert.Equal(new[] { "third", "second", "first" }, new[] { mainLog.LogMessages[0].Message, mainLog.LogMessages[1].Message, mainLog.LogMessages[2].Message });
            Assert.Equal(new[] { LogMessageType.Error, LogMessageType.Warning, LogMessageType.Info }, new[] { mainLog.LogMessages[0].Type, mainLog.LogMessages[1].Type, mainLog.LogMessages[2].Type });
            Assert.Same(mainLog, log.MainLog);
            // Events are kept only if they were logged under the view model's type name.
            var events = appender.GetEvents().Where(e => e.LoggerName == typeof(BaseViewModel).FullName).ToArray();
            Assert.Equal(new[] { Level.Info, Level.Warn, Level.Error }, events.Select(e => e.Level));
            Assert.Equal("boom", events[2].ExceptionObject.Message);
        }

        [Fact]
        public void MainLogConfiguresLog4NetFromTheFileBesideTheAssembly()
        {
            var dir = Path.GetDirectoryName(typeof(MainLog).Assembly.Location);
            // The config file must be copied next to the assembly for the parameterless
            // constructor to find it.
            Assert.True(File.Exists(Path.Combine(dir, MainLog.ConfigFileName)));

            var mainLog = new MainLog();

            Assert.True(mainLog.IsConfigured);
            Assert.False(new MainLog(false).IsConfigured);
        }
    }
}
