/*
 * Sets up the drive navigation module. Initialize registers the view type and then runs
 * InitializeModule, which registers an icon service and the drive navigation manager mappings,
 * loads drives from the OPC server and resolves the view model. It then places the view model's
 * view in the shell's left region, registers this module as a presentation and registers a
 * serialization callback under the module name. ShutDown disposes the manager that
 * InitializeModule stored.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.DriveNavigation.View;
using Core.Modules.DriveNavigation.ViewModel;
using Core.Services;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Core.Modules.DriveNavigation
{
    [Module(ModuleName = "DriveNavigationModule")]
    public partial class DriveNavigationModule : ModuleBase
    {
        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            container.RegisterType<IDriveNavigationView, DriveNavigationView>();
            InitializeModule<DriveNavigationViewModel>();
        }

        /// <inheritdoc/>
        public override void ShutDown()
        {
            // driveManager is assigned only inside InitializeModule, so it is still null if that
            // step never ran or failed before the resolve.
            if (driveManager != null)
            {
                driveManager.Dispose();
            }
        }

        #region helpers

        /// <summary>
        /// Initializes the module.
        /// </summary>
        protected virtual void InitializeModule<T>() where T : DriveNavigationViewModel
        {
            IIconService iconService = new IconService();
            container.RegisterInstance(iconService);

            // ContainerControlledLifetimeManager makes Unity hand out one shared instance for
            // IDriveNavigationManager for the container's lifetime.
            container.RegisterType<IDriveNavigationManager, DriveNavigationManager>(new ContainerControlledLifetimeManager());
            // This mapping has no lifetime manager, so it uses Unity's default transient lifetime.
            container.RegisterType<IDriveNavigationRegisterCallback, DriveNavigationManager>();

            driveManager = container.Resolve<DriveNavigationManager>();
            // Drives are loaded before the view model is resolved.
            driveManager.LoadDrivesFromOpcServer();

            var vm = container.Resolve<T>();

            // Register instance of DriveNavigationView to be usable in Shell
            studioRegions.Regions[ShellRegion.Left].Add(vm.View);

            container.RegisterInstance<IModulePresentation>(ModuleName, this);

            // The callback ignores T and returns the module's SerializedState when the registry
            // asks for it.
            serializationRegistry.Register(ModuleName, DriveNavigationSerialize<T>);
        }

        /// <summary>
        /// Returns the serialized state of the drive navigation.
        /// </summary>
        private string DriveNavigationSerialize<T>() where T : DriveNavigationViewModel
        {
            return SerializedState;
        }
        #endregion
    }
}
