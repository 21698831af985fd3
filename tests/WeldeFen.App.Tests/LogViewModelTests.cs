/*
 * Checks that the log view model shows the application's shared log, newest message first, and
 * toggles ScrollToBottom once for each message that is logged.
 */
using System.Collections.Generic;
using WeldeFen.App.Models;
using WeldeFen.App.ViewModels;
using WeldeFen.MVVM.Logging;
using Xunit;

namespace WeldeFen.App.Tests
{
    public class LogViewModelTests
    {
        [Fact]
        public void LogViewModelShowsTheAppLogAndFlipsScrollToBottomOnEachMessage()
        {
            var appModel = new WeldeFenAppModel(new MainLog(false));
            var viewModel = new LogViewModel(appModel);
            var raised = new List<string>();
            viewModel.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            viewModel.Log.Info("Import started");
            var afterOne = viewModel.ScrollToBottom;
            // A separate Logger writing straight to appModel.MainLog shows that the view model
            // follows the shared log, not only messages sent through its own Log.
            new Logger(typeof(LogViewModelTests), appModel.MainLog).Warning("Member skipped");

            Assert.Equal("Member skipped", viewModel.MainLog.LogMessages[0].Message);
            Assert.Equal("Import started", viewModel.MainLog.LogMessages[1].Message);
            Assert.True(afterOne);
            Assert.False(viewModel.ScrollToBottom);
            // Exactly two notifications are raised, one per message, and both name ScrollToBottom.
            Assert.Equal(new[] { nameof(LogViewModel.ScrollToBottom), nameof(LogViewModel.ScrollToBottom) }, raised);
        }
    }
}
