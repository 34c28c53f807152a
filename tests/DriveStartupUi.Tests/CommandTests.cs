/*
 * Tests of the command binding layer: a CommandExtender connects a control to a command in a
 * CommandRepository by id, so that a click runs the command and its CanExecute drives the
 * control's Enabled. BindTo and UnBind attach a command with a fixed parameter directly to a menu
 * item. The last test builds a WizardStepPresenter over a read-only step and raises the step's
 * CanApplyChanged and CanCancelChanged events by hand to check that Apply and Cancel stay off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Steps.StepContainer;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using Microsoft.Practices.Prism.PubSubEvents;
using Tests.Shared;
using Xunit;

namespace DriveStartupUi.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Shared with ParameterControlTests; every command and presenter here takes one, built
        /// over the system temp folder and the real file system, with a new instance per call.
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
            // The id is set while the extender has no repository yet; the click below running the
            // command once shows that assigning the repository afterwards still connects the item.
            extender.SetCommandId(item, "Save");
            extender.CommandRepository = new CommandRepository(new ICommand[] { command });

            item.PerformClick();
            Assert.Equal(1, runs);
            Assert.Equal("Save", extender.GetCommandId(item));

            // Only CanExecute changes here, with no further call, and the bound item's Enabled
            // follows it each time.
            command.CanExecute = false;
            Assert.False(item.Enabled);
            command.CanExecute = true;
            Assert.True(item.Enabled);
        }

        [Fact]
        public void UnknownCommandIdIsRefused()
        {
            var extender = new CommandExtender();
            // With an empty repository any id is unknown; Assert.Throws<Exception> matches only a
            // plain Exception, not a subclass.
            extender.CommandRepository = new CommandRepository(new ICommand[0]);
            Assert.Throws<Exception>(() => extender.SetCommandId(new Button(), "Missing"));
            // A control that was never bound reads back as an empty string, not null.
            Assert.Equal(string.Empty, extender.GetCommandId(new Button()));
        }

        [Fact]
        public void BindToPassesTheParameterAndUnBindStopsIt()
        {
            object seen = null;
            var command = new Recording(p => seen = p);
            var item = new ToolStripMenuItem();
            // Each click passes 42 to the command's Execute; after UnBind a click no longer
            // reaches it.
            item.BindTo(command, 42);
            item.PerformClick();
            Assert.Equal(42, seen);

            item.UnBind();
            // Cleared after unbinding so that the 42 from the first click cannot satisfy the final
            // null check.
            seen = null;
            item.PerformClick();
            Assert.Null(seen);
        }

        [Fact]
        public void ReadOnlyStepThatBecomesApplicableOrCancelableKeepsApplyAndCancelDisabled()
        {
            // The step container's presenter shows a read-only step; the step then reports that it
            // can be applied, or cancelled.
            bool canApply = false, canCancel = false;
            EventHandler canApplyChanged = null, canCancelChanged = null;
            // The step is read-only, enabled and has no components; CanApply and CanCancel read
            // the locals so the test can flip them. The add_ and remove_ cases store the
            // presenter's handlers, so the test can raise the events itself later.
            var step = Fake<IEmptyWizardStep>.Of((name, args) =>
            {
                switch (name)
                {
                    case "get_ChildComponents": return new List<IWizardComponent>();
                    case "get_ConfigurableComponents": return new List<IWizardComponent>();
                    case "get_IsReadOnly": return true;
                    case "get_Enabled": return true;
                    case "get_CanApply": return canApply;
                    case "add_CanApplyChanged": canApplyChanged += (EventHandler)args[0]; return null;
                    case "remove_CanApplyChanged": canApplyChanged -= (EventHandler)args[0]; return null;
                    case "get_CanCancel": return canCancel;
                    case "add_CanCancelChanged": canCancelChanged += (EventHandler)args[0]; return null;
                    case "remove_CanCancelChanged": canCancelChanged -= (EventHandler)args[0]; return null;
                    default: return null;
                }
            });
            var apply = new ActionCommand(DriveStartupCommands.SaveSetStep, () => { }, Logger());
            var cancel = new ActionCommand(DriveStartupCommands.Cancel, () => { }, Logger());
            var repository = new CommandRepository(new ICommand[]
            {
                apply,
                new ActionCommand(DriveStartupCommands.Save, () => { }, Logger()),
                cancel,
            });
            // The step and the repository are the parts under test; the other services answer null
            // to every call, and the language services hand back an item whose members also answer
            // null.
            var presenter = new WizardStepPresenter(
                Fake<IDeviceConnectivityService>.Of((n, a) => null), new EventAggregator(), repository, null,
                Fake<IUIService>.Of((n, a) => null), step,
                Fake<IConfigpkgLanguageService>.Of((n, a) => Fake<IConfigpkgLanguageSourceItem>.Of((m, b) => null)),
                Fake<IDriveLanguageService>.Of((n, a) => Fake<IDriveLanguageSourceItem>.Of((m, b) => null)),
                Fake<INavigationService>.Of((n, a) => null),
                new ConfigpkgWorkingLanguageChangedEvent(), new DriveDefaultLanguageChangedEvent(), new ApplicationLanguageChangedEvent(),
                Logger());
            using (presenter)
            {
                // Checks begin once a step container is set; right after that both commands are
                // already disabled.
                presenter.StepContainer = Fake<IWizardStepContainer>.Of((n, a) => null);
                Assert.False(apply.CanExecute);
                Assert.False(cancel.CanExecute);

                canApply = true;
                // Calling the stored handler fails with a NullReferenceException unless the
                // presenter subscribed; apply stays off although CanApply is now true, since the
                // step is read-only.
                canApplyChanged(step, EventArgs.Empty);
                Assert.False(apply.CanExecute);

                canCancel = true;
                canCancelChanged(step, EventArgs.Empty);
                Assert.False(cancel.CanExecute);
            }
        }

        /// <summary>
        /// A command whose Execute hands its parameter to the given action, so the test sees
        /// exactly what BindTo passed.
        /// </summary>
        private class Recording : Command
        {
            private readonly Action<object> action;
            public Recording(Action<object> action) : base("Recording", Logger()) => this.action = action;
            public override void Execute(object parameter) => action(parameter);
        }
    }
}
