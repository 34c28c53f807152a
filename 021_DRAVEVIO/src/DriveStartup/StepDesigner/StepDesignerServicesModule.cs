/*
 * Configures the Autofac container for the standalone step designer. It first adds several feature
 * modules, then registers the designer's own services, language events, XML load and save
 * strategies, parameter sources, commands, component builders and bridges to objects held in a
 * Unity container. Load is the only entry point and calls the private Register helpers in a fixed
 * order. Autofac resolves lazily, so these helpers only add registrations and their dependencies
 * are met at resolve time. Order still matters, because when two registrations supply the same
 * service, a single resolve gets the later one. The logger manager passed to the constructor is
 * the module's only state; it goes to the nested modules, to the schema extractor and to one log
 * line.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.Configuration;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Components;
using DRAVEVIO.DriveStartup.Components.Components.Creation.Builders;
using DRAVEVIO.DriveStartup.Components.Configurators;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.Components.Validation;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Configuration.Invparam;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.Controls.Ploting;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Monitoring;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.Software;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Services.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Services.Parameters;
using DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.StepDesigner.Api;
using DRAVEVIO.DriveStartup.StepDesigner.AppCleanupTasks;
using DRAVEVIO.DriveStartup.StepDesigner.AppShutdownTaks;
using DRAVEVIO.DriveStartup.StepDesigner.Controls;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard;
using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Interface;
using DRAVEVIO.DriveStartup.StepDesigner.CustomWizard.Providers;
using DRAVEVIO.DriveStartup.StepDesigner.Editors;
using DRAVEVIO.DriveStartup.StepDesigner.Services;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore;
using DRAVEVIO.DriveStartup.StepDesigner.Toolbox.Forms;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Encryption;
using DRAVEVIO.DriveStartup.Utils.Exports;
using DRAVEVIO.DriveStartup.Utils.Extensions.AssemblyExtensions;
using DRAVEVIO.DriveStartup.Utils.Processes;
using DRAVEVIO.DriveStartup.Utils.Xml;
using DRAVEVIO.DriveStartup.Versioning;
using DRAVEVIO.DriveStartup.ViewManager;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.AppCleanup;
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;
using DRAVEVIO.DriveStartup.WizardEngine.Conditions;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.ExpressionEvaluator;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.Model;
using DRAVEVIO.ParameterComparer;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation;
using DRAVEVIO.StepDesigner.Core.Api.Components.Creation.Builders;
using DRAVEVIO.StepDesigner.Core.Api.Validation;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.ComponentFactory;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Packaging;
using DRAVEVIO.WizardEngine.Api.ProjectManagement;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.MessageLoggers;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using AutofacUtils.Extensions;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using PdfControlLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using DriveConfiguration = DRAVEVIO.DriveStartup.Configuration.Configuration;

namespace DRAVEVIO.DriveStartup.StepDesigner
{
    /// <summary>
    /// Autofac module. Its Load adds every registration below to the builder that received the
    /// module, and runs when that builder is built.
    /// </summary>
    public class StepDesignerServicesModule : Autofac.Module
    {
        /// <summary>
        /// Given at construction and used during Load. The lambdas below that need IDSLoggerManager
        /// resolve it from the container instead of reading this field.
        /// </summary>
        private readonly IDSLoggerManager loggerManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StepDesignerServicesModule(IDSLoggerManager loggerManager)
        {
            this.loggerManager = loggerManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Load(Autofac.ContainerBuilder builder)
        {
            // Nested modules are applied in this order and ahead of the direct registrations
            // below. For a service that one of these modules also registers, a single resolve gets
            // the registration made later in this method.
            builder.RegisterModule(new ConfigurationAutofacModule(loggerManager));
            builder.RegisterModule(new DRAVEVIO.DriveStartup.DriveConnectivity.DriveConnectivityAutofacModule());
            builder.RegisterModule(new DriveStartup.Controls.DriveStartupControlsAutofacModule());
            builder.RegisterModule(new StepDesignerCoreAutofacModule());
            builder.RegisterModule(new DriveStartupServicesAutofacModule());
            builder.RegisterModule(new VersioningAutofacModule());
            builder.RegisterModule(new DRAVEVIO.DS.DriveStartup.Core.DriveStartupCoreAutofacModule());

            builder.RegisterType<ViewManager.ViewManager>().As<IViewManager>().SingleInstance();

            // One SingleInstance registration with three exposed services, so resolving the shell
            // as itself, as IDockingManagerHost or as IShell returns the same object.
            builder.RegisterType<StepDesignerShell>().AsSelf().As<IDockingManagerHost>().As<IShell>().SingleInstance();

            builder.RegisterType<SchemaUtils>().As<ISchemaUtils>().InstancePerDependency();
            // Consumers work against the System.IO.Abstractions interface; FileSystem is the
            // implementation that touches the real disk.
            builder.RegisterType<FileSystem>().As<IFileSystem>().SingleInstance();

            builder.RegisterType<UIService>().As<IUIService>()
                .SingleInstance();
            // UIService is a singleton, so every call through this factory returns the same
            // instance. Consumers can hold the factory and defer resolving the service until they
            // need it.
            builder.RegisterGeneratedFactory<ServiceFactory<IUIService>>().SingleInstance();

            builder.RegisterType<DesignerStepsBrowser>().AsSelf().SingleInstance();

            builder.RegisterType<AddNewStep>().As<IWizardStepFactory>()
                   .SingleInstance();

            // The predicate accepts only the assembly that contains this module, so IStartupTask
            // implementations in other assemblies are not picked up here.
            builder.RegisterTypes<IStartupTask>(assembly => assembly == Assembly.GetExecutingAssembly());
            builder.RegisterType<InvparamLoader>().As<IConfigurationOptionsProvider>().SingleInstance();

            builder.RegisterGeneratedFactory<ServiceFactory<DriveConfiguration>>()
                .As<ServiceFactory<WizardEngine.Configuration.IConfiguration>>()
                .SingleInstance();

            // After construction, Autofac sets the public settable properties whose types it can
            // resolve.
            builder.RegisterType<ConfigurationItemFactory>()
                .As<IConfigurationItemFactory>()
                .SingleInstance()
                .PropertiesAutowired();

            // Per lifetime scope: code in one child scope shares a logger, and a different scope
            // gets a separate one.
            builder.RegisterType<StepMessageLogger>().As<IStepMessageLogger>().InstancePerLifetimeScope();

            builder.RegisterType<StartupExecutor>().As<IAppStarter>().SingleInstance();

            // Each lifetime scope gets its own wizard context. Singletons that depend on
            // IWizardContext capture the instance from the scope where they were first resolved.
            builder.RegisterType<AppContext>()
                .As<IWizardContext>()
                .InstancePerLifetimeScope();

            builder.RegisterType<ConfigurationManagerMock>().As<WizardEngine.Configuration.IConfigurationManager>().SingleInstance();
            builder.RegisterType<DriveConfiguration>().InstancePerDependency();

            // Both navigation interfaces map to the same singleton, so state changed through
            // INavigationServiceManager is visible through INavigationService.
            builder.RegisterType<DesignerNavigationService>().As<INavigationService>()
                .As<INavigationServiceManager>().SingleInstance();

            builder.RegisterType<ConfigurationDownloaderMock>().As<IConfigurationDownloader>().SingleInstance();

            builder.RegisterType<PropertiesGrid>().SingleInstance();

            // One aggregator for the whole container. The event registrations below all derive
            // from it.
            builder.RegisterType<EventAggregator>()
                .As<IEventAggregator>()
                .SingleInstance();

            // Prism's EventAggregator hands out one event object per event type. Exposing each
            // event as a singleton gives code that injects the event the same instance as code
            // calling GetEvent, so publishers and subscribers meet.
            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ApplicationClosingEvent>())
                .As<ApplicationClosingEvent>()
                .SingleInstance();

            // AsSelf here and As<T> on the same type for the configpkg events below register the
            // same service; the two spellings behave alike.
            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveDefaultLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveWorkingLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveLanguageSourceChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ApplicationLanguageChangedEvent>())
                .AsSelf()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgDefaultLanguageChangedEvent>())
                .As<ConfigpkgDefaultLanguageChangedEvent>()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgWorkingLanguageChangedEvent>())
                .As<ConfigpkgWorkingLanguageChangedEvent>()
                .SingleInstance();

            builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgLanguageSourceChangedEvent>())
                .As<ConfigpkgLanguageSourceChangedEvent>()
                .SingleInstance();

            builder.RegisterType<ExceptionThrowingExpressionEvaluator>().As<IExpressionEvaluator>().SingleInstance();

            // The method group is called at most once, because the registration is SingleInstance.
            builder.Register<XmlSchemaTypesExtractor>(CreateTypeDescriptionProvider)
                .As<ITypeDescriptionProvider>()
                .SingleInstance();

            // No lifetime is given, so the lambda runs on every resolve. Each consumer sees
            // PackagesByStepDefinition as it stands at that moment.
            builder.Register<IEnumerable<IPackage>>(c => c.Resolve<IPackageManagementService>().PackagesByStepDefinition);

            builder.RegisterType<DesignTimePackage>().As<IPackage>();

            // Builds a chain. The plain loader is wrapped by the signature-removing strategy, and
            // the wrapper is what consumers of IXmlLoadingStrategy receive.
            builder.Register(act =>
                {
                    var loader = new LoadXmlStrategy(act.Resolve<ISchemaUtils>());
                    var st = new RemoveXmlSingatureStrategy(loader);

                    return st;
                })
                .As<IXmlLoadingStrategy>()
                .SingleInstance();

            builder.Register(act =>
                {
                    // The certificate path is read from application settings each time the
                    // delegate runs, not when the strategy is registered, so a path changed later
                    // in the session is picked up.
                    var strategy = new SaveAndSignXmlStrategy(() =>
                    {
                        var settings = Properties.Settings.Default;

                        return settings.CertificatePath;
                    });

                    return strategy;
                })
                .As<IXmlSavingStrategy>()
                .SingleInstance();

            builder.RegisterType<WizardStepsLoader>().As<IWizardStepsLoader>().InstancePerDependency();

            builder.RegisterType<CustomWizardConverter>().As<ICustomWizardConverter>().InstancePerDependency();
            builder.RegisterType<CustomWizardDataBindingConverter>().As<ICustomWizardDataBindingConverter>().InstancePerDependency();
            builder.RegisterType<WizardTableConfigurationConverter>().As<IWizardTableConfigurationConverter>().InstancePerDependency();

            // Per dependency, so every resolve reads RootSteps afresh from the configurator.
            builder.Register<IEnumerable<IWizardStep>>(c => c.Resolve<WizardStepsConfigurator>().RootSteps)
                .InstancePerDependency();

            builder.RegisterType<EmptyWizardStep>().As<IEmptyWizardStep>().SingleInstance();

            // One component scope per lifetime scope, so components collected in one scope are
            // kept apart from those in another.
            builder.RegisterType<ComponentScope<WizardEngine.Api.IWizardComponent>>()
                .As<IComponentScope<WizardEngine.Api.IWizardComponent>>()
                .InstancePerLifetimeScope();

            builder.RegisterType<ProjectManager>()
                .As<IDesignerProjectManager>().As<IProjectManagementService>()
                .SingleInstance();

            builder.RegisterType<ManageConfigpkgLanguagesForm>().AsSelf().SingleInstance();

            builder.RegisterType<DriveWindowExportReader>().AsSelf();
            builder.RegisterType<DriveComposerExportReader>().AsSelf();

            builder.RegisterType<GarrotroParameterTableDefinitionReader>().AsSelf();

            // Several strategies are registered under one interface. A consumer asking for
            // IEnumerable of the strategy interface gets all of them, in registration order.
            RegisterBoardTypeRecognizeStrategies(builder);
            builder.RegisterType<HeuristicBoardTypeInParametersFileRecognizer>().As<IBoardTypeInParametersFileRecognizer>().InstancePerDependency();

            RegisterExportFileRecognizeStrategies(builder);
            builder.RegisterType<HeuristicExportFileFormatRecognizer>().As<IExportFileFormatRecognizer>().InstancePerDependency();

            builder.RegisterType<ProjectManager>()
                .As<IDesignerProjectManager>().As<IProjectManagementService>()
                .SingleInstance();

            // Helpers grouped by concern. Each only adds registrations, so their relative order
            // matters only where they register the same service.
            RegisterParameterSources(builder);
            RegisterDriveLanguageSources(builder);
            RegisterConfigpkgLanguageSources(builder);

            RegisterCommands(builder);

            RegisterCleanupTasks(builder);
            RegisterShutdownTasks(builder);
            RegisterConditionSerializers(builder);

            builder.RegisterType<DriveLanguageService>().As<IDriveLanguageService>().SingleInstance();
            builder.RegisterType<ConfigpkgLanguageService>().As<IConfigpkgLanguageService>().SingleInstance();
            builder.RegisterType<TranslationIdProvider>().As<ITranslationIdProvider>().SingleInstance();
            builder.RegisterType<LanguageSettingsService>().As<ILanguageSettingsService>().SingleInstance();
            builder.RegisterType<ConfigpkgTranslationService>().As<IConfigpkgTranslationService>().SingleInstance();
            builder.RegisterType<ConfigpkgTranslationsExporter>().As<IConfigpkgTranslationsExporter>().SingleInstance();
            builder.RegisterType<ConfigpkgTranslationsImporter>().As<IConfigpkgTranslationsImporter>().SingleInstance();
            builder.RegisterType<ApplicationLanguageService>().As<IApplicationLanguageService>().SingleInstance();

            builder.RegisterType<StepDesignerContext>().SingleInstance();

            // The path is built once, on first resolve, by joining the assembly's configuration
            // folder with the registry path constant.
            builder.Register<SoftwareInfoProvider>(
                    c => new SoftwareInfoProvider(Path.Combine(
                        FileUtils.GetConfigPath(Assembly.GetExecutingAssembly() ?? Assembly.GetEntryAssembly()),
                        DravevioDriveStartupConstants.RegistryPath)))
                .As<ISoftwareInfoProvider>()
                .SingleInstance();

            // The ResolvedParameter matches only a string constructor parameter named exactly
            // "file". Renaming that parameter in the provider would stop the match and
            // leave the directory unresolved.
            builder.RegisterType<ModuleConfigurationFileProvider>()
                .WithParameter(new ResolvedParameter(
                    (p, ctx) => p.ParameterType == typeof(string) && p.Name == "file",
                    (p, ctx) => Path.Combine(
                        FileUtils.GetBinPath(Assembly.GetExecutingAssembly() ?? Assembly.GetEntryAssembly()),
                        "Configuration")))
                .As<IModuleConfigurationFileProvider>()
                .SingleInstance();

            builder.RegisterType<LogBrowserForm>().SingleInstance();

            builder.RegisterType<BrowseParametersDialog>().SingleInstance();

            // The identity lambda passes each string through unchanged. The service is shared, so
            // every consumer sees one common recently-used list.
            builder.Register(c => new RecentlyUsedService<string>(f => f, new WizardEngine.RecentlyUsedService.LastRecentlyUsedPolicy(), c.Resolve<IDSLoggerManager>()))
                .As<IRecentlyUsedService<string>>()
                .SingleInstance();

            builder.RegisterType<EncryptionService>().As<IEncryptionService>().SingleInstance();

            // Fetched from the Unity container on first resolve and then cached. Unlike the
            // registrations at the end of Load, this one is not marked ExternallyOwned, so Autofac
            // tracks the instance for disposal.
            builder.Register(c => c.Resolve<IUnityContainer>().Resolve<PdfLaunchManager>())
                .As<PdfLaunchManager>()
                .SingleInstance();

            // Exposed both as the interface and as the concrete class, backed by one instance,
            // with resolvable public properties injected after construction.
            builder.RegisterType<HelpService>().As<IHelpService>().As<HelpService>().PropertiesAutowired().SingleInstance();

            builder.RegisterType<AddSignalManager>()
                .AsSelf()
                .As<IAddSignalManager>()
                .SingleInstance();
            // The factory returns the single AddSignalManager instance registered just above.
            builder.RegisterGeneratedFactory<ServiceFactory<IAddSignalManager>>().SingleInstance();

            builder.RegisterType<ParametersDescriptionProviderFactory>().As<IParametersDescriptionProviderFactory>().SingleInstance();
            builder.RegisterType<ParametersSourceFactory>().As<IParametersSourceFactory>().SingleInstance();

            loggerManager.LogInformation("Registering services for standalone application...");

            // The toolbox, the component registrations and the designer engine are all added here.
            // The surface manager it registers depends on the toolbox and navigation registrations
            // made elsewhere in Load.
            RegisterDesigner(builder);

            // Calls the base Autofac.Module Load. The builder is the same object, so the
            // registrations that follow are still part of this module's output.
            base.Load(builder);

            // One factory instance serves both as IComponentFactory and as
            // IWizardComponentConfiguratorProvider.
            builder.RegisterType<DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.DesignerComponentFactory>()
                .As<IComponentFactory>().As<IWizardComponentConfiguratorProvider>().SingleInstance();

            builder.RegisterType<XmlTranslationEntryConfigurator<TranslationEntry>>()
                .As<ITranslationEntryConfigurator>().InstancePerDependency();

            // These modules run after every registration above. For any service they also provide,
            // a single resolve gets their version.
            builder.RegisterModule(new WizardComponentsSchemaLoader(loggerManager));
            builder.RegisterModule(new WizardComponentDependencyModule());

            // ProcessStarter is per dependency, so each starter is new, while its factory is
            // shared.
            builder.RegisterType<ProcessStarter>().As<IProcessStarter>();
            builder.RegisterType<ProcessStarterFactory>().As<IProcessStarterFactory>().SingleInstance();

            builder.RegisterType<SignalsPlotSubscriptionManager>().As<ISignalsPlotSubscriptionManager>();

            // Each RegisterType call is its own registration with its own singleton.
            // IParametersSelector and IParametersSelectorForChannel therefore resolve to two
            // separate dialog instances.
            builder.RegisterType<AddParameterDialog>().As<IParametersSelector>().SingleInstance();
            builder.RegisterType<AddParameterDialog>().As<IParametersSelectorForChannel>().SingleInstance();

            builder.RegisterType<DataLoggerViewModelConverter>().As<IDataLoggerViewModelConverter>().SingleInstance();

            builder.RegisterType<ExportConfigpkgTranslationsForm>().AsSelf().SingleInstance();
            builder.RegisterType<ConfigpkgTranslationsEditorForm>().AsSelf().SingleInstance();
            builder.RegisterType<ImportConfigpkgTranslationForm>().AsSelf().SingleInstance();

            builder.RegisterType<UserInputService>().As<IUserInputService>().SingleInstance();

            builder.RegisterType<DRAVEVIO.DS.DriveStartup.Core.MemoryUtils>().As<IMemoryUtils>();
            builder.RegisterType<DRAVEVIO.DS.DriveStartup.Core.MemoryInterruptManager>().As<IMemoryInterruptManager>().SingleInstance();

            // Both decoders share one service. A single resolve of IValueToPlotDecoder gets the
            // later one (Unicos), and IEnumerable gets both in this order.
            builder.RegisterType<CommonValueToPlotDecoder>().As<IValueToPlotDecoder>().SingleInstance();
            builder.RegisterType<UnicosValueToPlotDecoder>().As<IValueToPlotDecoder>().SingleInstance();
            builder.RegisterType<ValueToPlotDecoderFactory>().As<IValueToPlotDecoderFactory>().SingleInstance();

            builder.RegisterType<ResxToWordExporter>().As<IResxToWordExporter>();

            // Registered only under the DatePicker key. It is reachable through keyed resolution
            // or an IIndex lookup, not as a plain IComponentVerifier.
            builder.RegisterType<DatePickerValueVerifier>()
                .Keyed<IComponentVerifier>(ComponentVerifierType.DatePicker)
                .SingleInstance();

            builder.RegisterType<PlotMigrator>().As<IPlotMigrator>();

            builder.RegisterType<ParameterFactory>().As<IParameterFactory>().SingleInstance();

            // Registers the enum value directly. Every consumer of DriveStartupMode in this
            // container gets Undefined (no mode).
            builder.Register(x=>DriveStartupMode.Undefined);

            builder.RegisterType<XmlIoManager>().As<IXmlIoManager>().SingleInstance();

            builder.RegisterType<FileEncryptionService>().AsSelf();

            builder.RegisterType<SignalsMonitoringService>().As<ISignalsMonitoringService>().SingleInstance();
            builder.RegisterType<ReadingTaskManager>().As<IReadingTaskManager>();
            builder.RegisterType<SignalsRegistrationManager>().As<ISignalsRegistrationManager>();
            builder.RegisterType<MonitorLoggerSignalsConfigurator>().As<IMonitorLoggerSignalsConfigurator>();
            builder.RegisterType<DataLoggerSignalFactory>().As<IDataLoggerSignalFactory>();

            // Resolved from the Unity container on every request. ExternallyOwned keeps Autofac
            // from disposing these objects, leaving their lifetime to Unity. If no IUnityContainer
            // can be resolved, these registrations fail at resolve time.
            builder.Register(c => c.Resolve<IUnityContainer>().Resolve<IModuleCatalog>())
                .ExternallyOwned();
            builder.Register(c => c.Resolve<IUnityContainer>().Resolve<IDriveStartupLauncher>())
                .ExternallyOwned();

            builder.Register(c => c.Resolve<IUnityContainer>().Resolve<IParameterComparerLauncher>())
                .ExternallyOwned();

            builder.Register(c => c.Resolve<IUnityContainer>().Resolve<global::Core.CustomWizard.Interfaces.IWizardConfigurationProvider>())
                .ExternallyOwned();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void RegisterCommands(ContainerBuilder builder)
        {
            // Virtual, so a derived module can replace the command set. The repository is the one
            // shared place where commands are held.
            builder.RegisterType<CommandRepository>().As<ICommandRepository>().SingleInstance();

            // Commands are scanned from the entry assembly and from this assembly, with
            // ActionCommand left out of both. In hosts where Assembly.GetEntryAssembly returns
            // null, the first predicate matches no assembly.
            builder.RegisterTypes<ICommand>(assembly => assembly == Assembly.GetEntryAssembly(),
                                            type => type != typeof(ActionCommand));

            builder.RegisterTypes<ICommand>(assembly => assembly == Assembly.GetExecutingAssembly(),
                                            type => type != typeof(ActionCommand));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterComponents(ContainerBuilder builder, Assembly componentsAssembly, IDSLoggerManager loggerManager)
        {
            // Every closed type of the two-argument DsGenericComponent found in the components
            // assembly is registered, with the logger manager passed along.
            builder.RegisterClosedTypesOf(typeof(DsGenericComponent<,>), componentsAssembly, InstanceScope.PerFrameworkTypeRegistration, loggerManager);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterToolbox(ContainerBuilder builder, Assembly componentsAssembly)
        {
            // Scanning runs inside the lambda, so it happens once, on the first resolve of the
            // singleton toolbox, not while the builder is configured.
            builder.Register(ctx =>
                {
                    var types = componentsAssembly.GetClosedGenericTypesDeclaredFromOpenGeneric(typeof(DsGenericComponent<,>));

                    var tw = new Toolbox.Toolbox
                    {
                        Items = types.Where(t =>
                                     {
                                         // Filters on the first generic argument. A type with no
                                         // ToolboxItemAttribute is kept; one marked
                                         // ToolboxItem(false), whose ToolboxItemType is null, is
                                         // left out. Each kept type contributes that first generic
                                         // argument as a toolbox item.
                                         var attribute = t.GetGenericArguments()[0].GetCustomAttribute<ToolboxItemAttribute>();
                                         return attribute == null || attribute.ToolboxItemType != null;
                                     })
                                     .Select(t => t.GetGenericArguments()[0])
                                     .ToArray(),
                    };

                    return tw;
                })
                .As<Toolbox.Toolbox>()
                .As<IToolboxService>()
                .SingleInstance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterCleanupTasks(ContainerBuilder c)
        {
            c.RegisterType<UnloadProjectOnShutdown>().As<ICleanupTask>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterComponentBuilders(ContainerBuilder c)
        {
            // Any component type without its own builder falls back to the open generic default
            // builder. Dedicated closed builders are registered below for DsPlot and
            // DsDataLoggerComponent.
            c.RegisterGeneric(typeof(DefaultComponentBuilder<>)).As(new []{typeof(ComponentBuilder<>)}).SingleInstance();

            c.RegisterType<DsPlotComponentBuilder>()
                .As(new []{typeof(ComponentBuilder<DsPlot>)})
                .SingleInstance();

            c.RegisterType<DsDataLoggerComponentBuilder>()
                .As(new []{typeof(ComponentBuilder<DsDataLoggerComponent>)})
                .SingleInstance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterConditionSerializers(ContainerBuilder c)
        {
            // Four serializers share one interface. Consumers that take IEnumerable of
            // IConditionSerializer receive all of them.
            c.RegisterType<ComponentValueConditionSerializer>().As<IConditionSerializer>().SingleInstance();
            c.RegisterType<StepStateConditionSerializer>().As<IConditionSerializer>().SingleInstance();

            c.RegisterType<IsConnectedConditionSerializer>().As<IConditionSerializer>().SingleInstance();
            c.RegisterType<PythonCodeConditionSerializer>().As<IConditionSerializer>().SingleInstance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterConfigpkgLanguageSources(ContainerBuilder c)
        {
            c.RegisterType<OfflineConfigpkgLanguagesSource>().As<IConfigpkgLanguageSource>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterDesigner(ContainerBuilder c)
        {
            // Takes the assembly that defines the generic component type; the toolbox and
            // component registrations are both built from it.
            var componentsAssembly = Assembly.GetAssembly(typeof(DsGenericComponent<,>));

            RegisterToolbox(c, componentsAssembly);
            RegisterComponents(c, componentsAssembly, loggerManager);
            RegisterComponentBuilders(c);

            // DesignerEngine is exposed AsSelf as well as IDesignerEngine, because the surface
            // manager below resolves the concrete type.
            c.Register(act =>
                       {
                           var designerEngine = new DesignerEngine(act.Resolve<INavigationService>(),
                                                                   act.Resolve<IComponentBuilderFactory>(),
                                                                   act.Resolve<IControlFactoryProvider>(),
                                                                   act.Resolve<IDSLoggerManager>());

                           return designerEngine;
                       })
                .AsSelf()
                .As<IDesignerEngine>()
                .SingleInstance();

            // Lazy of IUIService defers creating the UI service until the manager first uses it.
            c.Register(act =>
                       {
                           var casm = new CacheingDesignSurfaceManager(act.Resolve<IComponentContext>(), act.Resolve<DesignerEngine>(),
                                                                       act.Resolve<Toolbox.Toolbox>(), act.Resolve<IEventAggregator>(),
                                                                       act.Resolve<ConfigpkgWorkingLanguageChangedEvent>(), act.Resolve<Lazy<IUIService>>(),
                                                                       act.Resolve<IDSLoggerManager>());
                           var stepDesignerContext = act.Resolve<StepDesignerContext>();
                           // The context and the navigation service are both singletons, so the
                           // manager's service container holds the same instances the rest of the
                           // container hands out.
                           casm.AddService(typeof(StepDesignerContext), stepDesignerContext);
                           casm.AddService(typeof(INavigationService), act.Resolve<INavigationService>());
                           return casm;
                       })
                .AsSelf()
                .As<ICacheingDesignSurfaceManager>()
                .SingleInstance();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterDriveLanguageSources(ContainerBuilder c)
        {
            c.RegisterType<DefaultDriveLanguagesSource>().As<IDriveLanguageSource>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterExportFileRecognizeStrategies(ContainerBuilder c)
        {
            // No lifetime is given, so each strategy is created anew per resolve. The order here
            // is the order in which an IEnumerable receives them.
            c.RegisterType<DriveWindowExportFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();

            c.RegisterType<DriveComposerExportFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();

            c.RegisterType<GarrotroParameterTableFileRecognizeStrategy>().As<IExportFileFormatRecognizeStrategy>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterBoardTypeRecognizeStrategies(ContainerBuilder c)
        {
            c.RegisterType<UnicosBoardInParametersFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
            c.RegisterType<UnicosBoardInDriveComposerFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
            c.RegisterType<UnicosBoardInGarrotroParameterTableFileRecognizeStrategy>().As<IBoardTypeInParametersFileRecognizeStrategy>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterParameterSources(ContainerBuilder c)
        {
            // Five sources, each new per resolve. The last three also get resolvable public
            // properties injected.
            c.RegisterType<OPCBoardParameterSource>().As<IParameterSource>().InstancePerDependency();
            c.RegisterType<StepsDefinitionParametersSource>().As<IParameterSource>().InstancePerDependency();

            c.RegisterType<DriveWindowParametersSource>()
                .As<IParameterSource>()
                .InstancePerDependency()
                .PropertiesAutowired();

            c.RegisterType<DriveComposerParametersSource>()
                .As<IParameterSource>()
                .InstancePerDependency()
                .PropertiesAutowired();

            c.RegisterType<GarrotroParameterTableDefinitionSource>()
                .As<IParameterSource>()
                .InstancePerDependency()
                .PropertiesAutowired();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RegisterShutdownTasks(ContainerBuilder c)
        {
            // Per dependency: each resolve of the shutdown tasks builds a fresh SaveProjectOnExit.
            c.RegisterType<SaveProjectOnExit>().As<IAppShutdownTask>().InstancePerDependency();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private XmlSchemaTypesExtractor CreateTypeDescriptionProvider(IComponentContext c)
        {
            // Builds the extractor from the embedded steps-definition schema string. It is an
            // instance method because it needs the module's logger manager.
            return new XmlSchemaTypesExtractor(ResourcesLib.Properties.Resources.StepsDefinitionSchema,
                loggerManager);
        }
    }
}
