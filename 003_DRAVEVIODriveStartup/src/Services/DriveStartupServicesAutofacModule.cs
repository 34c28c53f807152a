/*
 * Registers the drive startup services, connectivity adapters, parameter file readers and CFR
 * services with an Autofac container. One shared DsDriveConnector backs most of the connectivity
 * interfaces. Enum-keyed registrations let callers choose a validator, a dongle ID assignment
 * strategy or a copy state by key. Several recognize strategies share one service type, so
 * resolving that service as a collection yields all of them in registration order, while a single
 * resolve yields the last one registered.
 */
using Autofac;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.Connector;
using DRAVEVIO.DriveStartup.DriveConnectivity.GroupManagement;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.DataLoggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.Services.Api.Package;
using DRAVEVIO.DriveStartup.Services.Package;
using DRAVEVIO.DriveStartup.Services.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Parameters;
using DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Services.Api.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.CommonFieldReport;
using DRAVEVIO.DriveStartup.Services.ProjectManagement;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using Model = DRAVEVIO.Model;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;

namespace DRAVEVIO.DriveStartup.Services
{
    public class DriveStartupServicesAutofacModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // A single connector instance serves every listed interface, so state set through one
            // interface is seen through the others. The "PparProvider" name only answers
            // name-based lookups of IParametersProvider. WithProperty sets the
            // ConnectorConfigurator property to true on that instance.
            builder.RegisterType<DsDriveConnector>()
                .As<IDriveConnectivityService>()
                .As<IDeviceConnectivityService>()
                .As<IParameterPersister>()
                .As<IChannelsBrowser>()
                .As<IDriveConnectorConfigurator>()
                .As<IDriveConnector>()
                .Named<IParametersProvider>("PparProvider")
                .WithProperty("ConnectorConfigurator", true)
                .SingleInstance();

            // Registered under its own concrete type only, so it must be requested by that class
            // and not by an interface.
            builder.RegisterType<RuntimeChannnelsIdsConfigurator>().As<RuntimeChannnelsIdsConfigurator>().SingleInstance();

            builder.RegisterType<GroupBrowser>().As<IGroupBrowser>().SingleInstance();

            builder.RegisterType<DataLoggersManager>().As<IDataLoggersManager>().SingleInstance();

            // The validator is chosen by BindingValidatorMode: Drive gives the OPC relative
            // validator and CFR gives the XML validator.
            builder.RegisterType<OpcRelativeDataBindingValidator>().Keyed<IDataBindingValidator>(
                Model.BindingValidatorMode.Drive).SingleInstance();
            builder.RegisterType<XmlDataBindingValidator>().Keyed<IDataBindingValidator>(
                Model.BindingValidatorMode.CFR).SingleInstance();

            // The assignment strategies below are keyed by PackageMultiplicity, SingleDrive or
            // MultiDrive, and one of them is picked by that key.
            builder.RegisterType<DongleIdAssignmentStrategyFactory>().As<IDongleIdAssignmentStrategyFactory>().SingleInstance();
            builder.RegisterType<SingleDrivePackageDonlgeIdAssignmentStrategy>().Keyed<IDongleIdAssignmentStrategy>(
                Model.Package.PackageMultiplicity.SingleDrive).SingleInstance();
            // Along with constructor injection, settable properties are filled from the container
            // after construction; PropertyWiringOptions.None does not allow circular dependencies.
            builder.RegisterType<MultiDrivePackageDonlgeIdAssignmentStrategy>().Keyed<IDongleIdAssignmentStrategy>(
                Model.Package.PackageMultiplicity.MultiDrive).SingleInstance().PropertiesAutowired(PropertyWiringOptions.None);

            // The strategies are registered before the recognizer; each of the three is added as a
            // separate IBoardTypeInParametersFileRecognizeStrategy.
            RegisterBoardTypeRecognizeStrategies(builder);
            // InstancePerDependency gives a new recognizer on every resolve, unlike the singletons
            // above.
            builder.RegisterType<HeuristicBoardTypeInParametersFileRecognizer>().As<IBoardTypeInParametersFileRecognizer>().InstancePerDependency();

            RegisterExportFileRecognizeStrategies(builder);
            builder.RegisterType<HeuristicExportFileFormatRecognizer>().As<IExportFileFormatRecognizer>().InstancePerDependency();

