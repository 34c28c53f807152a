/*
 * Gets FSO firmware version data from a connected drive, a firmware package path or a version file
 * path, each returned as a check result.
 */
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareVersionProvider
    {
        FsoFirmwareVersionCheckResult FetchVersionInfoData(IUiDrive drive);

        FsoFirmwareVersionCheckResult FetchVersionInfoData(string firmwarePackagePath);

        FsoFirmwareVersionCheckResult FetchVersionInfoDataFromVersionFile(string versionFilePath);
    }
}
