/*
 * Settable description of one drive language: its enum value, names, identifier and whether it is
 * the drive's default.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api
{
    /// <summary>
    ///     Represents the drive language
    /// </summary>
    public interface IDriveLanguage
    {
        DriveLanguageEnum DriveLanguageEnum { get; set; }

        string Name { get; set; }

        string DisplayName { get; set; }

        bool IsDriveDefault { get; set; }

        string LanguageId { get; set; }
    }
}
