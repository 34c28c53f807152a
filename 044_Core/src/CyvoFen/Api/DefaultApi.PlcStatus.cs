using System;
using System.Net;
using System.Net.Mail;
using System.Collections.Generic;
using System.Linq;
using Core.CyvoFen.Client;
using Core.CyvoFen.Model;
using RestSharp;

namespace Core.CyvoFen.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DefaultApi : IDefaultApi, IApiAccessor
    {
        /// <summary>
        /// Send a plc connection status
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Project Id.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        public async System.Threading.Tasks.Task<ApiResponse<string>> StorePLCStatusAsync(string id)
        {
            var localVarPath = "/api/Project/PLCStatus";
            var localVarPathParams = new Dictionary<string, string>();
            var localVarQueryParams = new List<KeyValuePair<string, string>>();
            // The header map is a copy of the default headers, so adding Accept or Authorization
            // here never changes the shared configuration.
            var localVarHeaderParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var localVarFormParams = new Dictionary<string, string>();
            var localVarFileParams = new Dictionary<string, FileParameter>();

            object localVarPostBody = null;

            // "id" is a required parameter.
            if (id == null) throw new Client.ApiException(System.Net.HttpStatusCode.BadRequest, "Missing required parameter 'id' when calling DefaultApi->StorePLCStatus, please visit config file to fix it.");

            // to determine the Content-Type header
            String[] httpContentTypes = new String[] { };
            // An empty list of content types is passed because the GET request has no body.
            String httpContentType = Configuration.ApiClient.SelectHeaderContentType(httpContentTypes);

            // to determine the Accept header
            String[] httpHeaderAccepts = new String[] { "text/plain", "application/json" };
            String httpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(httpHeaderAccepts);
            if (httpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", httpHeaderAccept);

            // No "{id}" appears in the path, so this path parameter may not reach the request URL.
            if (id != null) localVarPathParams.Add("id", Configuration.ApiClient.ParameterToString(id)); // path parameter

            // authentication (Bearer) required
            if (!String.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix("Authorization")))
            {
                localVarHeaderParams["Authorization"] = Configuration.GetApiKeyWithPrefix("Authorization");
            }

            // authentication (JWT) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // Runs after the API-key step, so a non-empty access token overwrites any
                // key-based Authorization value.
                localVarHeaderParams["Authorization"] = "Bearer " + Configuration.AccessToken;
            }

            // make the HTTP request
            RestResponse response = (RestResponse)await Configuration.ApiClient.CallApiAsync(localVarPath,
                Method.Get, localVarQueryParams, localVarPostBody, localVarHeaderParams, localVarFormParams, localVarFileParams,
                localVarPathParams, httpContentType);

            int statusCode = (int)response.StatusCode;


            if (statusCode == 200) // ItsOkResultOfIActionResult: 200 (Success)
            {
                // Only a 200 carries headers and a body; the values of a header name that appears
                // more than once are joined with ", ".
                return new ApiResponse<string>(statusCode, response.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => string.Join(", ", g.Select(x => string.Concat(x.Value)))), (string)Configuration.ApiClient.Deserialize(response, typeof(string)));
            }
            else if (statusCode >= 400 && statusCode <= 499) // StatusCodeResultOfIActionResult: 400 (HTTP status code 400.)
            {
                // Client errors return the status with null headers and data instead of throwing,
                // so callers must check the status code.
                return new ApiResponse<string>(statusCode, null, null);
            }
            else if (statusCode >= 500 && statusCode <= 599) // StatusCodeResultOfIActionResult: 500 (Store is not inserted, something went wrong.)
            {
                // Server errors are also returned rather than thrown, giving the same shape as a
                // 4xx.
                return new ApiResponse<string>(statusCode, null, null);
            }
            else // default
            {
                // Any other status, such as a 3xx or a 204, also comes back with null headers and
                // data.
                return new ApiResponse<string>(statusCode, null, null);
            }
        }

    }
}
