/*
 * Whether a backup should be created, or already exists.
 */
namespace FirmwareManager.FirmwareLoader
{
    public enum BackupCreationDecision
    {
        DoNotCreate,
        Create,
        AlreadyCreated
    }
}
