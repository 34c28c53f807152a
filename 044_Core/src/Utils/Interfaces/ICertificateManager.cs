using System.Collections.Generic;
using Core.Lib.Interface;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Interface containing methods for managing Drive specific certificates.
    /// </summary>
    public interface ICertificateManager
    {
        /// <summary>
        ///     Determines if drive certificates have expired. Sets <see cref="RemoveDriveType.Ethernet"/> if Ethernet drive certificates have expired, and <see cref="RemoveDriveType.Https"/> if Https drive certificates have expired.
        ///     If certificates have expired, shows a error message
        /// </summary>
        /// <param name="drives">Collection of drives</param>
        /// <param name="isCertificateErrorMessageShown">If this argument is false method will show error message</param>
        /// <param name="removeDriveType">Sets <see cref="RemoveDriveType.Ethernet"/> if Ethernet drive certificates have expired, and <see cref="RemoveDriveType.Https"/> if Https drive certificates have expired.</param>
        void RemoveEthernetDrivesBasedOnCertificate(List<IUiDrive> drives, ref bool isCertificateErrorMessageShown, ref RemoveDriveType removeDriveType);
    }
}
