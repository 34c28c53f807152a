/*
 * Prism module that resolves the drive control panel view model from the Unity container and adds
 * that view model's view to the "DriveToolbarRegion" region. The region manager is resolved in the
 * constructor and the view model in Initialize.
 */
namespace Core.Modules.DriveControlPanel
{
    using System;

    using Core.Lib.BaseClass;
    using Core.Modules.DriveControlPanel.ViewModel;

    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using Unity;

    [Module(ModuleName = "DriveControlPanelModule")]
    public class DriveControlPanelModule : IModule
    {
        /// <summary>
        /// Kept from the constructor so Initialize can resolve the view model later.
        /// </summary>
        private readonly IUnityContainer ActualContainer;

        /// <summary>
        /// The view model
        /// </summary>
        private DriveControlPanelViewModel ViewModel;

        private IRegionManager ActualRegionManager;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="Core.Modules.DriveControlPanel.DriveControlPanelModule"/> class.
        /// </summary>
        /// <param name="container">The container.</param>
        public DriveControlPanelModule(IUnityContainer container)
        {
            this.ActualContainer = container;

            // Resolved here, so the container must already hold an IRegionManager when the module
            // is constructed.
            this.ActualRegionManager = container.Resolve<IRegionManager>();
        }

        public void Initialize()
        {
            Logger.Instance.Info("Initializing Module:DriveControlPanelModule");
            try
            {
                this.ViewModel = this.ActualContainer.Resolve<DriveControlPanelViewModel>();
            }
            catch (Exception)
            {
                // A first resolution failure is swallowed, and the thread blocks one second before
                // a second attempt, whose failure is only logged.
                System.Threading.Thread.Sleep(1000);

                try
                {
                    this.ViewModel = this.ActualContainer.Resolve<DriveControlPanelViewModel>();
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(string.Format("Exception from  Drive View Model:", ex.Message));
                }
            }

            // The region must already be registered under this name.
            this.ActualRegionManager.Regions["DriveToolbarRegion"].Add(this.ViewModel.View);

            Logger.Instance.Info("Successfully Initlized Module:DriveControlPanelModule");
        }
    }
}
