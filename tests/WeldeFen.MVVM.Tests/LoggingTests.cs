using System;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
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
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Logger).Assembly), appender);
            var mainLog = new MainLog(false);
            var log = new BaseViewModel(mainLog).Log;

            log.Info("first");
            log.Warning("second");
            log.Error("third", new InvalidOperationException("boom"));

            Assert.Equal(new[] { "third", "second", "first" }, new[] { mainLog.LogMessages[0].Message, mainLog.LogMessages[1].Message, mainLog.LogMessages[2].Message });
            Assert.Equal(new[] { LogMessageType.Error, LogMessageType.Warning, LogMessageType.Info }, new[] { mainLog.LogMessages[0].Type, mainLog.LogMessages[1].Type, mainLog.LogMessages[2].Type });
            Assert.Same(mainLog, log.MainLog);
            var events = appender.GetEvents().Where(e => e.LoggerName == typeof(BaseViewModel).FullName).ToArray();
            Assert.Equal(new[] { Level.Info, Level.Warn, Level.Error }, events.Select(e => e.Level));
            Assert.Equal("boom", events[2].ExceptionObject.Message);
        }

        [Fact]
        public void PrintShowsTimeTypeAndMessageAndTheExceptionWhenSet()
        {
            var plain = new LogMessage(LogMessageType.Warning, "Disk low", null) { LogTime = new DateTime(2024, 5, 1, 14, 3, 7) };
            var failed = new LogMessage(LogMessageType.Error, "Save failed", new IOException("locked")) { LogTime = new DateTime(2024, 5, 1, 9, 0, 0) };

            // The time separator follows the culture (a '.' in fi-FI): the expected texts are those of the invariant culture.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("14:03:07 : Warning : Disk low", plain.Print);
                Assert.Equal("09:00:00 : Error : Save failed : Exception System.IO.IOException: locked", failed.Print);
                Assert.Equal(plain.Print, plain.ToString());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LoggerWithoutMainLogWritesNothing()
        {
            var log = new Logger(typeof(LoggingTests), null);

            log.Info("lost");
            log.Error("lost", new Exception());

            Assert.Null(log.MainLog);
        }

        [Fact]
        public void MainLogConfiguresLog4NetFromTheFileBesideTheAssembly()
        {
            var dir = Path.GetDirectoryName(typeof(MainLog).Assembly.Location);
            Assert.True(File.Exists(Path.Combine(dir, MainLog.ConfigFileName)));

            var mainLog = new MainLog();

            Assert.True(mainLog.IsConfigured);
            Assert.False(new MainLog(false).IsConfigured);
        }

        [Fact]
        public void MainLogThrowsWhenNoConfigFileLiesBesideTheAssembly()
        {
            var dir = Directory.CreateTempSubdirectory("mvvm-noconfig").FullName;
            try
            {
                var copy = Path.Combine(dir, Path.GetFileName(typeof(MainLog).Assembly.Location));
                File.Copy(typeof(MainLog).Assembly.Location, copy);
                var context = new AssemblyLoadContext("noconfig", true);
                var type = context.LoadFromAssemblyPath(copy).GetType(typeof(MainLog).FullName);

                var error = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(type, new object[] { true }));

                var notFound = Assert.IsType<FileNotFoundException>(error.InnerException);
                Assert.Contains(Path.Combine(dir, MainLog.ConfigFileName), notFound.Message);
                context.Unload();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
