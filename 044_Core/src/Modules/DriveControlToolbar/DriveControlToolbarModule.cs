/*
 * Loads as a Prism module after the drive control panel module, registers one shared drive control
 * manager, and builds the toolbar view model from the container. The view model's view goes into
 * the drive control toolbar region. The constructor only stores the container, logger and region
 * manager; Initialize does all the wiring, so registration must come before resolving the view
 * model.
 */
namespace Core.Modules.DriveControlToolbar
{
    using Microsoft.Practices.Prism.Modularity;
    using Unity;
    using Unity.Lifetime;
    using Microsoft.Practices.Prism.Regions;

    using Core.Lib.Constants;
    using Core.Lib.Events;
    using Core.Lib.Interface;

    using Core.Modules.DriveControlToolbar.ViewModel;

    [Module(ModuleName = "DriveControlToolbarModule")]
    [ModuleDependency("DriveControlPanelModule")]
    public class DriveControlToolbarModule : IModule
    {
        private readonly IUnityContainer unityContainer;
        private DriveControlToolbarViewModel viewModel;

        private ICustomLogger logger;
        private IRegionManager regionManager;
        /// <summary>
        /// Constuctor.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="logger">The logger.</param>
        public DriveControlToolbarModule(IUnityContainer container, ICustomLogger logger)
        {
            this.unityContainer = container;
            this.logger = logger;
            // Resolved here so Initialize can reach the regions without going back to the
            // container.
            this.regionManager = container.Resolve<IRegionManager>();
        }

        /// <summary>
        /// Module initialization.
        /// </summary>
        public void Initialize()
        {
            logger.Info(Constants.VIEW, typeof(DriveControlToolbarModule), Core.Modules.DriveControlToolbar.Properties.Resources.INITIALIZE);
            // Must precede the resolve below so the view model can receive the manager; the
            // lifetime manager makes every resolve return one instance.
            this.unityContainer.RegisterType<IDriveControlManager, DriveControlManager>(new ContainerControlledLifetimeManager());
            viewModel = this.unityContainer.Resolve<DriveControlToolbarViewModel>();

            // The view model owns the view, so adding viewModel.View here shows the toolbar.
            this.regionManager.Regions[Constants.REGION_DRIVE_CONTROL_TOOLBAR].Add(viewModel.View);
            logger.Info(Constants.VIEW, typeof(DriveControlToolbarModule), Core.Modules.DriveControlToolbar.Properties.Resources.START_LOADING);
            // This mapping registers the instance resolved above, so a later resolve of
            // IDriveControlToolbarManager gets the same view model placed in
            // the region.
            this.unityContainer.RegisterInstance<IDriveControlToolbarManager>(viewModel, new ContainerControlledLifetimeManager());
        }
    }
}
