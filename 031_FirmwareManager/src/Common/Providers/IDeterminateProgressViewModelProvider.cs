/*
 * Builds progress view models for three drive jobs: a backup saved to the path of an
 * IBackupFileNameProvider, a restore from a backup file path, and a firmware upload whose progress
 * name and message are given as XPaths.
 */
using Core.Lib.Interface;
using FirmwareManager.Common.Models;
using Core.Lib.SerialPorts;

namespace FirmwareManager.Common.Providers
{
    public interface IDeterminateProgressViewModelProvider
    {
        IDeterminateProgressViewModel GetBackupProgressViewModel(
            IDrive drive,
            IBackupFileNameProvider backupParameterFileNameProvider,
            uint estimatedTimeInMinutes = 1);

        IDeterminateProgressViewModel GetRestoreBackupProgressViewModel(
            IDrive drive,
            string pathToBackupFile,
            uint estimatedTimeInMinutes = 2);

        /// <summary>
        /// Unlike the backup (1 minute) and restore (2 minutes) defaults, the estimated upload time
        /// has no default and must always be passed.
        /// </summary>
        IDeterminateProgressViewModel GetFirmwareUploadProgressViewModel(
            IDrive drive,
            FirmwareInfoAndPath firmwareInfo,
            string progressNameXPath,
            string inProgressMessageXPath,
            uint estimatedTimeInMinutes);
    }
}
