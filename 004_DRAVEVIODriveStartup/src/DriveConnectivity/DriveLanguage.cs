using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveLangauge;

namespace DRAVEVIO.DriveStartup.DriveConnectivity
{
    /// <summary>
    ///     Drive language description.
    /// </summary>
    public class DriveLanguage: IDriveLanguage
    {
        /// <summary>
        /// Creates a drive language from explicit values.
        /// </summary>
        /// <param name="driveLanguageEnum">Id of drive language.<see cref="DriveLanguageEnum"/></param>
        /// <param name="name">sample: en</param>
        /// <param name="displayName">sample: English</param>
        /// <param name="isDriveDefault">true if the language is the default drive language</param>
        /// <param name="languageId">Language ID</param>
       public DriveLanguage(DriveLanguageEnum driveLanguageEnum, string name, string displayName, bool isDriveDefault, string languageId)
        {
            // The stored values are taken as given, with no culture lookup and no "Drive default"
            // suffix added to the display name.
            DriveLanguageEnum = driveLanguageEnum;
            Name = name;
            DisplayName = displayName;
            IsDriveDefault = isDriveDefault;
            LanguageId = languageId;
        }

        /// <summary>
        /// Creates a drive language from the culture mapped to the given language.
        /// </summary>
        public DriveLanguage(DriveLanguageEnum driveLanguageEnum, bool isDriveDefault)
        {
            DriveLanguageEnum = driveLanguageEnum;
            // Both Name and LanguageId come from this mapped culture, so for this constructor the
            // two are always equal.
            var cultureInfo = DriveLanguageMapper.ToCultureInfo(DriveLanguageEnum);
            Name = cultureInfo.Name;

            // English always shows the fixed text "English". Every other language shows the
            // culture's native name.
            var displayName = driveLanguageEnum == DriveLanguageEnum.English
                ? "English"
                : cultureInfo.NativeName;
            // A default language gets a suffix in its display name, e.g. "English" becomes
            // "English (Drive default)". The suffix is then part of DisplayName, not only of
            // IsDriveDefault.
            DisplayName = isDriveDefault
                ? string.Format("{0} ({1})", displayName, "Drive default")
                : displayName;
            IsDriveDefault = isDriveDefault;

            LanguageId = cultureInfo.Name;
        }

        /// <summary>
        /// Drive language enum.
        /// </summary>
        public virtual DriveLanguageEnum DriveLanguageEnum { get; set; }

        /// <summary>
        /// Culture name
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Language display name
        /// </summary>
        public virtual string DisplayName { get; set; }

        /// <summary>
        /// Bool value determining if language is drive language
        /// </summary>
        public virtual bool IsDriveDefault { get; set; }

        /// <summary>
        /// Language ID
        /// </summary>
        public virtual string LanguageId { get; set; }
    }
}
