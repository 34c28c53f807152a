/*
 * Sets up the Autofac container for the parameter comparer application. Load pulls in nested
 * modules, then registers services, shell, language services and plug-ins, mostly as single
 * instances. It also registers event objects taken from the shared event aggregator, and helpers
 * that scan the entry and executing assemblies for startup tasks and commands. The validatePackage
 * flag given at construction decides which XML loading strategy is registered. A few services are
 * fetched from a Unity container that is itself resolved from Autofac, and a private evaluator
 * satisfies IExpressionEvaluator without evaluating any script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autofac;
using Autofac.Core;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Parameters;
using DRAVEVIO.DriveStartup.Implementation;
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DriveStartup.Parameters.DriveSWDatabase;
using DRAVEVIO.DriveStartup.Parameters.DriveWindow;
using DRAVEVIO.DriveStartup.Parameters.OPC;
using DRAVEVIO.DriveStartup.Parameters.StepsDefinition;
using DRAVEVIO.DriveStartup.Services;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Services.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Processes;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.ComponentFactory;
using DRAVEVIO.DriveStartup.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using DRAVEVIO.Configuration;
using GuiLabs.Undo;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using System.Reflection;

namespace DRAVEVIO.ParameterComparer
{
  /// <summary>
  /// AutoFac Container initialization.
  /// </summary>
  public class ParameterComparerBootstraper : Autofac.Module
  {
    /// <summary>
    /// Read once, in Load, to choose between the signature-validating and the signature-removing
    /// XML loader; changing it after Load has run has no effect on the built container.
    /// </summary>
    protected bool m_validatePackage = false;

    /// <summary>
    /// Handed to both ConfigurationAutofacModule registrations and to WizardComponentsSchemaLoader.
    /// </summary>
    private readonly IDSLoggerManager mLoggerManager;

    /// <summary>
    /// Only stores its arguments; no registration happens until Autofac calls Load when the module
    /// is added to a builder.
    /// </summary>
    public ParameterComparerBootstraper(IDSLoggerManager loggerManager, bool validatePackage)
    {
      m_validatePackage = validatePackage;
      mLoggerManager = loggerManager;
    }

    /// <inheritdoc />
    protected override void Load(ContainerBuilder builder)
    {
      builder.RegisterModule(new DRAVEVIO.Configuration.ConfigurationAutofacModule(mLoggerManager));

      builder.RegisterModule(new DriveConnectivityAutofacModule());

      builder.RegisterModule(new DriveStartupServicesAutofacModule());

      // One Workspace per lifetime scope, unlike most services here, which share one instance for
      // the whole container.
      builder.RegisterType<Workspace>().AsSelf().InstancePerLifetimeScope();

      // With validation, a signed-XML loader is wrapped by the signature-validating strategy;
      // without it, a plain loader is wrapped by the signature-removing strategy. Either way,
      // ISchemaUtils is resolved once, when the single instance is first created.
      if (m_validatePackage)
        builder.Register((c) => new ValidateXmlSignatureStrategy(new LoadSingedXmlStrategy(c.Resolve<ISchemaUtils>())))
        .As<IXmlLoadingStrategy>()
        .SingleInstance();
      else
        builder.Register((c) => new RemoveXmlSingatureStrategy(new LoadXmlStrategy(c.Resolve<ISchemaUtils>())))
          .As<IXmlLoadingStrategy>()
          .SingleInstance();

      // Each resolve gives a new SchemaUtils, but the singleton loading strategy above keeps the
      // one it got at creation.
      builder.RegisterType<SchemaUtils>().As<ISchemaUtils>().InstancePerDependency();

      // One shell serves as itself, as the host of the plug-ins and as the shell of the UI service.
      builder.RegisterType<ParameterComparerShell>()
        .As<ParameterComparerShell>()
        .As<IParameterComparerHost>()
        .As<DRAVEVIO.DriveStartup.Forms.IShell>()
        .SingleInstance();

      builder.RegisterType<DRAVEVIO.DriveStartup.UIService>().As<IUIService>().SingleInstance();

      // One shared Lazy object, so every consumer of Lazy<IDriveConnectivityService> sees the same
      // value once it has been created.
      builder.RegisterType<System.Lazy<IDriveConnectivityService>>()
        .As<System.Lazy<IDriveConnectivityService>>()
        .SingleInstance();

      builder.RegisterType<DriveLanguageService>()
        .As<IDriveLanguageService>()
        .SingleInstance();

      // The configpkg language, translation-id, language-settings and translation services each
      // get one instance for the container's lifetime.
      builder.RegisterType<ConfigpkgLanguageService>()
              .As<IConfigpkgLanguageService>()
              .SingleInstance();
      builder.RegisterType<DRAVEVIO.DriveStartup.Services.ConfigpkgLangauge.TranslationIdProvider>()
              .As<DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge.ITranslationIdProvider>()
              .SingleInstance();
      builder.RegisterType<LanguageSettingsService>()
              .As<ILanguageSettingsService>()
              .SingleInstance();
      builder.RegisterType<ConfigpkgTranslationService>()
              .As<IConfigpkgTranslationService>()
              .SingleInstance();

      builder.RegisterType<ApplicationLanguageService>()
        .As<IApplicationLanguageService>()
        .SingleInstance();

      // Xml saving

    builder.Register(
          (c) => new SaveAndSignXmlStrategy(() => DRAVEVIO.ParameterComparer.Properties.Settings.Default.PrivateKeyFile))
        .As<IXmlSavingStrategy>()
        .SingleInstance();

      // Each event object is fetched from IEventAggregator on first request and then cached.
      // Because the aggregator is a single instance too, publishers and subscribers injected with
      // the same event type use one aggregator event. The aggregator can be registered later in
      // Load, since these lambdas run only at resolve time.
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DRAVEVIO.WizardEngine.Api.Events.ApplicationClosingEvent>()).SingleInstance()
          .AsSelf();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveDefaultLanguageChangedEvent>()).SingleInstance()
          .AsSelf();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveWorkingLanguageChangedEvent>()).SingleInstance()
          .AsSelf();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<DriveLanguageSourceChangedEvent>()).SingleInstance()
          .AsSelf();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ApplicationLanguageChangedEvent>()).SingleInstance()
        .AsSelf();
      // As<T> with the lambda's own return type has the same effect as AsSelf in the registrations
      // above.
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgDefaultLanguageChangedEvent>())
              .As<ConfigpkgDefaultLanguageChangedEvent>().SingleInstance();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgWorkingLanguageChangedEvent>())
              .As<ConfigpkgWorkingLanguageChangedEvent>().SingleInstance();
      builder.Register(c => c.Resolve<IEventAggregator>().GetEvent<ConfigpkgLanguageSourceChangedEvent>())
              .As<ConfigpkgLanguageSourceChangedEvent>().SingleInstance();

      // Consumers of IExpressionEvaluator get the nested evaluator below: EvalSafe yields default
      // values, and most other members throw NotSupportedException.
      builder.RegisterType<NullExpressionEvaluator>()
          .As<IExpressionEvaluator>()
          .SingleInstance();

      // The path joins the config folder and the resource file name, and is computed only when the
      // provider is first resolved.
      builder.Register(ctx => new SoftwareInfoProvider(Path.Combine(FileUtils.GetConfigPath(null), Properties.Resources.SWINFO_FILENAME)))
        .As<DRAVEVIO.DriveStartup.DriveConnectorAPI.Software.ISoftwareInfoProvider>()
        .SingleInstance();

      builder.RegisterType<CommandRepository>().As<ICommandRepository>().SingleInstance();

      #region UnitOfWork

      // Registered only under its own type, so consumers must ask for ActionManager, not an
      // interface.
      builder.RegisterType<ActionManager>().SingleInstance();

      #endregion

      builder.RegisterType<EventAggregator>().As<IEventAggregator>()
          .SingleInstance();

      builder.RegisterType<Bootstrap.StartupExecutor>().As<Bootstrap.IAppStarter>().SingleInstance();

      builder.RegisterType<ParameterComparer>()
        .SingleInstance();

      builder.RegisterModule(new WizardComponentsSchemaLoader(mLoggerManager));

      builder.RegisterModule(new WizardComponentDependencyModule());

      // Parameters are identified by their Address.UnifiedForm, and entries are kept under
      // LastRecentlyUsedPolicy. The logger manager is resolved from the container, not taken from
      // the field.
      builder.Register(ctx => new RecentlyUsedService<IParameter>(param => param.Address.UnifiedForm,
                new DRAVEVIO.DriveStartup.WizardEngine.RecentlyUsedService.LastRecentlyUsedPolicy(), ctx.Resolve<IDSLoggerManager>()))
        .As<IRecentlyUsedService<IParameter>>()
        .SingleInstance();

      RegisterStartupTasks(builder);

      RegisterCommands(builder);

      builder.RegisterModule(new DRAVEVIO.Configuration.ConfigurationAutofacModule(mLoggerManager));

      // No lifetime is given, so each resolve creates a new ProcessStarter, while the factory is
      // shared.
      builder.RegisterType<ProcessStarter>().As<IProcessStarter>();

      builder.RegisterType<ProcessStarterFactory>().As<IProcessStarterFactory>().SingleInstance();

      builder.RegisterType<System.IO.Abstractions.FileSystem>().As<System.IO.Abstractions.IFileSystem>().SingleInstance();

      // Registered under a name, so it never answers a plain IParametersProvider request
      // (ParametersProvider pulls it in by that name), and as itself for DriveSoftwareParametersSource.
      builder.RegisterType<DriveSoftwareExportReader>()
        .Named<IParametersProvider>("ParametersProviderKey")
        .As<DriveSoftwareExportReader>()
        .SingleInstance();

      // Each consumer gets its own downloader instance.
      builder.RegisterType<DRAVEVIO.DriveStartup.Services.Parameters.SingleParameterDownloader>().As<IParametersDownloader>()
        .InstancePerDependency();

      // Both constructor parameters, drivePackageSource and offlineSource, are matched by type and
      // name and receive the same named DriveSoftwareExportReader. Without these, an
      // IParametersProvider parameter would resolve to ParametersProvider itself, and Autofac
      // would fail with a circular dependency. PropertiesAutowired then fills settable properties
      // that have registered services.
      builder.RegisterType<ParametersProvider>()
        .As<IParametersProvider>()
        .WithParameter(new ResolvedParameter(
               (pi, ctx) => pi.ParameterType == typeof(IParametersProvider) && pi.Name == "drivePackageSource",
                     (pi, ctx) => ctx.ResolveNamed<IParametersProvider>("ParametersProviderKey")))
               .WithParameter(new ResolvedParameter(
                     (pi, ctx) => pi.ParameterType == typeof(IParametersProvider) && pi.Name == "offlineSource",
                     (pi, ctx) => ctx.ResolveNamed<IParametersProvider>("ParametersProviderKey")))
      .PropertiesAutowired()
      .SingleInstance();

      builder.RegisterType<ParameterFactory>()
        .As<IParameterFactory>()
        .SingleInstance();

      RegisterParameterSources(builder);

      // The log configuration file is looked up next to the executing assembly's binaries;
      // matching by type string and the name file (the provider's) means only that constructor
      // argument receives it.
      builder.RegisterType<ModuleConfigurationFileProvider>().WithParameter(
              new ResolvedParameter((pi, ctx) => pi.ParameterType == typeof(string) && pi.Name == "file",
                  (pi, ctx) => Path.Combine(FileUtils.GetBinPath(Assembly.GetExecutingAssembly() ?? Assembly.GetEntryAssembly()), "Core.ResourceObjects.LogConfigurationFile")))
          .As<IModuleConfigurationFileProvider>().SingleInstance();

      // Needs an IUnityContainer registration in this container; the Pdf manager is created by
      // Unity, and Autofac caches the result.
      builder.Register(c => UnityContainerExtensions.Resolve<PdfControlLibrary.PdfLaunchManager>(c.Resolve<IUnityContainer>()))
        .As<PdfControlLibrary.PdfLaunchManager>().SingleInstance();

      // Settable properties of HelpService are filled from the container after construction.
      builder.RegisterType<HelpService>().As<IHelpService>().SingleInstance()
          .PropertiesAutowired();

      #region Plugins

      // Both plug-ins are registered as IParameterComparerPlugIn. Resolving
      // IEnumerable<IParameterComparerPlugIn> yields both, while a single resolve gets the last
      // one registered, StepDefinitionPlugin.
      builder.RegisterType<Plugins.DrivePlugin>().As<IParameterComparerPlugIn>().SingleInstance();

      builder.RegisterType<Plugins.StepDefinitionPlugin>().As<IParameterComparerPlugIn>().SingleInstance();

      #endregion

      // With no As or lifetime, this is exposed under the lambda's return type, and Unity is asked
      // again on every resolve.
      builder.Register(ctx => UnityContainerExtensions.Resolve<Microsoft.Practices.Prism.Modularity.IModuleCatalog>(ctx.Resolve<IUnityContainer>()));

      builder.Register(c => UnityContainerExtensions.Resolve<IParameterComparerLauncher>(c.Resolve<IUnityContainer>()));
    }

    /// <summary>
    /// The two calls differ only in the assembly they accept. When the entry and executing
    /// assemblies are the same, both predicates accept that one assembly.
    /// </summary>
    private void RegisterStartupTasks(ContainerBuilder builder)
    {
      builder.RegisterTypes<IStartupTask>(ass => ass == Assembly.GetEntryAssembly());
      builder.RegisterTypes<IStartupTask>(ass => ass == Assembly.GetExecutingAssembly());
    }

    private void RegisterCommands(ContainerBuilder builder)
    {
      // Generic command types and ActionCommand are left out of both scans.
      builder.RegisterTypes<ICommand>(a => a == Assembly.GetEntryAssembly(), t => !t.IsGenericType && t != typeof(ActionCommand));
      builder.RegisterTypes<ICommand>(a => a == Assembly.GetExecutingAssembly(), t => !t.IsGenericType && t != typeof(ActionCommand));
    }

    /// <summary>
    /// All six sources are registered as IParameterSource per dependency, so resolving the
    /// collection gives fresh instances of each. DriveComposerParametersSource and
    /// GarrotroParameterTableDefinitionSource can also be resolved by their own types.
    /// </summary>
    private void RegisterParameterSources(ContainerBuilder builder)
    {
      builder.RegisterType<StepsDefinitionParametersSource>().As<IParameterSource>().InstancePerDependency();

      builder.RegisterType<DriveSoftwareParametersSource>().As<IParameterSource>().InstancePerDependency()
          .PropertiesAutowired();

      builder.RegisterType<DRAVEVIO.DriveStartup.Services.Parameters.DriveWindow.DriveWindowParametersSource>().As<IParameterSource>().InstancePerDependency()
        .PropertiesAutowired();

      builder.RegisterType<OPCBoardParameterSource>().As<IParameterSource>().InstancePerDependency();

      builder.RegisterType<DriveComposerParametersSource>().As<IParameterSource>().InstancePerDependency()
        .AsSelf().PropertiesAutowired();

      builder.RegisterType<GarrotroParameterTableDefinitionSource>().As<IParameterSource>().InstancePerDependency()
          .AsSelf().PropertiesAutowired();
    }

    /// <summary>
    /// EvalSafe, SetScope and Dispose do nothing or return defaults; nearly every other member
    /// throws NotSupportedException.
    /// </summary>
    private class NullExpressionEvaluator : DRAVEVIO.DriveStartup.WizardEngine.IExpressionEvaluator, System.IDisposable
    {
      #region Constructors

      public NullExpressionEvaluator()
      {
      }

      #endregion Constructors

      /// <summary>
      /// A plain auto-property: it keeps whatever is assigned, and nothing in this class reads it.
      /// </summary>
      public DRAVEVIO.DriveStartup.WizardEngine.IComponentScopePyApi ComponentScopePyApi { get; set; }

      public DRAVEVIO.WizardEngine.Api.IConfigurationPyApi ConfigurationPyApi
      {
        get { throw new System.NotSupportedException(); }
      }

      /// <summary>
      /// Stays false even after Dispose is called.
      /// </summary>
      public bool IsDisposed => false;

      public DRAVEVIO.DriveStartup.WizardEngine.IStepsScopePyApi StepsScopePyApi
      {
        get { throw new System.NotSupportedException(); }
      }

      /// <summary>
      /// Throws, unlike EvalSafe&lt;T&gt;, so callers using Eval fail at once.
      /// </summary>
      public T Eval<T>(string expression)
      {
        throw new System.NotSupportedException();
      }

      /// <summary>
      /// Returns the type's default; for example EvalSafe&lt;bool&gt; gives false,
      /// EvalSafe&lt;int&gt; gives 0, and a reference type gives null.
      /// </summary>
      public T EvalSafe<T>(string expression)
      {
        return default(T);
      }

      public void EvalSafe(string expression)
      {
      }

      public void EvaluateStatement<T>(string statement)
      {
        throw new System.NotSupportedException();
      }

      public void SetScope(DRAVEVIO.DriveStartup.WizardEngine.Steps.IComponentScope<DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent> scope)
      {
      }

      /// <summary>
      /// Set-only indexer; any assignment throws.
      /// </summary>
      public object this[string name]
      {
        set { throw new System.NotSupportedException(); }
      }

      public void CreateScope()
      {
        throw new System.NotSupportedException();
      }

      public void Dispose()
      {
      }

      public void ExecuteScriptFiles(System.Collections.Generic.IEnumerable<string> files)
      {
        throw new System.NotSupportedException();
      }

      public void ExecuteScripts(System.Collections.Generic.IEnumerable<string> scripts)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterAsVariable(object variable, string name)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterComponentScopePyApi(DRAVEVIO.DriveStartup.WizardEngine.IComponentScopePyApi api)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterConfigurationPyApi(DRAVEVIO.WizardEngine.Api.IConfigurationPyApi api)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterPackagePyApi(DRAVEVIO.WizardEngine.Api.Packaging.IPackage package)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterStepsScopePyApi(DRAVEVIO.DriveStartup.WizardEngine.IStepsScopePyApi api)
      {
        throw new System.NotSupportedException();
      }

      public void RegisterWizardStepPyApi(DRAVEVIO.DriveStartup.WizardEngine.IWizardStepPyApi api)
      {
        throw new System.NotSupportedException();
      }

      public void SetCurrentStep(DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep step)
      {
        throw new System.NotSupportedException();
      }

      public void Shutdown()
      {
        throw new System.NotSupportedException();
      }

      #region Properties

      /// <summary>
      /// Like ComponentScopePyApi, it stores the assigned value without the evaluator ever using
      /// it.
      /// </summary>
      public DRAVEVIO.DriveStartup.WizardEngine.IWizardStepPyApi WizardStepPyApi { get; set; }

      #endregion Properties
    }
  }
}
