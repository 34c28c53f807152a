namespace DRAVEVIO.DriveStartup.Components.Multilanguage
{
    using System;
    using System.Collections.Generic;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Parameters;
    using DRAVEVIO.WizardEngine.Api;
    using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
    using CommonUtils;

    /// <summary>
    ///     Implements a provider for drive translations that depend on the drive language.
    /// </summary>
    public class DriveLanguageTranslationsProvider : IDriveLanguageTranslationsProvider
    {
        /// <summary>
        /// Both fields refer to the same object when the source also supports versions; otherwise
        /// the versioned field is null.
        /// </summary>
        private readonly IParameterSource _parameterSource;
        private readonly IVersionedParameterSource _versionedParameterSource;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DriveLanguageTranslationsProvider" /> class.
        /// </summary>
        /// <param name="parametersSource">The parameters source that provides access to the drive parameters and metadata.</param>
        public DriveLanguageTranslationsProvider(IParameterSource parametersSource)
        {
            _parameterSource = parametersSource;
            // The "as" cast yields null for a source that does not support versions, and
            // GetParameterItemHelper then falls back to the unversioned lookup.
            _versionedParameterSource = parametersSource as IVersionedParameterSource;
        }

        /// <summary>
        ///     Gets the private parameter source object.
        /// </summary>
        protected virtual IParameterSource ParametersSource => _parameterSource;

        /// <summary>
        ///     Gets the private versioned parameter source object.
        /// </summary>
        protected virtual IVersionedParameterSource VersionedParametersSource => _versionedParameterSource;

        /// <summary>
        ///     Builds the translation object using the basic translations provider and the drive language.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <param name="translationId">The unique identifier for the translation.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <returns>
        ///     The new <see cref="ITranslationEntry" /> object with the translation data.
        /// </returns>
        public virtual ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage)
        {
            // A null version routes the lookup through the unversioned source in
            // GetParameterItemHelper.
            return Get(dataBinding, translationId, driveLanguage, null);
        }

        /// <summary>
        ///     Builds the translation object using the basic translations provider and the drive language.
        /// </summary>
        /// <param name="dataBinding">The data binding of the parameter.</param>
        /// <param name="translationId">The unique identifier for the translation.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <param name="parameterVersion">The parameter version.</param>
        /// <returns>
        ///     The new <see cref="ITranslationEntry" /> object with the translation data.
        /// </returns>
        public virtual ITranslationEntry Get(string dataBinding, string translationId, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            // Blank or unparsable bindings skip the source lookup entirely and produce an empty
            // entry instead of an error.
            if (!string.IsNullOrWhiteSpace(dataBinding) && ParameterAddress.TryParse(dataBinding, out var _))
            {
                // Unlike GetParameterItem, this path has no English fallback, so a missing item
                // for the requested language yields an empty entry.
                var parameterItem = GetParameterItemHelper(dataBinding, driveLanguage, parameterVersion);
                if (parameterItem != null)
                {
                    // The entry takes its language from the found item, not from the requested
                    // language, and is stamped with local time.
                    return new TranslationEntry(parameterItem.Name, translationId, parameterItem.LanguageId, true, DateTime.Now);
                }
            }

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
            // Here a blank translation id also yields an empty list, whereas Get accepts any id.
            if (!string.IsNullOrWhiteSpace(dataBinding) &&
                !string.IsNullOrWhiteSpace(translationId) && ParameterAddress.TryParse(dataBinding, out var _))
            {
                var translationEntries = new List<ITranslationEntry>();
                // The binding is passed on unchanged, so the per-language lookup never goes
                // through the versioned source.
                var parameterSourceItems = ParametersSource.GetParameterItemForAllLanguages(dataBinding);

                foreach(var parameterSourceItem in parameterSourceItems)
                {
                    // Null items from the source are dropped, so the result may hold fewer entries
                    // than there are languages.
                    if (parameterSourceItem != null)
                    {
                        var translationEntry = new TranslationEntry(parameterSourceItem.Name, translationId, parameterSourceItem.LanguageId, true, DateTime.Now);
                        translationEntries.Add(translationEntry);
                    }
                }

                return translationEntries;
            }

            return new List<ITranslationEntry>();
        }

        /// <summary>
        ///     Gets the parameter source item for the given language, falling back to English.
        /// </summary>
        /// <param name="dataBinding">The parameter binding.</param>
        /// <param name="driveLanguage">The drive language.</param>
        /// <returns>
        ///     The parameter source item, or a <see cref="NullParameterSourceItem" /> object when none is found.
        /// </returns>
        public virtual IParameterSourceItem GetParameterItem(string dataBinding, DriveLanguageEnum driveLanguage)
        {
            // Invalid bindings return a null-object item, so this method never returns null.
            if (string.IsNullOrWhiteSpace(dataBinding) || !ParameterAddress.TryParse(dataBinding, out var _))
            {
                return new NullParameterSourceItem();
            }

            var parameterItem = ParametersSource.GetParameterItem(dataBinding, driveLanguage);
            // English is tried second only when the first lookup found nothing; when English was
            // the requested language, the same lookup is not repeated.
            if (parameterItem == null && driveLanguage != DriveLanguageEnum.English)
            {
                parameterItem = ParametersSource.GetParameterItem(dataBinding, DriveLanguageEnum.English);
            }

            // When neither language has the item, a null-object item is returned instead of null.
            return parameterItem ?? new NullParameterSourceItem();
        }

        /// <summary>
        ///     Gets all language collection of parameter source item for array parameter.
        /// </summary>
        /// <param name="dataBinding">The data binding.</param>
        /// <returns>
        ///     The collection of <see cref="IParameterSourceItem" />, one per language.
        /// </returns>
        public virtual IEnumerable<IParameterSourceItem> GetParameterItemForAllLanguages(string dataBinding)
        {
            if (!string.IsNullOrWhiteSpace(dataBinding) && ParameterAddress.TryParse(dataBinding, out var _))
            {
                // The source's collection is returned as it is, without filtering out nulls; only
                // GetForAllLanguages drops them.
                return ParametersSource.GetParameterItemForAllLanguages(dataBinding);
            }

            return new List<IParameterSourceItem>();
        }

        private IParameterSourceItem GetParameterItemHelper(string dataBinding, DriveLanguageEnum driveLanguage, string parameterVersion)
        {
            // An empty or null version, or a source without version support, falls back to the
            // plain lookup; the version is silently ignored in the second case.
            if (String.IsNullOrEmpty(parameterVersion) || VersionedParametersSource == null)
            {
                return ParametersSource.GetParameterItem(dataBinding, driveLanguage);
            }

            return VersionedParametersSource.GetParameterItem(dataBinding, driveLanguage, parameterVersion);
        }
    }
}
