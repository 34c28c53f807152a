/*
 * Keeps track of the application's current UI language. It gathers language items from the
 * injected sources, caches the full list and the default item, and applies a new default by
 * setting the Translator culture, publishing a language-changed event and running the registered
 * callbacks. A saved setting is applied through LoadApplicationLanguageSetting, which rebuilds an
 * item from the stored LCID. When the application closes without cancelling, the current default
 * is saved back. Dispose unsubscribes from the closing event and clears the cached fields.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.ResourcesLib;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

namespace DRAVEVIO.DriveStartup.Services
{
    public class ApplicationLanguageService:IApplicationLanguageService,IDisposable
    {
        /// <summary>
        /// Handle to update language after user changed language
        /// </summary>
        protected readonly ILanguageSettingsService m_languageSettingsService;
        /// <summary>
        /// Written to only in SetDefaultApplicationLanguage, to log each language change.
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;
        /// <summary>
        /// Cached all available application languages
        /// </summary>
        protected IEnumerable<IApplicationLanguageSourceItem> availableApplicationLanguages;
        /// <summary>
        /// Cached default application language
        /// </summary>
        protected IApplicationLanguageSourceItem defaultApplicationLanguage;
        /// <summary>
        /// Handle to after application closeing event
        /// </summary>
        protected ApplicationClosingEvent m_applicationClosingEvent;
        /// <summary>
        /// Handle to after language changed event
        /// </summary>
        protected ApplicationLanguageChangedEvent m_applicationLanguageChangedEvent;
        /// <summary>
        /// Cached application language Sources
        /// </summary>
        protected IEnumerable<IApplicationLanguageSource> m_applicationLanguageSources;
        /// <summary>
        /// Actions to be perfromed
        /// </summary>
        private readonly List<Action> m_actionsToPerformAfterLanguageChanged=new List<Action>();


        /// <summary>
        /// Used in the constructor to fetch the shared ApplicationClosingEvent.
        /// </summary>
        private readonly IEventAggregator m_eventAggregator;

        public ApplicationLanguageService(IEnumerable<IApplicationLanguageSource> applicationLanguageSources,
            IEventAggregator eventAggregator,
            ApplicationLanguageChangedEvent applicationLanguageChangedEvent,
            ILanguageSettingsService languageSettingsService,IDSLoggerManager loggerManager)
        {
            m_loggerManager=loggerManager;
            m_applicationLanguageSources = applicationLanguageSources;
            m_applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            m_eventAggregator = eventAggregator;
            m_languageSettingsService = languageSettingsService;
            //Get event refrence
            m_applicationClosingEvent = m_eventAggregator.GetEvent<ApplicationClosingEvent>();
            //Suscribe for application closing
            SuscribeToApplicationClosingEvent();
        }

        #region Disposal Methods

        /// <summary>
        /// Dispose has no guard flag, so it may run both explicitly and from here; each run only
        /// unsubscribes and nulls fields.
        /// </summary>
        ~ApplicationLanguageService()
        {
            Dispose();
        }

        public void Dispose()
        {
            // Unsubscribing first stops a later application close from saving through a service
            // whose fields are being cleared.
            UnSuscribeToApplicationClosingEvent();

            if (m_applicationLanguageChangedEvent != null)
            {
                // After Dispose, SetDefaultApplicationLanguage and the source queries cannot be
                // used, because they dereference these cleared fields.
                m_applicationLanguageChangedEvent = null;
            }

            if (m_applicationLanguageSources != null)
            {
                m_applicationLanguageSources = null;
            }

            availableApplicationLanguages = null;
            defaultApplicationLanguage = null;
        }
        #endregion
        /// <summary>
        /// Register an action
        /// </summary>
        public void RegisterActionToPerformAfterLanguageChanged(Action action)
        {
            //Null check
            if (action == null)
            {
                // Null actions are ignored; duplicates are not checked, so an action registered
                // twice runs twice per change.
                return;
            }
            //Add the action
            m_actionsToPerformAfterLanguageChanged.Add(action);
        }
        #region application closing event

        /// <summary>
        /// Event after application closing
        /// </summary>
        private void RegisterCultureInfo(ApplicationClosingEventArgument eventArgs)
        {
            // Cancel set means the close was aborted, so the language is saved only when the
            // application really closes.
            if (!eventArgs.Cancel)
            {
                this.SaveApplicationLanguageSetting();
            }
        }

        /// <summary>
        /// Suscribe to application closing event
        /// </summary>
        private void SuscribeToApplicationClosingEvent()
        {
            if (m_applicationClosingEvent != null)
            {
                // Subscribes with the same method group passed to Unsubscribe, so the removal
                // matches this subscription.
                m_applicationClosingEvent.Subscribe(RegisterCultureInfo);
            }
        }

        /// <summary>
        /// UnSuscribe To application closing event
        /// </summary>
        private void UnSuscribeToApplicationClosingEvent()
        {
            if (m_applicationClosingEvent != null)
            {
                m_applicationClosingEvent.Unsubscribe(RegisterCultureInfo);
            }
        }
        #endregion


        #region Protected Methods
        protected IEnumerable<IApplicationLanguageSourceItem> GetAvailableApplicationLanguagesFromSources()
        {
            IEnumerable<IApplicationLanguageSourceItem> res = null;
            // Flattens every source's items into one sequence. The sequence is lazy, so Count()
            // and every later enumeration call GetApplicationLanguageItems on each source again.
            var temp = m_applicationLanguageSources.SelectMany(l=>l.GetApplicationLanguageItems().ToList());
            if (temp == null || temp.Count() <= 0)
            {
                // With no items from any source, the list holds only the built-in default culture,
                // already flagged as application default.
                res = new List<IApplicationLanguageSourceItem>() {GetServiceDefualtApplicationLanguage()};
            }
            else
            {
                // Returns the lazy query itself, so a caller that caches it caches the query
                // rather than a fixed set of items.
                res = temp;
            }
            return res;
        }

        protected IApplicationLanguageSourceItem GetDefaultApplicationLanguageFromSources()
        {
            IApplicationLanguageSourceItem res = null;
            // Takes the first flagged item in source order; later flagged items are ignored.
            res=GetAvailableApplicationLanguagesFromSources().Where(q => q.IsApplicationDefault == true).
                FirstOrDefault();
            if (res == null)
            {
                // Used when no source flags a default, or when the list is only the built-in
                // fallback.
                res = GetServiceDefualtApplicationLanguage();
            }
            return res;
        }

        protected IApplicationLanguageSourceItem GetServiceDefualtApplicationLanguage()
        {
            // Each call creates a new instance, so reference comparisons against an earlier result
            // never match.
            return
                new ApplicationLanguageSourceItem(new ApplicationLanguage(LanguageHelper.GetDefaultCultureInfo(),
                    true));
        }
        #endregion
        #region public Methods

        public IApplicationLanguageSourceItem GetDefaultApplicationLanguage()
        {
            // Computed lazily once; afterwards only SetDefaultApplicationLanguage or Dispose
            // changes it.
            if (defaultApplicationLanguage == null)
            {
                defaultApplicationLanguage = GetDefaultApplicationLanguageFromSources();
            }
            return defaultApplicationLanguage;

        }

        public IEnumerable<IApplicationLanguageSource> ListApplicationLanguageSources()
        {
            return m_applicationLanguageSources;
        }

        public IEnumerable<IApplicationLanguageSourceItem> ListAvailableApplicationLanguages()
        {

            // The list is rebuilt only when it is missing or empty.
            if (availableApplicationLanguages == null || (availableApplicationLanguages.Count() <= 0))
            {
                availableApplicationLanguages = GetAvailableApplicationLanguagesFromSources();
            }

            // Flags are synchronised only after a default has been established by
            // GetDefaultApplicationLanguage or SetDefaultApplicationLanguage.
            if (defaultApplicationLanguage != null && availableApplicationLanguages != null && availableApplicationLanguages.Count() > 0)
            {
                //mark only default one true
                if (defaultApplicationLanguage != availableApplicationLanguages.ToList().Where(q => q.IsApplicationDefault == true).FirstOrDefault())
                {
                    // Interface operands are compared by reference. When the first flagged item is
                    // not the cached default object, every item's flag is set by LCID equality.
                    // For example, with default de-DE (1031) and items en-US (1033, flagged) and
                    // de-DE, en-US becomes false and de-DE true. Items without a CultureInfo keep
                    // their flag.
                    availableApplicationLanguages.Where(x => x.CultureInfo != null).ToList().ForEach(a => a.ApplicationLanguage.IsApplicationDefault = defaultApplicationLanguage.CultureInfo.LCID == a.CultureInfo.LCID);
                }
            }
            return availableApplicationLanguages;
        }

        public void LoadApplicationLanguageSetting()
        {
            LanguageSettingsDTO settings = null;
            // A null result or a missing language means nothing usable was saved, so the current
            // default is left unchanged.
            settings = m_languageSettingsService.LoadLanguageSettings();
            if (settings == null || settings.DefaultApplicationLanguage == null)
            {
                return;
            }
            // Goes through the DTO overload, so loading fires the same event and actions as a user
            // change.
            SetDefaultApplicationLanguage(settings.DefaultApplicationLanguage);
        }

        public void SaveApplicationLanguageSetting()
        {
            // GetDefaultApplicationLanguage computes a default from the sources if none was set,
            // so a value is always saved.
            m_languageSettingsService.SaveApplicationLanguageSettings(new ApplicationLanguageSettingsItemDTO(
                GetDefaultApplicationLanguage()));
        }

        public IApplicationLanguageSourceItem SetDefaultApplicationLanguage(
            IApplicationLanguageSourceItem applicationLanguageSourceItem)
        {
            // Rejected input returns null without changing the default, publishing or running
            // actions.
            if (applicationLanguageSourceItem == null || applicationLanguageSourceItem.CultureInfo == null)
            {
                return null;
            }

            m_loggerManager.LogInformation(string.Format(TextFileLogging.ApplicationLanguage.TempTxtChangedApplicationLanguageLogMessage, applicationLanguageSourceItem.Name));

            //Set in default variable 
            this.defaultApplicationLanguage = applicationLanguageSourceItem;
            // The Translator culture is switched before publishing, so event subscribers and
            // actions already see the new culture.
            Translator.CurrentCultureInfo = applicationLanguageSourceItem.CultureInfo;

            // The steps run in this order: cache, Translator, event, then the registered actions
            // in registration order. An exception in one action stops the remaining ones.
            m_applicationLanguageChangedEvent.Publish(new ApplicationLanguageChangedEventArgument(applicationLanguageSourceItem));

            //Perform action after language changed
            m_actionsToPerformAfterLanguageChanged.ForEach(action => action());

            // Returns the same object that was passed in.
            return this.defaultApplicationLanguage;
        }

        public IApplicationLanguageSourceItem SetDefaultApplicationLanguage(
            ApplicationLanguageSettingsItemDTO applicationLanguageSettingsItem)
        {
            ApplicationLanguageSourceItem languageSource = null;
            ApplicationLanguage language = null;
            try
            {
                // CultureInfo.GetCultureInfo throws for an LCID it does not know, and a null DTO
                // also throws here. For example, LCID 1031 yields de-DE with the stored Name and
                // DisplayName.
                language = new ApplicationLanguage(CultureInfo.GetCultureInfo(applicationLanguageSettingsItem.LCID),
                        applicationLanguageSettingsItem.Name,applicationLanguageSettingsItem.DisplayName,
                        true);
            }
            catch
            {
                // Any failure falls back to the helper's default culture, and the stored names are
                // dropped.
                language = new ApplicationLanguage(LanguageHelper.GetDefaultCultureInfo(), true);
            }
            languageSource = new ApplicationLanguageSourceItem(language);
            // Delegates to the item overload, so logging, the Translator update, the event and the
            // actions happen there.
            return this.SetDefaultApplicationLanguage(languageSource);
        }

        #endregion
    }

}
