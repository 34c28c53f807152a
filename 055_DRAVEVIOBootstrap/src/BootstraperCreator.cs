using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Components.Steps;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Configurators;
using DRAVEVIO.DriveStartup.WizardEngine.MessageLoggers;
using DRAVEVIO.DriveStartup.WizardEngine.Packaging;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.DriveStartup.Utils;
using Autofac;
using Autofac.Builder;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using DRAVEVIO.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api.Steps;
using DRAVEVIO.WizardEngine.MessageLoggers;
using DRAVEVIO.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Steps.XmlParsing;
using Microsoft.Practices.Prism.PubSubEvents;
using Unity;
using PdfControlLibrary;
using Core.Lib.Interface;

namespace DRAVEVIO.Bootstrap
{
    /// <summary>
    /// A quick-start implementation of the <see cref="Bootstraper"/> providing default configuration.
    /// Inherit from this to provide default behavior.
    /// </summary>
	public class BootstraperCreator : Bootstraper
	{
		#region Read-only Attributes

		protected IUnityContainer m_unity;

		protected bool StepDefinitionValidation = false;


        protected IDSLoggerManager m_loggerManager;

        #endregion

        public BootstraperCreator()
        {
        }

        /// <summary>
        /// Takes the cultures the application starts with and builds the container with the
        /// default configuration; the Unity container and the logger are registered in it.
        /// </summary>
        public BootstraperCreator(IUnityContainer unity, IDSLoggerManager loggerManager, bool stepDefinitionValidation)
        {
            m_unity = unity;
            m_loggerManager = loggerManager;
            StepDefinitionValidation = stepDefinitionValidation;
            InitCultureInfos();
            m_container = BuildCreatedContainer();
        }

        #region Public Methods

