/*
 * Runs the connector's explicit ExecuteAsync by getting a new client from
 * restClientFactory.Create() on every call and passing the request and cancellation token straight
 * to it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using JetBrains.Annotations;
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    internal partial class DibRestConnector : IDibRestConnector, IDisposable
    {
        async Task<RestResponse> IDibRestConnector.ExecuteAsync(RestRequest request, CancellationToken token)
        {
            return await restClientFactory.Create().ExecuteAsync(request, token);
        }
    }
}
