/*
 * Loads the window manager as a Prism module: the constructor resolves one WindowManagerViewModel
 * from Unity, and Initialize then logs, puts that view model's view into the window manager region
 * and registers the same object as IWindowManager. IWindowActivator is mapped to WindowActivator,
 * so consumers get the manager whose view is shown.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Core.Lib.Interface;

namespace Core.Modules.WindowManager
{
    [Module(ModuleName = "WindowManagerModule")]
    public class WindowManagerModule: IModule
    {
        #region constructor
        public WindowManagerModule(IUnityContainer unityContainer, ICustomLogger logger, IRegionManager regionManager)
        {
            this.unityContainer = unityContainer;
            this.logger = logger;
            this.regionManager = regionManager;

            // Resolved once here so the view placed in the region and the IWindowManager
            // registration refer to one object.
            this.windowManagerViewModel = this.unityContainer.Resolve<WindowManagerViewModel>();
        }
        #endregion

        #region IModule implementation
        public void Initialize()
        {
            this.logger.Debug(MessageRessources.WindowManagerModuleLoad);

            // The region must already exist in the region manager when Initialize runs.
            this.regionManager.Regions[RegionByName.WINDOWMANAGERREGION].Add(this.windowManagerViewModel.WindowManagerView);

            this.unityContainer.RegisterInstance(typeof(IWindowManager), this.windowManagerViewModel);

            // Mapped as a type with Unity's default lifetime, so each resolve builds a new
            // WindowActivator.
            this.unityContainer.RegisterType<IWindowActivator, WindowActivator>();
        }
        #endregion

        #region private members
        private readonly IUnityContainer unityContainer;
        private readonly ICustomLogger logger;
        private readonly IRegionManager regionManager;
        private readonly WindowManagerViewModel windowManagerViewModel;
        #endregion
    }

    // The region the shell holds the window manager in, and the module's log text.
    internal static class RegionByName
    {
        /// <summary>
        /// Must match the region name the shell declares.
        /// </summary>
        public const string WINDOWMANAGERREGION = "WindowManagerRegion";
    }

    internal static class MessageRessources
    {
        public const string WindowManagerModuleLoad = "Loading the window manager module";
    }
}
