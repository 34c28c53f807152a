/*
 * Fetches FSO version check results from a drive, from a firmware package path or from a version
 * file path.
 */
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareVersionProvider
    {
        FsoFirmwareVersionCheckResult FetchVersionInfoData(IDrive drive);

        FsoFirmwareVersionCheckResult FetchVersionInfoData(string firmwarePackagePath);


        FsoFirmwareVersionCheckResult FetchVersionInfoDataFromVersionFile(string versionFilePath);
    }
}
