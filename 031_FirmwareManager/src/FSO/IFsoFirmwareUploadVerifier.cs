using FirmwareManager.Common.WorkHandlers;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Checks FSO upload results and whether an update is needed.
    /// </summary>
    public interface IFsoFirmwareUploadVerifier
    {
        /// <summary>
        /// Determines whether the firmware has been uploaded based on the context information.
        /// </summary>
        /// <param name="context">The context contains the read DYN files from FSO and the last fault log message.</param>
        /// <param name="drive">The drive is used for reading information that are not fetched by the work handler like HW version.</param>
        /// <returns>
        ///   <c>true</c> if upload was successful; otherwise, <c>false</c>.
        /// </returns>
        bool IsFirmwareProperlyUploaded(IFsoWorkHandlerContext context, IDrive drive);

        /// <summary>
        /// Gets a value deduced from the topology and the information that FSO is unstable.
        /// The information is used to determine which view must be displayed as the update information.
        /// </summary>
        /// <param name="drive">The drive.</param>
        /// <param name="fsoModuleAndPackageData">The fso module and package data.</param>
        /// <returns></returns>
        FsoUpdateInformationTrigger GetFsoUpdateInformation(IDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData);

        /// <summary>
        /// Verifies whether the FSO versions exist on the FSO and package sides based on their paths. 
        /// </summary>
        /// <param name="fsoModuleAndPackageData">The context data.</param>
        /// <returns>
        /// The versions of FSOs on the drive and in the package.
        /// </returns>
        FsoFirmwareVersionCheckResult Verify(FsoModuleAndPackageData fsoModuleAndPackageData);

        /// <summary>
        /// Determines whether an FSO update makes sense; based on firmware versionof FSO and the package.
        /// Downgrades are forbidden. Update is not necessary if versions are the same.
        /// </summary>
        /// <param name="drive">The drive used for determining the topology hints about update necessity.</param>
        /// <param name="fsoModuleAndPackageData">Package and drive versions.</param>
        /// <returns>
        ///   <c>true</c> if update is required; otherwise, <c>false</c>.
        /// </returns>
        bool IsUpdateRequired(IDrive drive, FsoModuleAndPackageData fsoModuleAndPackageData);
    }
}