            // These readers have no lifetime set, so each resolve of the concrete type builds a
            // new instance.
            builder.RegisterType<DriveWindowExportReader>().AsSelf();
            builder.RegisterType<DriveComposerExportReader>().AsSelf();
            builder.RegisterType<GarrotroParameterTableDefinitionReader>().AsSelf();

            RegisterParametersSources(builder);

            builder.RegisterType<GroupBrowser>().As<IGroupBrowser>().SingleInstance();

            builder.RegisterType<CFRRequestFactory>().As<ICFRRequestFactory>().SingleInstance();
            // The binder's constructor parameter must be named "validator" to receive the
            // CFR-keyed validator. If it is renamed, the match fails and Autofac falls back to an
            // unkeyed IDataBindingValidator, which this module does not register.
            builder.RegisterType<CfrParametersBinder>().As<ICfrParametersBinder>().WithParameter((p, c) => p.Name == "validator", (p, c) => c.ResolveKeyed<IDataBindingValidator>(Model.BindingValidatorMode.CFR)).SingleInstance();
            // One instance per lifetime scope, so separate scopes get separate interface objects
            // while the CFR services around it stay singletons.
            builder.RegisterType<CFRServicesPythonInterface>().As<ICFRServicesPythonInterface>()
                .InstancePerLifetimeScope();
            builder.RegisterType<CommonFieldReportService>().As<ICommonFieldReportService>().SingleInstance();
            builder.RegisterType<CFRIntermediateConfigurationFactory>().As<ICFRIntermediateConfigurationFactory>().SingleInstance();

            // The copy dongle ID states are keyed by CopyDongleIdState: NewProject, Offline and
            // Online each map to one state singleton.
            builder.RegisterType<CopyDongleIdForNewProjectState>().Keyed<CopyDongleIdStateBase>(CopyDongleIdState.NewProject).SingleInstance();
            builder.RegisterType<CopyDongleIdWhenFirstLoadsProjectState>().Keyed<CopyDongleIdStateBase>(CopyDongleIdState.Offline).SingleInstance();
            builder.RegisterType<CopyDongleIdWhenFirstConnectsState>().Keyed<CopyDongleIdStateBase>(CopyDongleIdState.Online).SingleInstance();
            builder.RegisterType<CopyDongleIdsStateFactory>().As<ICopyDongleIdsStateFactory>().SingleInstance();

            builder.RegisterType<ConfigurationDownloaderService>().As<IConfigurationDownloaderService>().SingleInstance();

            builder.RegisterType<PathProvider>().As<IProjectPathProvider>().SingleInstance();
        }

        /// <summary>
        /// Three registrations under one service and no lifetime set, so each resolve as a
        /// collection builds new instances of all three, in this order.
        /// </summary>
        private void RegisterExportFileRecognizeStrategies(ContainerBuilder builder)
        {
            builder.RegisterType<DriveWindowExportFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();
            builder.RegisterType<DriveComposerExportFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();
            builder.RegisterType<GarrotroParameterTableFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();
        }

        /// <summary>
        /// Same pattern as the export strategies: all three resolve together as a collection of
        /// IBoardTypeInParametersFileRecognizeStrategy.
        /// </summary>
        private void RegisterBoardTypeRecognizeStrategies(ContainerBuilder builder)
        {
            builder.RegisterType<UnicosBoardInParametersFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
            builder.RegisterType<UnicosBoardInDriveComposerFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
            builder.RegisterType<UnicosBoardInGarrotroParameterTableFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
        }

        /// <summary>
        /// Each source is resolved by its concrete type, and its settable properties are filled in
        /// after construction.
        /// </summary>
        private void RegisterParametersSources(ContainerBuilder builder)
        {
            builder.RegisterType<DriveWindowParametersSource>().AsSelf().PropertiesAutowired(PropertyWiringOptions.None);
            builder.RegisterType<DriveComposerParametersSource>().AsSelf().PropertiesAutowired(PropertyWiringOptions.None);
            builder.RegisterType<GarrotroParameterTableDefinitionSource>().AsSelf().PropertiesAutowired(PropertyWiringOptions.None);
            // The factory has no lifetime set, so every consumer gets its own instance.
            builder.RegisterType<GarrotroParameterTableDefinitionSourceFactory>().As<IGarrotroParameterTableDefinitionSourceFactory>();
        }
    }
}
