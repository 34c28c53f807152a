using System;
using System.IO;
using System.IO.Abstractions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Utils;
using Xunit;

namespace DriveStartupUi.Tests
{
    /// <summary>
    /// Shared by the other UI test classes for the loggers their presenters and managers need.
    /// </summary>
    public class CommandTests
    {
        /// <summary>
        /// The log goes under the system temp folder on the real file system, so nothing is left in
        /// the test's output folder.
        /// </summary>
        internal static IDSLoggerManager Logger() =>
            new DSLoggerManager(Path.GetTempPath(), "DriveStartupUi.Tests", new FileSystem());

        [Fact]
        public void ToolStripItemBoundByIdRunsTheCommandAndFollowsItsState()
        {
            int runs = 0;
            var command = new ActionCommand("Save", () => runs++, Logger());
            var item = new ToolStripButton();
            var extender = new CommandExtender();
            extender.SetCommandId(item, "Save");
            // The repository is set after the id, so a binding made before any repository exists
            // must still resolve once one arrives.
            extender.CommandRepository = new CommandRepository(new ICommand[] { command });

            item.PerformClick();
            Assert.Equal(1, runs);
            Assert.Equal("Save", extender.GetCommandId(item));

            // Enabled follows CanExecute as soon as it changes, with no explicit refresh.
            command.CanExecute = false;
            Assert.False(item.Enabled);
            command.CanExecute = true;
            Assert.True(item.Enabled);
        }

        [Fact]
        public void UnknownCommandIdIsRefused()
        {
            var extender = new CommandExtender();
            extender.CommandRepository = new CommandRepository(new ICommand[0]);
            // The exact type System.Exception is required, because Assert.Throws does not accept
            // subclasses. A control that was never bound reads back as an empty string, not null.
            Assert.Throws<Exception>(() => extender.SetCommandId(new Button(), "Missing"));
            Assert.Equal(string.Empty, extender.GetCommandId(new Button()));
        }

        [Fact]
        public void BindToPassesTheParameterAndUnBindStopsIt()
        {
            object seen = null;
            var command = new Recording(p => seen = p);
            var item = new ToolStripMenuItem();
            // The parameter is boxed, so the check relies on object equality with a boxed 42.
            item.BindTo(command, 42);
            item.PerformClick();
            Assert.Equal(42, seen);

            // After UnBind, clicks reach neither the command nor the old parameter.
            item.UnBind();
            seen = null;
            item.PerformClick();
            Assert.Null(seen);
        }

        /// <summary>
        /// A command that hands its Execute parameter to the test.
        /// </summary>
        private class Recording : Command
        {
            private readonly Action<object> action;
            public Recording(Action<object> action) : base("Recording", Logger()) => this.action = action;
            public override void Execute(object parameter) => action(parameter);
        }
    }
}
