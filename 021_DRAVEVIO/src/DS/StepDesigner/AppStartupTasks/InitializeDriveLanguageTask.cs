/*
 * Startup task that makes the drive language service load its language settings. Its shape matches
 * the configuration-package language task: dependencies come in through the constructor and are
 * kept in readonly fields. Execute makes a single call to the drive language service and holds no
 * state between calls.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    using DRAVEVIO.DriveStartup.Services.Api.Drive;

    /// <summary>
    /// Execution order 0, the same value as the other startup tasks in this document.
    /// </summary>
    [ExecutionOrder(Order = 0)]
    public class InitializeDriveLanguageTask : IStartupTask

    {
        #region Public Members

        /// <summary>
        ///     Event
        /// </summary>
        public ProjectLoadedEvent Event;

        /// <summary>
        ///     Initializes a new instance of the <see cref="InitializeDriveLanguageTask" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator</param>
        /// <param name="driveConnector">Drive connector.</param>
        /// <param name="driveLanguageService"> Drive Language Service</param>
        /// <param name="driveLanguageChangedEvent"> Drive Language Changed Event</param>
        /// <param name="uiServive">UI service.</param>
        public InitializeDriveLanguageTask(
            IEventAggregator eventAggregator,
            IDriveConnectivityService driveConnector,
            IDriveLanguageService driveLanguageService,
            DriveDefaultLanguageChangedEvent driveLanguageChangedEvent, IUIService uiServive)
        {

            // Each dependency is stored without a null check, so a null language service only
            // shows up as an exception when Execute runs.
            this.driveLanguageChangedEvent     = driveLanguageChangedEvent;
            this.driveConnector                = driveConnector;
            this.driveLanguageService          = driveLanguageService;
            this.eventAggregator               = eventAggregator;
            this.uiService                     = uiServive;
           
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Set only in the constructor. The readonly modifier stops the task from swapping them out
        /// later.
        /// </summary>
        private readonly IDriveConnectivityService              driveConnector;
        private readonly DriveDefaultLanguageChangedEvent       driveLanguageChangedEvent;
        private readonly IDriveLanguageService       driveLanguageService;


        private readonly IEventAggregator            eventAggregator;
        private readonly IUIService                  uiService;
        #endregion

        #region IStartupTask

        /// <summary>
        ///     Executes the task.
        /// </summary>
        public void Execute()
        {
            // Any failure inside the service is not caught here and propagates to the caller of
            // Execute.
            driveLanguageService.LoadDriveLanguageSettings();
        }

        #endregion

       

    }

}
