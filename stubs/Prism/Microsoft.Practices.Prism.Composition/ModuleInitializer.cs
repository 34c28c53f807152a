// Stand-in for Prism 5 (Microsoft.Practices.Prism.Modularity): written from the suite's callers.
using System;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Logging;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleInitializer
    {
        void Initialize(ModuleInfo moduleInfo);
    }

    /// <summary>Creates a module through the service locator (the container) and calls its Initialize.</summary>
    public class ModuleInitializer : IModuleInitializer
    {
        protected readonly IServiceLocator serviceLocator;
        protected readonly ILoggerFacade loggerFacade;

        /// <summary>
        /// Prism's initializer takes the service locator and logger as constructor arguments, while
        /// this stub reads them from ServiceLocator.Current, so that must be set before
        /// construction.
        /// </summary>
        public ModuleInitializer()
        {
            serviceLocator = ServiceLocator.Current;
            loggerFacade = serviceLocator.GetInstance<ILoggerFacade>();
        }

        protected ILoggerFacade Logger => loggerFacade;

        public void Initialize(ModuleInfo moduleInfo)
        {
            IModule module = null;
            try
            {
                module = CreateModule(moduleInfo);
                module?.Initialize();
            }
            catch (Exception ex)
            {
                HandleModuleInitializationError(moduleInfo, module?.GetType().Assembly.FullName, ex);
            }
        }

        /// <summary>Logs the failure and throws it as a ModuleInitializeException.</summary>
        public virtual void HandleModuleInitializationError(ModuleInfo moduleInfo, string assemblyName, Exception exception)
        {
            Exception e = exception as ModularityException
                ?? new ModuleInitializeException(moduleInfo.ModuleName, assemblyName, exception.Message, exception);
            loggerFacade?.Log(e.ToString(), Category.Exception, Priority.High);
            throw e;
        }

        protected virtual IModule CreateModule(ModuleInfo moduleInfo) => CreateModule(moduleInfo.ModuleType);

        protected virtual IModule CreateModule(string typeName)
        {
            Type type = Type.GetType(typeName);
            if (type == null) throw new ModularityException(typeName, "Module type " + typeName + " was not found.");
            return (IModule)serviceLocator.GetInstance(type);
        }
    }

    public interface IModuleManager
    {
        void Run();
    }

    /// <summary>Initializes each module of the catalog once, after the modules it depends on.</summary>
    public class ModuleManager : IModuleManager
    {
        private readonly IModuleInitializer initializer;
        private readonly IModuleCatalog catalog;

        /// <summary>
        /// The logger argument is ignored in this stub.
        /// </summary>
        public ModuleManager(IModuleInitializer moduleInitializer, IModuleCatalog moduleCatalog, ILoggerFacade loggerFacade)
        {
            initializer = moduleInitializer;
            catalog = moduleCatalog;
        }

        public void Run()
        {
            catalog.Initialize();
            foreach (var m in catalog.CompleteListWithDependencies(catalog.Modules))
            {
                if (m.State != ModuleState.NotStarted) continue;
                m.State = ModuleState.Initializing;
                initializer.Initialize(m);
                m.State = ModuleState.Initialized;
            }
        }
    }
}
