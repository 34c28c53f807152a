/*
 * Sends firmware requests through the configured API client and wraps the answers. Each public
 * operation builds its path and query parameters, then goes through Call or CallAsync. These
 * assemble headers via Headers and turn the raw response into an ApiResponse via ToApiResponse.
 * Methods without WithHttpInfo return only the Data of that response, so an answer other than 200
 * comes back as a null or default result rather than an exception. Path parameters are checked
 * before sending: a null id raises an ApiException with status 400.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Core.CyvoFen.Client;
using Core.CyvoFen.Model.FirmwareDataModel;
using RestSharp;

namespace Core.CyvoFen.Api
{
    /// <summary>
    /// The accessor members and the operations of IDefaultApi that the other parts do not spell
    /// out, sent the same way: default headers copied, Accept, API key and bearer token added, and
    /// only a 200 answer carrying headers and data.
    /// </summary>
    public partial class DefaultApi
    {
        /// <summary>
        /// Every request reads its client, default headers, API key and token from here at call
        /// time, so replacing the configuration affects later calls.
        /// </summary>
        public ClientConfiguration Configuration { get; set; } = new ClientConfiguration();

        public ExceptionFactory ExceptionFactory { get; set; }

        public string GetBasePath() => Configuration.BasePath;

        public FirmwareListResponse GetFirmwareDetails(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null)
            => GetFirmwareDetailsWithHttpInfo(page, count, sort, search, product, name, version, appicationInfo, optionModules, stateFilter, availabilityFilter, includeAuthorizations).Data;

        public ApiResponse<FirmwareListResponse> GetFirmwareDetailsWithHttpInfo(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null)
        {
            var query = new List<KeyValuePair<string, string>>();
            // Adds only non-null arguments, so omitted filters never appear in the query string.
            void Add(string key, object value)
            {
                if (value != null) query.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", key, value));
            }

            Add("page", page); Add("count", count); Add("sort", sort); Add("search", search); Add("product", product);
            Add("name", name); Add("version", version); Add("appicationInfo", appicationInfo); Add("optionModules", optionModules);
            Add("stateFilter", stateFilter); Add("availabilityFilter", availabilityFilter); Add(Strings.IncludeAuthorizations, includeAuthorizations);
            // The list endpoint has no path parameters, hence the empty dictionary.
            return Call<FirmwareListResponse>("/firmwares", Method.Get, new Dictionary<string, string>(), query, null, Strings.AppJson);
        }

        public FirmwareResponse GetFirmwareDetailsById(string id, bool? includeAuthorizations = null) => FirmwaresIdGetWithHttpInfo(id, includeAuthorizations).Data;

        public byte[] GetLoadingPackageWithFirmwareId(string id) => FirmwaresIdContentGetWithHttpInfo(id).Data;

        public string GetFirmwareReleaseNotesById(string id) => FirmwaresIdPublishTrailsGetWithHttpInfo(id).Data;

        /// <summary>
        /// Both the plain text type and the error trail type are offered to SelectHeaderAccept for
        /// the Accept header.
        /// </summary>
        public ApiResponse<string> FirmwaresIdPublishTrailsGetWithHttpInfo(string id)
            => Call<string>(Strings.FirmwaresSIdPublishTrails, Method.Get, IdPath(id), null, null, Strings.TextPlain, Strings.ErrorTrailsAccept);

        /// <summary>
        /// Awaits the full response and keeps only its Data.
        /// </summary>
        public async Task<string> FirmwaresIdPublishTrailsGetAsync(string id) => (await FirmwaresIdPublishTrailsGetAsyncWithHttpInfo(id)).Data;

        public Task<ApiResponse<string>> FirmwaresIdPublishTrailsGetAsyncWithHttpInfo(string id)
            => CallAsync<string>(Strings.FirmwaresSIdPublishTrails, Method.Get, IdPath(id), null, null, Strings.TextPlain, Strings.ErrorTrailsAccept);

        /// <summary>
        /// The body is serialized, and because it is non-null, JSON is offered as the content type;
        /// a null body offers no content type.
        /// </summary>
        public ApiResponse<FirmwareResponse> FirmwaresIdPatchWithHttpInfo(string id, FirmwarePatchBody body = null)
            => Call<FirmwareResponse>(Strings.FirmwaresSId, Method.Patch, IdPath(id), null, body, Strings.AppJson);

        public FirmwareAuthorizationsResponse FirmwaresIdAuthorizationsGet(string id) => FirmwaresIdAuthorizationsGetWithHttpInfo(id).Data;

        public async Task<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsGetAsync(string id) => (await FirmwaresIdAuthorizationsGetAsyncWithHttpInfo(id)).Data;

        public Task<ApiResponse<FirmwareAuthorizationsResponse>> FirmwaresIdAuthorizationsGetAsyncWithHttpInfo(string id)
            => CallAsync<FirmwareAuthorizationsResponse>(Strings.FirmwaresSIdAuthorizations, Method.Get, IdPath(id), null, null, Strings.AppJson);

        /// <summary>
        /// Returns nothing; the status of the answer is not passed on.
        /// </summary>
        public void FirmwaresIdAuthorizationsAuthorizationIdDelete(string id, string authorizationId) => FirmwaresIdAuthorizationsAuthorizationIdDeleteWithHttpInfo(id, authorizationId);

        public ApiResponse<object> FirmwaresIdAuthorizationsAuthorizationIdDeleteWithHttpInfo(string id, string authorizationId)
            => Call<object>(Strings.FirmwaresSIdAuthorizationId, Method.Delete, AuthorizationPath(id, authorizationId), null, null, Strings.AppJson);

        public Task<ApiResponse<object>> FirmwaresIdAuthorizationsAuthorizationIdDeleteAsyncWithHttpInfo(string id, string authorizationId)
            => CallAsync<object>(Strings.FirmwaresSIdAuthorizationId, Method.Delete, AuthorizationPath(id, authorizationId), null, null, Strings.AppJson);

        private Dictionary<string, string> IdPath(string id)
        {
            // Checked before any request, so a null id never reaches the client.
            if (id == null) throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            return new Dictionary<string, string> { [Strings.Id] = Configuration.ApiClient.ParameterToString(id) };
        }

        private Dictionary<string, string> AuthorizationPath(string id, string authorizationId)
        {
            // Reuses the id dictionary and adds the authorization id, so the id is checked first:
            // with both null, the error names the id.
            var pathParams = IdPath(id);
            if (authorizationId == null) throw new ApiException(HttpStatusCode.BadRequest, Strings.NoAuthorizationId);
            pathParams[Strings.AuthorizationId] = Configuration.ApiClient.ParameterToString(authorizationId);
            return pathParams;
        }

        private ApiResponse<T> Call<T>(string path, Method method, Dictionary<string, string> pathParams, List<KeyValuePair<string, string>> query, object body, params string[] accepts)
        {
            // Form and file parameters are always empty; a content type is chosen from JSON only
            // when there is a body.
            var response = (RestResponse)Configuration.ApiClient.CallApi(path, method, query ?? new List<KeyValuePair<string, string>>(),
                Configuration.ApiClient.Serialize(body), Headers(accepts), new Dictionary<string, string>(), new Dictionary<string, FileParameter>(),
                pathParams, Configuration.ApiClient.SelectHeaderContentType(body == null ? new string[0] : new[] { Strings.AppJson }));
            return ToApiResponse<T>(response);
        }

        private async Task<ApiResponse<T>> CallAsync<T>(string path, Method method, Dictionary<string, string> pathParams, List<KeyValuePair<string, string>> query, object body, params string[] accepts)
        {
            // The same request as Call, awaited instead of blocking.
            var response = (RestResponse)await Configuration.ApiClient.CallApiAsync(path, method, query ?? new List<KeyValuePair<string, string>>(),
                Configuration.ApiClient.Serialize(body), Headers(accepts), new Dictionary<string, string>(), new Dictionary<string, FileParameter>(),
                pathParams, Configuration.ApiClient.SelectHeaderContentType(body == null ? new string[0] : new[] { Strings.AppJson }));
            return ToApiResponse<T>(response);
        }

        private Dictionary<string, string> Headers(string[] accepts)
        {
            // A copy, so per-call headers never change Configuration.DefaultHeader.
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            // Accept is added only when the client picks one from the offered types.
            var accept = Configuration.ApiClient.SelectHeaderAccept(accepts);
            if (accept != null) headerParams.Add(Strings.HeaderAccept, accept);
            // The API key and bearer token are set through the indexer, so they replace any
            // default header entries of the same name; empty values add nothing.
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            if (!string.IsNullOrEmpty(Configuration.AccessToken))
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            return headerParams;
        }

        private ApiResponse<T> ToApiResponse<T>(RestResponse response)
        {
            int statusCode = (int)response.StatusCode;
            // Only exactly 200 counts: a 201 or 204 also yields no headers and a default Data,
            // which is null for reference types.
            if (statusCode != 200) return new ApiResponse<T>(statusCode, null, default(T));

            // Headers with the same name merge into one entry, so two values a and b become "a,
            // b".
            return new ApiResponse<T>(statusCode, response.Headers?.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => string.Join(", ", g.Select(x => x.Value?.ToString()))),
                (T)Configuration.ApiClient.Deserialize(response, typeof(T)));
        }
    }
}
