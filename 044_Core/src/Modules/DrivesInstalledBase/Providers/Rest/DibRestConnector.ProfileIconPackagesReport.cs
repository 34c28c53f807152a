/*
 * Builds GET requests to the drive installed base service for the user profile, reporting events,
 * package details and an icon, and sends each through the connector's shared SendAsync. The
 * profile that GetDibUserProfile returns is the value the other three methods pass to the request
 * factory when they build their requests.
 */
namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    using DRAVEVIO.Drives.DriveBase;
    using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
    using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
    using Core.Lib.Interface;
    using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
    using RestSharp;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// This class sets up the specific dib requests 
    /// and sends it to the base connector to send it to the service
    /// </summary>
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        public async Task<EncodedRestResponse<DIBuserProfile>> GetDibUserProfile(CancellationToken token)
        {
            RestRequest request = this.requestFactory.CreateRequest(
                Method.Get,
                DibServiceConfiguration.BuildInformationPath,
                DibServices.BuildInformationService,
                ParentModule);

            var response = await this.SendAsync<DIBuserProfile>(request, token);
            // A response that carries a profile is returned unchanged, whatever its code and
            // message.
            if (response.Data != null)
            {
                return response;
            }

            var code = response.Code;
            // An Ok code with no data is changed to Unknown, so callers do not read the empty
            // profile below as a success.
            if (code == RestResponseCode.Ok)
            {
                code = RestResponseCode.Unknown;
            }

            string message = response.Message;

            // A blank or whitespace message is replaced by the localized generic unknown-error
            // text, so the caller always gets a readable message.
            if (string.IsNullOrWhiteSpace(message) == true)
            {
                message = this.localizationProvider.GetTranslation(ApplicationTextResources.Generic_UnknownError);
            }

            // An empty profile is returned instead of null, so callers can read Data without a
            // null check.
            return new EncodedRestResponse<DIBuserProfile>(code, message, new DIBuserProfile());
        }

        public async Task<EncodedRestResponse<List<DriveComposerServiceEvent>>> SendReport(DIBuserProfile userProfile, string driveSerialNumber, CancellationToken token)
        {
            RestRequest request = this.requestFactory.CreateRequest(
                Method.Get,
                DibServiceConfiguration.ReportingEventsV2Path,
                DibServices.EquipmentEvent,
                ParentModule,
                userProfile);
            // The third argument asks RestSharp to encode the serial number when it adds it to the
            // request.
            request.AddParameter(DriveSerialParameterName, driveSerialNumber, true);

            return await this.SendAsync<List<DriveComposerServiceEvent>>(request, token);
        }

        public async Task<EncodedRestResponse<List<PackageDetails>>> GetPackages(DIBuserProfile userProfile, string driveSerialNumber, CancellationToken token)
        {
            RestRequest request = this.requestFactory.CreateRequest(
                Method.Get,
                DibServiceConfiguration.PackagesPath,
                DibServices.GetPacakgeDetails,
                ParentModule,
                userProfile);
            request.AddParameter(DriveSerialParameterName, driveSerialNumber, true);
            request.AddParameter(CountryCodeParameterName, this.GetCountryCode(), true);
            // The debugging flag is always sent as false.
            request.AddParameter(IsDebugging, false, true);

            return await this.SendAsync<List<PackageDetails>>(request, token);
        }

        public async Task<EncodedRestResponse<Stream>> GetIcon(DIBuserProfile userProfile, CancellationToken token)
        {
            try
            {
                // An empty string is passed where the other requests name a service.
                RestRequest request = this.requestFactory.CreateRequest(Method.Get, DibServiceConfiguration.GetIconPath, string.Empty, ParentModule, userProfile);

                //// The service responds with a bad request even though the true icon is being transmitted in the payload data
                var response = await this.SendAsync(request, token);
                // If RawBytes is null, the MemoryStream constructor throws, and the catch below
                // returns an empty response.
                Stream stream = new MemoryStream(response.RawBytes);

                return this.encodedRestResponseFactory.Create(response, stream);
            }
            catch
            {
                // Any exception ends here, cancellation included, so the caller receives an empty
                // response and no exception is passed on.
                return this.encodedRestResponseFactory.CreateEmpty<Stream>();
            }
        }
    }
}
