/*
 * Holds optional CDN, storage and token strings describing where a record lives.
 */
namespace Core.Modules.UpdateCheck;

public class DriveComposerMetaRecordLocation
{
    private static readonly DriveComposerMetaRecordLocation emptyMetaLocation = new();

    /// <summary>
    /// Returns one shared instance, created once, whose properties all start null.
    /// </summary>
    public static DriveComposerMetaRecordLocation Empty => emptyMetaLocation;

    public string? CDN { get; set; }

    public string? Storage { get; set; }

    public string? Token { get; set; }
}
