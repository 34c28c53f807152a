/*
 * Builds progress view models for three FSO jobs. Firmware upload and verification both read from
 * an IFsoPackageReader and share an IFsoWorkHandlerContext. The safety backup writes to the path
 * from an IBackupFileNameProvider.
 */
using FirmwareManager.Common;
using FirmwareManager.Common.Providers;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// This is a separate interface from the Common provider of the same name; its default
    /// estimates are 25, 5 and 1 minutes.
    /// </summary>
    public interface IDeterminateProgressViewModelProvider
    {
        IDeterminateProgressViewModel GetFsoFirmwareUploadProgressViewModel(
            Core.Lib.Interface.IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext, string progressNameXPath, uint estimatedTimeInMinutes = 25);

        IDeterminateProgressViewModel GetFsoVerificationProgressViewModel(
            Core.Lib.Interface.IDrive drive, IFsoPackageReader fsoPackageReader, IFsoWorkHandlerContext fsoWorkHandlerContext, string progressNameXPath, uint estimatedTimeInMinutes = 5);

        IDeterminateProgressViewModel GetSafetyBackupProgressViewModel(
            Core.Lib.Interface.IDrive drive, IBackupFileNameProvider backupFileName, uint estimatedTimeInMinutes = 1);
    }
}
