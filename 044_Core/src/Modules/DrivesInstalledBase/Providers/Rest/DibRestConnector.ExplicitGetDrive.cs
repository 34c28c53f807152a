/*
 * Fetches a drive's data from the DIB service through a fixed sequence of authorized REST calls,
 * and separately downloads a template file. Each call goes through
 * CallServiceWithAuthorizationAsync, and its response is handed to CanContinueAsync along with a
 * fallback value. A null result lets the sequence go on, while any other result ends the method
 * and is returned as is. The user profile is requested first in both operations, so a non-null
 * result at that step stops them before any drive or template call.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// Implements DIB rest connector
    /// </summary>
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        #region Public methods
        /// <summary>
        /// Get drive from the DIB service
        /// </summary>
        /// <param name="driveSerialNumber">Drive serial number</param>
        /// <param name="token">Cancellation token</param>
        /// <returns></returns>
        async Task<DIBDriveStructure> IDibRestConnector.GetDriveAsync(string driveSerialNumber, CancellationToken token)
        {
            // Null or empty serial numbers are rejected before any service call is made.
            if (string.IsNullOrEmpty(driveSerialNumber)) throw new ArgumentException("Invalid drive serial number");

            // Get profile and go forth to drive and metadata
            EncodedRestResponse<DIBuserProfile> profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));
            DIBDriveStructure driveStructure = await this.CanContinueAsync(profile, DIBDriveStructure.Empty, token);
            // A null result means the profile step passed and the drive requests may run.
            if (driveStructure is null)
            {
                // This resolves to another GetDriveAsync overload, because this explicit interface
                // implementation can only be called through IDibRestConnector.
                EncodedRestResponse<Drive> drive = await CallServiceWithAuthorizationAsync(() => GetDriveAsync(driveSerialNumber, token));
                driveStructure = await this.CanContinueAsync(drive, DIBDriveStructure.Empty, token);

                if (driveStructure != null)
                {
                    return driveStructure;
                }
                // Metadata is requested only after the drive response passed its check, and the
                // hardware request below follows the same pattern.
                EncodedRestResponse<List<DriveComposerServiceEvent>> metadata = await CallServiceWithAuthorizationAsync(() => GetMetadataAsync(driveSerialNumber, token));
                driveStructure = await this.CanContinueAsync(metadata, DIBDriveStructure.Empty, token);

                if (driveStructure != null)
                {
                    return driveStructure;
                }
                EncodedRestResponse<List<Component>> hwProperties = await CallServiceWithAuthorizationAsync(() => GetDrivesHwPropertiesAsync(driveSerialNumber, token));
                driveStructure = await this.CanContinueAsync(hwProperties, DIBDriveStructure.Empty, token);

                if (driveStructure != null)
                {
                    return driveStructure;
                }
                // Reached only when all three responses passed their checks, so their Data values
                // are combined into one structure.
                return DIBDriveStructure.Factory.Create(drive.Data, metadata.Data, hwProperties.Data);
            }
            return driveStructure;
        }

        /// <summary>
        /// Downloads template file from DIB service 
        /// </summary>
        /// <param name="token">Cancellation token</param>
        /// <returns></returns>
        async Task<Stream> IDibRestConnector.DownloadTemplateAsync(CancellationToken token)
        {
            EncodedRestResponse<DIBuserProfile> profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));
            Stream driveStructure = await this.CanContinueAsync(profile, Stream.Null, token);
            if (driveStructure is null)
            {
                // The profile data from the first call is passed on to the template request.
                EncodedRestResponse<Stream> templateStream = await CallServiceWithAuthorizationAsync(() => GetTemplateFileAsync(profile.Data, token));
                return templateStream.Data;
            }
            return driveStructure;
        }
        #endregion
    }
}
