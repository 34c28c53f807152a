/*
 * These tests drive the comparer's shell through its own tool-strip and menu items. The
 * constructor builds the comparer's Autofac container and a repository of nine commands, resolves
 * the shell and binds that repository to it. Each test writes two steps-definition files into a
 * per-instance temporary folder that differ only in the speed value (5 in the source, 7 in the
 * target). It compares them through LoadAndCompareCommand, clicks items with PerformClick and
 * checks which items are enabled and what reaches the disk. xUnit makes a new instance for each
 * test, so every test gets its own folder, key, container and shell.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using Autofac;
using Core.Lib.Interface;
using Core.Utils;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.ParameterComparer.Commands;
using Unity;
using Unity.Lifetime;
using WizardDrive.Tests;
using Xunit;
using Settings = DRAVEVIO.ParameterComparer.Properties.Settings;

namespace ParameterComparer.Tests
{
    /// <summary>
    /// The comparer's shell with its commands bound to its items, in the comparer's container. Two steps definitions
    /// are compared, the speed's value differing.
    /// </summary>
    public sealed class ShellItemsTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path gives each test instance its own folder, so the fixed
        /// names source.xml and target.xml never meet across tests.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string keyFile;
        private readonly IContainer container;
        private readonly ParameterComparerShell shell;

        public ShellItemsTests()
        {
            Directory.CreateDirectory(folder);
            keyFile = Path.Combine(folder, "key.xml");
            // ToXmlString(true) includes the private parameters, which signing needs, and a new
            // DSA key is made for every test instance.
            System.IO.File.WriteAllText(keyFile, new DSACryptoServiceProvider().ToXmlString(true));
            // The shell's settings are read under their names, hidden strings that the protector's stand-in gives as
            // empty: one user setting under that name stands for them here, holding the private key file to sign with.
            if (Settings.Default.Properties[""] == null)
            {
                // Settings.Default is shared by the whole process, so the property is added only
                // on the first construction and later instances only overwrite its value.
                var setting = new SettingsProperty("") { PropertyType = typeof(string), Provider = Settings.Default.Providers.Cast<SettingsProvider>().First(), SerializeAs = SettingsSerializeAs.String };
                setting.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
                Settings.Default.Properties.Add(setting);
            }
            // Each instance points the setting at its own key file, replacing the previous test's
            // path.
            Settings.Default[""] = keyFile;

            // The comparer's container as ParameterComparerModule builds it, signatures not validated.
            var builder = new ContainerBuilder();
            // ExternallyOwned keeps container.Dispose from disposing the logger and the Unity
            // container.
            builder.RegisterInstance<IDSLoggerManager>(new QuietLogger()).ExternallyOwned();
            var unity = new UnityContainer();
            // ContainerControlledLifetimeManager gives one DriveLanguages for the whole Unity
            // container.
            unity.RegisterType<IDriveLanguages, DriveLanguages>(new ContainerControlledLifetimeManager());
            builder.RegisterInstance<IUnityContainer>(unity).ExternallyOwned();
            builder.RegisterModule(new ParameterComparerBootstraper(new QuietLogger(), false));
            // The repository of all its commands stops under Mono at the drive commands' connector (Core's WPF-typed
            // InstanceContainer): this one holds the commands the shell's items bind and the comparison they run.
            builder.Register(c => new CommandRepository(new ICommand[] { c.Resolve<LoadAndCompareCommand>(), c.Resolve<ComparisonCommand>(),
                c.Resolve<UpdateCommand>(), c.Resolve<UndoCommand>(), c.Resolve<RedoCommand>(), c.Resolve<AcceptCommand>(),
                c.Resolve<NextDifferenceCommand>(), c.Resolve<PreviousDifferenceCommand>(), c.Resolve<SaveChangesCommand>() }))
                .As<ICommandRepository>().SingleInstance();
            // The repository is SingleInstance, so the one resolved below and in Compare is the
            // same object the shell is bound to, and CanExecute changes made on it show on the
            // shell's items.
            container = builder.Build();
            shell = container.Resolve<ParameterComparerShell>();
            // As BindCommandsTask binds the shell's items and disables what needs a comparison.
            var commands = container.Resolve<ICommandRepository>();
            shell.SetCommandRepository(commands);
            // The chained assignments set all three flags to false, right after binding, so the
            // items start disabled until a comparison or an accept enables them.
            commands.GetCommand<UndoCommand>().CanExecute = commands.GetCommand<RedoCommand>().CanExecute = commands.GetCommand<UpdateCommand>().CanExecute = false;
            commands.GetCommand<AcceptCommand>().CanExecute = commands.GetCommand<SaveChangesCommand>().CanExecute = commands.GetCommand<ComparisonCommand>().CanExecute = false;
        }

        public void Dispose()
        {
            // The shell is disposed before the container that owns the commands it binds, and the
            // recursive delete then removes the key and every written definition.
            shell.Dispose();
            container.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Inside this class File names this method, hence the fully qualified System.IO.File
        /// calls. It writes one wizard step of three numeric boxes (ramp 2, speed as given, limit
        /// 4) and overwrites any file of the same name.
        /// </summary>
        private string File(string name, string speed)
        {
            var file = Path.Combine(folder, name);
            System.IO.File.WriteAllText(file, "<StepsDefinition xmlns='http://tempuri.org/StepsDefinition.xsd'><Steps><Component Type='GenericWizardStep' id='step1'>" +
                Step("ramp", "P.1.11", "2") + Step("speed", "P.1.12", speed) + Step("limit", "P.1.15", "4") + "</Component></Steps></StepsDefinition>");
            return file;
        }

        /// <summary>
        /// Builds one numeric box bound to the given parameter, with its id as display name and the
        /// value as DefaultValue.
        /// </summary>
        private static string Step(string id, string binding, string value) =>
            "<Component Type='DsNumericTextBox' id='" + id + "' DataBinding='" + binding + "' DisplayName='" + id + "' DefaultValue='" + value + "'/>";

        /// <summary>
        /// Each call builds a new source from the container's loading and saving strategies, so a
        /// later Load reads the file as it now is on disk.
        /// </summary>
        private IParameterSource Load(string file)
        {
            var source = new StepsDefinitionParametersSource(container.Resolve<IXmlLoadingStrategy>(), container.Resolve<IXmlSavingStrategy>(), new QuietLogger());
            source.Load(file);
            return source;
        }

        // As the launcher's start compares the two files it names.
        private void Compare(string targetFile)
        {
            // The source is rewritten as source.xml with speed 5 on every call, so against a
            // target with speed 7 the speed is the only difference.
            container.Resolve<ICommandRepository>().GetCommand<LoadAndCompareCommand>().Execute(new LoadAndCompareCommandArgument
            {
                SourceProvider = Load(File("source.xml", "5")), SourceUrl = "source.xml",
                TargetProvider = Load(targetFile), TargetUrl = targetFile,
            });
        }

        [Fact]
        public void The_next_difference_is_accepted_and_saved_from_the_shells_items()
        {
            var targetFile = File("target.xml", "7");
            Compare(targetFile);
            var table = shell.ComparisonResultsTable;
            // A row is selected first so that next difference has a position to move on from.
            table.SourceGrid.Rows[0].Selected = true;

            // The tool strip's next difference selects the speed, which the target allows to accept.
            shell._nextDifferenceButton.PerformClick();
            // Assert.Single fails unless exactly one row is selected, and returns that row.
            var speed = Assert.Single(table.SelectedRows);
            Assert.Equal("speed", ((IParameterSourceItem)speed.Target).Name);
            Assert.True(shell.acceptToolStripMenuItem.Enabled);

            shell.acceptToolStripMenuItem.PerformClick();
            Assert.Equal(ParameterState.Accepted, ((IParameterSourceItem)speed.Target).State);
            Assert.True(shell.saveChangesToolStripMenuItem.Enabled);

            shell.saveChangesToolStripMenuItem.PerformClick();
            // Saving clears the unsaved changes, so the save item turns off again.
            Assert.False(shell.saveChangesToolStripMenuItem.Enabled);
            Assert.StartsWith("<signed signature=", System.IO.File.ReadAllText(targetFile).Trim());
            // A fresh source read from disk still shows speed as Accepted, so the state was
            // written to the file and not only kept in memory.
            Assert.Equal(ParameterState.Accepted, Load(targetFile).GetParameterItems(DriveLanguageEnum.English).Single(i => i.Name == "speed").State);
        }

        [Fact]
        public void Closing_with_unsaved_changes_asks_and_cancelling_keeps_the_shell()
        {
            Compare(File("target.xml", "7"));
            // Row 1 is selected directly and accepted, leaving an unsaved change for the close to
            // ask about.
            shell.ComparisonResultsTable.SourceGrid.Rows[1].Selected = true;
            shell.acceptToolStripMenuItem.PerformClick();
            // Reading Handle creates the window; Form.Close on a form without a handle disposes it
            // directly and skips the closing events that would raise the prompt.
            var handle = shell.Handle;

            // The prompt is answered Cancel as it shows.
            var asked = 0;
            // A WinForms Timer ticks on the UI thread, and the modal prompt's message loop keeps
            // pumping its ticks, so every 100 ms any open form other than the shell is answered.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != shell).ToList())
                {
                    asked++;
                    // Setting DialogResult on a modal form closes it and returns Cancel to the
                    // code that showed it.
                    form.DialogResult = DialogResult.Cancel;
                }
            };
            timer.Start();
            shell.Close();
            timer.Stop();

            // One answered form means the prompt showed once, and the cancelled close leaves the
            // shell alive with its change still unsaved.
            Assert.Equal(1, asked);
            Assert.False(shell.IsDisposed);
            Assert.True(shell.saveChangesToolStripMenuItem.Enabled);
        }
    }
}
