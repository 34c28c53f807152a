/*
 * Builds backup file names from a drive or from a name part, with the extension chosen by the
 * current BackupType.
 */
using Core.Lib.Interface;

namespace FirmwareManager.Common.Providers
{
    public interface IFirmwareManagerPathProvider
    {
        BackupType BackupType { get; set; }

        string GetBackupFileName(IDrive drive);

        string GetBackupFileName(string fileNamePart);

        string GetTheExtensionBasedOnBackupType();
    }
}
