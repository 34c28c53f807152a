using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Unity;

namespace DCS880_Assistant
{
    /// <summary>
    /// The module's services, handed in by the container that creates it (written from the members
    /// Initialize, InitDashboard, GetOpenDrive and ActivateWindow use).
    /// </summary>
    public partial class DCS880_AssistantModule
    {
        private readonly IServer eventAggregator;
        private readonly IDriveService container;
        private readonly IUnityContainer regionManager;
        private readonly IMenuBar ModuleMenubar;
        private readonly IDriveNavigationRegisterCallback DriveList;
        private readonly IWindowManager ViewFrame;
        private bool isLocalDrive;

        public DCS880_AssistantModule(IUnityContainer unityContainer, IServer server, IDriveService driveService,
            IMenuBar menuBar, IDriveNavigationRegisterCallback driveNavigation, IWindowManager windowManager)
            : base(unityContainer, "DCS880_AssistantModule")
        {
            eventAggregator = server;
            container = driveService;
            regionManager = unityContainer;
            ModuleMenubar = menuBar;
            DriveList = driveNavigation;
            ViewFrame = windowManager;
        }
    }
}
