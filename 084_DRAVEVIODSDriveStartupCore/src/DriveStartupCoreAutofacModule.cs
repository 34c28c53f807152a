using Autofac;
using Autofac.Core;
using DRAVEVIO.Model;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Creators;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Packaging.Validation.Formal;
using DRAVEVIO.DS.DriveStartup.Core.Api.Services.DownloadToDrive;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Application;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Connection;
using DRAVEVIO.DS.DriveStartup.Core.Api.Validation.Source;
using DRAVEVIO.DS.DriveStartup.Core.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation.Formal;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation.Formal.ApplicationParameters;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation.Formal.CommonDatasetValidator;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation.Formal.Components;
using DRAVEVIO.DS.DriveStartup.Core.Configuration.Validation.Formal.Packaging.Construction;
using DRAVEVIO.DS.DriveStartup.Core.Encoding;
using DRAVEVIO.DS.DriveStartup.Core.Migration;
using DRAVEVIO.DS.DriveStartup.Core.Migration.Parameters;
using DRAVEVIO.DS.DriveStartup.Core.Packages;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Creators;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Construction.Strategies;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Packages.Validation.Formal;
using DRAVEVIO.DS.DriveStartup.Core.Parameters.Metadata;
using DRAVEVIO.DS.DriveStartup.Core.RootDataset;
using DRAVEVIO.DS.DriveStartup.Core.Serialization;
using DRAVEVIO.DS.DriveStartup.Core.Services.DownloadToDrive.Stages;
using DRAVEVIO.DS.DriveStartup.Core.Services.UpdateRootDataset;
using DRAVEVIO.DS.DriveStartup.Core.Validation;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Application;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Connection;
using DRAVEVIO.DS.DriveStartup.Core.Validation.Source;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DS.DriveStartup.Core
{
    /// <summary>
    /// Registers the drive startup core services: migration, packaging and validation. Lifetimes
    /// and explicit parameter bindings decide which instance each consumer receives.
    /// </summary>
    public class DriveStartupCoreAutofacModule : Module
    {
        /// <summary>
        /// The mode is compared with Equals against this cast value.
        /// </summary>
        private const DriveStartupMode ErrorSuppressingMode = (DriveStartupMode)1;

        /// <summary>
        /// This value is assigned as-is to SuppressedErrorTypes when the error-suppressing mode is
        /// active.
        /// </summary>
        private const DownloadError SuppressedDownloadErrors = (DownloadError)81;

        /// <summary>
        /// Order matters only where a service is registered more than once, because the last
        /// registration wins for a single resolution.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            #region Migration

            builder.RegisterType<MigrationOrchestrator>().As<IMigrationOrchestrator>();

            // One shared builder serves every migration in the container.
            builder.RegisterType<VersionMappingBuilder>().As<IVersionMappingBuilder>()
                .SingleInstance();

            builder.RegisterType<MediumParameterConfigurationLoader>().As<IMediumParameterConfigurationLoader>();

            builder.RegisterType<ParameterConfigurationLoader>().As<IParameterConfigurationLoader>();
            builder.RegisterType<MetadataSetLoader>().As<IMetadataSetLoader>();
            builder.RegisterType<ParameterMapProvider>().As<IParameterMapProvider>();

            builder.RegisterType<VersionMappedLoader>().As<IVersionMappedLoader>();

            builder.RegisterType<RootDatasetConversionOrchestrator>().As<IRootDatasetConversionOrchestrator>();

            builder.RegisterType<MigrationProcessManager<DriveStartupDocument>>()
                .As<IMigrationProcessManager<DriveStartupDocument>>();

            builder.RegisterType<DriveStartupDocumentConvertor>().As<IDriveStartupDocumentConvertor>();

            builder.RegisterType<ParameterMapMigratorSelector>().As<IParameterMapMigratorSelector>();
            // This type is registered twice under two interfaces. Each registration builds its own
            // instances.
            builder.RegisterType<FirmwareApplicationMigratorWrapper>().As<IFirmwareApplicationMigrator>();

            builder.RegisterType<FirmwareApplicationMigratorWrapper>().As<IApplicationMigrator>();
            #endregion

            builder.RegisterType<ApplicationMigrationValidator>().As<IApplicationMigrationValidator>();

            builder.RegisterType<DriveStartupDocumentMigrator>().As<IDriveStartupDocumentMigrator>();

            #region Packaging

            builder.RegisterType<PackageComponentProvider>().As<IPackageComponentProvider>().SingleInstance();

            builder.RegisterType<SchemaProvider>().As<ISchemaProvider>();

            // A single map instance is shared by all consumers of IParameterMap.
            builder.RegisterType<MigrationParameterMap>().As<IParameterMap>().SingleInstance();

            builder.RegisterType<MigrationFirmwareApplicationParametersMap>()
                .As<IFirmwareApplicationParametersMap>().SingleInstance();

            builder.RegisterType<CommissioningPackageDescriptorCreator>()
                .As<IPackageDescriptorCreator<CommissioningPackageDescriptorCreatorData>>().SingleInstance();

            builder.RegisterType<ProductionPackageDescriptorCreator>()
                .As<IPackageDescriptorCreator<ProductionPackageDescriptorCreatorData>>().SingleInstance();

            builder.RegisterType<SchemaValidator>().As<ISchemaValidator>();

            RegisterPackaging(builder);

            #endregion Packaging

            // RegisterType without As exposes the downloader only as its own concrete type, so
            // consumers must depend on ConfigurationDownloader itself.
            builder.RegisterType<ConfigurationDownloader>()
                .OnActivated(OnConfigurationDownloaderActivated);

            #region Validation

            // The three IFormalValidator registrations are enumerated in registration order when
            // resolved as a collection. Resolving a single IFormalValidator returns the last one
            // registered.
            builder.RegisterType<ParameterSyntaxValidator>().As<IFormalValidator>().InstancePerRequest();
            builder.RegisterType<ComponentSyntaxValidator>().As<IFormalValidator>().SingleInstance();
            builder.RegisterType<CommonDatasetBackupValidator>().As<IFormalValidator>().SingleInstance();
            builder.RegisterType<DatasetComponentReader>().As<IDatasetComponentReader>();
            builder.RegisterType<ICollectionDatasetEnumerator>().As<IDatasetEnumerator>();
            builder.RegisterType<ApplicationValidatorLocator>().As<IApplicationValidatorLocator>()
                .SingleInstance();

            builder.RegisterType<DocumentPreparer>().As<IDocumentPreparer>();
            builder.RegisterType<DocumentProvider>().As<IDocumentProvider>();
            builder.RegisterType<StandardDocumentValidator>().As<IDocumentValidator>()
                .SingleInstance();

            builder.RegisterType<DownloadStageSetBuilder>().As<IDownloadStageSetBuilder>().SingleInstance();
            builder.RegisterType<DriveStartupDocumentValidator>()
                .As<IApplicationDownloadabilityValidator>()
                .SingleInstance();
            // The same type is registered again below under another interface. That is a separate
            // registration, so each consumer of either interface gets its own new instance.
            builder.RegisterType<GlobalSourceValidator>()
                .As<IGlobalSourceValidator>()
                .InstancePerDependency();

            builder.RegisterType<ModePackageConnectionValidatorCriterionProvider>()
                .As<IModePackageConnectionValidatorCriterionProvider>()
                .SingleInstance();

            builder.RegisterType<ComponentsModePackageConnectionValidatorCriterionProvider>()
                .As<IComponentsModePackageConnectionValidatorCriterionProvider>()
                .SingleInstance();

            builder.RegisterType<GlobalSourceValidator>()
                .As<IComponentsModeGlobalSourceValidator>()
                .InstancePerDependency();

            builder.RegisterType<DownloadableValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<ApplicationCompatibilityValidator>()
            .As<ICompleteValidator>().SingleInstance();

            // These overrides match constructor parameters by name. If a parameter is renamed, its
            // override no longer applies and Autofac resolves that parameter by its declared type
            // instead. Each concrete validator must be resolvable under its own type. Because the
            // chooser is a single instance, the four validators are resolved once and kept for the
            // container's lifetime.
            builder.RegisterType<ConnectionValidatorChooser>()
                .As<IConnectionValidatorChooser>()
                .WithParameter((p, ctx) => p.Name == "darkModeConnectionValidator",
                               (p, ctx) => ctx.Resolve<LooseConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "commissioningConnectionValidator",
                               (p, ctx) => ctx.Resolve<StrictConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "productionConnectionValidator",
                               (p, ctx) => ctx.Resolve<MultidriveConnectionValidator>())
                .WithParameter((p, ctx) => p.Name == "deploymentConnectionValidator",
                               (p, ctx) => ctx.Resolve<NoSoftwarePackageConnectionValidator>())
                .SingleInstance();

            // This matches by parameter name, so the same renaming rule applies as for the chooser
            // above.
            builder.RegisterType<ComponentsOnlyConnectionValidatorSelectionRule>().As<IConnectionValidatorSelectionRule>()
                .WithParameter((p, ctx) => p.Name == "componentsOnlyConnectionValidator",
                               (p, ctx) => ctx.Resolve<LooseConnectionValidator>()).InstancePerRequest();

            // This registration and the next are independent singletons. ISourceValidator and
            // IComponentsModeSourceValidator get two different instances that share no state.
            builder.RegisterType<SourceValidator>()
            .As<ISourceValidator>()
            .SingleInstance();

            builder.RegisterType<SourceValidator>()
            .As<IComponentsModeSourceValidator>()
            .SingleInstance();

            #endregion Validation 
        }

        private void OnConfigurationDownloaderActivated(IActivatedEventArgs<ConfigurationDownloader> args)
        {
            // The mode is read each time a ConfigurationDownloader is activated, not once at
            // container build. With no lifetime given, each resolution makes a new instance that
            // takes the mode current at that moment. A later mode change does not reach instances
            // already created.
            if (args.Context.Resolve<IDriveStartupModeProvider>().GetCurrentMode().Equals(ErrorSuppressingMode))
            {
                // In every other mode, SuppressedErrorTypes keeps whatever value the instance set
                // itself.
                args.Instance.SuppressedErrorTypes = SuppressedDownloadErrors;
            }
        }

        /// <summary>
        /// Registers the package schema, validation, creation and construction services. Each
        /// strategy is wired explicitly to its matching creator.
        /// </summary>
        private void RegisterPackaging(ContainerBuilder builder)
        {
            builder.RegisterType<DefaultPackageSchemaProvider>()
                .AsSelf()
                .As<IPackageSchemaProvider>()
                .SingleInstance();

            // This pins the default schema provider, even if a later registration of
            // IPackageSchemaProvider would otherwise win.
            builder.RegisterType<DefaultPackageFormalValidator>()
                .AsSelf()
                .As<IPackageFormalValidator>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageSchemaProvider),
                               (pi, ctx) => ctx.Resolve<DefaultPackageSchemaProvider>())
                .SingleInstance();

            builder.RegisterType<SoftwarePackageValidator>()
                .AsSelf()
                .As<IPackageValidator>()
                .SingleInstance();

            // Both creators are registered as PackageCreator. A single resolution of
            // PackageCreator yields the one registered last. AsSelf lets each strategy below pin
            // its own creator.
            builder.RegisterType<CommissioningPackageCreator>()
                .AsSelf()
                .As<PackageCreator>()
                .SingleInstance();

            builder.RegisterType<ProductionPackageCreator>()
                .AsSelf()
                .As<PackageCreator>()
                .SingleInstance();

            // The strategies resolve their dependencies by parameter type. This stops them from
            // receiving whichever PackageCreator was registered last. The formal validator and
            // package validator are singletons shared by both strategies.
            builder.RegisterType<CommissioningPackageConstructionStrategy>()
                .As<PackageConstructionStrategy>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(PackageCreator),
                               (pi, ctx) => ctx.Resolve<CommissioningPackageCreator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageFormalValidator),
                               (pi, ctx) => ctx.Resolve<DefaultPackageFormalValidator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageValidator),
                               (pi, ctx) => ctx.Resolve<SoftwarePackageValidator>())
                .SingleInstance();

            builder.RegisterType<ProductionPackageConstructionStrategy>()
                .As<PackageConstructionStrategy>()
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(PackageCreator),
                               (pi, ctx) => ctx.Resolve<ProductionPackageCreator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageFormalValidator),
                               (pi, ctx) => ctx.Resolve<DefaultPackageFormalValidator>())
                .WithParameter((pi, ctx) => pi.ParameterType == typeof(IPackageValidator),
                               (pi, ctx) => ctx.Resolve<SoftwarePackageValidator>())
                .SingleInstance();
        }
    }
}
