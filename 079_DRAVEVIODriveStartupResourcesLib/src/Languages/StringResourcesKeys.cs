/*
 * Gives each translation key a constant whose value equals its name; callers pass the constant to
 * the Translator, which looks up the text by that string.
 */
namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// Keys of texts that are looked up with <see cref="Translator"/>.
    /// </summary>
    public static class StringResourcesKeys
    {
        public const string Generic_ErrorReading = "Generic_ErrorReading";
        public const string TheKeyStr_App_ApplicationName = "TheKeyStr_App_ApplicationName";
        public const string TheKeyStr_HWConnectToDrive_ReLaunch = "TheKeyStr_HWConnectToDrive_ReLaunch";
        /// <summary>
        /// The PackageManager keys cover duplicated ids, reading errors and an already existing
        /// package; that last one also has an additional text and a list variant.
        /// </summary>
        public const string PackageManager_DuplicatedPackagesIds = "PackageManager_DuplicatedPackagesIds";
        public const string PackageManager_ErrorWhileReadingPackageMessage = "PackageManager_ErrorWhileReadingPackageMessage";
        public const string PackageManager_PackageAlreadyExists = "PackageManager_PackageAlreadyExists";
        public const string PackageManager_PackageAlreadyExists_Additional = "PackageManager_PackageAlreadyExists_Additional";
        public const string PackageManager_PackageAlreadyExists_List = "PackageManager_PackageAlreadyExists_List";
    }
}
