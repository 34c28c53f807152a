/*
 * Reports a maintained component for a drive serial number and fetches parameter backup versions
 * as a stream. Each method first gets the user profile through CallServiceWithAuthorizationAsync
 * and then asks CanContinueAsync. A null answer means the work goes on with profile.Data; any
 * other answer is returned to the caller unchanged.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RestSharp.Serialization;
using Newtonsoft.Json.Linq;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        public async Task<List<Result>> ReportMaintainedComponentAsync(MaintainedComponent component, string serialNumber, CancellationToken token)
        {
            if (component == null) { throw new ArgumentException("component"); }
            if (string.IsNullOrEmpty(serialNumber)) { throw new ArgumentException("serialNumber"); }

            var profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));
            // A non-null result here, such as a result list, skips the report call and is returned
            // as it is.
            var result = await CanContinueAsync<DIBuserProfile, List<Result>>(profile, null, token);

            if (result == null)
            {
                var response = await CallServiceWithAuthorizationAsync(() => ReportMaintainedComponentAsync(component, serialNumber, profile.Data, token));
                // ProcessResults turns the raw service response into the result list returned to
                // the caller.
                result = ProcessResults(response);
            }
            return result;
        }

        public async Task<Stream> GetParameterBackupVersionsAsync(CancellationToken token)
        {
            var profile = await CallServiceWithAuthorizationAsync(() => GetUserProfileAsync(token));
            var stream = await CanContinueAsync(profile, Stream.Null, token);

            if (stream == null)
            {
                var versions = await CallServiceWithAuthorizationAsync(() => GetParameterBackupVersionsAsync(profile.Data, token));
                // The versions response is checked the same way as the profile, so a failed fetch
                // returns CanContinueAsync's stream and not versions.Data.
                stream = await CanContinueAsync(versions, Stream.Null, token);
                if (stream == null)
                {
                    stream = versions.Data;
                }
            }

            return stream;
        }
    }
}
