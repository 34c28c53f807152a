using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using RestSharp;
using log4net;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {

        /// <summary>
        /// Gets the drive components asynchronous.
        /// </summary>
        /// <param name="userProfile">The user profile.</param>
        /// <param name="driveSerialNumber">The drive serial number.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public async Task<EncodedRestResponse<List<DRAVEVIO.Drives.DriveBase.DataContracts.Component.Component>>> GetDriveComponentsAsync(DIBuserProfile userProfile, string driveSerialNumber, CancellationToken token)
        {
            // The current AuthenticationCode is read when the request is built. A request created
            // before a re-login still carries the old code, so a retry has to build its request
            // again.
            RestRequest request = _requestFactory.CreateRequest(Method.Get, Strings.DibRestConnector_GetDriveComponents_Path, Strings.DibRestConnector_GetDriveComponents_Action, AuthenticationCode, userProfile);

            request.AddParameter(Strings.Header_DriveSerialNumberParameter, driveSerialNumber, true);

            return await ExecuteAsync<List<DRAVEVIO.Drives.DriveBase.DataContracts.Component.Component>>(request, token);
        }


        /// <summary>
        /// Gets the drive events asynchronous.
        /// </summary>
        /// <param name="userProfile">The user profile.</param>
        /// <param name="driveSerialNumber">The drive serial number.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        public async Task<EncodedRestResponse<List<DriveComposerServiceEvent>>> GetDriveEventsAsync(DIBuserProfile userProfile, string driveSerialNumber, CancellationToken token)
        {
            // The components, events and drive calls share one pattern: build an authenticated
            // request for the profile, add the serial number, then execute with the token.
            RestRequest request = _requestFactory.CreateRequest(Method.Get, Strings.DibRestConnector_GetDriveEvents_Path, Strings.DibRestConnector_GetDriverEvents_Action, AuthenticationCode, userProfile);

            request.AddParameter(Strings.Header_DriveSerialNumberParameter, driveSerialNumber, true);

            return await ExecuteAsync<List<DriveComposerServiceEvent>>(request, token);
        }

        public async Task<EncodedRestResponse<Drive>> GetDriveAsync(DIBuserProfile userProfile, string driveSerialNumber, CancellationToken token)
        {
            RestRequest request = _requestFactory.CreateRequest(Method.Get, Strings.DibRestConnector_GetDrive_Path, Strings.DibRestConnector_GetDrive_Action, AuthenticationCode, userProfile);

            request.AddParameter(Strings.Header_DriveSerialNumberParameter, driveSerialNumber, true);
            // Only the drive lookup also sends the library version, which is read from
            // configuration under Strings.AppSettings_LibraryVersionKey.
            request.AddParameter(Strings.Header_LibraryVersionParameter, _configurationSettingsProvider[Strings.AppSettings_LibraryVersionKey], true);

            return await ExecuteAsync<Drive>(request, token);
        }

        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="serviceCall">The service call.</param>
        /// <returns></returns>
        private async Task<EncodedRestResponse<T>> ExecuteAsync<T>(Func<Task<EncodedRestResponse<T>>> serviceCall)
        {
            // The call is passed as a delegate rather than a finished response so that it can be
            // invoked a second time after the authentication code has been renewed.
            var response = await serviceCall();

            // If unauthorized drop the current authentication code that is set, so that 
            // the call goes through the authentication steps again before it is retried. 
            if (response.Code == RestResponseCode.Unauthorized)
            {
                AuthenticationCode = string.Empty;

                // The retry happens only when signing in again succeeds, and only once. If it
                // fails, or the second call is also rejected, that Unauthorized response is
                // returned to the caller unchanged.
                if (InitializeAuthenticationCode())
                    response = await serviceCall();
            }

            return response;
        }


        /// <summary>
        /// Executes the asynchronous.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="response">The response.</param>
        /// <param name="defaultResult">The default result.</param>
        /// <param name="token">The token.</param>
        /// <returns></returns>
        private async Task<TResult> ExecuteAsync<T, TResult>(EncodedRestResponse<T> response, TResult defaultResult, CancellationToken token)
        {
            // Cancellation is checked before the response is looked at. Awaiting the canceled task
            // throws OperationCanceledException to the caller instead of returning a result.
            if (token.IsCancellationRequested)
                return await Task.FromCanceled<TResult>(token);

            if (IsValid<T>(response, false))
                return default(TResult);

            return await Task.FromResult<TResult>(defaultResult);
        }
    }
}
