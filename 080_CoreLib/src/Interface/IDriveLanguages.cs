/*
 * Holds a drive's list of language codes and a settable default language, and raises
 * DefaultLanguageChanged with its own event arguments.
 */
namespace Core.Lib.Interface {
    using System;
    using System.Collections.Generic;

    using Core.Lib.Events;

    public interface IDriveLanguages {

        #region Events

        event EventHandler<DriveDefaultLanguageChangeEventArgs> DefaultLanguageChanged;

        #endregion Events

        #region Public Properties

        string DefaultLanguage { get; set; }

        List<string> LanguageCodes { get; }

        string SystemDefaultLanguageLocale { get; }

        #endregion Public Properties

        #region Public Methods and Operators

        /// <summary>
        /// LanguageCodes has no setter, so the list cannot be replaced; entries are added through
        /// Add and removed through Clear.
        /// </summary>
        void Add(string languageCode);

        void Clear();

        #endregion Public Methods and Operators
    }
}
