/*
 * Sets up the drive navigation tree and the shared manager behind it, and tears the manager down
 * on shutdown. Initialize registers the view and then runs InitializeModule. That method registers
 * the manager and view-model services, loads drives from the OPC server and places the view
 * model's view in the tree region. It also registers the module for presentation and workspace
 * state. ShutDown relies on the manager field set during that step.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation.View;
using Core.Modules.DriveNavigation.ViewModel;
using Core.Services;

namespace Core.Modules.DriveNavigation
{
    [Module(ModuleName = nameof(DriveNavigationModule))]
    public partial class DriveNavigationModule : ModuleBase
    {
        private DriveNavigationManager driveNavigationManager;

        public DriveNavigationModule(IUnityContainer container)
            : base(container, nameof(DriveNavigationModule))
        {
        }

        public override void Initialize()
        {
            Container.RegisterType<IDriveNavigationView, DriveNavigationView>();
            InitializeModule<DriveNavigationViewModel>();
        }

        public override void ShutDown()
        {
            // The field stays null if InitializeModule never ran, so shutdown then does nothing.
            if (driveNavigationManager != null)
            {
                // Remote mode is set only when a Bluetooth drive is attached. The manager is
                // disposed in either case.
                if (driveNavigationManager.AttachedBluetoothDrive != null)
                {
                    driveNavigationManager.SetRemoteModeOnBluetoothDrive();
                }
                driveNavigationManager.Dispose();
            }
        }

        /// <summary>
        /// Virtual and generic so a derived module can supply a subclass of
        /// DriveNavigationViewModel as the tree's view model.
        /// </summary>
        protected virtual void InitializeModule<T>()
            where T : DriveNavigationViewModel
        {
            // Unity keeps a lifetime per registration: the concrete type is the one shared
            // manager, and both interfaces map to it.
            Container.RegisterType<DriveNavigationManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();
            Container.RegisterType<IBluetoothDriveNavigationViewModel, BluetoothDriveNavigationViewModel>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationViewModelAux, DriveNavigationViewModelAux>(new ContainerControlledLifetimeManager());

            // The manager is resolved and its drives loaded before the view model is resolved and
            // its view added to the region.
            driveNavigationManager = Container.Resolve<DriveNavigationManager>();
            driveNavigationManager.LoadDrivesFromOpcServer();

            T viewModel = Container.Resolve<T>();
            RegionManager.Regions["ModuleTreeViewRegion"].Add(viewModel.View);

            // Registered by name, so several IModulePresentation instances can coexist in the
            // container.
            Container.RegisterInstance<IModulePresentation>(ModuleName, this);
            // The module is registered under its name so the workspace saves its state with the
            // layout.
            WorkSpaceManager.Register(ModuleName, () => SerializedState);
        }
    }
}
