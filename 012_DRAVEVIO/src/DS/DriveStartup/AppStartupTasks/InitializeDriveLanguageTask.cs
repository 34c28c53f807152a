/*
 * Loads the drive language settings as a startup task marked with execution order 0.0. The
 * constructor keeps its injected services in readonly fields. Execute hands the whole job to the
 * drive language service in one synchronous call.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = 0.0d)]
    public class InitializeDriveLanguageTask : IStartupTask
    {
        private readonly IDriveConnectivityService _driveConnector;
        private readonly IDriveLanguageService _driveLanguageService;
        public ProjectLoadedEvent Event;
        private readonly DriveDefaultLanguageChangedEvent _driveLanguageChangedEvent;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIService _uiService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InitializeDriveLanguageTask(IEventAggregator eventAggregator,
            IDriveConnectivityService driveConnector,
            IDriveLanguageService driveLanguageService,
            DriveDefaultLanguageChangedEvent driveLanguageChangedEvent,
            IUIService uiServive)
        {
            // The dependencies are stored without null checks. A null language service is only
            // noticed when Execute calls it, and readonly fields cannot be replaced after
            // construction.
            _eventAggregator = eventAggregator;
            _driveConnector = driveConnector;
            _driveLanguageChangedEvent = driveLanguageChangedEvent;
            _uiService = uiServive;
            _driveLanguageService = driveLanguageService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // Nothing is caught here, so any exception from loading the settings goes straight to
            // whatever runs the startup tasks.
            _driveLanguageService.LoadDriveLanguageSettings();
        }
    }
}
