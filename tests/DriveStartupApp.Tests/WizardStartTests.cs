/*
 * Checks the configuration, software types and core services that the wizard's start depends on,
 * using the files copied beside the test assembly. The first two tests read the shipped module
 * file and software types file through their providers and compare known values. The third builds
 * an Autofac container from the wizard's configuration and core modules plus the instances those
 * modules need. It then resolves the connection validators, mode, installed packages and
 * decryption service. Logger is shared by all three tests.
 */
using System;
using System.IO;
using System.IO.Abstractions;
using Autofac;
using DRAVEVIO.Configuration;
using DRAVEVIO.Configuration.Providers;
using DRAVEVIO.DriveStartup;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DS.DriveStartup.Core;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Connection;
using DRAVEVIO.Model;
using DRAVEVIO.WizardEngine.Api.Packaging;
using Xunit;

namespace DriveStartupApp.Tests
{
    /// <summary>
    /// What the wizard's start reads and resolves before its shell: its module configuration (Repo\DDF) and software
    /// types (config\SoftwareTypes.xml) as shipped beside its assembly, and the core services its commands take, from
    /// the wizard's own modules. (Under Mono the whole wizard container stops at Core's WPF-typed InstanceContainer.)
    /// </summary>
    public class WizardStartTests
    {
        /// <summary>
        /// The shipped Repo and config folders are looked up under the folder the test assembly
        /// runs from.
        /// </summary>
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly IDSLoggerManager Logger = new DSLoggerManager(null, "test", new FileSystem());

        /// <summary>
        /// A new provider is made for each call, so the three providers in the first test do not
        /// share a provider instance.
        /// </summary>
        private static IModuleConfigurationFileProvider ModuleFile()
        {
            return new ModuleConfigurationFileProvider(new FileSystem(), Path.Combine(Bin, "Repo", "DDF"));
        }

        [Fact]
        public void ShippedModuleFileHoldsTheSectionsEachProviderReads()
        {
            var boards = new BoardParametersConfigurationProvider(new ConfigurationResolver(Logger), ModuleFile()).BoardParameters;
            var application = new ApplicationConfigurationProvider(new ConfigurationResolver(Logger), ModuleFile());
            var security = new SecurityConfigurationProvider(ModuleFile());

            // Assert.Single fails unless exactly one board is configured, and returns that board
            // for the platform check.
            Assert.Equal(BoardPlatformType.Unicos, Assert.Single(boards).BoardPlatform);
            Assert.Equal(new[] { "dcwiz" }, application.EncryptedSupportedExtensions);
            Assert.Equal("dcwiz", application.EncryptedOutputExtension);
            Assert.Equal("localhost", security.ActiveDirectoryForestUri);
        }

        [Fact]
        public void ShippedSoftwareTypesFileIsRead()
        {
            var provider = new SoftwareInfoProvider(Path.Combine(Bin, "config", "SoftwareTypes.xml"));

            Assert.Equal("DCSDEMO", Assert.Single(provider.GetSoftwares()).BoardType);
            // A board type that no entry lists gives null rather than an exception.
            Assert.Null(provider.GetSoftwareByBoardType("any"));
        }

        [Fact]
        public void CoreServicesTheCommandsTakeResolveFromTheWizardsModules()
        {
            // The settings folder is named by the wizard assembly, found among the loaded ones.
            Assert.NotNull(typeof(DriveStartupModule).Assembly);
            // Besides the two modules, the builder gets the module file, file system and logger as
            // ready instances or types.
            var builder = new ContainerBuilder();
            builder.RegisterModule(new ConfigurationAutofacModule(Logger));
            builder.RegisterModule(new DriveStartupCoreAutofacModule());
            builder.RegisterInstance(ModuleFile()).As<IModuleConfigurationFileProvider>();
            builder.RegisterType<FileSystem>().As<IFileSystem>();
            builder.RegisterInstance(Logger).As<IDSLoggerManager>();
            // As the commissioning bootstrapper registers the mode.
            builder.Register(x => DriveStartupMode.Commissioning);

            using (var container = builder.Build())
            {
                var factories = container.Resolve<IAbstractConnectionValidatorFactory>();
                // The abstract factory picks a concrete validator factory by mode: Commissioning
                // and Production each map to their own type.
                var commissioning = factories.GetConnectionValidatorFactory(DriveStartupMode.Commissioning);
                Assert.IsType<CommissioningConnectionValidatorFactory>(commissioning);
                // With an empty package array, the commissioning factory gives the loose
                // validator.
                Assert.IsType<LooseConnectionValidator>(commissioning.GetConnectionValidator(new IPackage[0]));
                Assert.IsType<ProductionConnectionValidatorFactory>(factories.GetConnectionValidatorFactory(DriveStartupMode.Production));

                // The mode provider reports the Commissioning value registered above.
                Assert.Equal(DriveStartupMode.Commissioning, container.Resolve<IDriveStartupModeProvider>().GetCurrentMode());
                // A fresh container has no installed packages.
                Assert.Empty(container.Resolve<IInstalledPackagesManager>().GetPackages());

                var decryption = container.Resolve<IFileDecryptionService>();
                // The two names differ only in extension, and only the one ending in the shipped
                // encrypted extension, dcwiz, counts as encrypted.
                Assert.True(decryption.IsFileEncrypted("steps.dcwiz"));
                Assert.False(decryption.IsFileEncrypted("steps.xml"));
            }
        }
    }
}
