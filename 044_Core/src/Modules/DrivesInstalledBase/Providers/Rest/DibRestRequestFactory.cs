using DRAVEVIO.Drives.DriveBase;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using JetBrains.Annotations;
using Newtonsoft.Json;
using RestSharp;

namespace Core.Modules.DrivesInstalledBase.Providers.Rest
{
    /// <summary>
    /// Every request built here carries Basic authorisation with the given code, sent as is.
    /// </summary>
    internal class DibRestRequestFactory : IDibRestRequestFactory
    {
        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode)
        {
            var request = new RestRequest
            {
                Method = method,
                Resource = resource,
                RootElement = root
            };

            request.AddHeader("Authorization", "Basic " + authorizationCode);

            return request;
        }

        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, object data)
        {
            var request = CreateRequest(method, resource, root, authorizationCode);
            var jsonData = JsonConvert.SerializeObject(data);
            // The serialised JSON is attached as the raw request body under an empty name,
            // replacing form encoding.
            request.AddParameter(string.Empty, jsonData, ParameterType.RequestBody);
            request.AddHeader("Accept", "*/*");
            return request;
        }

        /// <summary>
        /// The profile's properties are added as request parameters, not as a JSON body.
        /// </summary>
        public RestRequest CreateRequest(Method method, string resource, string root, string authorizationCode, DIBuserProfile userProfile)
        {
            var request = CreateRequest(method, resource, root, authorizationCode);
            request.AddObject(userProfile);
            return request;
        }
    }
}
