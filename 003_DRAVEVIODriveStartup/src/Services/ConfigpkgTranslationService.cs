/*
 * Keeps translation entries in memory, grouped by translation id into items that hold entries per
 * language and remember an owning wizard component. Entries arrive singly with an explicit id, or
 * singly or in bulk with the id computed by the id provider; bulk input skips entries whose
 * component or parent step lacks an identifier. Before an entry is stored, a language the language
 * service does not list as available is added to it from the list of all possible languages.
 * Lookups scan the id-keyed dictionary. Renaming a component rebuilds the keys of its items, and
 * of its descendants' items, by removing and re-adding their entries.
 */
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.ConfigpkgLangauge;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Linq;

using Component = DRAVEVIO.DriveStartup.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Services
{
    public class ConfigpkgTranslationService : IConfigpkgTranslationService
    {
        #region Private members

        /// <summary>
        /// Keyed by translation id. A second entry for an id joins the existing item instead of
        /// creating a new key.
        /// </summary>
        internal Dictionary<string, ConfigpkgTranslationServiceItem> translations = new Dictionary<string, ConfigpkgTranslationServiceItem>();

        protected ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent;

        protected IConfigpkgLanguageService configpkgLanguageService;

        protected ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent;

        protected ConfigpkgWorkingLanguageChangedEvent configpkgWorkingLanguageChangedEvent;

        protected IConfigpkgLanguageSourceItem currentWorkingConfigpkgLanguage;

        protected IConfigpkgLanguageSource currentWorkingLanguageSource;

        protected IConfigpkgLanguageSourceItem defaultConfigpkgLanguage;

        protected ITranslationIdProvider m_translationIdProvider;

        #endregion Private members

        #region Static members

        /// <summary>
        /// Singleton instance of the configpkg translation service.
        /// </summary>
        public static IConfigpkgTranslationService Instance { get; protected set; }

        #endregion Static members

        /// <summary>
        /// The default and working languages and the working language source are read once here.
        /// Translate without a language reads the current working language from the language service.
        /// </summary>
        public ConfigpkgTranslationService(
            IEnumerable<IConfigpkgLanguageSource> configpkgLanguageSources, IEventAggregator eventAggregator,
            ConfigpkgDefaultLanguageChangedEvent configpkgDefaultLanguageChangedEvent,
            ConfigpkgWorkingLanguageChangedEvent configpkgWorkingLanguageChangedEvent,
            ConfigpkgLanguageSourceChangedEvent configpkgLanguageSourceChangedEvent,
            IConfigpkgLanguageService configpkgLanguageService, ITranslationIdProvider translationIdProvider)
        {
            this.configpkgDefaultLanguageChangedEvent = configpkgDefaultLanguageChangedEvent;
            this.configpkgWorkingLanguageChangedEvent = configpkgWorkingLanguageChangedEvent;
            this.configpkgLanguageSourceChangedEvent = configpkgLanguageSourceChangedEvent;
            this.configpkgLanguageService = configpkgLanguageService;

            currentWorkingLanguageSource = configpkgLanguageService.GetCurrentWorkingLanguageSource();
            defaultConfigpkgLanguage = configpkgLanguageService.GetDefaultConfigpkgLanguage();
            currentWorkingConfigpkgLanguage = configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage();

            m_translationIdProvider = translationIdProvider;
            // Each construction replaces the static Instance, so it refers to the most recently
            // built service.
            Instance = this;
        }

        public void AddTranslation(string trasnlationId, ConfigpkgLanguageEnum language, ITranslationEntry translation)
        {
            // If looking up or adding the missing language throws, the method returns and the
            // entry is not stored.
            if (!configpkgLanguageService.ListAvailableConfigpkgLanguages().Any(q => q.ConfigpkgLanguageEnum == language))
            {
                try
                {
                    var added = (from q in configpkgLanguageService.ListAllPossibleConfigpkgLanguages() where q.ConfigpkgLanguageEnum == language select q).FirstOrDefault();
                    configpkgLanguageService.AddConfigpkgLanguage(added);
                }
                catch (Exception)
                {
                    //Ignore localization issue.
                    return;
                }
            }

            // The first entry for an id creates the item and takes its parent component from that
            // entry's owner. Later entries for the same id only add a language to that item and
            // leave its parent component unchanged.
            if (!translations.ContainsKey(trasnlationId))
            {
                var item = new ConfigpkgTranslationServiceItem(trasnlationId, (Component.IWizardComponent)translation.OwnerComponent);
                item.AddTranslation(language, translation);
                translations.Add(trasnlationId, item);
                return;
            }

            translations[trasnlationId].AddTranslation(language, translation);
        }

        public void AddTranslation(ITranslationEntry translation)
        {
            // The id comes straight from the provider. The identifier checks that AddTranslations
            // applies are not made here.
            string translationId = m_translationIdProvider.FetchTranslationId(translation);

            // The cast maps the entry's language value to the configpkg enum by numeric value.
            AddTranslation(translationId, (ConfigpkgLanguageEnum)translation.LanguageEnum, translation);
        }

        public void AddTranslations(IList<ITranslationEntry> translationsToBeAdded)
        {
            foreach (var translation in translationsToBeAdded)
            {
                var component = translation.OwnerComponent;

                // Because && binds tighter than ||, an entry is skipped when its owner is null,
                // when the owner's identifier is blank, or when the owner has a parent step whose
                // identifier is blank. An owner with no parent step is accepted.
                if (component == null || string.IsNullOrWhiteSpace(component.Identyfier) ||
                    component.ParentStep != null && string.IsNullOrWhiteSpace(((Component.IWizardComponent)component.ParentStep).Identyfier))
                    continue;
                
                string translationId = m_translationIdProvider.FetchTranslationId(translation);
                AddTranslation(translationId, (ConfigpkgLanguageEnum)translation.LanguageEnum, translation);
            }
        }

        public void ClearAllTranslations()
        {
            translations.Clear();
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslations()
        {
            // The query is deferred, so entries are produced only when the caller enumerates and
            // reflect the dictionary at that moment. Changing the dictionary during that
            // enumeration throws InvalidOperationException.
            var result = translations
                .SelectMany(q => q.Value.FetchAllTranslations());
            return result;
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslationsForId(string translationId)
        {
            // Keys are unique, so this yields the entries of at most one item, or nothing for an
            // unknown id.
            var result = translations
                .Where(q => string.Equals(q.Key, translationId))
                .SelectMany(q => q.Value.FetchAllTranslations());
            return result;
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslationsForLanguage(ConfigpkgLanguageEnum language)
        {
            var result = translations
                .SelectMany(q => q.Value.FetchAllTranslationsforLanguage(language));
            return result;
        }

        public ITranslationEntry FetchTranslation(string translationId, ConfigpkgLanguageEnum language)
        {
            // Returns null when the id is absent. For a known id, the result is whatever the item
            // returns for that language.
            var result = translations
                .Where(q => q.Key == translationId)
                .Select(q => q.Value.FetchTranslation(language))
                .FirstOrDefault();

            return result;
        }

        /// <summary>
        /// This method renames all the existing translations for the component
        /// and its child components.
        /// </summary>
        public void RenameTranslationsForComponent(Component.IWizardComponent component)
        {
            // Items are matched by reference equality on their parent component. ToList fixes the
            // key set before the dictionary is changed.
            var translationsToUpdate = translations
                .Where(q => q.Value.ParentComponent == component)
                .Select(q => q.Key)
                .ToList();

            // Items are captured before removal because indexing a removed key would throw
            // KeyNotFoundException.
            var itemsToUpdate = translationsToUpdate.Select(q => translations[q]).ToList();
            // Old keys are removed before re-adding, so a new id equal to an old one keeps its
            // re-added entries.
            translationsToUpdate.ForEach(q => translations.Remove(q));
            // Re-adding goes through AddTranslations, so the id provider recomputes each id from
            // the renamed component. Entries that now fail its identifier checks are dropped.
            itemsToUpdate.ForEach(q => AddTranslations(q.FetchAllTranslations()));
            // The recursion covers descendants, and each child's items are matched with that child
            // as the parent component.
            component.ChildComponents.ForEach(q => RenameTranslationsForComponent(q));
        }

        public string Translate(string translationId)
        {
            // Uses the current working language of the language service.
            var result = Translate(translationId, configpkgLanguageService.GetCurrentWorkingConfigpkgLanguage().ConfigpkgLanguageEnum);
            return result;
        }

        public string Translate(string translationId, ConfigpkgLanguageEnum language)
        {
            // Returns null for an unknown id. The string for a known id comes from the item's own
            // Translate.
            var result = translations
                .Where(q => q.Key == translationId)
                .Select(q => q.Value.Translate(language))
                .FirstOrDefault();

            return result;
        }
    }
}
