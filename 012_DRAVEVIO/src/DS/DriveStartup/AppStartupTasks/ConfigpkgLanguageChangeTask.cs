/*
 * Registers a subscription to ConfigpkgDefaultLanguageChangedEvent when the startup sequence runs
 * this task. The constructor only stores the injected event and services. Execute then subscribes
 * a handler to the event. Passing true as the last Subscribe argument makes Prism keep a strong
 * reference to the handler, so the subscription outlives any reference to this task.
 */
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    [ExecutionOrder(Order = 0)]
    public class ConfigpkgLanguageChangeTask : IStartupTask
    {
        public ProjectLoadedEvent Event;

        #region Constructor and public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigpkgLanguageChangeTask(IEventAggregator eventAggregator, IConfigpkgLanguageService configpkgLanguageService, ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent, IUIService uiServive, IUserInputService userInputService)
        {
            this.eventAggregator = eventAggregator;
            this.configpkgLanguageChangedEvent = configpkgLanguageChangedEvent;
            this.uiServive = uiServive;
            this.configpkgLanguageService = configpkgLanguageService;
            this.userInputService = userInputService;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // ThreadOption.UIThread makes Prism deliver each publish through the UI thread's
            // synchronization context, so the handler may work with controls. Each call to Execute
            // adds another subscription rather than replacing the earlier one.
            configpkgLanguageChangedEvent.Subscribe(argument => { }, ThreadOption.UIThread, true);
        }

        #endregion Constructor and public methods

        #region Non-public data

        private readonly ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent;

        private readonly IConfigpkgLanguageService configpkgLanguageService;

        private readonly IEventAggregator eventAggregator;

        private readonly IUIService uiServive;

        private readonly IUserInputService userInputService;

        #endregion
    }
}
