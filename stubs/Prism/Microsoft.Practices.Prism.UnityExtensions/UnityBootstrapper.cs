// Stand-in for Prism 5 (Microsoft.Practices.Prism.UnityExtensions): written from the suite's callers.
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Extension;
using Unity.Lifetime;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>Runs the start-up steps on a Unity container.</summary>
    public abstract class UnityBootstrapper : Bootstrapper
    {
        private bool useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        public override void Run(bool runWithDefaultConfiguration)
        {
            useDefaultConfiguration = runWithDefaultConfiguration;
            Logger = CreateLogger() ?? throw new InvalidOperationException("CreateLogger returned null.");
            ModuleCatalog = CreateModuleCatalog() ?? throw new InvalidOperationException("CreateModuleCatalog returned null.");
            ConfigureModuleCatalog();
            Container = CreateContainer() ?? throw new InvalidOperationException("CreateContainer returned null.");
            ConfigureContainer();
            ConfigureServiceLocator();
            Shell = CreateShell();
            // Before InitializeShell, Prism 5 sets the container's region manager on the shell and
            // updates the regions. Earlier in Run it also configures the region adapter mappings
            // and the default region behaviors. This stub does none of these.
            if (Shell != null)
            {
                InitializeShell();
            }
            if (Container.IsRegistered<IModuleManager>())
            {
                InitializeModules();
            }
        }

        protected virtual IUnityContainer CreateContainer() => new UnityContainer();

        /// <summary>Registers the logger and catalog instances, then the default services as singletons unless already registered.</summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<ILoggerFacade>(Logger);
            Container.RegisterInstance(ModuleCatalog);
            if (useDefaultConfiguration)
            {
                RegisterTypeIfMissing(typeof(IServiceLocator), typeof(UnityServiceLocatorAdapter), true);
                RegisterTypeIfMissing(typeof(IModuleInitializer), typeof(ModuleInitializer), true);
                RegisterTypeIfMissing(typeof(IModuleManager), typeof(ModuleManager), true);
                RegisterTypeIfMissing(typeof(IEventAggregator), typeof(EventAggregator), true);
                RegisterTypeIfMissing(typeof(IRegionManager), typeof(RegionManager), true);
            }
        }

        protected void RegisterTypeIfMissing(Type fromType, Type toType, bool registerAsSingleton)
        {
            if (Container.IsRegistered(fromType)) return;
            if (registerAsSingleton)
                Container.RegisterType(fromType, toType, new ContainerControlledLifetimeManager());
            else
                Container.RegisterType(fromType, toType);
        }

        protected override void ConfigureServiceLocator()
        {
            IServiceLocator locator = Container.Resolve<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected override void InitializeModules()
        {
            Container.Resolve<IModuleManager>().Run();
        }
    }

    /// <summary>A container extension that the bootstrapper code adds to register its services.</summary>
    public abstract class UnityBootstrapperExtension : UnityContainerExtension
    {
        protected override void Initialize()
        {
        }
    }

    /// <summary>The service locator over a Unity container.</summary>
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer container;

        public UnityServiceLocatorAdapter(IUnityContainer unityContainer)
        {
            container = unityContainer;
        }

        protected override object DoGetInstance(Type serviceType, string key) => container.Resolve(serviceType, key);

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => container.ResolveAll(serviceType);
    }
}
