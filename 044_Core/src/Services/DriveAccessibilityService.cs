/*
 * Decides whether a drive may be backed up or written to, returning a DriveAccessibility that
 * holds either success or a localized reason for refusal. Checks run in a fixed order and the
 * first failing one returns, so the message names the earliest blocking condition: no drive, then
 * locks, then authentication. A null lock manager makes every lock check pass.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Utils;
using Core.Utils.Interfaces;

namespace Core.Services
{
    public class DriveAccessibilityService : IDriveAccessibilityService
    {
        private readonly LocalizationProvider _localizationProvider;
        private readonly IUserLockStateManager _userLockStateProvider;

        public DriveAccessibilityService(IUserLockStateManager userLockStateProvider, LocalizationProvider localizationProvider)
        {
            _localizationProvider = localizationProvider;
            _userLockStateProvider = userLockStateProvider;
        }

        public DriveAccessibility CanCreateBackupOfDrive(IBaseDrive drive)
        {

            if (drive == null)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("No_drive_selected"));
            }

            // With a null manager the null-conditional call yields null, which never equals
            // Locked, so the drive is not treated as locked.
            if (_userLockStateProvider?.GetUserLockState(drive, UserLockBits.ProtectAP)== UserLockState.Locked )
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_access_disabled"));
            }

            if (!drive.IsUserAuthenticated)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_not_authenticated"));
            }
                return new DriveAccessibility(true);
        }

        /// <summary>
        /// Runs the same checks as the backup path, with parameter-system and file-download locks
        /// checked first.
        /// </summary>
        public DriveAccessibility CanWriteToDrive(IBaseDrive drive)
        {
            if (drive == null)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("No_drive_selected"));
            }

            bool? isParametersLocked = drive.IsParameterSystemLocked;

            // A null lock flag counts as unlocked; only an explicit true blocks writing.
            if (isParametersLocked.GetValueOrDefault())
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_locked"));
            }

            // This check comes before ProtectAP, so a drive locked both ways reports the download
            // message.
            if (_userLockStateProvider?.GetUserLockState(drive, UserLockBits.DisableFileDownload) == UserLockState.Locked)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_file_download_disabled"));
            }

            if (_userLockStateProvider?.GetUserLockState(drive, UserLockBits.ProtectAP) == UserLockState.Locked)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_access_disabled"));
            }

            if (!drive.IsUserAuthenticated)
            {
                return new DriveAccessibility(false, _localizationProvider.GetTranslation("Drive_not_authenticated"));
            }

            return new DriveAccessibility(true);
        }
    }
}
