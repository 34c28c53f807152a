using Core.Lib.Interface;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Unity;
using System;

namespace Core.Lib.BaseClass
{
    public class ModuleBase : IModule, IModulePresentation
    {
        public ModuleBase(IUnityContainer container, string modulename)
        {
            this.ModuleName = modulename;
            this.Container = container;
            // Registered under ModuleName, so two modules with the same name overwrite each
            // other's presentation entry.
            container.RegisterInstance<IModulePresentation>(ModuleName, this);

            // Requires IModuleInstanceCatalog to be registered in the container before any module
            // is constructed, or Resolve throws.
            IModuleInstanceCatalog instanceCatalog = container.Resolve<IModuleInstanceCatalog>();
            instanceCatalog.RegisterModuleInstance(this);
        }

        /// <summary>The container that built the module; the modules resolve their services from it.</summary>
        protected IUnityContainer Container { get; private set; }

        // Resolved when used: the workspace manager is only registered once the workspace module
        // has been initialized, which may come after this module was built.
        protected IRegionManager RegionManager => Container.Resolve<IRegionManager>();

        protected IEventAggregator EventAggregator => Container.Resolve<IEventAggregator>();

        protected IWorkSpaceManager WorkSpaceManager => Container.Resolve<IWorkSpaceManager>();

        public virtual void Initialize()
        {
        }

        public string ModuleName { get; set; }
        public virtual string SerializedState { get { return string.Empty; } }

        public virtual bool CanClose()
        {
            return true;
        }

        public virtual void ShutDown()
        {

        }

        public virtual IView StartUp(string serializedState, ref Func<string> serialize)
        {
            // The out delegate is always assigned so callers never get a null serializer.
            serialize = () => string.Empty;
            return null;
        }
    }
}
