/*
 * Sends drive service events, maintained components and package details to the installed-base REST
 * API as POST requests. Each typed overload wraps its arguments in an anonymous object and passes
 * it with a resource path to the generic PostAsync. That method builds the request under "/api"
 * through the request factory and runs it through ExecuteAsync. ExecuteAsync gets a client from
 * the client factory on every call and wraps the raw response in an encoded response.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using RestSharp;

using Core.Modules.DrivesInstalledBase.Interfaces.Rest;

using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using DRAVEVIO.Drives.DriveBase.DataContracts.Package;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest;

internal partial class DibRestConnector : IDibRestConnector, IDisposable
{
    #region Methods

    public async Task<EncodedRestResponse<List<Result>>> PostAsync(DriveComposerServiceEvent serviceEvent, DIBuserProfile userProfile, CancellationToken token = default(CancellationToken))
    {
        // The anonymous object takes its property names from the parameter names, so renaming a
        // parameter changes the payload handed to the request factory.
        var data = new { serviceEvent, userProfile };

        var response = await this.PostAsync(data, Resources.PostServiceEvents, token);
        return response;
    }

    public async Task<EncodedRestResponse<List<Result>>> PostAsync(string serialNumber, MaintainedComponent component, DIBuserProfile userProfile, CancellationToken token = default(CancellationToken))
    {
        var data = new { serialNumber, component, userProfile };

        var response = await this.PostAsync(data, Resources.PostMaintainedComponent, token);
        return response;
    }

    public async Task<EncodedRestResponse<List<Result>>> PostAsync(string serialNumber, PackageDetails package, DIBuserProfile userProfile, CancellationToken token = default(CancellationToken))
    {
        // The country code comes from the connector itself rather than from the caller.
        var data = new { serialNumber, countryCode = this.GetCountryCode(), package, userProfile };

        var response = await this.PostAsync(data, Resources.PostPackageDetails, token);
        return response;
    }

    public async Task<EncodedRestResponse<List<Result>>> PostAsync(object data, string resource, CancellationToken token)
    {
        var request = this.dibRestRequestFactory.CreateRequest(Method.Post, "/api", resource, string.Empty, data);
        var response = await this.ExecuteAsync<List<Result>>(request, token);
        return response;
    }

    private async Task<EncodedRestResponse<T>> ExecuteAsync<T>(RestRequest request, CancellationToken token)
    {
        var client = this.dibRestClientFactory.Create();
        // When the factory returns no client, the request is never sent and the response stays
        // null.
        RestResponse<T> response = (client != null) ? await client.ExecuteAsync<T>(request, token) : null;
        EncodedRestResponse<T> dibResponse;

        if (response != null)
        {
            dibResponse = this.dibRestResponseFactory.Create<T>(response);
        }
        else
        {
            // A missing client or response yields an empty encoded response, so callers never
            // receive null.
            dibResponse = this.dibRestResponseFactory.CreateEmpty<T>();
        }

        return dibResponse;
    }

    private async Task<RestResponse> ExecuteAsync(RestRequest request, CancellationToken token)
    {
        var client = this.dibRestClientFactory.Create();
        // Unlike the generic overload, this one returns null when there is no client, so callers
        // must check for it.
        RestResponse response = (client != null) ? await client.ExecuteAsync(request, token) : null;

        return response;
    }
    #endregion
}
