/*
 * Decides, for each drive, whether a backup can be created and whether writes are allowed.
 */
namespace Core.Lib.Interface {
    using Core.Lib.BaseClass;

    public interface IDriveAccessibilityService {
        DriveAccessibility CanCreateBackupOfDrive(IBaseDrive drive);

        DriveAccessibility CanWriteToDrive(IBaseDrive drive);
    }
}
