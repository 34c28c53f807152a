/*
 * Async firmware calls on the partial DefaultApi client. The list call builds a GET to /firmwares.
 * It starts from a copy of the configuration's default headers and adds Accept. It turns each
 * non-null filter argument into query pairs and attaches an API key and a bearer token when they
 * are configured. It then sends the request through the configuration's ApiClient and wraps a 200
 * reply with its headers and deserialized body. The plain wrappers await their WithHttpInfo
 * counterparts and return only the data, or nothing at all for the delete call.
 */
using System;
using System.Collections.Generic;
using FileParameter = RestSharp.FileParameter;
using System.Linq;
using System.Net;
using Core.CyvoFen.Model.FirmwareDataModel;
using Core.CyvoFen.Client;
using RestSharp;

namespace Core.CyvoFen.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DefaultApi : IDefaultApi
    {
        /// <summary>
        /// Delete authorization for selected firmware 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Id of firmware</param>
        /// <param name="authorizationId">Id of authorization</param>
        /// <returns>Task of void</returns>
        public async System.Threading.Tasks.Task FirmwaresIdAuthorizationsAuthorizationIdDeleteAsync(string id, string authorizationId)
        {
            // The task completes only after the request has finished, but the response is then
            // dropped, so callers of this wrapper never see the status code or the headers.
            ApiResponse<object> localVarResponse = await FirmwaresIdAuthorizationsAuthorizationIdDeleteAsyncWithHttpInfo(id, authorizationId);
            return;
        }

        /// <summary>
        /// Returns only the Data of the WithHttpInfo result. That method builds null data for any
        /// status other than 200, so a failed status comes back here as null rather than as an
        /// exception.
        /// </summary>
        public async System.Threading.Tasks.Task<FirmwareListResponse> FirmwaresGetAsync(
            int? page = null, int? count = null, string sort = null, string search = null, string product = null,
            string name = null, string version = null, string appicationInfo = null, string optionModules = null,
            string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null)
        {
            ApiResponse<FirmwareListResponse> localVarResponse = await FirmwaresGetAsyncWithHttpInfo(page, count, sort, search, product, name, version, appicationInfo, optionModules, stateFilter, availabilityFilter, includeAuthorizations);
            return localVarResponse.Data;
        }

        /// <summary>
        /// Each argument left null is left out of the query string. For example, page = 2 and sort
        /// = "name" with everything else null gives exactly two query pairs, page and sort. The
        /// appicationInfo argument is sent under that same spelling.
        /// </summary>
        public async System.Threading.Tasks.Task<ApiResponse<FirmwareListResponse>> FirmwaresGetAsyncWithHttpInfo(int? page = null, int? count = null, string sort = null, string search = null, string product = null,
            string name = null, string version = null, string appicationInfo = null, string optionModules = null,
            string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null)
        {
            var localVarPath = "/firmwares";
            var localVarPathParams = new Dictionary<String, String>(); 
            var localVarQueryParams = new List<KeyValuePair<String, String>>();
            // The default headers are copied into a new dictionary, so the Accept, API_KEY and
            // Authorization entries added below stay local to this call and do not change the
            // shared configuration.
            var localVarHeaderParams = new Dictionary<String, String>(this.Configuration.DefaultHeader);
            var localVarFormParams = new Dictionary<String, String>();
            var localVarFileParams = new Dictionary<String, FileParameter>();
            Object localVarPostBody = null;

            // to determine the Content-Type header
            string[] localVarHttpContentTypes = new string[] {
            };
            // The list of candidate content types is empty, and the request sends no body because
            // localVarPostBody stays null.
            string localVarHttpContentType = this.Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);

            // to determine the Accept header
            string[] localVarHttpHeaderAccepts = new string[] {
                "application/json"
            };
            string localVarHttpHeaderAccept = this.Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Accept is added only when SelectHeaderAccept returns a value; when it returns null,
            // the request goes out without an Accept entry from this step.
            if (localVarHttpHeaderAccept != null)
                localVarHeaderParams.Add("Accept", localVarHttpHeaderAccept);

            if (page != null)
            {
                // The helper returns a sequence of pairs rather than a single pair, so AddRange
                // appends whatever it produces for this value.
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "page", page)); // query parameter
            }

            if (count != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "count", count)); // query parameter
            }

            if (sort != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "sort", sort)); // query parameter
            }

            if (search != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "search", search)); // query parameter
            }

            if (product != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "product", product)); // query parameter
            }

            if (name != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "name", name)); // query parameter
            }

            if (version != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "version", version)); // query parameter
            }

            if (appicationInfo != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "appicationInfo", appicationInfo)); // query parameter
            }

            if (optionModules != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "optionModules", optionModules)); // query parameter
            }

            if (stateFilter != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "stateFilter", stateFilter)); // query parameter
            }

            if (availabilityFilter != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "availabilityFilter", availabilityFilter)); // query parameter
            }

            if (includeAuthorizations != null)
            {
                localVarQueryParams.AddRange(this.Configuration.ApiClient.ParameterToKeyValuePairs("", "includeAuthorizations", includeAuthorizations)); // query parameter
            }

            // authentication (api key) required
            if (!String.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("API_KEY")))
            {
                // The indexer assignment replaces any API_KEY entry copied from the default
                // headers instead of adding a second one. The prefixed key is looked up twice,
                // once for the check and once for the value.
                localVarHeaderParams["API_KEY"] = this.Configuration.GetApiKeyWithPrefix("API_KEY");
            }

            // authentication (oauth2) required
            // oauth required
            if (!String.IsNullOrEmpty(this.Configuration.AccessToken))
            {
                // The token is sent with a "Bearer " prefix. When both an API key and an access
                // token are configured, both headers go out on the same request.
                localVarHeaderParams["Authorization"] = "Bearer " + this.Configuration.AccessToken;
            }

            // make the HTTP request
            RestResponse localVarResponse = (RestResponse) await this.Configuration.ApiClient.CallApiAsync(localVarPath,
                Method.Get, localVarQueryParams, localVarPostBody, localVarHeaderParams, localVarFormParams, localVarFileParams,
                localVarPathParams, localVarHttpContentType);

            // The HttpStatusCode enum is cast to its number; for example, NotFound becomes 404.
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only an exact 200 counts as success, so a 201 or a 204 reply takes the null result
            // below. Headers with the same name are merged into one entry, so a repeated header
            // reads as "a, b".
            if (localVarStatusCode == 200)
            {
                // The headers are copied into a dictionary keyed by name, so the values of headers
                // with the same name are joined with ", ". A header whose value is null is stored as an
                // empty string.
                return new ApiResponse<FirmwareListResponse>(localVarStatusCode,
                    localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value?.ToString() ?? ""))),
                    (FirmwareListResponse) this.Configuration.ApiClient.Deserialize(localVarResponse,
                        typeof(FirmwareListResponse)));
            }

            // Both the headers and the data are null here, so a caller of the WithHttpInfo method
            // has to check StatusCode before reading either one.
            return new ApiResponse<FirmwareListResponse>(localVarStatusCode, null, null);
        }
    }
}
