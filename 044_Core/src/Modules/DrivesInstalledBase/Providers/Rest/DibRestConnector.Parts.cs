/*
 * Adds to the connector a call that posts one parameter backup package for a drive, together with
 * the dispose step that releases its two providers.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// The members of the connector that its other piece calls but does not spell out.
    /// </summary>
    internal partial class DibRestConnector
    {
        private bool _disposed;

        protected internal Task<EncodedRestResponse<List<Result>>> SendParameterBackupAsync(PackageDetails package, string serialNumber, DIBuserProfile userProfile, CancellationToken token)
        {
            // The property names of this anonymous object come from the local and parameter names,
            // so renaming one of them renames the matching property.
            var data = new { serialNumber, countryCode = GetCountryCode(), package, userProfile };
            return PostAsync(data, DibRestRequestFactory.SendParameterBackup, token);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The providers are released only when disposing is true and this has not run before.
            // The flag is set in every case, so later calls release nothing.
            if (!_disposed && disposing)
            {
                _authenticationProvider?.Dispose();
                _preSendingWindowProvider?.Dispose();
            }

            _disposed = true;
        }
    }
}
