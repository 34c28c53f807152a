/*
 * Builds the Autofac registrations for the drive startup core when the module is added to a
 * container. Load registers shared single-instance services directly and hands connection
 * validation and packaging to two helpers. Where two components provide the same service,
 * constructor parameter bindings choose the concrete one each consumer gets, instead of relying on
 * Autofac's rule that the last registration wins. The configuration downloader is the only service
 * created anew on each resolve, and each new instance is adjusted after construction according to
 * the current mode.
 */
using Autofac;
using Autofac.Core;
using DRAVEVIO.Model;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DS.DriveStartup.Core.Api.Settings;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DS.DriveStartup.Core.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Packages;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Creators;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Validation.Formal;
using DRAVEVIO.DS.DriveStartup.Core.Settings;
using DRAVEVIO.DS.DriveStartup.Core.Settings.Storage;
using DRAVEVIO.DS.DriveStartup.Core.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Connection;
using DRAVEVIO.Configuration.Settings.Storage;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core
{
    /// <summary>
    /// Registers the drive startup core services: the mode, settings, decryption, connection and configuration
    /// validation, packaging and the configuration downloader (the migration and other validation services it also
    /// registered stand nowhere in the tree). Lifetimes and explicit parameter bindings decide which instance each
    /// consumer receives.
    /// </summary>
    public class DriveStartupCoreAutofacModule : Module
    {
        /// <summary>
        /// The mode is compared with Equals against this value.
        /// </summary>
        private const DriveStartupMode ErrorSuppressingMode = DriveStartupMode.Production;

        /// <summary>
        /// Three DownloadError values combined with bitwise OR into one mask; it is assigned only
        /// in the error-suppressing mode, when a downloader is activated.
        /// </summary>
        private const DownloadError SuppressedDownloadErrors = DownloadError.VeryficationFailed | DownloadError.ChannelNotFound | DownloadError.OutOfRange;

        /// <summary>
        /// Autofac calls Load when the module is registered; each SingleInstance registration below
        /// gives one instance per container, created on first resolve and shared by all consumers.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // The mode comes from the DriveStartupMode that the mode's bootstrapper registers.
            builder.RegisterType<DriveStartupModeProvider>().As<IDriveStartupModeProvider>().SingleInstance();

            // One settings file for the container: the provider keeps the settings it read. Its folder is named
            // by the company, product and major version of the wizard's assembly.
            builder.RegisterType<AssemblyInfoProvider>().As<IAssemblyInfoProvider>().SingleInstance();
            // Both storage providers are singletons, so every settings consumer works against the
            // same storage objects.
            builder.RegisterType<DriveStartupAppDataSettingsStorageProvider>().As<IProductAppDataSettingsStorageProvider>()
                .SingleInstance();
            builder.RegisterType<MajorVersionedDsAppDataSettingsStorageProvider>()
                .As<IVersionedProductAppDataSettingsStorageProvider>().SingleInstance();
            builder.RegisterType<DriveStartupAppDataSettingsProvider>().As<IAppDataSettingsProvider>().SingleInstance();
            builder.RegisterType<InstalledPackagesManager>().As<IInstalledPackagesManager>().SingleInstance();

            // Decryption and the two validators are each one instance per container, shared by all
            // their consumers.
            builder.RegisterType<FileDecryptionService>().As<IFileDecryptionService>().SingleInstance();
            builder.RegisterType<XsdSchemaValidator>().As<IXsdSchemaValidator>().SingleInstance();
            builder.RegisterType<ConfigurationValidator>().As<IConfigurationValidator>().SingleInstance();

            // The helpers register no service that Load registers itself, so moving these calls
            // does not change which registration wins.
            RegisterConnectionValidation(builder);
            RegisterPackaging(builder);

            // Exposed as itself and as the interface its consumers (the downloader service, the step-applied
            // handler, the download result handler) take.
            builder.RegisterType<ConfigurationDownloader>()
                .AsSelf()
                .As<IConfigurationDownloader>()
                .OnActivated(OnConfigurationDownloaderActivated);
        }

        /// <summary>
        /// Runs after every ConfigurationDownloader is constructed; because that registration has
        /// no SingleInstance, each resolve creates a new instance and this handler runs for each
        /// one.
        /// </summary>
        private void OnConfigurationDownloaderActivated(IActivatedEventArgs<ConfigurationDownloader> args)
        {
            // The mode provider is a singleton resolved from the activation context, but
            // GetCurrentMode is called again for every new downloader.
            if (args.Context.Resolve<IDriveStartupModeProvider>().GetCurrentMode().Equals(ErrorSuppressingMode))
            {
                // In any mode other than Production, this property keeps whatever value the
                // downloader's own construction gave it.
                args.Instance.SuppressedErrorTypes = SuppressedDownloadErrors;
            }
        }

        /// <summary>
        /// Registers the connection validators under their own types and one validator factory per mode, keyed by
        /// the mode that AbstractConnectionValidatorFactory is asked for. The factories' validators are matched by
        /// parameter name, so renaming a parameter stops its binding.
        /// </summary>
        private void RegisterConnectionValidation(ContainerBuilder builder)
        {
            // Registered only under their concrete types, so no consumer receives them through an
            // interface; each is one shared instance, so the loose validator given to both
            // factories below is the same object.
            builder.RegisterType<LooseConnectionValidator>().AsSelf().SingleInstance();
            builder.RegisterType<StrictConnectionValidator>().AsSelf().SingleInstance();
            builder.RegisterType<MultidriveConnectionValidator>().AsSelf().SingleInstance();
            builder.RegisterType<NoSoftwarePackageConnectionValidator>().AsSelf().SingleInstance();

            // The four constructor parameters are bound by name to the four concrete validators; a
            // parameter whose name matches none of these predicates is resolved by type as usual.
            builder.RegisterType<CommissioningConnectionValidatorFactory>()
                .Keyed<IConnectionValidatorFactory>(DriveStartupMode.Commissioning)
                .WithParameter((p, ctx) => p.Name == "looseConnectionValidator",
                               (p, ctx) => ctx.Resolve<LooseConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "strictConnectionValidator",
                               (p, ctx) => ctx.Resolve<StrictConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "multidriveConnectionValidator",
                               (p, ctx) => ctx.Resolve<MultidriveConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "noSoftwareConnectionValidator",
                               (p, ctx) => ctx.Resolve<NoSoftwarePackageConnectionValidator>())
                .SingleInstance();

            // Only the loose validator is bound here, and any other constructor parameter is
            // resolved by type. No factory is keyed to any other mode value, so a keyed lookup for
            // such a mode finds no registration.
            builder.RegisterType<ProductionConnectionValidatorFactory>()
                .Keyed<IConnectionValidatorFactory>(DriveStartupMode.Production)
                .WithParameter((p, ctx) => p.Name == "looseConnectionValidator",
                               (p, ctx) => ctx.Resolve<LooseConnectionValidator>())
                .SingleInstance();

            // Registered under its interface so consumers can take it directly, while the keyed
            // factories are reachable only by key.
            builder.RegisterType<AbstractConnectionValidatorFactory>().As<IAbstractConnectionValidatorFactory>()
                .SingleInstance();
        }

        /// <summary>
        /// The explicit bindings in this method fix which concrete creator and validators each
        /// construction strategy receives.
        /// </summary>
        private void RegisterPackaging(ContainerBuilder builder)
        {
            // One registration with two services, so the concrete type and the interface resolve
            // to the same singleton.
            builder.RegisterType<DefaultPackageSchemaProvider>()
                .AsSelf()
                .As<IPackageSchemaProvider>()
                .SingleInstance();

            // The schema provider is pinned to DefaultPackageSchemaProvider by parameter type, so
            // a later IPackageSchemaProvider registration from another module, which would win a
            // plain resolve, does not reach this validator.
            builder.RegisterType<DefaultPackageFormalValidator>()
                .AsSelf()
                .As<IPackageFormalValidator>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageSchemaProvider),
                               (pi, ctx) => ctx.Resolve<DefaultPackageSchemaProvider>())
                .SingleInstance();

            // Both strategies below resolve this validator by its concrete type, so they keep it
            // whatever else registers IPackageValidator.
            builder.RegisterType<SoftwarePackageValidator>()
                .AsSelf()
                .As<IPackageValidator>()
                .SingleInstance();

            // Both creators are exposed as PackageCreator. A plain resolve of PackageCreator
            // returns the last one registered, ProductionPackageCreator, while
            // IEnumerable<PackageCreator> yields both in registration order; the strategies
            // therefore bind their creator by concrete type.
            builder.RegisterType<CommissioningPackageCreator>()
                .AsSelf()
                .As<PackageCreator>()
                .SingleInstance();

            // Registered after the commissioning creator, so this is the one a bare PackageCreator
            // resolve returns.
            builder.RegisterType<ProductionPackageCreator>()
                .AsSelf()
                .As<PackageCreator>()
                .SingleInstance();

            // The PackageCreator parameter is bound to the commissioning creator; the formal and
            // software validators are the same singletons the production strategy gets.
            builder.RegisterType<CommissioningPackageConstructionStrategy>()
                .As<PackageConstructionStrategy>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(PackageCreator),
                               (pi, ctx) => ctx.Resolve<CommissioningPackageCreator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageFormalValidator),
                               (pi, ctx) => ctx.Resolve<DefaultPackageFormalValidator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageValidator),
                               (pi, ctx) => ctx.Resolve<SoftwarePackageValidator>())
                .SingleInstance();

            // Mirrors the commissioning strategy except for the creator. As the later
            // PackageConstructionStrategy registration, it is what a single resolve of that base
            // type returns, while an enumerable resolve gets both.
            builder.RegisterType<ProductionPackageConstructionStrategy>()
                .As<PackageConstructionStrategy>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(PackageCreator),
                               (pi, ctx) => ctx.Resolve<ProductionPackageCreator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageFormalValidator),
                               (pi, ctx) => ctx.Resolve<DefaultPackageFormalValidator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageValidator),
                               (pi, ctx) => ctx.Resolve<SoftwarePackageValidator>())
                .SingleInstance();

            // The package reader (resolved by the wizard's module and package manager) over both strategies.
            builder.RegisterType<PackageConstructionStrategiesCollection>().SingleInstance();
            // One reader per container, shared by every consumer of IDriveStartupPackageReader.
            builder.RegisterType<DriveStartupPackageReader>().As<IDriveStartupPackageReader>().SingleInstance();
        }
    }
}
