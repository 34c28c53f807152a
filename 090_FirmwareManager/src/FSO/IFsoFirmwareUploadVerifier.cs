/*
 * Checks FSO firmware against a package. Verify yields a version check result from module and
 * package data, IsUpdateRequired and GetFsoUpdateInformation judge a drive against that data, and
 * IsFirmwareProperlyUploaded checks a drive using the shared work context.
 */
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoFirmwareUploadVerifier
    {
        FsoUpdateInformationTrigger GetFsoUpdateInformation(IUiDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData);

        bool IsFirmwareProperlyUploaded(IFsoWorkHandlerContext context, IUiDrive drive);

        bool IsUpdateRequired(IUiDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData);

        FsoFirmwareVersionCheckResult Verify(FsoModuleAndPackageData fsoModuleAndPackageData);
    }
}
