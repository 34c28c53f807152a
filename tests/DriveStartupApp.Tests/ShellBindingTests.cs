using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.StepContainer;
using DRAVEVIO.DriveStartup.Controls.Steps.StepContainer;
using DRAVEVIO.DriveStartup.Modes.Production;
using Tests.Shared;
using Xunit;

namespace DriveStartupApp.Tests
{
    public class ShellBindingTests
    {
        // Under Mono neither the wizard's container nor its shell (the step container's images are not in the
        // tree) can be built: the bind task's parts are read through CommandIdReader.
        private static string[] BoundIds(Type type, string method)
        {
            return CommandIdReader.IdsPassed(type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance), nameof(CommandExtender.SetCommandId)).ToArray();
        }

        [Fact]
        public void EveryIdTheShellsBindNamesACommandOfTheWizard()
        {
            var commands = CommandIdReader.CommandsOf(typeof(DriveStartupModule).Assembly);
            var ids = BoundIds(typeof(DriveStartupShellBase), "InitializeComponent")
                .Concat(BoundIds(typeof(ProductionDriveStartupShell), "AddReportToolStripMenuItem")).ToArray();
            // BindCommandsTask hands the repository to the shell's extender, which throws on an unknown id.
            var extender = new CommandExtender { CommandRepository = new CommandRepository(commands) };

            Assert.Equal(15, ids.Length);
            Assert.All(ids, id => extender.SetCommandId(new ToolStripButton(), id));
        }

        [Fact]
        public void EveryIdTheStepContainerBrowserAndPresentersUseNamesACommandOfTheWizard()
        {
            // The wizard's commands plus the navigation commands WizardStepsBrowser.Connect adds.
            var commands = CommandIdReader.CommandsOf(typeof(DriveStartupModule).Assembly)
                .Concat(new[] { "Next", "Previous" }.Select(id => new ActionCommand(id, null, null)));
            var repository = new CommandRepository(commands);
            var ids = BoundIds(typeof(WizardStepContainerNew), "InitializeComponent")
                .Concat(BoundIds(typeof(WizardStepsBrowser), "InitializeComponent"))
                .Concat(typeof(WizardStepContainerNew).Assembly.GetType(typeof(WizardStepPresenter).Namespace + ".CommandIds")
                    .GetFields().Select(f => (string)f.GetRawConstantValue())).ToArray();

            Assert.Equal(14, ids.Length);
            Assert.All(ids, id => Assert.True(repository.CommandExist(id), id));
        }
    }
}
