/*
 * Startup task that, when run, subscribes to the config package's default-language-changed event
 * with a handler that takes no action, keeping the injected services in readonly fields.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.StepDesigner.AppStartupTasks
{
    [ExecutionOrder(Order = 0)]
    public class ConfigpkgLanguageChangeTask : IStartupTask
    {
        public ProjectLoadedEvent Event;
        private readonly ConfigpkgDefaultLanguageChangedEvent _configpkgDefaultLanguageChangedEvent;
        private readonly IConfigpkgLanguageService _configpkgLanguageService;
        private readonly ConfigpkgLanguageSourceChangedEvent _configpkgLanguageSourceChangedEvent;
        private readonly IEventAggregator _eventAggregator;
        private readonly IUIService _uiService;
        private readonly IUserInputService _userInputService;

        /// <summary>
        /// The two event objects are received as constructor arguments rather than looked up
        /// through the aggregator.
        /// </summary>
        public ConfigpkgLanguageChangeTask(IEventAggregator eventAggregator,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent,
            IUIService uiServive,
            IUserInputService userInputService)
        {
            _eventAggregator = eventAggregator;
            _configpkgLanguageService = configpkgLanguageService;
            _configpkgDefaultLanguageChangedEvent = configpkgLanguageChangedEvent;
            _configpkgLanguageSourceChangedEvent = configpkgLanguageSourceChangedEvent;
            _uiService = uiServive;
            _userInputService = userInputService;
        }

        public void Execute()
        {
            // Passing true as keepSubscriberReferenceAlive makes Prism hold a strong reference, so
            // the lambda is not collected even though nothing else references it; UIThread
            // dispatches each notification to the UI thread.
            _configpkgDefaultLanguageChangedEvent.Subscribe((pi) => { }, ThreadOption.UIThread, true);
        }
    }
}
