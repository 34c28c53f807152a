using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.StepContainer;
using DRAVEVIO.DriveStartup.Controls.Steps.StepContainer;
using DRAVEVIO.DriveStartup.Modes.Production;
using Xunit;

namespace DriveStartupApp.Tests
{
    public class ShellBindingTests
    {
        // Under Mono neither the wizard's container (its default registrations read Core's
        // InstanceContainer, whose fields are WPF-typed) nor its shell (the step container's images
        // are not in the tree) can be built, so the bind task's parts are read here: each command as far
        // as its constructor goes (it names its id first), and the ids the shells' designer code binds.
        private static ICommand MadeAsFarAsItGoes(Type type)
        {
            object made = FormatterServices.GetUninitializedObject(type);
            ConstructorInfo ctor = type.GetConstructors()[0];
            try { ctor.Invoke(made, new object[ctor.GetParameters().Length]); }
            catch (TargetInvocationException) { }
            return (ICommand)made;
        }

        // The string handed to each CommandExtender.SetCommandId call (ldstr, then callvirt) in the method.
        private static string[] BoundIds(Type shell, string method)
        {
            MethodInfo m = shell.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
            byte[] il = m.GetMethodBody().GetILAsByteArray();
            return Enumerable.Range(0, il.Length - 9)
                .Where(i => il[i] == 0x72 && il[i + 4] == 0x70 && il[i + 5] == 0x6F && il[i + 9] == 0x0A
                    && m.Module.ResolveMethod(BitConverter.ToInt32(il, i + 6)).Name == nameof(CommandExtender.SetCommandId))
                .Select(i => m.Module.ResolveString(BitConverter.ToInt32(il, i + 1))).ToArray();
        }

        [Fact]
        public void EveryIdTheShellsBindNamesACommandOfTheWizard()
        {
            var commands = typeof(DriveStartupModule).Assembly.GetExportedTypes()
                .Where(t => typeof(ICommand).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
                .Select(MadeAsFarAsItGoes);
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
            var commands = typeof(DriveStartupModule).Assembly.GetExportedTypes()
                .Where(t => typeof(ICommand).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType)
                .Select(MadeAsFarAsItGoes)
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
