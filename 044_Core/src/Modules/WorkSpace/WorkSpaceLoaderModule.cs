/*
 * Builds the startup view of the workspace once the module loads. It first tries to open a
 * parameter browser for the active drive, then restores the default workspace layout, and then
 * publishes a normal font size. The parameter browser opens only in Entry mode, and only for an
 * active drive whose user is authenticated. Its state is created by the injected factory and
 * serialized before the workspace manager receives it.
 */
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Modules.ParameterBrowser;
using Core.Utils;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Runtime.CompilerServices;
using Core.Events;

namespace Core.Modules.WorkSpace
{
    [Module(ModuleName = "WorkSpaceLoaderModule")]
    public class WorkSpaceLoaderModule : IModule
    {
        private readonly IDriveService driveService;
        private readonly IEventAggregator eventAggregator;
        private readonly IParameterBrowserStateFactory parameterBrowserStateFactory;
        private readonly IWorkSpaceLoader workSpaceLoader;
        private readonly IWorkSpaceManager workSpaceManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkSpaceLoaderModule(IWorkSpaceLoader workSpaceLoader,
            IDriveService driveService,
            IWorkSpaceManager workSpaceManager,
            IEventAggregator eventAggregator,
            IParameterBrowserStateFactory parameterBrowserStateFactory)
        {
            this.workSpaceLoader = workSpaceLoader;
            this.driveService = driveService;
            this.eventAggregator = eventAggregator;
            this.parameterBrowserStateFactory = parameterBrowserStateFactory;
            this.workSpaceManager = workSpaceManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            // The parameter browser is launched before the default layout is restored. The restore
            // is skipped while InstanceContainer.IsClosing is set, but the font size event is
            // published in either case.
            LaunchParameterBrowser();
            if (!InstanceContainer.IsClosing)
            {
                workSpaceLoader.RestoreDefault();
            }
            eventAggregator.GetEvent<FontSizeChangingEventArgs>().Publish(FontSizeEnum.Normal);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LaunchParameterBrowser()
        {
            // In any application mode other than Entry, the method returns without launching a
            // view.
            if (FactoryInstanceContainer.ApplicationMode != DriveUserVersion.Entry) return;

            var activeDrive = driveService.GetActiveDrive();
            // When no drive is active, or its user is not authenticated, the method returns before
            // any state is built.
            if (activeDrive == null) return;
            if (!activeDrive.IsUserAuthenticated) return;
            var parameterBrowserState = parameterBrowserStateFactory.Create(activeDrive.Name,
                activeDrive.Channel,
                activeDrive.DriveNode);
            // A null state from the factory also ends the launch without opening a view.
            if (parameterBrowserState == null) return;

            // The view receives its state as serialized text, with the drive name passed as the
            // last argument.
            var serializedState = ClassSerializer.Serialize(parameterBrowserState);
            workSpaceManager.LaunchModuleView("ParameterBrowserModuleV2",
                                serializedState,
                                activeDrive.Name);
        }
    }
}
