/*
 * Contracts for a configuration package's languages and their translations, with no behaviour of
 * their own. A language source lists source items, and each item exposes an IConfigpkgLanguage
 * next to the same five settable properties. The language service keeps a set of sources, one of
 * which is the current working source, and holds the default and working language as source items.
 * The loader lets a source be filled from a location string. The translation service stores
 * entries under a translation id and a ConfigpkgLanguageEnum and looks them up by either key.
 */
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    /// <summary>
    /// A language of a configuration package.
    /// </summary>
    public interface IConfigpkgLanguage
    {
        /// <summary>
        /// The enum value ties the language to ConfigpkgLanguageEnum, which the translation service
        /// keys its entries by.
        /// </summary>
        ConfigpkgLanguageEnum ConfigpkgLanguageEnum { get; set; }

        string DisplayName { get; set; }

        bool IsConfigpkgDefault { get; set; }

        string LanguageId { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// A configuration package language as a source lists it.
    /// </summary>
    public interface IConfigpkgLanguageSourceItem
    {
        /// <summary>
        /// Read-only, unlike the five properties beside it.
        /// </summary>
        IConfigpkgLanguage ConfigpkgLanguage { get; }

        ConfigpkgLanguageEnum ConfigpkgLanguageEnum { get; set; }

        string DisplayName { get; set; }

        bool IsConfigpkgDefault { get; set; }

        string LanguageId { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// Where the configuration package languages come from (defaults, the steps file, offline list).
    /// </summary>
    public interface IConfigpkgLanguageSource
    {
        /// <summary>
        /// Read-only: the implementation decides this, and callers cannot set it.
        /// </summary>
        bool IsMultilanguageSource { get; }

        void Add(IConfigpkgLanguageSourceItem configpkgLanguage);

        void CommitChanges();

        /// <summary>
        /// Gives the source's own items; ListConfigpkgLanguages gives bare languages with no item
        /// around them.
        /// </summary>
        IEnumerable<IConfigpkgLanguageSourceItem> GetConfigpkgLanguageItems();

        IEnumerable<IConfigpkgLanguage> ListConfigpkgLanguages();

        void Remove(IConfigpkgLanguageSourceItem configpkgLanguage);
    }

    /// <summary>
    /// A source that reads its languages from a place.
    /// </summary>
    public interface IConfigpkgLanguageLoader
    {
        void Load(string url);
    }

    /// <summary>
    /// The configuration package languages: the default one, the working one, the sources.
    /// </summary>
    public interface IConfigpkgLanguageService
    {
        bool IsCurrentPackageMultilanguage { get; }

        /// <summary>
        /// Returns an item, so a caller can keep what the service took in or made.
        /// </summary>
        IConfigpkgLanguageSourceItem AddConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem);

        /// <summary>
        /// Clearing, resetting and setting the working source each return a source, so a caller can
        /// keep working with the result.
        /// </summary>
        IConfigpkgLanguageSource ClearCurrentWorkingLanguageSource();

        IConfigpkgLanguageSourceItem GetCurrentWorkingConfigpkgLanguage();

        string GetCurrentWorkingLanguage();

        IConfigpkgLanguageSource GetCurrentWorkingLanguageSource();

        IConfigpkgLanguageSourceItem GetDefaultConfigpkgLanguage();

        IEnumerable<IConfigpkgLanguageSourceItem> ListAllPossibleConfigpkgLanguages();

        IEnumerable<IConfigpkgLanguageSourceItem> ListAvailableConfigpkgLanguages();

        IEnumerable<IConfigpkgLanguageSource> ListConfigpkgLanguageSources();

        /// <summary>
        /// Load and Save take no arguments, so the implementation decides where the setting is
        /// kept.
        /// </summary>
        void LoadConfigpkgLanguageSetting();

        void ProjectChanged();

        IConfigpkgLanguageSourceItem RemoveConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem);

        IConfigpkgLanguageSource ResetCurrentWorkingLanguageSourceToDefault();

        void SaveConfigpkgLanguageSetting();

        /// <summary>
        /// The working and default language are set and read as source items, not as bare
        /// languages.
        /// </summary>
        IConfigpkgLanguageSourceItem SetCurrentWorkingConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLangaugeSourceItem);

        IConfigpkgLanguageSource SetCurrentWorkingLanguageSource(IConfigpkgLanguageSource configpkgLanguageSource);

        IConfigpkgLanguageSourceItem SetDefaultConfigpkgLanguage(IConfigpkgLanguageSourceItem configpkgLanguageSourceItem);
    }

    /// <summary>
    /// The translations of a configuration package's texts, by translation id and language.
    /// </summary>
    public interface IConfigpkgTranslationService
    {
        /// <summary>
        /// One overload names the id and language separately. The other takes only the entry, so
        /// any id or language must come from the entry.
        /// </summary>
        void AddTranslation(string trasnlationId, ConfigpkgLanguageEnum language, ITranslationEntry translation);

        void AddTranslation(ITranslationEntry translation);

        /// <summary>
        /// Takes an IList, so the caller builds the whole batch before handing it over.
        /// </summary>
        void AddTranslations(IList<ITranslationEntry> translationsToBeAdded);

        void ClearAllTranslations();

        IEnumerable<ITranslationEntry> FetchAllTranslations();

        IEnumerable<ITranslationEntry> FetchAllTranslationsForId(string translationId);

        IEnumerable<ITranslationEntry> FetchAllTranslationsForLanguage(ConfigpkgLanguageEnum language);

        /// <summary>
        /// Takes a wizard component, so the translations are found from that component and not from
        /// an id.
        /// </summary>
        void RenameTranslationsForComponent(DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent component);

        /// <summary>
        /// With no language given, the implementation chooses which language to return.
        /// </summary>
        string Translate(string translationId);

        string Translate(string translationId, ConfigpkgLanguageEnum language);
    }
}
