/*
 * Builds progress view models for three long operations on a drive: firmware upload, verification
 * and safety backup. Each takes an estimated duration in minutes, defaulting to 25, 5 and 1. The
 * upload and verification variants also need the package reader, the shared work context and a
 * progress name XPath, while the backup variant needs only a backup file name provider.
 */
using Core.Lib.Interface;
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;

namespace FirmwareManager.FSO
{
    public interface IDeterminateProgressViewModelProvider
    {
        IDeterminateProgressViewModel GetFsoFirmwareUploadProgressViewModel(IUiDrive drive,
            IFsoPackageReader fsoPackageReader,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            string progressNameXPath,
            uint estimatedTimeInMinutes = 25);

        IDeterminateProgressViewModel GetFsoVerificationProgressViewModel(IUiDrive drive,
            IFsoPackageReader fsoPackageReader,
            IFsoWorkHandlerContext fsoWorkHandlerContext,
            string progressNameXPath,
            uint estimatedTimeInMinutes = 5);

        IDeterminateProgressViewModel GetSafetyBackupProgressViewModel(IUiDrive drive, IBackupFileNameProvider backupFileName, uint estimatedTimeInMinutes = 1);
    }
}
