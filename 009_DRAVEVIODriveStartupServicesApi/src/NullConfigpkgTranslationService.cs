/*
 * Null-object translation service: adds, clears and renames do nothing, and lookups return empty
 * lists or empty strings, so no state is kept between calls.
 */
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Services.Api
{
    public class NullConfigpkgTranslationService : IConfigpkgTranslationService
    {
        /// <summary>
        /// Discards the entry, so a later fetch still returns an empty list.
        /// </summary>
        public void AddTranslation(ITranslationEntry translation)
        {
        }

        public void AddTranslation(string trasnlationId, ConfigpkgLanguageEnum language, ITranslationEntry translation)
        {
        }

        public void AddTranslations(IList<ITranslationEntry> translations)
        {
        }

        public void ClearAllTranslations()
        {
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslations()
        {
            // Each call builds a new empty list, so no list instance is shared between callers.
            return new List<ITranslationEntry>();
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslationsForId(string translationId)
        {
            return new List<ITranslationEntry>();
        }

        public IEnumerable<ITranslationEntry> FetchAllTranslationsForLanguage(ConfigpkgLanguageEnum language)
        {
            return new List<ITranslationEntry>();
        }

        /// <summary>
        /// Does nothing, since no entries are ever stored to rename.
        /// </summary>
        public void RenameTranslationsForComponent(IWizardComponent component)
        {
        }

        public string Translate(string translationId)
        {
            // Returns an empty string rather than null or the id, so any id translates to blank
            // text.
            return string.Empty;
        }

        public string Translate(string translationId, ConfigpkgLanguageEnum language)
        {
            return string.Empty;
        }
    }
}
