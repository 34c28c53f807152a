using Core.Lib.Interface;

namespace FirmwareManager.Common.Providers
{
    public interface IFirmwareManagerPathProvider
    {
        BackupType BackupType { get; set; }

        /// <summary>
        /// Two overloads: a drive gives a name with its extension, a name part gives one without.
        /// </summary>
        string GetBackupFileName(IUiDrive drive);    // Followed by extension, for example: MyFile.fwbackup
        string GetBackupFileName(string fileNamePart);       // Without extension, for example: MyFile
        string GetTheExtensionBasedOnBackupType();   // Based on selected BackupType
    }
}
