using System;
using System.Collections.Generic;
using System.Globalization;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    /// <summary>
    /// A language of the application's own texts.
    /// </summary>
    public interface IApplicationLanguage
    {
        CultureInfo CultureInfo { get; set; }

        string DisplayName { get; set; }

        bool IsApplicationDefault { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// An application language as a source lists it.
    /// </summary>
    public interface IApplicationLanguageSourceItem
    {
        IApplicationLanguage ApplicationLanguage { get; }

        CultureInfo CultureInfo { get; set; }

        string DisplayName { get; set; }

        bool IsApplicationDefault { get; set; }

        string Name { get; set; }
    }

    /// <summary>
    /// Where the application languages come from.
    /// </summary>
    public interface IApplicationLanguageSource
    {
        void Add(IApplicationLanguageSourceItem applicationLanguage);

        void CommitChanges();

        IEnumerable<IApplicationLanguage> ListApplicationLanguages();

        void Remove(IApplicationLanguageSourceItem applicationLanguage);
    }

    /// <summary>
    /// A source that reads its languages from a place.
    /// </summary>
    public interface IApplicationLanguageLoader
    {
        void Load(string url);
    }

    /// <summary>
    /// The application language: the sources, the default one and what to do when it changes.
    /// </summary>
    public interface IApplicationLanguageService
    {
        void RegisterActionToPerformAfterLanguageChanged(Action action);

        IApplicationLanguageSourceItem GetDefaultApplicationLanguage();

        IEnumerable<IApplicationLanguageSource> ListApplicationLanguageSources();

        IEnumerable<IApplicationLanguageSourceItem> ListAvailableApplicationLanguages();

        void LoadApplicationLanguageSetting();

        void SaveApplicationLanguageSetting();

        IApplicationLanguageSourceItem SetDefaultApplicationLanguage(IApplicationLanguageSourceItem applicationLanguageSourceItem);

        IApplicationLanguageSourceItem SetDefaultApplicationLanguage(ApplicationLanguageSettingsItemDTO applicationLanguageSettingsItem);
    }
}
