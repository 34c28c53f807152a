using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation.View;
using Core.Modules.DriveNavigation.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.DriveNavigation
{
    /// <summary>
    /// Module for the Drive Navigationg, which implements the portal for all drives.
    /// </summary>
    [Module(ModuleName = "DriveNavigationModule")]
    public partial class DriveNavigationModule : ModuleBase
    {
        /// <summary>
        /// Initializes the module.
        /// </summary>
        public override void Initialize()
        {
            // Needs to be registered before InitializeModule, because the drive navigation is needed for structure load.
            Container.RegisterType<IDriveNavigationView, DriveNavigationView>();
            // Runs after the view registration above, since resolving the view model and loading
            // the drive structure depend on IDriveNavigationView being available.
            InitializeModule<DriveNavigationViewModel>();
        }

        /// <summary>
        /// Shuts down the module gracefully.
        /// </summary>
        public override void ShutDown()
        {
            if (driveNavigationManager != null)
            {
                if (driveNavigationManager.AttachedBluetoothDrive != null)
                {
                    // A drive still attached over bluetooth is put back into remote mode before
                    // the manager is disposed, because the call needs a live manager.
                    driveNavigationManager.SetRemoteModeOnBluetoothDrive();
                }
                driveNavigationManager.Dispose();
            }
        }

        /// <summary>
        /// Initializes the Module
        /// </summary>
        protected virtual void InitializeModule<T>() where T : DriveNavigationViewModel
        {
            // Registered as a singleton so that every consumer of IDriveNavigationManager shares
            // the one instance that loads the drives.
            Container.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            // Without a lifetime manager this mapping is transient, so resolving
            // IDriveNavigationRegisterCallback gives a new DriveNavigationManager, not the
            // singleton above.
            Container.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();
            
            Container.RegisterType<IBluetoothDriveNavigationViewModel, BluetoothDriveNavigationViewModel>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationViewModelAux, DriveNavigationViewModelAux>(new ContainerControlledLifetimeManager());
            
            // Resolving the concrete type is a separate registration from the interface singleton,
            // so this instance is kept in a field for ShutDown.
            driveNavigationManager = Container.Resolve<DriveNavigationManager>();
            // Drives are loaded before the view model is resolved so the navigation has its
            // structure when it is built.
            driveNavigationManager.LoadDrivesFromOpcServer();
            
            var view = Container.Resolve<T>();

            // Throws if DriveNavigationRegion has not been defined by the shell at this point.
            regionManager.Regions[RegionNames.DriveNavigationRegion].Add(view.View);

            Container.RegisterInstance<IModulePresentation>(ModuleName, this);
            // The state callback is registered under the module name, the same key used for the
            // IModulePresentation instance.
            moduleStateSerializer.Register(this.ModuleName, SerializeState<T>);

        }

        /// <summary>
        /// Serializes the current Module State
        /// </summary>
        private string SerializeState<T>() where T : DriveNavigationViewModel
        {
            return SerializedState;
        }
    }
}
