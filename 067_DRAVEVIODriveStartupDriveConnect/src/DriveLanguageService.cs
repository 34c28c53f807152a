/*
 * Tracks which drive languages a set of language sources offers, along with a chosen default
 * language and a current working language, and publishes an event whenever sources or either
 * language change. The available languages are built by merging the items of every source,
 * deduplicated by language enum, and cached until a source is added or removed.
 * `SetDriveDefaultLanguage` only accepts a language that is already available.
 * `LoadDriveLanguageSettings` therefore first makes sure the configured default id is backed by a
 * source, then sets it. When the application closes without being cancelled, the current default
 * is saved through the language settings service.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Utils;

using Core.Lib.Interface;

using Unity;

using DRAVEVIO.WizardEngine.Api.Events;

using DRAVEVIO.DriveStartup.ResourcesLib.Languages;

#endregion

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    public class DriveLanguageService : IDriveLanguageService, IDisposable
    {
        #region Fields

        /// <summary>
        /// Used only in the constructor, to resolve `IDriveLanguages`.
        /// </summary>
        private readonly IUnityContainer m_unity;
        private readonly IDriveLanguages m_driveLanguages;
        protected readonly ILanguageSettingsService languageSettingsService;

        protected readonly IDSLoggerManager m_loggerManager;

        /// <summary>
        /// Null until the first `ListAvailableDriveLanguages` call. `AddLangaugeSource` and
        /// `RemoveLangaugeSource` empty it with Clear, and an empty list is rebuilt on the next
        /// listing.
        /// </summary>
        protected IList<IDriveLanguageSourceItem> availableDriveLanguagesCache;

        protected IDriveLanguageSourceItem driveCurrentWorkingLanguage;
        /// <summary>
        /// Null means no default has been determined yet. It is filled lazily by
        /// `GetDriveDefaultLanguage` or assigned by `SetDriveDefaultLanguage`.
        /// </summary>
        protected IDriveLanguageSourceItem driveDefaultLanguage;
        protected DriveDefaultLanguageChangedEvent driveDefaultLanguageChangedEvent;

        protected DriveLanguageSourceChangedEvent driveLanguageSourceChangedEvent;

        protected IList<IDriveLanguageSource> driveLanguageSources;

        protected DriveWorkingLanguageChangedEvent driveWorkingLanguageChangedEvent;

        protected ApplicationClosingEvent m_applicationClosingEvent;

        #endregion

        #region Constructors and Destructors

        public DriveLanguageService(IEnumerable<IDriveLanguageSource> driveLanguageSources,
                                    ApplicationClosingEvent applicationClosingEvent,
                                    DriveDefaultLanguageChangedEvent driveLanguageChangedEvent,
                                    DriveWorkingLanguageChangedEvent driveWorkingLanguageChangedEvent,
                                    DriveLanguageSourceChangedEvent driveLanguageSourceChangedEvent,
                                    ILanguageSettingsService languageSettingsService, 
                                    IDSLoggerManager loggerManager, 
                                    IUnityContainer unity)
        {
            m_unity = unity;
            m_loggerManager = loggerManager;

            // `ToList` gives this service its own list, so adding and removing sources never
            // touches the caller's enumerable.
            this.driveLanguageSources = driveLanguageSources.ToList();

            this.driveDefaultLanguageChangedEvent = driveLanguageChangedEvent;
            this.driveWorkingLanguageChangedEvent = driveWorkingLanguageChangedEvent;
            this.driveLanguageSourceChangedEvent = driveLanguageSourceChangedEvent;

            this.languageSettingsService = languageSettingsService;
            m_applicationClosingEvent = applicationClosingEvent;

            // `LoadDriveLanguageSettings` reads the configured default language id from this
            // object.
            m_driveLanguages = m_unity.Resolve<IDriveLanguages>();

            // The working language starts as a fresh English_US item and is not taken from any
            // source.
            driveCurrentWorkingLanguage = GetServiceDefaultDriveLanguage();

            // This subscription is what saves the default language on close; `Dispose` removes it.
            m_applicationClosingEvent.Subscribe(OnApplicationClosing);
        }

        #endregion
        
        #region Public Methods
        
        public void Dispose()
        {
            if (driveLanguageSourceChangedEvent != null)
            {
                driveLanguageSourceChangedEvent = null;
            }

            // The unsubscribe has to run before the reference is cleared further down, because
            // afterwards there is nothing left to unsubscribe from.
            if (m_applicationClosingEvent != null)
            {
                m_applicationClosingEvent.Unsubscribe(OnApplicationClosing);
            }

            if (driveWorkingLanguageChangedEvent != null)
            {
                driveWorkingLanguageChangedEvent = null;
            }

            if (m_applicationClosingEvent != null)
            {
                m_applicationClosingEvent = null;
            }

            if (driveDefaultLanguageChangedEvent != null)
            {
                driveDefaultLanguageChangedEvent = null;
            }

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes every `LanguageSettingsDriveLanguagesSource`, the kind this class adds itself.
        /// The `ToList` snapshot is needed because `RemoveLangaugeSource` changes
        /// `driveLanguageSources`. If a removal leaves the default unavailable, a new source of
        /// this type is added back; it is not in the snapshot, so it stays.
        /// </summary>
        private void RemoveUnavaiableDriveLanguageSource()
        {
            foreach (var driveLanguageSource in ListLangaugeSources().Where(q => (q is LanguageSettingsDriveLanguagesSource)).ToList())
            {
                RemoveLangaugeSource(driveLanguageSource);
            }
            
        }

        // Save the DriveLanguage settings unless the application closing is cancelled
        private void OnApplicationClosing(ApplicationClosingEventArgument e)
        {
            if (!e.Cancel)
            {
                SaveDriveLanguageSettings();
            }
        }

        public bool AddLangaugeSource(IDriveLanguageSource driveLanguageSource)
        {
            try
            {
                // Sources are matched by reference. A duplicate is not added again, but the cache
                // is still cleared, the event still published, and true still returned.
                if (driveLanguageSources.Any(q => q == driveLanguageSource) == false)
                {
                    driveLanguageSources.Add(driveLanguageSource);
                }

                if (availableDriveLanguagesCache != null)
                {
                    availableDriveLanguagesCache.Clear();
                }

                // Any exception, including one thrown while publishing, makes the method return
                // false even though the source has already been added.
                driveLanguageSourceChangedEvent.Publish(new DriveLanguageSourceChangedEventArgument(driveLanguageSource));

                return true;
            }
            catch (Exception)
            {
                return false;
            }                        
        }

        /// <summary>
        /// Computed once and kept. Later source changes do not refresh it; only
        /// `SetDriveDefaultLanguage` replaces it.
        /// </summary>
        public IDriveLanguageSourceItem GetDriveDefaultLanguage()
        {
            if (driveDefaultLanguage == null)
            {
                driveDefaultLanguage = GetDefaultDriveLanguageFromSources();
            }

            return driveDefaultLanguage;
        }

        public IDriveLanguageSourceItem GetDriveWorkingLanguage()
        {
            return driveCurrentWorkingLanguage;
        }

        public IEnumerable<IDriveLanguageSourceItem> ListAllPossibleDriveLanguages()
        {
            // Always throws; callers must use `ListAvailableDriveLanguages`.
            throw new NotSupportedException();
        }

        public IEnumerable<IDriveLanguageSourceItem> ListAvailableDriveLanguages()
        {
            // A rebuilt list is never empty, because `GetAvailableDriveLanguagesFromSources` falls
            // back to English_US.
            if (availableDriveLanguagesCache == null || availableDriveLanguagesCache.Count() <= 0)
            {
                availableDriveLanguagesCache = GetAvailableDriveLanguagesFromSources().ToList();
            }

            if (driveDefaultLanguage != null && availableDriveLanguagesCache != null && availableDriveLanguagesCache.Count() > 0)
            {
                // This is a reference comparison. A default built by the string overload of
                // `SetDriveDefaultLanguage` is a new object, so it never equals a cached item and
                // the flags are rewritten.
                if (driveDefaultLanguage != availableDriveLanguagesCache.ToList().Where(q => q.IsDriveDefault == true).FirstOrDefault())
                {
                    // Mutates the items owned by the sources. For example, with default German and
                    // cached English(flagged) and German(unflagged), English becomes unflagged and
                    // German flagged.
                    availableDriveLanguagesCache.ToList().ForEach(UpdateIsDriveDefault);
                }
            }

            return availableDriveLanguagesCache;
        }

        public IEnumerable<IDriveLanguageSource> ListLangaugeSources()
        {
            // Returns the live internal list, not a copy.
            return driveLanguageSources;
        }

        public void LoadDriveLanguageSettings()
        {
            // A null or empty id leaves sources and default untouched.
            var driveComposerDriveDefaultLanguage = m_driveLanguages.DefaultLanguage;

            if (string.IsNullOrEmpty(driveComposerDriveDefaultLanguage))
            {
                return;
            }

            // Remove Unavaible Language Sources during load
            RemoveUnavaiableDriveLanguageSource();

            // Add the DriveDefaultLanguage as a source if it is not available in the driveLanguageSources
            if (!GetAvailableDriveLanguagesFromSources().Any(e => { return e.DriveLanguageEnum == DriveLanguageMapper.ToEnum(driveComposerDriveDefaultLanguage); }))
            {
                var cultureInfo = LanguageHelper.GetCultureInfoById(driveComposerDriveDefaultLanguage);
                AddLangaugeSource(new LanguageSettingsDriveLanguagesSource(new DriveLanguage(DriveLanguageMapper.ToEnum(driveComposerDriveDefaultLanguage), cultureInfo.Name, cultureInfo.NativeName, false, driveComposerDriveDefaultLanguage)));
            }

            // The default is set after the check above; SetDriveDefaultLanguage only accepts
            // a language already present in the sources and otherwise just logs and leaves the old
            // default.
            SetDriveDefaultLanguage(driveComposerDriveDefaultLanguage);
        }

        public bool RemoveLangaugeSource(IDriveLanguageSource driveLanguageSource)
        {
            try
            {
                // A source that is not in the list still clears the cache and publishes the event.
                if (driveLanguageSources.Any(q => q == driveLanguageSource) == true)
                {
                    driveLanguageSources.Remove(driveLanguageSource);
                }

                if (availableDriveLanguagesCache != null)
                {
                    availableDriveLanguagesCache.Clear();
                }

                // The DriveDefaultLanguage is no longer available, add it back as a language source
                if (driveDefaultLanguage != null && !GetAvailableDriveLanguagesFromSources().Any(q => q.DriveLanguageEnum == driveDefaultLanguage.DriveLanguageEnum))
                {
                    AddLangaugeSource(new LanguageSettingsDriveLanguagesSource(driveDefaultLanguage.DriveLanguage));
                }

                driveLanguageSourceChangedEvent.Publish(new DriveLanguageSourceChangedEventArgument(driveLanguageSource));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void SaveDriveLanguageSettings()
        {
            // Goes through `GetDriveDefaultLanguage`, so saving before any default was set stores
            // the source-flagged default or English_US.
            languageSettingsService.SaveDriveLanguageSettings(new DriveLanguageSettingsItemDTO(GetDriveDefaultLanguage()));
        }

        public bool SetDriveDefaultLanguage(string driveLanguageId)
        {
            if (!string.IsNullOrEmpty(driveLanguageId))
            {
                // Builds a new item, unflagged, from the enum mapping and culture info. Whether it
                // is accepted is decided by the item overload.
                DriveLanguageEnum driveLanguageEnum = DriveLanguageMapper.ToEnum(driveLanguageId);
                var cultureInfo = LanguageHelper.GetCultureInfoById(driveLanguageId);

                IDriveLanguageSourceItem driveLanguageSourceItem = new DriveLanguageSourceItem(new DriveLanguage(driveLanguageEnum, cultureInfo.Name, cultureInfo.NativeName, false, driveLanguageId));

                return SetDriveDefaultLanguage(driveLanguageSourceItem);
            }

            // A null or empty id is only logged; the method returns false.
            m_loggerManager.LogInformation(Resources.ResourceAccessor.GetResourceStringById(956));
            return false;
        }

        public bool SetDriveDefaultLanguage(IDriveLanguageSourceItem driveLangaugeSourceItem)
        {
            if (driveLangaugeSourceItem != null)
            {
                // Check if the language is in use
                if (ListAvailableDriveLanguages().Any(x => x.DriveLanguageEnum == driveLangaugeSourceItem.DriveLanguageEnum))
                {
                    // Stores the passed object, not the matching cached item.
                    driveDefaultLanguage = driveLangaugeSourceItem;

                    m_loggerManager.LogInformation(string.Format(Resources.ResourceAccessor.GetResourceStringById(1380), driveLangaugeSourceItem.Name));

                    driveDefaultLanguageChangedEvent.Publish(new DriveLanguageChangedEventArgument(driveLangaugeSourceItem));

                    return true;
                }
                else
                {
                    m_loggerManager.LogInformation(string.Format(Resources.ResourceAccessor.GetResourceStringById(1226), driveLangaugeSourceItem.Name));
                }
            }
            else
            {
                m_loggerManager.LogInformation(Resources.ResourceAccessor.GetResourceStringById(1084));
            }

            return false;
        }

        public IDriveLanguageSourceItem SetDriveWorkingLanguage(IDriveLanguageSourceItem driveLangaugeSourceItem)
        {
            // No validation: any item, including null, is stored and published.
            driveCurrentWorkingLanguage = driveLangaugeSourceItem;

            driveWorkingLanguageChangedEvent.Publish(new DriveLanguageChangedEventArgument(driveLangaugeSourceItem));

            return driveCurrentWorkingLanguage;
        }

        #endregion

        #region Methods

        protected IEnumerable<IDriveLanguageSourceItem> GetAvailableDriveLanguagesFromSources()
        {
            // `Distinct` keeps the first item for each enum, so source order decides which
            // source's item wins. The query is deferred, so `Count()` and every later enumeration
            // call `GetDriveLanguageItems` again.
            var availableDriveLanguages = driveLanguageSources.SelectMany(l => l.GetDriveLanguageItems().ToList()).Distinct(new DriveLanguageSourceItemComparer());

            if (availableDriveLanguages == null || availableDriveLanguages.Count() <= 0)
            {
                // With no items from any source, callers get a single English_US entry.
                availableDriveLanguages = new List<IDriveLanguageSourceItem> { GetServiceDefaultDriveLanguage() };
            }

            return availableDriveLanguages;
        }

        protected class DriveLanguageSourceItemComparer : IEqualityComparer<IDriveLanguageSourceItem>
        {
            #region Constructors and Destructors

            public DriveLanguageSourceItemComparer()
            {

            }

            #endregion

            #region Public Methods

            public bool Equals(IDriveLanguageSourceItem x, IDriveLanguageSourceItem y)
            {
                // Items are equal when their language enum matches; names and flags are ignored.
                return x.DriveLanguageEnum == y.DriveLanguageEnum;
            }

            public int GetHashCode(IDriveLanguageSourceItem obj)
            {
                return obj.DriveLanguageEnum.GetHashCode();
            }

            #endregion
        }

        protected IDriveLanguageSourceItem GetDefaultDriveLanguageFromSources()
        {
            IDriveLanguageSourceItem returnValue;

            // Only the flagged item that survived deduplication can be found here.
            returnValue = GetAvailableDriveLanguagesFromSources().Where(q => q.IsDriveDefault == true).FirstOrDefault();
            if (returnValue == null)
            {
                returnValue = GetServiceDefaultDriveLanguage();
            }

            return returnValue;
        }

        protected IDriveLanguageSourceItem GetServiceDefaultDriveLanguage()
        {
            // Returns a new object on every call, so reference comparisons against an earlier
            // result never match.
            return new DriveLanguageSourceItem(new DriveLanguage(DriveLanguageEnum.English_US, true));
        }

        private void UpdateIsDriveDefault(IDriveLanguageSourceItem e)
        {
            // Relies on `driveDefaultLanguage` being non-null, which the only caller checks first.
            e.DriveLanguage.IsDriveDefault = driveDefaultLanguage.DriveLanguageEnum == e.DriveLanguageEnum;
        }

        #endregion

    }
}