        /// <summary>
        /// References are dropped before the base dispose, but neither object is disposed here;
        /// both are registered as externally owned.
        /// </summary>
        public override void Dispose()
        {
            m_loggerManager = null;
            m_unity = null;
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Override this to perform custom service registration; this method is called by
        /// the default implementation of <see cref="BuildContainer"/>; that method ensures
        /// that built-in services are registered.
        /// </summary>
        /// <param name="builder">The service builder.</param>
        /// <remarks>
        /// <para>You may use the builder's feature methods to configure the container.</para>
        /// <para>The framework also provides several extension methods for configuration, such
		/// as <see cref="DRAVEVIO.DriveStartup.WizardEngine.AutofacExtensions.RegisterTypesFromDRAVEVIOAssemblies{TTo}"/>.</para>
		/// </remarks>
		protected override void ConfigureCustomServices(ContainerBuilder builder)
        {
			// Registered both as the interface and as the concrete type so either resolves to the
			// same single instance; PropertiesAutowired fills settable properties after
			// construction.
			builder.RegisterType<HelpService>().As<IHelpService>().As<HelpService>().PropertiesAutowired().SingleInstance();

            // Bridges the Unity container into Autofac: m_unity must be assigned before the
            // container is built, or this call fails. The same PdfLaunchManager instance is then
            // shared through both containers.
            PdfLaunchManager pdf = m_unity.Resolve<PdfLaunchManager>();
            builder.RegisterInstance(pdf).As<PdfLaunchManager>().SingleInstance();

			// Register IWizardContext that provides the container to the view models
			builder.RegisterType<WizardContext>().As<IWizardContext>().InstancePerLifetimeScope();
        }

        protected override void RegisterAppStartupTasks(ContainerBuilder builder)
        {
            builder.RegisterTypesFromDRAVEVIOAssemblies<IStartupTask>();
        }

		/// <summary>
		/// Registers the <see cref="ICommand"/>s.
		/// </summary>
		/// <param name="builder">The builder.</param>
		protected override void RegisterCommands(ContainerBuilder builder)
        {
			// Register all ICommand types in all assemblies
			builder.RegisterTypesFromDRAVEVIOAssemblies<ICommand>(
				t => (!t.IsGenericType && t != typeof(ActionCommand)));
        }

        /// <summary>
        /// <para>Modules are implemented using <see cref="IModule"/> and are intended to
        /// provide self-contained components; this allows custom <para>Services</para> through
        /// the <see cref="ConfigureCustomServices"/> method to remain uncluttered, while
        /// modules may introduce and register many additional services, commands, etc.</para>
        /// <para>Default implementation does nothing.</para>
        /// </summary>
        /// <param name="builder">The service container builder.</param>
        protected override void RegisterModules(ContainerBuilder builder)
        {
        }

        /// <summary>
        /// Modules are implemented using <see cref="IModule"/> and are intended to
        /// provide self-contained components; this allows custom <para>Services</para> through
        /// the <see cref="ConfigureCustomServices"/> method to remain uncluttered, while
        /// modules may introduce and register many additional services, commands, etc.
        /// <para>Default implementation performs the auto-detection of <see cref="IPackageConfigurable{PackageInformation}"/>.</para>
        /// </summary>
        /// <param name="builder">The service container builder.</param>
        protected override void RegisterPackageConfigurables(ContainerBuilder builder)
        {
			// Register all packages from all assemblies
			builder.RegisterTypesFromDRAVEVIOAssemblies<IPackageConfigurable<PackageInformation>>();
        }

        protected override void RegisterViews(ContainerBuilder builder)
        {
            // Register all views from all assemblies
            builder.RegisterTypesFromDRAVEVIOAssemblies<IWizardView>();
        }

        #region BaseImplementation

        /// <summary>
        /// Builds the container with default configuration.
        /// </summary>
        private IContainer BuildCreatedContainer()
        {
            // Default modules are registered before custom services; with Autofac the last
            // registration of a service wins, so ConfigureCustomServices can override a default.
            ContainerBuilder builder = new ContainerBuilder();

            RegisterModules(builder);

            // register our modules
            RegisterDefaultModules(builder);

            // let custom services be registered
            ConfigureCustomServices(builder);

            // register all commands from all assemblies
            RegisterCommands(builder);

            // register all graphical views
            RegisterViews(builder);

            // register all package configurables
            RegisterPackageConfigurables(builder);

            // register all startup configurables
            RegisterAppStartupTasks(builder);

            // finally create the container
            return builder.Build(ContainerBuildOptions.None);

        }
        #endregion

        /// <summary>
        /// Unlike BuildCreatedContainer, this path never calls RegisterDefaultModules, so step
        /// loggers, the XML loading strategy, the event aggregator, the command repository and the
        /// startup executor are not registered here.
        /// </summary>
        protected override IContainer BuildContainer()
        {
            ContainerBuilder builder = new ContainerBuilder();

            ConfigureCustomServices(builder);

            RegisterModules(builder);

            RegisterCommands(builder);

            RegisterViews(builder);

            RegisterPackageConfigurables(builder);

            RegisterAppStartupTasks(builder);

            return builder.Build(ContainerBuildOptions.None);
        }

        private void RegisterDefaultModules(ContainerBuilder builder)
		{
			// let default services be registered

            builder.RegisterType<EmptyWizardStep>().As<IEmptyWizardStep>().SingleInstance();

            // InstancePerDependency re-reads RootSteps on every resolve, so consumers see the
            // configurator's current root steps rather than a snapshot taken at first use.
            builder.Register<IEnumerable<IWizardStep>>((Autofac.IComponentContext cnt) => cnt.Resolve<WizardStepsConfigurator>().RootSteps).InstancePerDependency();

			builder.RegisterType<ComponentScopeManager<IWizardStep>>().As<IComponentScopeManager<IWizardStep>>().AsSelf<ComponentScopeManager<IWizardStep>, Autofac.Builder.ConcreteReflectionActivatorData>().SingleInstance();
			// Resolves the first scope created by the singleton manager; if none has been created
			// yet, this registers null, and being SingleInstance, that result is cached for the
			// container's lifetime.
			builder.Register((Autofac.IComponentContext cnt) => (ComponentScope<IWizardStep>) cnt.Resolve<ComponentScopeManager<IWizardStep>>().GetAllCreated().FirstOrDefault()).As<IComponentScope<IWizardStep>>().SingleInstance();
            builder.RegisterType<ComponentScope<IWizardComponent>>().As<IComponentScope<IWizardComponent>>().InstancePerLifetimeScope();

			builder.RegisterType<StepMessageLogger>().As<IStepMessageLogger>().SingleInstance();

            builder.RegisterType<WizardMessageLogger>().As<IWizardMessageLogger>().SingleInstance();

			// Both branches decrypt the file first; the flag only decides whether the signature is
			// validated and the signed XML loaded, or the signature is removed and plain XML
			// loaded. The flag must be set before the container is built to have any effect.
			if (StepDefinitionValidation)
			{
				builder.Register((Autofac.IComponentContext act) =>  new DecryptFileStrategy(
					new ValidateXmlSignatureStrategy(new LoadSingedXmlStrategy(act.Resolve<ISchemaUtils>())),  act.Resolve<DRAVEVIO.DS.DriveStartup.Core.Api.IFileDecryptionService>())).As<IXmlLoadingStrategy>().SingleInstance();
			}
			else
			{
				builder.Register((Autofac.IComponentContext act) =>  new DecryptFileStrategy(
					new RemoveXmlSingatureStrategy(new LoadXmlStrategy(act.Resolve<ISchemaUtils>())), act.Resolve<DRAVEVIO.DS.DriveStartup.Core.Api.IFileDecryptionService>())).As<IXmlLoadingStrategy>().SingleInstance();
			}

            builder.RegisterType<Microsoft.Practices.Prism.PubSubEvents.EventAggregator>().As<Microsoft.Practices.Prism.PubSubEvents.IEventAggregator>().SingleInstance();

            builder.RegisterType<Workspace>().SingleInstance();

            // The generated factory lets consumers obtain the command repository on demand instead
            // of taking it as a constructor dependency.
            builder.RegisterGeneratedFactory<ServiceFactory<ICommandRepository>>().SingleInstance();

            builder.RegisterType<CommandRepository>().As<ICommandRepository>().SingleInstance();
            builder.RegisterType<StartupExecutor>().As<IAppStarter>().SingleInstance();

            // ExternallyOwned keeps Autofac from disposing these instances when the container is
            // disposed; their lifetimes are managed outside this container.
            builder.RegisterInstance(m_loggerManager).ExternallyOwned();

            builder.RegisterInstance<IMonitorModuleInstance>(Core.Utils.InstanceContainer.MonitorModuleInstance).ExternallyOwned();

            builder.RegisterInstance(m_unity).ExternallyOwned();
        }

		/// <summary>
		/// Resolve the StartupCulture
		/// </summary>
		protected override void InitCultureInfos()
		{
			// Captures the thread's current cultures at startup so they can be reapplied later.
			StartupCulture = System.Globalization.CultureInfo.CurrentCulture;
			StartupUICulture = System.Globalization.CultureInfo.CurrentUICulture;
		}

		internal class WizardContext : IWizardContext
		{
			private readonly ILifetimeScope m_context;
			/// <summary>
			/// The lifetime scope injected here is the one this context was resolved from, because
			/// the context is registered per lifetime scope; lookups therefore see that scope's
			/// registrations.
			/// </summary>
			public WizardContext(ILifetimeScope c)
			{
				this.m_context = c;
			}

			/// <inheritdoc/>
			public bool IsRegistered<TService>()
			{
				return m_context.IsRegistered<TService>();
			}

			/// <inheritdoc/>
			public TService Resolve<TService>()
			{
				TService serviceInstance;
				// TryResolve is attempted first so registered services resolve normally; only
				// unregistered types fall through to DynamicResolve.
				if (this.m_context.TryResolve<TService>(out serviceInstance))
				{
					return serviceInstance;
				}

				return this.m_context.DynamicResolve<TService>();
			}

			/// <inheritdoc/>
			public object ResolveByType(Type type)
			{
				// Unlike Resolve<TService>, this has no fallback and throws if the type is not
				// registered.
				return this.m_context.Resolve(type);
			}

			public TService ResolveNamed<TService>(string name)
			{
				return this.m_context.ResolveNamed<TService>(name);
			}

			/// <inheritdoc/>
			public bool TryResolve<TService>(out TService service)
			{
				return this.m_context.TryResolve(out service);
			}

			/// <inheritdoc/>
			public TActivatable InjectProperties<TActivatable>(TActivatable instance)
			{
				return this.m_context.InjectProperties(instance);
			}
		}
	}
}
