namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Represents the item of the drive language source
    /// </summary>
    public interface IDriveLanguageSourceItem
    {
        /// <summary>
        /// This is a read-only view. The wrapped IDriveLanguage has setters, but the item exposes
        /// none of them.
        /// </summary>
        IDriveLanguage DriveLanguage { get; }

        string Name { get; }

        string DisplayName { get; }

        bool IsDriveDefault { get; }

        DriveLanguageEnum DriveLanguageEnum { get; }

        string LanguageId { get; }
    }
}
