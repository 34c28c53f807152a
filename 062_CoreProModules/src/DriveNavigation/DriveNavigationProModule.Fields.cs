/*
 * Constructs the Pro drive navigation module, which the Module attribute registers with Prism
 * under its class name. The constructor passes the container and that same name to the base class
 * and stores the region manager, event aggregator, workspace manager and ini file handler in
 * read-only fields. The navigation manager and view model fields are not readonly and are left
 * null by the constructor, so a member that reads them can run only after they have been assigned.
 */
using Core.Lib.BaseClass;
using Core.Lib.IniParsing;
using Core.Lib.Interface;
using Core.Modules.DriveNavigation;
using CorePro.Modules.DriveNavigation.ViewModel;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace CorePro.Modules.DriveNavigation
{
    /// <summary>The module's construction: the services its Initialize and handlers use, from the container.</summary>
    [Module(ModuleName = nameof(DriveNavigationProModule))]
    public partial class DriveNavigationProModule
    {
        private readonly IRegionManager regionManager;
        private readonly IEventAggregator eventAggregator;
        private readonly IWorkSpaceManager workSpaceManager;
        private readonly IIniFileHandler iniFileHandler;
        /// <summary>
        /// Null after construction; assigned outside the constructor.
        /// </summary>
        private DriveNavigationManager driveNavigationManager;
        private DriveNavigationProViewModel driveNavigationViewModel;

        /// <summary>
        /// ModuleName and the base name both come from nameof, so they stay equal if the class is
        /// renamed.
        /// </summary>
        public DriveNavigationProModule(IUnityContainer container, IRegionManager regionManager, IEventAggregator eventAggregator,
            IWorkSpaceManager workSpaceManager, IIniFileHandler iniFileHandler)
            : base(container, nameof(DriveNavigationProModule))
        {
            this.regionManager = regionManager;
            this.eventAggregator = eventAggregator;
            this.workSpaceManager = workSpaceManager;
            this.iniFileHandler = iniFileHandler;
        }

        /// <summary>The container (the module registers its views and services in it).</summary>
        private IUnityContainer Unity => Container;
    }
}
