/*
 * Checks that a start-up package added and saved through the package manager is found again by a
 * freshly built container, and that the package's script evaluator, configured through the
 * container, evaluates Python lines. Each test gets its own temporary folder as XDG_DATA_HOME, set
 * in the constructor and restored and removed in Dispose, so installed-package lists do not carry
 * over between tests. Container builds a new Autofac container on each call, so the first test's
 * second container can only see what SavePackages wrote to disk, not what the first one held in
 * memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using Autofac;
using DRAVEVIO.Configuration;
using DRAVEVIO.Configuration.Providers;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Packaging;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.Utils.Xml;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DS.DriveStartup.Core;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DS.DriveStartup.Python.Api;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.ProjectManagement;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// The wizard's shipped start-up package (Repo\Packages), added and installed through the package manager as its
    /// package manager command does, is what the installed-packages manager finds on the next start.
    /// </summary>
    public class PackageProjectTests : IDisposable
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly IDSLoggerManager Logger = new DSLoggerManager(null, "test", new FileSystem());
        /// <summary>
        /// xunit makes a new instance for each test, so each test gets its own folder; the "N"
        /// format gives the GUID's 32 hex digits without hyphens.
        /// </summary>
        private readonly string appData = Path.Combine(Path.GetTempPath(), "dspkg-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overrides the variable, so Dispose can put the previous
        /// value back, or remove the variable if it was unset.
        /// </summary>
        private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

        public PackageProjectTests()
        {
            // Mono's local application data folder, under which the settings provider keeps the installed packages.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", appData);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
            // The folder only exists once something has been written under it, for example by
            // SavePackages, so a test that saves nothing leaves nothing to delete.
            if (Directory.Exists(appData))
                Directory.Delete(appData, true);
        }

        /// <summary>
        /// The optional callback runs after the base registrations, so a test can add services or,
        /// through Autofac's last-registration-wins rule, replace one.
        /// </summary>
        private static IContainer Container(Action<ContainerBuilder> more = null)
        {
            Assert.NotNull(typeof(DriveStartupModule).Assembly);
            var builder = new ContainerBuilder();
            builder.RegisterModule(new ConfigurationAutofacModule(Logger));
            builder.RegisterModule(new DriveStartupCoreAutofacModule());
            builder.RegisterModule(new VersioningAutofacModule());
            builder.RegisterInstance(new ModuleConfigurationFileProvider(new FileSystem(), Path.Combine(Bin, "Repo", "DDF")))
                .As<IModuleConfigurationFileProvider>();
            builder.RegisterType<FileSystem>().As<IFileSystem>();
            builder.RegisterInstance(Logger).As<IDSLoggerManager>();
            // The first test expects this mode on the installed entry that the next container
            // reads back.
            builder.Register(x => DriveStartupMode.Commissioning);
            builder.RegisterType<XmlIoManager>().As<IXmlIoManager>().SingleInstance();
            builder.Register(c => new SoftwareInfoProvider(Path.Combine(Bin, "config", "SoftwareTypes.xml")))
                .As<ISoftwareInfoProvider>().SingleInstance();
            // One package manager per container, so AddPackage and the later queries in the same
            // container act on the same list.
            builder.RegisterType<PackageManager>().As<IPackageManagementService>().SingleInstance();
            more?.Invoke(builder);
            return builder.Build();
        }

        [Fact]
        public void ShippedPackageInstalledThroughThePackageManagerIsListedOnTheNextStart()
        {
            string file = Path.Combine(Bin, "Repo", "Packages", "Commissioning", "Commissioning.dspack");
            using (var container = Container())
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(file);
                // The container is disposed right after saving, so what the next container finds
                // must have come from this save.
                packages.SavePackages();
            }

            using (var container = Container())
            {
                // Exactly one installed entry is expected: the path and the mode recorded for the
                // package added above.
                var installed = Assert.Single(container.Resolve<IInstalledPackagesManager>().GetPackages());
                Assert.Equal(file, installed.Path);
                Assert.Equal(DriveStartupMode.Commissioning, installed.Mode);

                var packages = container.Resolve<IPackageManagementService>();
                // The new container's package manager is filled from the saved list here, before
                // GetPackagesForCurrentMode is queried.
                packages.ReadInstalledPackages();
                var package = Assert.IsAssignableFrom<DriveStartupPackage>(Assert.Single(packages.GetPackagesForCurrentMode()));
                Assert.Equal("1.0", package.Version);
                // The steps definition is expected as Steps.xml in the same folder as the .dspack
                // file.
                Assert.Equal(Path.Combine(Path.GetDirectoryName(file), "Steps.xml"), package.StepsDefinition.FullPath);
                // Looking the package up by version must return the same object, not a second copy
                // that was loaded again.
                Assert.Same(package, packages.GetPackageByVersion("1.0"));
            }
        }

        [Fact]
        public void ShippedPackagesEvaluatorIsMadeAsTheContainerMakesItAndAnswersTheStepImportLines()
        {
            string file = Path.Combine(Bin, "Repo", "Packages", "Commissioning", "Commissioning.dspack");
            using (var container = Container(b =>
            {
                // As the wizard's bootstrapper registers the Python API and the package configurators.
                b.RegisterModule(new DriveStartupPythonApiAutofacModule());
                // The encryption service and the configurator are registered by type so that the
                // configurator resolves with its dependencies.
                b.RegisterType<EncryptionService>().As<IEncryptionService>();
                b.RegisterType<PythonExpressionEvaluatorConfigurator>();
                // The API objects handed to the scripts take the wizard's UI services (its shell): none here.
                b.RegisterInstance<IEnumerable<ScriptVariable>>(new ScriptVariable[0]);
            }))
            {
                var packages = container.Resolve<IPackageManagementService>();
                packages.AddPackage(file);
                var package = Assert.Single(packages.GetPackagesForCurrentMode());

                // Made with 048's References setting as shipped, then 043's scripts run around the package's.
                var evaluator = container.Resolve<PythonExpressionEvaluatorConfigurator>().Configure(package);
                // Configure stores the evaluator on the package as well as returning it.
                Assert.Same(evaluator, ((DriveStartupPackage)package).ExpressionEvaluator);

                // The evaluator keeps state across Eval calls: the sys module imported here is the
                // one read by name later, and the System import is what makes Math resolvable.
                evaluator.Eval("import sys");
                evaluator.Eval("from System import *");
                Assert.Equal(3, evaluator.Eval<int>("Math.Abs(-3)"));
                Assert.Equal("sys", evaluator.Eval<string>("sys.__name__"));
                // The evaluator is not in a using block, so it is only disposed here, once every
                // assertion has passed.
                evaluator.Dispose();
            }
        }
    }
}
