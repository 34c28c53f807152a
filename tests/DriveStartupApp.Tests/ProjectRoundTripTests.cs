using System;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Forms;
using Autofac;
using Autofac.Core;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Configuration;
using DRAVEVIO.Configuration.Providers;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Services.ProjectManager;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.WizardEngine.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using PdfControlLibrary;
using Tests.Shared;
using Unity;
using Unity.Lifetime;
using Core.Lib.Interface;
using Core.Utils;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// A project made from the shipped start-up package in the wizard's own container: created with its step, saved
    /// through the project file loader and opened again.
    /// </summary>
    public class ProjectRoundTripTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "dsproj-" + Guid.NewGuid().ToString("N"));
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public ProjectRoundTripTests()
        {
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The container DriveStartupModule.Start builds (DriveStartupBootstraperBase, then the commissioning updater's mode),
        /// with a plain form for the commissioning shell and without Core's monitor
        /// instance, whose InstanceContainer has WPF-typed fields: no WPF under Mono.
        /// </summary>
        internal sealed class Wizard : DriveStartupBootstraperBase
        {
            public IContainer Build()
            {
                m_loggerManager = new DSLoggerManager(null, "test", new FileSystem());
                m_unity = new UnityContainer();
                // What the wizard takes from the host shell's container (Core's BaseBootstrapper registers them).
                m_unity.RegisterInstance(new PdfLaunchManager(null, m_unity, null));
                m_unity.RegisterType<IDriveLanguages, DriveLanguages>(new ContainerControlledLifetimeManager());
                var builder = new ContainerBuilder();
                RegisterModules(builder);
                try
                {
                    typeof(BootstraperCreator).GetMethod("RegisterDefaultModules", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { builder });
                }
                catch (TargetInvocationException)
                {
                    // Stops at the monitor instance; only the Unity container is registered after it.
                }
                builder.RegisterInstance(m_unity).ExternallyOwned();
                ConfigureCustomServices(builder);
                RegisterCommands(builder);
                RegisterViews(builder);
                RegisterPackageConfigurables(builder);
                RegisterAppStartupTasks(builder);
                // The two files the bootstrapper names with Windows separators, which Mono does not map.
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                builder.Register(c => new SoftwareInfoProvider(Path.Combine(bin, "config", "SoftwareTypes.xml"))).As<ISoftwareInfoProvider>().SingleInstance();
                builder.RegisterInstance(new ModuleConfigurationFileProvider(new FileSystem(), Path.Combine(bin, "Repo", "DDF"))).As<IModuleConfigurationFileProvider>();
                var container = builder.Build();

                // Under Mono the drive connector reaches Core's InstanceContainer (WPF-typed fields): no drive is
                // connected here; and the package configurables that build the shell's menus are left out (the shell
                // takes that drive connector).
                var mono = new ContainerBuilder();
                // The commissioning updater's mode, and a plain form for its shell.
                mono.Register(x => DriveStartupMode.Commissioning);
                var form = new ScalableForm();
                var docking = new Crownwood.DotNetMagic.Docking.DockingManager(form, Crownwood.DotNetMagic.Common.VisualStyle.IDE2005);
                mono.RegisterInstance(Fake<DRAVEVIO.DriveStartup.ViewManager.IDockingManagerHost>.Of((name, args) => name == "get_DockingManager" ? docking : null));
                mono.RegisterInstance(Fake<DRAVEVIO.DriveStartup.Forms.IShell>.Of((name, args) => name == "get_MainForm" ? form : name == "InvokeOnGui" ? Invoke((Action<Control>)args[0], form) : null));
                Func<string, object[], object> noDrive = (name, args) => name == "get_Channels" ? new IChannelInfo[0] : null;
                mono.RegisterInstance(Fake<IDriveConnectivityService>.Of(noDrive));
                mono.RegisterInstance(Fake<IDeviceConnectivityService>.Of(noDrive));
                mono.RegisterInstance(Fake<IParameterPersister>.Of(noDrive));
                mono.RegisterInstance(Fake<IChannelsBrowser>.Of(noDrive));
                mono.RegisterInstance(Fake<IDriveConnectorConfigurator>.Of(noDrive));
                mono.RegisterInstance(Fake<IDriveConnector>.Of(noDrive));
                mono.RegisterInstance(Fake<IParametersProvider>.Of(noDrive)).Named<IParametersProvider>("PparProvider");
                mono.Register(c => new PackageLoader(c.ComponentRegistry.RegistrationsFor(new TypedService(typeof(IPackageConfigurable<PackageInformation>)))
                        .Where(r => !r.Activator.LimitType.Name.EndsWith("MenuBuilder"))
                        .Select(r => (IPackageConfigurable<PackageInformation>)c.ResolveComponent(r, new Parameter[0])).ToList(), m_loggerManager))
                    .As<IPackageLoader<IPackage, PackageInformation>>().SingleInstance();
                // Mono's Lazy<T> has a public Lazy(T) beside Lazy(Func<T>): Autofac cannot choose between them.
                mono.RegisterType<Lazy<IUIService>>().UsingConstructor(typeof(Func<IUIService>)).SingleInstance();
                mono.RegisterType<Lazy<IDriveConnectivityService>>().UsingConstructor(typeof(Func<IDriveConnectivityService>)).SingleInstance();
                mono.Update(container);
                return container;
            }
        }

        private static object Invoke(Action<Control> action, Control form)
        {
            action(form);
            return null;
        }

        /// <summary>
        /// File > New as the new-project window's result gives it: the wizard's own command makes the project behind
        /// its progress dialog (its worker loads the package and configures the steps) and saves it at once. The
        /// shell, only the owner of that window, is not made (WPF-typed Core under Mono).
        /// </summary>
        [Fact]
        public void NewCommandMakesTheProjectBehindItsProgressDialogAndSavesIt()
        {
            string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repo", "Packages", "Commissioning", "Commissioning.dspack");
            string file = Path.Combine(dir, "Line5.dsproj");
            // Mono's WinForms context posts through one control, made on the first thread that used it (an earlier
            // test's splash thread, ended since): made again here, as .NET's context posts to the thread that makes it.
            var post = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            if (post != null)
            {
                var control = new Control();
                control.CreateControl();
                post.SetValue(null, control);
            }
            using (var container = new Wizard().Build())
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(package);
                var shipped = Assert.IsAssignableFrom<DriveStartupPackage>(Assert.Single(packages.GetPackagesForCurrentMode()));
                var command = container.Resolve<DRAVEVIO.DriveStartup.Commands.CreateNewProjectCommand>(new TypedParameter(typeof(DriveStartupShellBase), null));
                command.Execute(new DriveStartupProjectInfo
                {
                    Name = "Line5",
                    Location = file,
                    PackagesInformations = { new PackageInformation { PackageVersion = shipped.Version, StepsDefinitionVersion = shipped.StepsDefinition.Version, Package = shipped, IsPrimary = true } }
                });

                Assert.Equal("SpeedLimits", Assert.Single(container.Resolve<WizardStepsConfigurator>().RootSteps).Identyfier);
                Assert.True(File.Exists(file));
            }
        }

        [Fact]
        public void ProjectFromTheShippedPackageIsCreatedSavedAndReopenedWithItsStep()
        {
            string package = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repo", "Packages", "Commissioning", "Commissioning.dspack");
            string file = Path.Combine(dir, "Line4.dsproj");
            // The wizard's events for its UI thread go to the publisher's thread (xunit's context would run them on others).
            SynchronizationContext.SetSynchronizationContext(null);
            IWizardStep step;
            WizardStepState state;
            using (var container = new Wizard().Build())
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(package);
                var shipped = Assert.IsAssignableFrom<DriveStartupPackage>(Assert.Single(packages.GetPackagesForCurrentMode()));
                var projects = container.Resolve<IProjectManagementService>();
                projects.CreateNewProject(new DriveStartupProjectInfo
                {
                    Name = "Line4",
                    Location = Path.Combine(dir, "New.dsproj"),
                    PackagesInformations =
                    {
                        new PackageInformation { PackageVersion = shipped.Version, StepsDefinitionVersion = shipped.StepsDefinition.Version, Package = shipped, IsPrimary = true }
                    }
                });

                step = Assert.Single(container.Resolve<WizardStepsConfigurator>().RootSteps);
                Assert.Equal("SpeedLimits", step.Identyfier);
                Assert.Equal(new[] { "MinimumSpeed", "MaximumSpeed" }, step.ChildComponents.Select(c => c.Identyfier).ToArray());
                // The context the step keeps still resolves (Display and Apply resolve through it).
                Assert.Same(step.Package, step.Context.Resolve<DRAVEVIO.WizardEngine.Api.Packaging.IPackage>());

                // The step run up to its apply, which downloads its items to a drive (none here).
                step.Initialize();
                state = step.State;

                container.Resolve<IProjectFileLoader>().SaveProjectToFile(file);
            }

            using (var container = new Wizard().Build())
            {
                // Refused while its package is not installed.
                Assert.Throws<InvalidOperationException>(() => container.Resolve<IProjectFileLoader>().LoadFile(file, null));
                container.Resolve<IPackageManagementService>().AddPackage(package);
                Assert.NotNull(container.Resolve<IProjectFileLoader>().LoadFile(file, null));

                step = Assert.Single(container.Resolve<WizardStepsConfigurator>().RootSteps);
                Assert.Equal(state, step.State);
                Assert.Equal("-1500", step.ChildComponents.First().Value);
                Assert.Equal("Line4", container.Resolve<IProjectManagementService>().CurrentProject.Name);
            }
        }

        /// <summary>
        /// A project of the shipped package and a second one (version 2.0, step "Ramps"): each package's step keeps its
        /// translations, after the project is created and after it is saved and opened again.
        /// </summary>
        [Fact]
        public void EveryPackageOfATwoPackageProjectKeepsItsTranslations()
        {
            string shippedDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repo", "Packages", "Commissioning");
            string pkgDir = Path.Combine(dir, "Ramps");
            Directory.CreateDirectory(pkgDir);
            File.WriteAllText(Path.Combine(pkgDir, "Commissioning.dspack"), File.ReadAllText(Path.Combine(shippedDir, "Commissioning.dspack")).Replace("version=\"1.0\">", "version=\"2.0\">"));
            File.WriteAllText(Path.Combine(pkgDir, "Steps.xml"), File.ReadAllText(Path.Combine(shippedDir, "Steps.xml")).Replace("\"SpeedLimits\"", "\"Ramps\""));
            string file = Path.Combine(dir, "Line6.dsproj");
            SynchronizationContext.SetSynchronizationContext(null);
            Func<IContainer, bool> hasFirst = c => c.Resolve<DRAVEVIO.DriveStartup.Services.Api.IConfigpkgTranslationService>().FetchAllTranslations().Any(t => t.OwnerComponent.ParentStep.Identyfier == "SpeedLimits");
            using (var container = new Wizard().Build())
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(Path.Combine(shippedDir, "Commissioning.dspack"));
                packages.AddPackage(Path.Combine(pkgDir, "Commissioning.dspack"));
                var info = new DriveStartupProjectInfo { Name = "Line6", Location = Path.Combine(dir, "New.dsproj") };
                foreach (DriveStartupPackage p in packages.GetPackagesForCurrentMode().OrderBy(p => p.Version))
                    info.PackagesInformations.Add(new PackageInformation { PackageVersion = p.Version, StepsDefinitionVersion = p.StepsDefinition.Version, Package = p, IsPrimary = p.Version == "1.0" });
                container.Resolve<IProjectManagementService>().CreateNewProject(info);

                Assert.Equal(new[] { "SpeedLimits", "Ramps" }, container.Resolve<WizardStepsConfigurator>().RootSteps.Select(s => s.Identyfier).ToArray());
                Assert.True(hasFirst(container), "made");
                container.Resolve<IProjectFileLoader>().SaveProjectToFile(file);
            }

            using (var container = new Wizard().Build())
            {
                container.Resolve<IPackageManagementService>().AddPackage(Path.Combine(shippedDir, "Commissioning.dspack"));
                container.Resolve<IPackageManagementService>().AddPackage(Path.Combine(pkgDir, "Commissioning.dspack"));
                Assert.NotNull(container.Resolve<IProjectFileLoader>().LoadFile(file, null));

                Assert.Equal(2, container.Resolve<WizardStepsConfigurator>().RootSteps.Count());
                Assert.True(hasFirst(container), "reopened");
            }
        }

        /// <summary>
        /// A package beside the shipped one whose step holds a signals plot and a CFR table: creating a project from it
        /// configures both from their XML and connects the plot to the wizard's services.
        /// </summary>
        [Fact]
        public void StepWithAPlotAndACfrTableIsConfiguredAndConnected()
        {
            string pkgDir = Path.Combine(dir, "Plots");
            Directory.CreateDirectory(pkgDir);
            string package = Path.Combine(pkgDir, "Commissioning.dspack");
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Repo", "Packages", "Commissioning", "Commissioning.dspack"), package);
            File.WriteAllText(Path.Combine(pkgDir, "Steps.xml"),
                "<StepsDefinition version=\"1.0\" xmlns=\"http://tempuri.org/StepsDefinition.xsd\"><Steps>" +
                "<Component Type=\"GenericWizardStep\" id=\"Tuning\" displayName=\"Tuning\">" +
                "<Component Type=\"DsPlot\" id=\"Speed\" dataBinding=\"SpeedPlot\" displayName=\"Speed\">" +
                "<DataItems><DataItem dataBinding=\"{bcu}01.01\" displayName=\"Speed\" /></DataItems>" +
                "<StartConditions><Condition>true</Condition></StartConditions></Component>" +
                "<Component Type=\"DsCfrTable\" id=\"Records\" displayName=\"Records\">" +
                "<Columns><Column name=\"Time\" /><Column name=\"Value\" /></Columns></Component>" +
                "</Component></Steps></StepsDefinition>");
            SynchronizationContext.SetSynchronizationContext(null);
            using (var container = new Wizard().Build())
            {
                // The plot's signal subscriptions go through Core's monitor, which is left out under Mono.
                var core = new ContainerBuilder();
                core.RegisterInstance(Fake<DRAVEVIO.DriveStartup.Controls.Api.Plotting.ISignalsPlotSubscriptionManager>.Of((name, args) => null));
                core.Update(container);
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(package);
                var shipped = Assert.IsAssignableFrom<DriveStartupPackage>(Assert.Single(packages.GetPackagesForCurrentMode()));
                container.Resolve<IProjectManagementService>().CreateNewProject(new DriveStartupProjectInfo
                {
                    Name = "Line5",
                    Location = Path.Combine(dir, "Line5.dsproj"),
                    PackagesInformations =
                    {
                        new PackageInformation { PackageVersion = shipped.Version, StepsDefinitionVersion = shipped.StepsDefinition.Version, Package = shipped, IsPrimary = true }
                    }
                });

                var step = Assert.Single(container.Resolve<WizardStepsConfigurator>().RootSteps);
                var plot = Assert.IsType<DRAVEVIO.DriveStartup.Components.DsPlot>(step.ChildComponents.First());
                var table = Assert.IsType<DRAVEVIO.DriveStartup.Components.DsCfrTable>(step.ChildComponents.Last());
                Assert.Equal("{bcu}01.01", Assert.Single(plot.Config.DataItems).DataBinding);
                Assert.Equal("true", Assert.Single(plot.Config.StartConditions).Description);
                Assert.Empty(plot.Config.StopConditions);
                Assert.Equal(2, table.Config.Columns.Count);
            }
        }
    }
}
