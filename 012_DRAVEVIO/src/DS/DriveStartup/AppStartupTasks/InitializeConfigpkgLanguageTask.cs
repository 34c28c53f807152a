/*
 * Loads the configuration-package language setting at startup, and releases its dependencies when
 * disposed. The constructor stores four injected dependencies. Execute passes the work to the
 * language service in one call. Dispose follows the standard disposable pattern: it disposes the
 * UI service and clears every field.
 */
using System;
using System.Runtime.CompilerServices;
using DRAVEVIO.Bootstrap;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DS.DriveStartup.AppStartupTasks
{
    public class InitializeConfigpkgLanguageTask : IStartupTask, IDisposable
    {
        private ConfigpkgDefaultLanguageChangedEvent _configpkgLanguageChangedEvent;
        private IConfigpkgLanguageService _configpkgLanguageService;
        private IEventAggregator _eventAggregator;
        private IUIService _uiService;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InitializeConfigpkgLanguageTask(
            IEventAggregator eventAggregator,
            IConfigpkgLanguageService configpkgLanguageService,
            ConfigpkgDefaultLanguageChangedEvent configpkgLanguageChangedEvent,
            IUIService uiServive)
        {
            _eventAggregator = eventAggregator;
            _configpkgLanguageService = configpkgLanguageService;
            _configpkgLanguageChangedEvent = configpkgLanguageChangedEvent;
            _uiService = uiServive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Passing true runs the branch that releases the injected objects. Suppressing
            // finalization afterwards keeps the runtime from finalizing the object again once
            // cleanup has already happened.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // Execute must run before Dispose, because Dispose sets this field to null and a later
            // call here would throw NullReferenceException.
            _configpkgLanguageService.LoadConfigpkgLanguageSetting();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // This task disposes a UI service it received from outside, so any other holder of
                // the same instance sees it disposed too. The null check makes a second Dispose
                // harmless, because the first call has already cleared the field.
                if(_uiService != null)
                    _uiService.Dispose();
                _uiService = null;
                _eventAggregator = null;
                _configpkgLanguageService = null;
                _configpkgLanguageChangedEvent = null;
            }
        }
    }
}
