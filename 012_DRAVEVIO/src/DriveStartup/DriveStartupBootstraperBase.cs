/*
 * Registers the drive startup application's services, dialogs, commands, startup tasks and Autofac
 * modules on top of what BootstraperCreator already sets up. The base class drives the process by
 * calling the overridden hooks with one ContainerBuilder, so every registration here ends up in
 * one container. Most services are SingleInstance, while per-use helpers, dialogs and parsers get
 * a new instance each time they are resolved. Autofac lets a later registration of a service win a
 * single resolve, so the order of steps decides which implementation is the default. IEnumerable
 * consumers still see every registration.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Commons;
using DRAVEVIO.DriveStartup.Components.Multilanguage;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Configuration.DriveSmart;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using DRAVEVIO.DriveStartup.Configuration.TypeCode;
using DRAVEVIO.DriveStartup.Configuration.ViewManager;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Controls.Steps.StepContainer;
using DRAVEVIO.DriveStartup.Controls.Views;
using DRAVEVIO.DriveStartup.Controls.Views.ActualParameters;
using DRAVEVIO.DriveStartup.Controls.Views.ParametersView;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Excel;
using DRAVEVIO.DriveStartup.Excel.Xlsx;
using DRAVEVIO.DriveStartup.Handlers;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase;
using DRAVEVIO.DriveStartup.Reporting;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Api.Events;
using DRAVEVIO.DriveStartup.Services.Api.ProjectManagement;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Services.Parameters;
using DRAVEVIO.DriveStartup.Services.ProjectManagement;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Utils.Processes;
using DRAVEVIO.DriveStartup.Utils.Xml;
using DRAVEVIO.DriveStartup.Utils.Xslt;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Reporting;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WpfControls.ViewModels;
using DRAVEVIO.DS.DataAccess;
using DRAVEVIO.DS.DataAccess.Api.WebServices;
using DRAVEVIO.DS.DataAccess.Api.WebServices.CommonFieldReport;
using DRAVEVIO.DS.DriveStartup.Core;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DS.DriveStartup.Core.Configuration;
using DRAVEVIO.DS.DriveStartup.Python.Api;
using DRAVEVIO.DS.Security;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.WizardEngine;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.CommonBoardStructure;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Reporting;
using DRAVEVIO.WizardEngine.Api.SelectionLists;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.CommonBoardStructure;
using DRAVEVIO.WizardEngine.ProjectManagement;
using DRAVEVIO.WizardEngine.Reporting;
using DRAVEVIO.WizardEngine.SelectionLists;
using DRAVEVIO.WizardEngine.Steps;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// Adds no state of its own and only overrides the base registration hooks. It uses the logger
    /// manager (m_loggerManager) that the base class keeps.
    /// </summary>
    public class DriveStartupBootstraperBase : BootstraperCreator
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveStartupBootstraperBase()
            : base()
        {
        }

        /// <summary>
        /// Passes the Unity container, logger manager and step-definition validation flag straight
        /// to the base class. This subclass does not interpret them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveStartupBootstraperBase(IUnityContainer unity, IDSLoggerManager manager,
            bool stepDefinitionValidation)
            : base(unity, manager, stepDefinitionValidation)
        {
        }

        #region Protected Methods
        /// <summary>
        /// Runs the base registrations first and then its own, so a service registered both there
        /// and here resolves to the implementation registered here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConfigureCustomServices(ContainerBuilder builder)
        {
            // Logs the commons assembly's component name before any registration, so the log shows
            // which component set was wired.
            m_loggerManager.LogInformation($"Registered assembly {DriveStartupCommonsAssemblyInfo.Self.ComponentName}");
            base.ConfigureCustomServices(builder);

            builder.RegisterType<ProjectSerializer>().As<IProjectSerializer>().SingleInstance();
            // InstancePerDependency means each consumer, and each resolve, gets a separate loader,
            // so loading state is not shared between project loads.
            builder.RegisterType<ProjectFileLoader>().As<IProjectFileLoader>().InstancePerDependency();
            // Binds the System.IO.Abstractions file-system abstraction to the real disk
            // implementation, as one shared instance.
            builder.RegisterType<FileSystem>().As<IFileSystem>().SingleInstance();
            builder.RegisterType<ZipFileService>().As<IZipFileService>().SingleInstance();
            builder.RegisterType<FileService>().As<IFileService>().SingleInstance();
            builder.RegisterType<FileUtils>().As<IFileUtils>().SingleInstance();
            builder.RegisterType<SchemaUtils>().As<ISchemaUtils>().InstancePerDependency();
            builder.RegisterType<XsltTransformerFactory>().As<IXsltTransformerFactory>().SingleInstance();

            // PropertiesAutowired makes Autofac set the public settable properties it can resolve
            // after construction, in addition to the constructor arguments.
            builder.RegisterType<PackageManager>().As<IPackageManagementService>()
                .PropertiesAutowired().SingleInstance();
            builder.RegisterType<Services.ProjectManagement.ProjectManager>().As<IProjectManagementService>().SingleInstance()
                .PropertiesAutowired();
            // The generated factory resolves the singleton ProjectManager, so every call to it
            // returns the same instance rather than a new manager.
            builder.RegisterGeneratedFactory<ServiceFactory<IProjectManagementService>>().SingleInstance();
            // The lambda runs once on first resolve, and the enumerable it returns is cached for
            // the container's lifetime.
            builder.Register<IEnumerable<IPackage>>(c => c.Resolve<IPackageManagementService>().PackagesByStepDefinition)
                .SingleInstance();
            builder.RegisterType<PackageLoader>().As<IPackageLoader<IPackage, PackageInformation>>().SingleInstance();
            builder.RegisterType<XLSXProvider>().As<IExcelProvider>().SingleInstance();

            builder.RegisterType<UIService>().As<IUIService>();
            // One explicit, shared Lazy wrapper is used instead of Autofac's implicit Lazy
            // support, so all consumers hold the same Lazy object. UIService itself has no
            // lifetime set, which defaults to instance per dependency.
            builder.RegisterType<Lazy<IUIService>>().As<Lazy<IUIService>>().SingleInstance();
            builder.RegisterType<ActualParametersDialog>().AsSelf().SingleInstance();
            builder.RegisterType<RichParameterBrowserDialog>();
            builder.RegisterType<EncryptionService>().As<IEncryptionService>();
            // A single registration exposes both the concrete evaluator and IExpressionEvaluator,
            // so both resolve to the same singleton.
            builder.RegisterType<Implementation.PythonExpressionEvaluator>().AsSelf().As<IExpressionEvaluator>()
                .SingleInstance();
            builder.RegisterType<Lazy<IDriveConnectivityService>>().As<Lazy<IDriveConnectivityService>>()
                .SingleInstance();
            builder.RegisterType<DriveSoftwareExportReader>().As<DriveSoftwareExportReader>().SingleInstance();
            // Has no lifetime of its own and only forwards to WizardStepsBrowser, so the instance
            // lifetime is whatever WizardStepsBrowser's registration gives.
            builder.Register(c => c.Resolve<WizardStepsBrowser>()).As<INavigationService>();
            builder.RegisterType<TypeCodeParser>().As<ITypeCodeDecoder>().InstancePerDependency();
            builder.RegisterType<XmlConfigurationFileParser>().As<IConfigurationFileParser>().InstancePerDependency();
            builder.RegisterType<ConfigurationManager>().As<IConfigurationManager>().SingleInstance();
            // A fresh Configuration, with properties injected, is built per resolve. The factory
            // below is exposed under the interface type, so callers of
            // ServiceFactory<IConfiguration> get a new object per call.
            builder.RegisterType<Configuration.Configuration>().InstancePerDependency().PropertiesAutowired();
            builder.RegisterGeneratedFactory<ServiceFactory<Configuration.Configuration>>()
                .As<ServiceFactory<IConfiguration>>()
                .SingleInstance();

            // The configuration manager is asked once for its configuration with a null argument,
            // and the result is cast. If the object is not an ICombinedConfiguration, resolving it
            // throws InvalidCastException. Both interfaces share that one cached instance.
            builder.Register(c => (ICombinedConfiguration)c.Resolve<IConfigurationManager>().GetConfiguration(null))
                .As<IConfiguration>()
                .As<ICombinedConfiguration>()
                .SingleInstance();

            builder.RegisterType<ConfigurationItemFactory>().As<IConfigurationItemFactory>().SingleInstance()
                .PropertiesAutowired();
            // The HMI software file path is the config path of the executing assembly, or of the
            // entry assembly if that is null, combined with the file name from resources. It is
            // computed once, on first resolve.
            builder.Register(c => new SoftwareInfoProvider(
                Path.Combine(FileUtils.GetConfigPath(Assembly.GetExecutingAssembly() ?? Assembly.GetEntryAssembly()), Properties.Resources.NameOfHmiSoftwareFile)))
                .As<ISoftwareInfoProvider>().SingleInstance();
            // The repository directory is matched by parameter name ("file", the provider's) and type; it resolves to the
            // "Repo\DDF" folder under the bin path of the executing assembly, falling back to the
            // entry assembly.
            builder.RegisterType<ModuleConfigurationFileProvider>()
                .WithParameter(new ResolvedParameter((pi, ctx) => pi.ParameterType == typeof(string) && pi.Name == "file",
                    (pi, ctx) => Path.Combine(FileUtils.GetBinPath(Assembly.GetExecutingAssembly() ?? Assembly.GetEntryAssembly()), @"Repo\DDF")))
                .As<IModuleConfigurationFileProvider>()
                .SingleInstance();
            // One registration with four services means the loader itself and all three provider
            // interfaces resolve to the same singleton, so invparam data is loaded into one shared
            // object.
            builder.RegisterType<InvparamLoader>()
                .AsSelf()
                .As<IConfigurationOptionsProvider>()
                .As<ITypeCodeDefinitionProvider>()
                .As<IConfigurationBindingsProvider>()
                .SingleInstance();
            // This named registration exists to feed ParametersProvider's offline argument below.
            // Code that resolves IParametersProvider without a name does not receive it.
            builder.RegisterType<DriveSoftwareExportReader>()
                .Named<IParametersProvider>("factoryParametersSource")
                .SingleInstance();
            // Each consumer gets its own downloader instance.
            builder.RegisterType<SingleParameterDownloader>().As<IParametersDownloader>().InstancePerDependency();
            // The two IParametersProvider constructor arguments are told apart by parameter name
            // (ParametersProvider's "onlineProvider" and "offlineProvider"): online, the drive
            // connector (registered by the name "PparProvider"); offline, the drive software export.
            builder.RegisterType<ParametersProvider>()
                .WithParameter(new ResolvedParameter((pi, ctx) => pi.ParameterType == typeof(IParametersProvider) && pi.Name == "onlineProvider",
                    (pi, ctx) => ctx.ResolveNamed<IParametersProvider>("PparProvider")))
                .WithParameter(new ResolvedParameter((pi, ctx) => pi.ParameterType == typeof(IParametersProvider) && pi.Name == "offlineProvider",
                    (pi, ctx) => ctx.ResolveNamed<IParametersProvider>("factoryParametersSource")))
                .As<IParametersProvider>()
                .SingleInstance()
                .PropertiesAutowired();
            // Reads the connectivity service's Channels once, on first resolve, and caches that
            // enumerable as a singleton.
            builder.Register<IEnumerable<IChannelInfo>>(c => c.Resolve<IDriveConnectivityService>().Channels)
                .SingleInstance();

            builder.RegisterType<Implementation.Reporting.ReportGenerator>().As<IReportingService>().SingleInstance();
            builder.RegisterType<ReportTemplateMerger>().As<IReportTemplateMerger>().SingleInstance();
            builder.RegisterType<ViewManager.ViewManager>().As<IViewManager>().SingleInstance();
            // The control list is taken once from the ViewManager's Views property and shared
            // afterwards.
            builder.Register<IEnumerable<Control>>(c => c.Resolve<ViewManager.ViewManager>().Views).SingleInstance();

            builder.RegisterType<AddParameterDialog>().As<IParametersSelector>().SingleInstance();
            // This is a separate registration from the one above, so IParametersSelectorForChannel
            // gets its own singleton AddParameterDialog, distinct from the instance behind
            // IParametersSelector.
            builder.RegisterType<AddParameterDialog>().As<IParametersSelectorForChannel>().SingleInstance();
            builder.RegisterType<DataLoggerViewModelConverter>().As<IDataLoggerViewModelConverter>().SingleInstance();
            builder.RegisterType<FaultLoggerDialogFactory>().SingleInstance();
            builder.RegisterType<WizardStepPresenter>().SingleInstance();

            // Registers the parameter description and source factories. These are split into
            // helper methods but take part in the same build.
            InitializeDi(builder);
            // Adds four IConditionSerializer registrations. An IEnumerable<IConditionSerializer>
            // consumer receives all four, while a single resolve gets the last one registered,
            // PythonCodeConditionSerializer.
            FillInBuilderWithConditionSerializers(builder);

            builder.RegisterType<FindReferenceDialog>().SingleInstance();
            builder.RegisterType<FindReferenceDialogResults>().SingleInstance();
            builder.RegisterType<StepMetaDataProvider>().As<IMetaDataProvider<IWizardStep>>().SingleInstance();
            // AsSelf together with the interface in one registration shares one instance. The
            // generated factory on the next line therefore also hands back that same singleton.
            builder.RegisterType<AddSignalManager>().AsSelf().As<IAddSignalManager>().SingleInstance();
            builder.RegisterGeneratedFactory<ServiceFactory<IAddSignalManager>>().SingleInstance();
            // Instance per dependency, so each resolve opens a fresh dialog object rather than
            // reusing a closed one.
            builder.RegisterType<IncompatibleSwVersionsDialog>().AsSelf()
                .As<IIncompatibleSwVersionsDialog>().InstancePerDependency();
            // A new handler is created for each resolve of this step-event handler interface.
            builder.RegisterType<StepAppliedEventHandler>().As<IStepEventHandler<StepAppliedEventArgs>>()
                .InstancePerDependency();
            builder.RegisterType<HumanReadableAddressConverter>().As<IAddressConverter>().SingleInstance();
            builder.RegisterType<ParametersViewDialogDataSource>().As<IParametersViewDialogDataSource>().SingleInstance();

            // Prism's event aggregator returns its event object for a given type, and the
            // registration caches it. Components can then take ApplicationClosingEvent directly as
            // a constructor dependency instead of looking it up through IEventAggregator. The same
            // pattern repeats for the language and dongle events below.
            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<ApplicationClosingEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<DongleIdSetEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<DriveDefaultLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<DriveWorkingLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<DriveLanguageSourceChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<ApplicationLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<ConfigpkgDefaultLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<ConfigpkgWorkingLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c =>
                    c.Resolve<IEventAggregator>().GetEvent<ConfigpkgLanguageSourceChangedEvent>())
                .AsSelf()
                .SingleInstance();

            // Adds the factory delegate that builds the dongle assignment window on the GUI
            // thread.
            RegisterWizardApiComponents(builder);
            // The schema loader module receives the same logger manager the bootstrapper uses.
            builder.RegisterModule(new WizardComponentsSchemaLoader(m_loggerManager));
            builder.RegisterModule(new WizardComponentDependencyModule());
            // One factory instance serves both as the component factory and as the configurator
            // provider.
            builder.RegisterType<WizardComponentFactory>().As<IComponentFactory>()
                .As<IWizardComponentConfiguratorProvider>().SingleInstance();
            // No lifetime is set, so each resolve gets a new process starter, while the factory on
            // the next line is shared.
            builder.RegisterType<ProcessStarter>().As<IProcessStarter>();
            builder.RegisterType<ProcessStarterFactory>().As<IProcessStarterFactory>().SingleInstance();
            builder.RegisterType<UserInputService>().As<IUserInputService>().SingleInstance();
            builder.RegisterType<SignalsPlotSubscriptionManager>().As<ISignalsPlotSubscriptionManager>();
            // A single shared flag object, so the dongle window view model and any other consumer
            // see the same value.
            builder.RegisterType<GoOnlineShowResultDialogFlag>().AsSelf().SingleInstance();

            builder.RegisterType<DCConnectionStatusChangedHandler>().AsSelf().SingleInstance();
            // The four connection strategies are registered by concrete type only, so consumers
            // must ask for each class by name.
            builder.RegisterType<FirstTimeConnectionStrategyWithProject>().AsSelf().SingleInstance();
            builder.RegisterType<FirstTimeConnectionStrategyWithoutProject>().AsSelf().SingleInstance();
            builder.RegisterType<SecondTimeConnectionStrategyWithoutProject>().AsSelf().SingleInstance();
            builder.RegisterType<SecondTimeConnectionStrategyWithProject>().AsSelf().SingleInstance();
            builder.RegisterType<EmptyWizardStep>().As<IEmptyWizardStep>().SingleInstance();

            // These three helpers register language sources as instance per dependency, so each
            // language service gets its own source object.
            FillInBuilderWithOfflineDriveLanguageSource(builder);
            FillInBuilderWithApplicationLanguageSource(builder);
            FillInBuilderWithOfflineConfigpkgLanguageSource(builder);

            builder.RegisterType<DriveLanguageService>().As<IDriveLanguageService>().SingleInstance();
            builder.RegisterType<ConfigpkgLanguageService>().As<IConfigpkgLanguageService>().SingleInstance();
            builder.RegisterType<LanguageSettingsService>().As<ILanguageSettingsService>().SingleInstance();
            builder.RegisterType<ConfigpkgTranslationService>().As<IConfigpkgTranslationService>().SingleInstance();
            builder.RegisterType<ApplicationLanguageService>().As<IApplicationLanguageService>().SingleInstance();
            // There is no lifetime set, so resolving either the class or the interface creates a
            // new helper each time.
            builder.RegisterType<LanguageServiceHelper>().AsSelf().As<ILanguageServiceHelper>();
            builder.RegisterType<TranslationIdProvider>().As<ITranslationIdProvider>().SingleInstance();
            builder.RegisterType<DriveLanguageTranslationsProviderFactory>()
                .As<IDriveLanguageTranslationsProviderFactory>().SingleInstance();

            // Memory utilities are created per resolve, while the interrupt manager on the next
            // line is shared.
            builder.RegisterType<MemoryUtils>().As<IMemoryUtils>();
            builder.RegisterType<MemoryInterruptManager>().As<IMemoryInterruptManager>().SingleInstance();

            builder.RegisterType<CommonValueToPlotDecoder>().As<IValueToPlotDecoder>().SingleInstance();
            // A second IValueToPlotDecoder registration. A single resolve of the interface yields
            // this Unicos decoder because it is registered last, while an enumerable resolve
            // yields both.
            builder.RegisterType<UnicosValueToPlotDecoder>().As<IValueToPlotDecoder>().SingleInstance();
            builder.RegisterType<ValueToPlotDecoderFactory>().As<IValueToPlotDecoderFactory>().SingleInstance();
            builder.RegisterType<ResxToWordExporter>().As<IResxToWordExporter>();
            // One shared settings object, so values set by one consumer are seen by every other
            // consumer of the downloader settings.
            builder.RegisterType<ConfigurationDownloaderSettings>().AsSelf().SingleInstance();
            builder.RegisterType<PlotMigrator>().As<IPlotMigrator>();
            builder.RegisterType<ParameterFactory>().As<IParameterFactory>().SingleInstance();
            builder.RegisterType<ParameterItemUpdater>().As<IParameterItemUpdater>().SingleInstance();
            builder.RegisterType<ActualParametersListener>().As<IActualParametersListener>();

            // The CFR web-service helpers are transient, while the table mapper and XML IO manager
            // are shared.
            builder.RegisterType<WebServiceStatusCodeTranslator>().As<IWebServiceStatusCodeTranslator>();
            builder.RegisterType<XMLResponseParser>().As<IXMLResponseParser>();
            builder.RegisterType<CfrWebServiceExceptionHandler>().As<ICfrWebServiceExceptionHandler>();
            builder.RegisterType<CfrTableToReportMapper>().As<ICfrTableToReportMapper>().SingleInstance();
            builder.RegisterType<XmlIoManager>().As<IXmlIoManager>().SingleInstance();

            // Built by a lambda because the service takes a key selector. Each parameter is keyed
            // by the UnifiedForm of its address, and the policy and logger are resolved from the
            // container.
            builder.Register(c => new RecentlyUsedService<IParameter>(p => p.Address.UnifiedForm,
                c.Resolve<IRecentlyUsedPolicy>(), c.Resolve<IDSLoggerManager>()))
                .As<IRecentlyUsedService<IParameter>>()
                .SingleInstance();

            builder.RegisterType<SaveStepCommandHelper>().AsSelf().SingleInstance();

            builder.RegisterType<SelectionListContainersManager>().As<ISelectionListContainersManager>().SingleInstance();
            // A new container per resolve with property injection. The generated factory below is
            // exposed under the interface, so each factory call yields a fresh
            // SelectionListContainer.
            builder.RegisterType<SelectionListContainer>().AsSelf().As<ISelectionListContainer>().InstancePerDependency().PropertiesAutowired();
            builder.RegisterGeneratedFactory<ServiceFactory<SelectionListContainer>>()
                .As<ServiceFactory<ISelectionListContainer>>()
                .SingleInstance();
            builder.RegisterType<SelectionListFactory>().As<ISelectionListFactory>().SingleInstance().PropertiesAutowired();

            builder.RegisterType<CommonBoardStructureContainersManager>().As<ICommonBoardStructureContainersManager>()
                .SingleInstance();
            // Same pattern as the selection list containers: a transient, property-injected
            // container, created per call through the factory registered next.
            builder.RegisterType<CommonBoardStructureContainer>()
                .AsSelf()
                .As<ICommonBoardStructureContainer>()
                .InstancePerDependency()
                .PropertiesAutowired();
            builder.RegisterGeneratedFactory<ServiceFactory<CommonBoardStructureContainer>>()
                .As<ServiceFactory<ICommonBoardStructureContainer>>()
                .SingleInstance();
            // The processor is a property-injected singleton, so the same instance processes every
            // board structure container.
            builder.RegisterType<CommonBoardStructureProcessor>()
                .As<ICommonBoardStructureProcessor>()
                .SingleInstance()
                .PropertiesAutowired();
            // No lifetime is set, so a new linked-step manager is created for each resolve.
            builder.RegisterType<WizardStepLinkedStepManager>().As<IWizardStepLinkedStepManager>();

            // The monitoring service is the one shared instance, while the reading, registration,
            // configuration and signal-factory helpers are new per resolve.
            builder.RegisterType<SignalsMonitoringService>().As<ISignalsMonitoringService>().SingleInstance();
            builder.RegisterType<ReadingTaskManager>().As<IReadingTaskManager>();
            builder.RegisterType<SignalsRegistrationManager>().As<ISignalsRegistrationManager>();
            builder.RegisterType<MonitorLoggerSignalsConfigurator>().As<IMonitorLoggerSignalsConfigurator>();
            builder.RegisterType<DataLoggerSignalFactory>().As<IDataLoggerSignalFactory>();
        }

        /// <summary>
        /// Passes two reference-equality assembly predicates, one for the entry assembly and one
        /// for the executing assembly. When the application starts from this assembly, both
        /// predicates match the same assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterAppStartupTasks(ContainerBuilder builder)
        {
            builder.RegisterTypes<IStartupTask>(a => a == Assembly.GetEntryAssembly());
            builder.RegisterTypes<IStartupTask>(a => a == Assembly.GetExecutingAssembly());
        }

        /// <summary>
        /// Scans the entry assembly and the executing assembly for ICommand types. The filter
        /// leaves out generic types and the ActionCommand type itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterCommands(ContainerBuilder builder)
        {
            builder.RegisterTypes<ICommand>(
                a => a == Assembly.GetEntryAssembly(),
                t => !t.IsGenericType && t != typeof(ActionCommand));
            builder.RegisterTypes<ICommand>(
                a => a == Assembly.GetExecutingAssembly(),
                t => !t.IsGenericType && t != typeof(ActionCommand));
        }

        /// <summary>
        /// The base modules register first, and the modules that follow can override their
        /// registrations for the same services.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void RegisterModules(ContainerBuilder builder)
        {
            base.RegisterModules(builder);
            builder.RegisterModule(new ConfigurationAutofacModule(m_loggerManager));
            builder.RegisterModule(new DriveConnectivityAutofacModule());
            builder.RegisterModule(new DriveStartupControlsAutofacModule());
            builder.RegisterModule(new DriveStartupServicesAutofacModule());
            builder.RegisterModule(new DriveStartupWizardEngineAutofacModule());
            builder.RegisterModule(new DriveStartupCoreAutofacModule());
            builder.RegisterModule(new DataAccessAutofacModule());
            builder.RegisterModule(new SecurityAutofacModule());
            builder.RegisterModule(new VersioningAutofacModule());
            builder.RegisterModule(new DriveStartupPythonApiAutofacModule());
            builder.RegisterModule(new StepDesignerCoreAutofacModule());
        }

        /// <summary>
        /// Registers a Func that opens the dongle assignment window. Each call of the delegate
        /// builds a new view model and a new window.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterWizardApiComponents(ContainerBuilder builder)
        {
            builder.Register<Func<IAssignDongleIdsWindowView>>(
                x =>
                {
                    // The context passed to a registration lambda is only valid while that lambda
                    // runs, so IComponentContext is resolved and captured for use when the
                    // returned delegate is called later.
                    var context = x.Resolve<IComponentContext>();
                    return () =>
                    {
                        // The shell is resolved on each call. It is needed to marshal work onto
                        // the GUI thread and to act as the window's owner.
                        var shell = context.Resolve<DriveStartupShellBase>();
                        DRAVEVIO.DriveStartup.WpfControls.Windows.AssignDongleIdsWindow wnd = null;
                        // The view model and window are created inside the GUI callback. The
                        // delegate returns wnd after InvokeOnGui returns, so it gets a non-null
                        // window only if the callback has run by then.
                        shell.InvokeOnGui(s =>
                        {
                            var vm = new AssignDongleIdsViewModel(context.Resolve<IPackageManagementService>(),
                                context.Resolve<GoOnlineShowResultDialogFlag>(),
                                context.Resolve<IDSLoggerManager>());
                            wnd = new DRAVEVIO.DriveStartup.WpfControls.Windows.AssignDongleIdsWindow(vm,
                                context.Resolve<IDSLoggerManager>());
                            // Setting the WinForms shell as owner ties the WPF window to the main
                            // window.
                            wnd.AssignOwnerToWpfWindow(shell);//WPF to Winforms synchronization.
                        });
                        return wnd;
                    };
                });
        }
        #endregion Protected Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillInBuilderWithApplicationLanguageSource(ContainerBuilder builder)
        {
            // Instance per dependency, so each consumer gets a new resource-backed application
            // language source.
            builder.RegisterType<ResourcesApplicationLanguagesSource>().As<IApplicationLanguageSource>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillInBuilderWithConditionSerializers(ContainerBuilder builder)
        {
            // All four are registered as the same service. Consumers that need every serializer
            // resolve the collection, and registration order decides which one a single resolve
            // returns.
            builder.RegisterType<ComponentValueConditionSerializer>().As<IConditionSerializer>().SingleInstance();
            builder.RegisterType<StepStateConditionSerializer>().As<IConditionSerializer>().SingleInstance();
            builder.RegisterType<IsConnectedConditionSerializer>().As<IConditionSerializer>().SingleInstance();
            builder.RegisterType<PythonCodeConditionSerializer>().As<IConditionSerializer>().SingleInstance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillInBuilderWithOfflineConfigpkgLanguageSource(ContainerBuilder builder)
        {
            // Gives each consumer its own offline configpkg language source.
            builder.RegisterType<OfflineConfigpkgLanguagesSource>().As<IConfigpkgLanguageSource>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillInBuilderWithOfflineDriveLanguageSource(ContainerBuilder builder)
        {
            // Gives each consumer its own default drive language source.
            builder.RegisterType<DefaultDriveLanguagesSource>().As<IDriveLanguageSource>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeDi(ContainerBuilder builder)
        {
            // AsSelf plus the interface in one registration, so the concrete factory and
            // IParametersDescriptionProviderFactory resolve to the same singleton.
            builder.RegisterType<ParametersDescriptionProviderFactory>().AsSelf()
                .As<IParametersDescriptionProviderFactory>().SingleInstance();

            // Same pattern: the parameters source factory is one instance shared under its class
            // and its interface.
            builder.RegisterType<ParametersSourceFactory>().AsSelf().As<IParametersSourceFactory>().SingleInstance();
        }
    }
}
