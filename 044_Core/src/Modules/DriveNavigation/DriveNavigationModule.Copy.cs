/*
 * Sets up drive navigation by registering the view type, creating the navigation manager and
 * loading its drives from the OPC server, then resolving the view model and adding its view to
 * DriveNavigationContentRegion. It also registers the module for presentation and state
 * serialization, and ShutDown disposes the manager created here.
 */
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation.View;
using Core.Modules.DriveNavigation.ViewModel;

namespace Core.Modules.DriveNavigation
{
    [Module(ModuleName = "DriveNavigationModule")]
    public partial class DriveNavigationModule : ModuleBase
    {
        public override void Initialize()
        {
            Container.RegisterType<IDriveNavigationView, DriveNavigationView>();
            InitializeModule<DriveNavigationViewModel>();
        }

        public override void ShutDown()
        {
            if (_driveNavigationManager != null)
                _driveNavigationManager.Dispose();
        }

        protected virtual void InitializeModule<T>() where T : DriveNavigationViewModel
        {
            Container.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();
            _driveNavigationManager = Container.Resolve<DriveNavigationManager>();
            _driveNavigationManager.LoadDrivesFromOpcServer();
            // A subclass can override this with a derived view model type, which is resolved only
            // after the drives are loaded.
            T driveNavigationVM = Container.Resolve<T>();

            RegionManager.Regions["DriveNavigationContentRegion"].Add(driveNavigationVM.View);
            Container.RegisterInstance<IModulePresentation>(ModuleName, this);

            // A delegate is stored, so SerializedState is read when serialization runs, not at
            // registration.
            SerializerRegistry.Register(ModuleName, () => SerializedState);
        }
    }
}
