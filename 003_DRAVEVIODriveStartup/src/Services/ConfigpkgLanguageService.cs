/*
 * Tracks which language a configuration package is being worked in and which language is its
 * default. Candidate languages come from a set of injected language sources plus one current
 * working source. Changing the working source, the working language or the default each publishes
 * its own Prism event. Adding or removing items clears a cached language list, so the next listing
 * re-reads the current source. A project load tries to switch the working language to the default,
 * a non-cancelled application close saves the default, and a new US English item is the fallback
 * whenever no language can be found.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Events;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ProjectInfo = DRAVEVIO.DriveStartup.WizardEngine.ProjectInfo;

namespace DRAVEVIO.DriveStartup.Services
{
    /// <summary>
    /// Dispose must be called to drop the event subscriptions, because the project-loaded
    /// subscription holds a strong reference to this service.
    /// </summary>
    public class ConfigpkgLanguageService : IConfigpkgLanguageService, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        protected readonly ILanguageSettingsService languageSettingsService;

        protected readonly IDSLoggerManager m_loggerManager;

        /// <summary>
        /// Culture id used to build the fallback English item, and returned as is by
        /// GetCurrentWorkingLanguage when no culture can be resolved.
        /// </summary>
        protected readonly string serviceDefualtLanguageId;

        /// <summary>
        /// Null means stale: it is cleared whenever the working source is replaced or gains or
        /// loses an item, and refilled by ListAvailableConfigpkgLanguages.
        /// </summary>
        protected IEnumerable<IConfigpkgLanguageSourceItem> availableConfigpkgLanguagesCache;

        /// <summary>
        /// Can become null when SetCurrentWorkingLanguageSource switches to a source with no items,
        /// because FirstOrDefault then yields null.
        /// </summary>
        protected IConfigpkgLanguageSourceItem configpkgCurrentWorkingLanguage;

        /// <summary>
        /// Filled lazily by GetDefaultConfigpkgLanguage or set by SetDefaultConfigpkgLanguage; code
        /// that reads the field directly relies on one of these having run first.
        /// </summary>
        protected IConfigpkgLanguageSourceItem configpkgDefaultLanguage;

        protected ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent;

        protected ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent;

        protected IEnumerable<IConfigpkgLanguageSource> configpkgLanguageSources;

        protected ConfigpkgWorkingLanguageChangedEvent configpkgWorkingLanguageChangedEvent;

        protected IConfigpkgLanguageSource currentWorkingLanguageSource;

        protected ApplicationClosingEvent m_applicationClosingEvent;

        protected ProjectLoadedEvent m_projectLoadedEvent;

        public ConfigpkgLanguageService(IEnumerable<IConfigpkgLanguageSource> configpkgLanguageSources,
            IEventAggregator eventAggregator,
            ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent,
            ConfigpkgWorkingLanguageChangedEvent configpkgWorkingLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent,
            ILanguageSettingsService languageSettingsService,
            IDSLoggerManager loggerManager)
        {
            this.serviceDefualtLanguageId = "en-us";
            this.m_loggerManager = loggerManager;
            this.configpkgLanguageSources = configpkgLanguageSources;
            this.configpkgDefaultLanguageChangedEvent = configpkgDefaultLanguageChangedEvent;
            this.configpkgWorkingLanguageChangedEvent = configpkgWorkingLanguageChangedEvent;
            this.configpkgLanguageSourceChangedEvent = configpkgLanguageSourceChangedEvent;
            this._eventAggregator = eventAggregator;
            this.languageSettingsService = languageSettingsService;

            // The working language starts as a freshly built English item rather than one taken
            // from the source, so later checks match it against source items only by enum.
            this.currentWorkingLanguageSource = new DefaultConfigpkgLanguagesSource();
            this.configpkgCurrentWorkingLanguage = GetServiceDefualtConfigpkgLanguage();

            m_applicationClosingEvent = _eventAggregator.GetEvent<ApplicationClosingEvent>();
            m_applicationClosingEvent.Subscribe(OnApplicationClosing);
            m_projectLoadedEvent = _eventAggregator.GetEvent<ProjectLoadedEvent>();
            // PublisherThread runs the handler synchronously on the publishing thread, and the
            // final true keeps a strong reference to the subscriber.
            m_projectLoadedEvent.Subscribe(OnProjectLoaded, ThreadOption.PublisherThread, true);
            // Each construction overwrites this static, so it always points to the most recently
            // built service.
            Instance = this;
        }

        public static IConfigpkgLanguageService Instance { get; protected set; }

        public void Dispose()
        {
            if (m_applicationClosingEvent != null)
            {
                m_applicationClosingEvent.Unsubscribe(OnApplicationClosing);
            }
            if (m_projectLoadedEvent != null)
            {
                m_projectLoadedEvent.Unsubscribe(OnProjectLoaded);
            }

            // After these fields are cleared, members that dereference them throw
            // NullReferenceException, so the service is unusable once disposed.
            this.configpkgDefaultLanguage = null;
            this.configpkgCurrentWorkingLanguage = null;
            this.availableConfigpkgLanguagesCache = null;
            this.configpkgLanguageSources = null;
            this.configpkgWorkingLanguageChangedEvent = null;
            this.configpkgDefaultLanguageChangedEvent = null;
            this.configpkgLanguageSourceChangedEvent = null;
            this.currentWorkingLanguageSource = null;
        }

        private void OnApplicationClosing(ApplicationClosingEventArgument a)
        {
            // A vetoed close saves nothing; the default is saved on a later close that is not
            // cancelled.
            if (a.Cancel == true) return;

            this.SaveConfigpkgLanguageSetting();
        }

        private void OnProjectLoaded(ProjectInfo a)
        {
            this.ProjectChanged();
        }

        public bool IsCurrentPackageMultilanguage
        {
            get => currentWorkingLanguageSource.IsMultilanguageSource;
        }

        public IConfigpkgLanguageSourceItem AddConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem)
        {
            // The working language is not re-checked here; only the cache and subscribers learn of
            // the new item.
            currentWorkingLanguageSource.Add(configpkgLangaugeSourceItem);
            this.availableConfigpkgLanguagesCache = null;

            configpkgLanguageSourceChangedEvent.Publish(new ConfigpkgLanguageSourceChangedEventArgument(this.currentWorkingLanguageSource));

            return configpkgLangaugeSourceItem;
        }

        public IConfigpkgLanguageSource ClearCurrentWorkingLanguageSource()
        {
            // The replacement goes through SetCurrentWorkingLanguageSource, so the working
            // language is kept or re-picked by that method's rules.
            return this.SetCurrentWorkingLanguageSource(new StepDefinitionFileConfigpkgLanguagesSource());
        }

        public IConfigpkgLanguageSourceItem GetCurrentWorkingConfigpkgLanguage()
        {
            return this.configpkgCurrentWorkingLanguage;
        }

        public string GetCurrentWorkingLanguage()
        {
            // Falls back in three steps: the working item, then a new English item, then the raw
            // id. CultureInfo normalises the name, so "de-de" gives "de-DE", but an unknown id
            // throws CultureNotFoundException and yields "en-us" in lower case.
            try
            {
                IConfigpkgLanguageSourceItem configpkg = this.GetCurrentWorkingConfigpkgLanguage();

                if (configpkg == null)
                {
                    configpkg = this.GetServiceDefualtConfigpkgLanguage();
                }

                if (configpkg == null)
                {
                    return serviceDefualtLanguageId;
                }

                return new CultureInfo(configpkg.LanguageId).Name;
            }
            catch
            {
                return serviceDefualtLanguageId;
            }
        }

        public IConfigpkgLanguageSource GetCurrentWorkingLanguageSource()
        {
            return this.currentWorkingLanguageSource;
        }

        public IConfigpkgLanguageSourceItem GetDefaultConfigpkgLanguage()
        {
            // Resolved once from all sources; later changes to the sources do not refresh it until
            // SetDefaultConfigpkgLanguage replaces it.
            if (this.configpkgDefaultLanguage == null)
            {
                this.configpkgDefaultLanguage = this.GetDefaultConfigpkgLanguageFromSources();
            }
            return this.configpkgDefaultLanguage;
        }

        public IEnumerable<IConfigpkgLanguageSourceItem> ListAllPossibleConfigpkgLanguages()
        {
            // Union of every injected source, deduplicated by language enum.
            return this.GetAvailableConfigpkgLanguagesFromSources();
        }

        public IEnumerable<IConfigpkgLanguageSourceItem> ListAvailableConfigpkgLanguages()
        {
            // An empty cache counts as stale too, but the refill never returns null or empty
            // because it falls back to a one-item English list.
            if (this.availableConfigpkgLanguagesCache == null || this.availableConfigpkgLanguagesCache.Count() <= 0)
            {
                this.availableConfigpkgLanguagesCache = this.GetAvailableConfigpkgLanguagesFromCurrentSource();
            }

            // Reads the field, not the getter, so flags are only rewritten once a default has been
            // resolved or set.
            if (this.configpkgDefaultLanguage != null && this.availableConfigpkgLanguagesCache != null
                && this.availableConfigpkgLanguagesCache.Count() > 0)
            {
                // The != compares references, so a different object with the same enum still
                // triggers the rewrite. For example, with default German and cache
                // [English(flagged), German], English is unflagged and German flagged.
                if (this.configpkgDefaultLanguage != this.availableConfigpkgLanguagesCache.ToList().Where(q => { return q.IsConfigpkgDefault; }).FirstOrDefault())
                {
                    this.availableConfigpkgLanguagesCache.ToList()
                        .ForEach(a => { a.ConfigpkgLanguage.IsConfigpkgDefault = this.configpkgDefaultLanguage.ConfigpkgLanguageEnum == a.ConfigpkgLanguageEnum; });
                }
            }

            return this.availableConfigpkgLanguagesCache;
        }

        public IEnumerable<IConfigpkgLanguageSource> ListConfigpkgLanguageSources()
        {
            return this.configpkgLanguageSources;
        }

        public void LoadConfigpkgLanguageSetting()
        {
            var setting = this.languageSettingsService.LoadLanguageSettings();

            if (setting != null && setting.DefaultConfigpkgLanguage != null)
            {
                this.SetDefaultConfigpkgLanguage(setting.DefaultConfigpkgLanguage);
            }
        }

        public void ProjectChanged()
        {
            // Resolves the default lazily when it has not been set or loaded yet. English is
            // skipped because the working language already starts as the US English fallback.
            if (this.GetDefaultConfigpkgLanguage().ConfigpkgLanguageEnum != ConfigpkgLanguageEnum.English
                && this.ListAvailableConfigpkgLanguages().Any(a => { return a.ConfigpkgLanguageEnum == this.configpkgDefaultLanguage.ConfigpkgLanguageEnum; }))
            {
                this.SetCurrentWorkingConfigpkgLanguage(this.configpkgDefaultLanguage);
            }
        }

        public IConfigpkgLanguageSourceItem RemoveConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem)
        {
            this.currentWorkingLanguageSource.Remove(configpkgLangaugeSourceItem);
            // Cleared for the same reason as in AddConfigpkgLanguage, so the next listing re-reads
            // the source.
            this.availableConfigpkgLanguagesCache = null;

            configpkgLanguageSourceChangedEvent.Publish(new ConfigpkgLanguageSourceChangedEventArgument(this.currentWorkingLanguageSource));

            return configpkgLangaugeSourceItem;
        }

        public IConfigpkgLanguageSource ResetCurrentWorkingLanguageSourceToDefault()
        {
            return this.SetCurrentWorkingLanguageSource(new DefaultConfigpkgLanguagesSource());
        }

        public void SaveConfigpkgLanguageSetting()
        {
            // Goes through the getter, so a close saves a default resolved from the sources even
            // if none was ever chosen.
            this.languageSettingsService.SaveConfigpkgLanguageSettings(new ConfigpkgLanguageSettingsItemDTO(this.GetDefaultConfigpkgLanguage()));
        }

        public IConfigpkgLanguageSourceItem SetCurrentWorkingConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem)
        {
            // A null argument throws here on Name, before any state changes or events are
            // published.
            this.m_loggerManager.LogInformation(string.Format("Setting Current Working Language to: {0}", configpkgLangaugeSourceItem.Name));

            this.configpkgCurrentWorkingLanguage = configpkgLangaugeSourceItem;

            this.configpkgWorkingLanguageChangedEvent.Publish(new ConfigpkgLanguageChangedEventArgument(this.configpkgCurrentWorkingLanguage));

            return configpkgLangaugeSourceItem;
        }

        public IConfigpkgLanguageSource SetCurrentWorkingLanguageSource(IConfigpkgLanguageSource configpkgLanguageSource)
        {
            this.currentWorkingLanguageSource = configpkgLanguageSource;
            this.availableConfigpkgLanguagesCache = null;

            // The working language is kept when the new source has one with the same enum.
            // Otherwise it becomes the first flagged default, then the first item, then null for
            // an empty source. Example: working English, new source [French, German(flagged)]
            // gives German.
            if (this.configpkgCurrentWorkingLanguage == null
                || !configpkgLanguageSource.GetConfigpkgLanguageItems().Any(a => { return a.ConfigpkgLanguageEnum == this.configpkgCurrentWorkingLanguage.ConfigpkgLanguageEnum; }))
            {
                if (configpkgLanguageSource.GetConfigpkgLanguageItems().Any(a => { return a.IsConfigpkgDefault; }))
                {
                    this.configpkgCurrentWorkingLanguage = configpkgLanguageSource.GetConfigpkgLanguageItems()
                        .Where(a => { return a.IsConfigpkgDefault; })
                        .FirstOrDefault();
                }
                else
                {
                    this.configpkgCurrentWorkingLanguage = configpkgLanguageSource.GetConfigpkgLanguageItems().FirstOrDefault();
                }
            }

            // Only the source-changed event is published here, even when the working language was
            // re-picked above.
            this.configpkgLanguageSourceChangedEvent.Publish(new ConfigpkgLanguageSourceChangedEventArgument(configpkgLanguageSource));

            return configpkgLanguageSource;
        }

        public IConfigpkgLanguageSourceItem SetDefaultConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLanguageSourceItem)
        {
            // The default is stored and announced before the working language is reconciled, so
            // default-changed subscribers still see the old working language.
            this.configpkgDefaultLanguage = configpkgLanguageSourceItem;
            this.m_loggerManager.LogInformation(string.Format("Setting Current Working Language to Default language as {0} not found in current configpkg", configpkgLanguageSourceItem.Name));
            this.configpkgDefaultLanguageChangedEvent.Publish(new ConfigpkgLanguageChangedEventArgument(configpkgLanguageSourceItem));

            // A working language left null by an empty language source is set here as well.
            if (this.configpkgCurrentWorkingLanguage == null
                || this.configpkgCurrentWorkingLanguage.ConfigpkgLanguageEnum != configpkgLanguageSourceItem.ConfigpkgLanguageEnum)
            {
                // Checked against the current source's list, which is the single English item when
                // the source is empty. Example: default Spanish with source [English, Spanish]
                // selects the passed Spanish item; with [English] a new English item is used.
                if (this.ListAvailableConfigpkgLanguages().Any(q => { return q.ConfigpkgLanguageEnum == configpkgLanguageSourceItem.ConfigpkgLanguageEnum; }))
                {
                    this.SetCurrentWorkingConfigpkgLanguage(configpkgLanguageSourceItem);
                }
                else
                {
                    this.SetCurrentWorkingConfigpkgLanguage(this.GetServiceDefualtConfigpkgLanguage());
                }
            }

            return this.configpkgDefaultLanguage;
        }

        /// <summary>
        /// Set Configpkg Default Language; this call does not set the current working language source.
        /// </summary>
        public IConfigpkgLanguageSourceItem SetDefaultConfigpkgLanguage(ConfigpkgLanguageSettingsItemDTO configpkgLanguageSettingsItem)
        {
            // Builds a new item from the stored settings, taking its culture name and native name
            // from the culture found for the stored LanguageId.
            var uiCulture = LanguageHelper.GetCultureInfoById(configpkgLanguageSettingsItem.LanguageId);
            var configpkgLanguageSourceItem = new ConfigpkgLanguageSourceItem(new ConfigpkgLanguage(configpkgLanguageSettingsItem.ConfigpkgLanguageEnum, uiCulture.Name, uiCulture.NativeName, true, configpkgLanguageSettingsItem.LanguageId));

            // The cast picks the interface overload, so the call goes to the method above rather
            // than back into this one.
            return this.SetDefaultConfigpkgLanguage((IConfigpkgLanguageSourceItem)configpkgLanguageSourceItem);
        }

        protected IEnumerable<IConfigpkgLanguageSourceItem> GetAvailableConfigpkgLanguagesFromCurrentSource()
        {
            var tempReturn = this.currentWorkingLanguageSource.GetConfigpkgLanguageItems();
            // A null or empty source gives a one-item English list, so callers never see an empty
            // result.
            if (tempReturn == null || tempReturn.Count() <= 0)
            {
                tempReturn = new List<IConfigpkgLanguageSourceItem> { this.GetServiceDefualtConfigpkgLanguage() };
            }
            return tempReturn;
        }

        protected IEnumerable<IConfigpkgLanguageSourceItem> GetAvailableConfigpkgLanguagesFromSources()
        {
            // The query is deferred, so Count() and every later enumeration re-run it. Distinct
            // keeps the first item per enum in source order: A [English, French], B [French,
            // German] gives English, French from A, German.
            var tempReturn = this.configpkgLanguageSources.SelectMany(l => l.GetConfigpkgLanguageItems()).Distinct(new ConfigpkgLanguageSourceItemComparer());
            if (tempReturn == null || tempReturn.Count() <= 0)
            {
                tempReturn = new List<IConfigpkgLanguageSourceItem> { this.GetServiceDefualtConfigpkgLanguage() };
            }
            return tempReturn;
        }

        protected IConfigpkgLanguageSourceItem GetDefaultConfigpkgLanguageFromSources()
        {
            IConfigpkgLanguageSourceItem tempReturn = null;

            // Because duplicates are dropped first, a default flag set only on a later duplicate
            // is lost, and the English fallback may be used instead.
            tempReturn = this.GetAvailableConfigpkgLanguagesFromSources().Where(q => { return q.IsConfigpkgDefault; }).FirstOrDefault();

            if (tempReturn == null)
            {
                tempReturn = this.GetServiceDefualtConfigpkgLanguage();
            }

            return tempReturn;
        }

        protected IConfigpkgLanguageSourceItem GetServiceDefualtConfigpkgLanguage()
        {
            // Each call builds a new object, so two results are never reference-equal and must be
            // compared by enum.
            var uiCulture = LanguageHelper.GetCultureInfoById(this.serviceDefualtLanguageId);
            return new ConfigpkgLanguageSourceItem(new ConfigpkgLanguage(ConfigpkgLanguageEnum.English, uiCulture.Name, "English", true, uiCulture.Name));
        }

        /// <summary>
        /// Items count as equal when their language enums match; names and culture ids are ignored.
        /// </summary>
        protected class ConfigpkgLanguageSourceItemComparer : IEqualityComparer<IConfigpkgLanguageSourceItem>
        {
            public bool Equals(IConfigpkgLanguageSourceItem x, IConfigpkgLanguageSourceItem y)
            {
                return x.ConfigpkgLanguageEnum == y.ConfigpkgLanguageEnum;
            }

            public int GetHashCode(IConfigpkgLanguageSourceItem obj)
            {
                return obj.ConfigpkgLanguageEnum.GetHashCode();
            }
        }
    }
}
