/*
 * Manages a set of language sources and, through them, the drive's default and working languages.
 * Settings are loaded and saved as a whole.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Provides management of the drive languages
    /// </summary>
    public interface IDriveLanguageService
    {
        bool AddLangaugeSource(IDriveLanguageSource driveLanguageSource);

        bool RemoveLangaugeSource(IDriveLanguageSource driveLanguageSource);

        IEnumerable<IDriveLanguageSource> ListLangaugeSources();

        IEnumerable<IDriveLanguageSourceItem> ListAllPossibleDriveLanguages();

        IEnumerable<IDriveLanguageSourceItem> ListAvailableDriveLanguages();

        IDriveLanguageSourceItem GetDriveDefaultLanguage();

        IDriveLanguageSourceItem GetDriveWorkingLanguage();

        /// <summary>
        /// One overload picks the default language by identifier string and the other by source
        /// item. Both report success as a bool.
        /// </summary>
        bool SetDriveDefaultLanguage(string driveLanguageId);

        bool SetDriveDefaultLanguage(IDriveLanguageSourceItem driveLangaugeSourceItem);

        /// <summary>
        /// Unlike the default setter, this returns an item rather than a bool.
        /// </summary>
        IDriveLanguageSourceItem SetDriveWorkingLanguage(IDriveLanguageSourceItem driveLangaugeSourceItem);

        void LoadDriveLanguageSettings();

        void SaveDriveLanguageSettings();
    }
}
