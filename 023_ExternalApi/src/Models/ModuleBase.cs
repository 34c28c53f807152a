using System;
using ExternalApi.Interfaces;
using ExternalApi.Proxies.Internal;
using Core.Lib.Dynamic;
using Unity;
using Microsoft.Practices.Prism.Modularity;

namespace ExternalApi.Models
{
    /// <summary>
    /// This module is instantiated when the drive client need to instantiate a module.
    /// </summary>
    [Module(ModuleName = "ModuleBase")]
    public class ModuleBase : IModule, IModulePresentation
    {
        /// <summary>
        /// Stays null when the type builder returns no type, or when the created instance is not an
        /// InternalModuleProxy.
        /// </summary>
        private InternalModuleProxy moduleProxy;

        /// <summary>
        /// The constructor creates a module proxy class dynamically, using the IDynamicTypeBuilder implementation by the drive client.
        /// Note that the container and this module is passed as parameters to the module constructor.
        /// <param name="container">The drive client pass an unity container, with some extra services, used inside the ModuleBase class.</param>
        /// <param name="modulename">Default used as module name, can be overruled in the Initialize() method.</param>
        /// </summary>
        protected ModuleBase(IUnityContainer container, string modulename)
        {
            // The name is set before the type is generated because it forms part of the generated
            // type name, for example "Generated_Report" for "Report".
            this.ModuleName = modulename;
            // The generated type derives from InternalModuleProxy and is constructed with the
            // container and this module, so it needs a matching constructor.
            Type client = container.Resolve<IDynamicTypeBuilder>().CreateType($"Generated_{this.ModuleName}", typeof(InternalModuleProxy));
            if (client != null)
                this.moduleProxy = Activator.CreateInstance(client, container, this) as InternalModuleProxy;
        }

        /// <summary>
        /// This constructor can only be called by a proxy, which is created in the module constructor.
        /// </summary>
        ModuleBase()
        {
            
        }

        /// <summary>
        /// Can be used to verify that licensing rules and rights are valid.
        /// If an invalid situation occur the method shall print a message and throw an exception.
        /// It is called before any window of this module is activated.
        /// </summary>
        public virtual void Initialize() { }

        /// <value>
        /// This name is used in the window header. The default name is the class name.
        /// It will be used when an external window is activated. The name can be set
        /// in the Initialize method before any window of this module is activated.
        /// </value>
        public string ModuleName { get; set; }

        /// <value>
        /// After <see cref="ShutDown">ShutDown</see> this value is passed into the module constructor. The value can
        /// then be used to save state that will be restored when the projektet is opened again.
        /// </value>
        public virtual string SerializedState
        {
            // The default yields no saved state; override it to persist something.
            get => string.Empty;
        }

        /// <summary>
        /// Drive client calls this method when Wdc is closed,
        /// Even when there is more than one window open from this module.
        /// It is then called after <see cref="ShutDown">ShutDown</see> has been called for each
        /// window of this module.
        /// If this method returns true the module class will be garbage collected.
        /// </summary>
        public virtual bool CanClose()
        {
            // The default allows the host to close and release the module at any time.
            return true;
        }

        /// <summary>
        /// Drive client calls this method when a shutdown of this module occurs. State should be
        /// saved to the setup so that it can be restored when the user open this module again.
        /// This method is called each time Shutdown is called in the <see cref="IView">IView</see> interface.
        /// The method can also be called by the drive client when Wdc is closed, and then it
        /// only is called on the last open window of this module.
        /// </summary>
        public virtual void ShutDown()
        {
        }

        /// <summary>
        /// Create an <see cref="IView">IView</see> instance and return it.
        /// If empty string is passed as the parameter the method is called when a new instance of this
        /// module is activated. If non empty string is passed the state parameter is the string
        /// that was passed in <see cref="ShutDown">ShutDown</see> when this same window was shut down and
        /// shall restore following that call. In that case the windows size and position is though not
        /// included, since the drive client take care of that.
        /// Assign the delegate string serialize() method to the second parameter. Drive client
        /// calls that method when it needs to save state for the module. 
        /// </summary>
        /// <param name="serialize">
        /// A delegate that is used by the drive client to ask this module to serialize.
        /// </param>
        public virtual IView StartUp(string serializedState, ref Func<string> serialize)
        {
            // The delegate is always assigned, even when no view is returned, so the host never
            // receives a null serializer from the default.
            serialize = () => string.Empty;
            // The default creates no view; derived modules are expected to override this.
            return null;
        }
    }
}
