namespace DRAVEVIO.DriveStartup.Components.Multilanguage
{
    using System.Collections.Generic;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
    using DRAVEVIO.WizardEngine.Api;

    /// <summary>
    /// Implements a translations provider that has no translations.
    /// </summary>
    public class NullDriveLanguageTranslationsProvider : IDriveLanguageTranslationsProvider
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="NullDriveLanguageTranslationsProvider" /> class.
        /// </summary>
        public NullDriveLanguageTranslationsProvider()
        {
        }

        /// <summary>
        ///     Returns Empty translation data.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <param name="translationId">The unique identifier for the translation.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <returns>
        ///     The new <see cref="T:DRAVEVIO.WizardEngine.Api.ITranslationEntry" /> object which is always empty.
        /// </returns>
        public virtual ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage)
        {
            // A fresh entry is built on every call, so callers may change the result without
            // affecting later calls; the arguments are never read.
            return new TranslationEntry();
        }

        /// <summary>
        ///     Returns Empty translation data.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <param name="translationId">The unique identifier for the translation.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <param name="parameterVersion">The parameter version.</param>
        /// <returns>The new <see cref="T:DRAVEVIO.WizardEngine.Api.ITranslationEntry" /> object which is always empty.</returns>
        public virtual ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            // The parameter version is ignored as well, so the versioned and unversioned overloads
            // always give the same empty result.
            return new TranslationEntry();
        }

        /// <summary>
        ///     Gets all language translations for parameter array.
        /// </summary>
        /// <param name="dataBinding">The parameter data binding.</param>
        /// <param name="translationId">The unique identifier for the translation.</param>
        /// <returns>
        ///     The list of <see cref="DRAVEVIO.WizardEngine.Api.ITranslationEntry" /> objects for requested parameter, one object
        ///     per language.
        /// </returns>
        public virtual IEnumerable<ITranslationEntry> GetForAllLanguages(string dataBinding, string translationId)
        {
            // An empty list rather than null lets callers enumerate the result without a null
            // check.
            return new List<ITranslationEntry>();
        }

        /// <summary>
        ///     Returns Empty parameter source item.
        /// </summary>
        /// <param name="dataBinding">The parameter binding.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <returns>
        ///     The new <see cref="NullParameterSourceItem" /> object which is always empty.
        /// </returns>
        public virtual IParameterSourceItem GetParameterItem(string dataBinding, DriveLanguageEnum driveLanguage)
        {
            // A null-object item is returned instead of null, matching the real provider's
            // contract of never handing back null from this method.
            return new NullParameterSourceItem();
        }

        /// <summary>
        ///     Gets all language collection of parameter source item for array parameter.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <returns>
        ///     The collection of <see cref="IParameterSourceItem" />, one per language, which is always empty.
        /// </returns>
        public virtual IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string dataBinding)
        {
            // An empty collection keeps per-language loops in callers running zero times rather
            // than failing.
            return new List<IParameterSourceItem>();
        }
    }
}
