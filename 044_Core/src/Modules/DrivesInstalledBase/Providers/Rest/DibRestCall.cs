using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using DRAVEVIO.Drives.DriveBase;
using Newtonsoft.Json;
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// A request to the installed-base service whose answer is read as T.
    /// </summary>
    public class DibRestParameters<T>
    {
        public DibRestParameters(RestRequest request)
        {
            Request = request;
        }

        public RestRequest Request { get; }
    }

    /// <summary>
    /// The answer of a successful call read as T (default otherwise).
    /// </summary>
    public class DibRestContent<T>
    {
        public T Content { get; set; }
    }

    /// <summary>
    /// The base address (from the settings) a client is made for.
    /// </summary>
    public class RestClientState
    {
        public string BaseUrl { get; set; }
    }

    public static class RestClientStateFactory
    {
        public static RestClientState CreateRestClientState(string baseUrl) => new RestClientState { BaseUrl = baseUrl };
    }

    /// <summary>
    /// The user profile sent along with a call: an empty one, the service knows the user from the
    /// authorization code.
    /// </summary>
    internal static class ObjectFactory
    {
        public static DIBuserProfile DIBUserProfile => new DIBuserProfile();
    }

    public static class DibRestCallExtensions
    {
        /// <summary>
        /// A client for the state's address, through the proxy DibRestClientFactory picks for it.
        /// </summary>
        public static IRestClient CreateRestSharpClient(this IRestClientFactory factory, RestClientState state)
        {
            return new RestClient(new RestClientOptions(state.BaseUrl)
            {
                Proxy = (factory as DibRestClientFactory)?.GetProxySettings(state.BaseUrl, WebRequest.GetSystemWebProxy())
            });
        }

        /// <summary>
        /// Sends the request; the answer of a successful call is read as JSON, or kept as raw bytes
        /// for a Stream.
        /// </summary>
        public static async Task<Tuple<RestResponse, DibRestContent<T>>> CallService<T>(this IRestClient client, DibRestParameters<T> parameters, CancellationToken token)
        {
            var response = await client.ExecuteAsync(parameters.Request, token);
            var content = new DibRestContent<T>();
            if (response.IsSuccessful)
            {
                content.Content = typeof(T) == typeof(Stream)
                    ? (T)(object)new MemoryStream(response.RawBytes ?? new byte[0])
                    : JsonConvert.DeserializeObject<T>(response.Content ?? string.Empty);
            }

            return Tuple.Create(response, content);
        }
    }
}
