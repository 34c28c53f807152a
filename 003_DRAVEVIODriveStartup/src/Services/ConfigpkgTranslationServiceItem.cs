/*
 * Keeps the translations of one text id in a dictionary keyed by language, with at most one entry
 * per language, together with the wizard component the text belongs to. AddTranslation fills or
 * overwrites entries, and the fetch and Translate methods read them. When a language has no entry,
 * these readers return null or an empty list instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.WizardEngine.Api;
using DRAVEVIO.WizardEngine.Api;

namespace DRAVEVIO.DriveStartup.Services
{
    internal class ConfigpkgTranslationServiceItem
    {
        #region Member variables

        /// <summary>
        /// Parent component of the language item
        /// </summary>
        protected IWizardComponent m_parentComponent;

        /// <summary>
        /// ID of the translation
        /// </summary>
        protected string m_translationId;

        /// <summary>
        /// List of translations
        /// </summary>
        protected Dictionary<ConfigpkgLanguageEnum, ITranslationEntry> m_translations;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        internal ConfigpkgTranslationServiceItem(string translationId, IWizardComponent parentComponent)
        {
            m_translationId = translationId;
            m_translations = new Dictionary<ConfigpkgLanguageEnum, ITranslationEntry>();
            m_parentComponent = parentComponent;
        }

        #endregion

        #region Properties

        internal IWizardComponent ParentComponent => m_parentComponent;

        #endregion

        #region Methods

        internal void AddTranslation(ConfigpkgLanguageEnum language, ITranslationEntry translation)
        {
            // An existing entry is replaced, so the last translation added for a language wins,
            // whereas a plain Add would throw on a duplicate key.
            if (m_translations.ContainsKey(language))
            {
                m_translations[language] = translation;
            }
            else
            {
                m_translations.Add(language, translation);
            }
        }

        internal IList<ITranslationEntry> FetchAllTranslations()
        {
            // Entries come back in dictionary enumeration order, which is not tied to any order of
            // languages.
            return m_translations.Select(q => q.Value).ToList();
        }

        internal IList<ITranslationEntry> FetchAllTranslationsforLanguage(ConfigpkgLanguageEnum language)
        {
            // Keys are unique, so this list holds either zero or one entry.
            return m_translations.Where(q => q.Key == language).Select(q => q.Value).ToList();
        }

        /// <summary>
        /// Fetches translation for specified language
        /// </summary>
        internal ITranslationEntry FetchTranslation(ConfigpkgLanguageEnum language)
        {
            var result = (ITranslationEntry)null;

            // A missing language yields null rather than a KeyNotFoundException.
            if (m_translations.ContainsKey(language))
            {
                result = m_translations[language];
            }

            return result;
        }

        /// <summary>
        /// Translates item into specified language
        /// </summary>
        internal string Translate(ConfigpkgLanguageEnum language)
        {
            var result = (string)null;

            // Returns null when the language has no entry, otherwise the entry's Value text.
            if (m_translations.ContainsKey(language))
            {
                result = m_translations[language].Value;
            }

            return result;
        }

        #endregion
    }
}
