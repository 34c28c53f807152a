using Core.Lib.Interface;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using System;

namespace Core.Lib.BaseClass
{
    public class ModuleBase : IModule, IModulePresentation
    {
        public ModuleBase(IUnityContainer container, string modulename)
        {
            this.ModuleName = modulename;
            // Registered under ModuleName, so two modules with the same name overwrite each
            // other's presentation entry.
            container.RegisterInstance<IModulePresentation>(ModuleName, this);

            // Requires IModuleInstanceCatalog to be registered in the container before any module
            // is constructed, or Resolve throws.
            IModuleInstanceCatalog instanceCatalog = container.Resolve<IModuleInstanceCatalog>();
            instanceCatalog.RegisterModuleInstance(this);
        }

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
