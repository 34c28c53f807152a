/*
 * Supplies a new HttpClient on each call, with a 30-second timeout.
 */
namespace Core.Modules.UpdateCheck;

using System;
using System.Net.Http;

internal class HttpClientFactory : IHttpClientFactory
{
    public HttpClient Create()
    {
        var httpClient = new HttpClient();
        // A request that runs longer fails with an exception in the caller.
        httpClient.Timeout = TimeSpan.FromSeconds(30);

        return httpClient;
    }
}
