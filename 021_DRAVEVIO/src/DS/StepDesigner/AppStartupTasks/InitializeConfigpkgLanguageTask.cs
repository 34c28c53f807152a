/*
 * Startup task that makes the configuration-package language service load its stored language
 * setting. The constructor takes its collaborators by injection and keeps them in readonly fields.
 * Execute then makes one call to the language service and returns, so any loading, defaulting or
 * error handling happens inside that service. The task keeps no state of its own beyond the
 * references it was given.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    using DRAVEVIO.DriveStartup.Services.Api.Drive;

    /// <summary>
    /// Gives the task execution order 0, the same value that the drive-language and views startup
    /// tasks in this document carry.
    /// </summary>
    [ExecutionOrder(Order = 0)]
    public class InitializeConfigpkgLanguageTask : IStartupTask

    {
        #region Public Members

        /// <summary>
        ///     Event
        /// </summary>
        public ProjectLoadedEvent Event;

        /// <summary>
        ///     Initializes a new instance of the <see cref="InitializeConfigpkgLanguageTask" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator</param>
        /// <param name="driveConnector">Drive connector.</param>
        /// <param name="configpkgLanguageService"> Configpkg Language Service</param>
        /// <param name="configpkgLanguageChangedEvent"> Configpkg Language Changed Event</param>
        /// <param name="configpkgLanguageSourceChangedEvent"> Configpkg Language Source Changed Event</param>
        /// <param name="uiServive">UI service.</param>
        public InitializeConfigpkgLanguageTask(
            IEventAggregator eventAggregator,
            IDriveConnectivityService driveConnector,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent, IUIService uiServive)
        {
            // Arguments are stored as given with no null check, so a null language service would
            // only fail later, when Execute dereferences it.
            this.configpkgLanguageChangedEvent = configpkgLanguageChangedEvent;
            this.configpkgLanguageSourceChangedEvent = configpkgLanguageSourceChangedEvent;
            this.driveConnector                 = driveConnector;
            this.configpkgLanguageService       = configpkgLanguageService;
            this.eventAggregator                = eventAggregator;
            this.uiService                      = uiServive;
           
        }

        #endregion

        #region Private Members
        /// <summary>
        /// Readonly references, assigned once in the constructor and never replaced afterwards.
        /// </summary>
        private readonly ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent;
        private readonly IConfigpkgLanguageService configpkgLanguageService;
        private readonly ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent;
        private readonly IDriveConnectivityService driveConnector;

        private readonly IEventAggregator  eventAggregator;
        private readonly IUIService        uiService;
        #endregion

        #region IStartupTask

        /// <summary>
        ///     Executes the task.
        /// </summary>
        public void Execute()
        {
            // All work is handed to the service. Nothing is returned or caught here, so an
            // exception thrown while loading propagates to whatever runs the startup tasks.
            configpkgLanguageService.LoadConfigpkgLanguageSetting();
        }

        #endregion

    
       
    }

   
  
}
