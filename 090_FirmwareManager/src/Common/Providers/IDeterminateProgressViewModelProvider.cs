/*
 * Factory for the progress view models of three long-running drive jobs: parameter backup,
 * firmware upload and backup restore. Each method takes the target drive, the inputs for its job
 * and an estimated duration in minutes, which defaults to one for backup and two for restore.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.Models;

namespace FirmwareManager.Common.Providers
{
    public interface IDeterminateProgressViewModelProvider
    {
        IDeterminateProgressViewModel GetBackupProgressViewModel(IUiDrive drive, IBackupFileNameProvider backupParameterFileNameProvider, uint estimatedTimeInMinutes = 1);

        IDeterminateProgressViewModel GetFirmwareUploadProgressViewModel(IUiDrive drive, FirmwareInfoAndPath firmwareInfo, string progressNameXPath, string inProgressMessageXPath, uint estimatedTimeInMinutes);

        IDeterminateProgressViewModel GetRestoreBackupProgressViewModel(IUiDrive drive, string pathToBackupFile, uint estimatedTimeInMinutes = 2);
    }
}
