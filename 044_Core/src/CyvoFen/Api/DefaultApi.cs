using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using RestSharp;
using Core.CyvoFen.Client;
using Core.CyvoFen.Model;
using Core.CyvoFen.Model.FirmwareDataModel;

namespace Core.CyvoFen.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial class DefaultApi : IDefaultApi, IApiAccessor
    {
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>FirmwareAuthorizationsResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApiResponse< FirmwareAuthorizationsResponse > FirmwaresIdAuthorizationsGetWithHttpInfo (string id)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // This path template holds an id placeholder that the client fills from pathParams.
            // Only null is rejected above, so an empty id string still goes out.
            var resourcePath = Strings.FirmwaresSIdAuthorizations;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            // The default headers are copied so that the headers added for this call never leak
            // into the shared configuration. The copy also means that later changes to the
            // defaults do not affect this request.
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            // The list is empty because a GET sends no body, so no content type is chosen from it.
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Accept is inserted with Add, not with the indexer. If the default headers already
            // hold an Accept entry, this throws ArgumentException before any request is sent.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The indexer overwrites any same-named default header, so the configured key
                // always wins. A null or empty key sends no key header at all, and the call then
                // relies on the bearer token or on nothing.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // The API key and the bearer token are independent, so both are sent when both are
                // configured. An empty token leaves Authorization as it was in the default
                // headers.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) Configuration.ApiClient.CallApi(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;
            
            // Any status other than exactly 200 returns no headers and no data, and nothing is
            // thrown here. A 201 or 204 counts as a failure too, so callers must check StatusCode
            // before using Data.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, null, null);
            
            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareAuthorizationsResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareAuthorizationsResponse)));
            
        }
        
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>FirmwareAuthorizationsResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FirmwareAuthorizationsResponse FirmwaresIdAuthorizationsPost (string id, FirmwareAuthorizationPostBody body = null)
        {
             // This is the blocking form. It returns only Data, so for any status other than 200
             // the caller receives null with no status to inspect.
             ApiResponse<FirmwareAuthorizationsResponse> localVarResponse = FirmwaresIdAuthorizationsPostWithHttpInfo(id, body);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of FirmwareAuthorizationsResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsPostAsync (string id, FirmwareAuthorizationPostBody body = null)
        {
             // Only Data is returned, so a failed POST surfaces as null. Use the WithHttpInfo
             // variant when the status code matters.
             ApiResponse<FirmwareAuthorizationsResponse> localVarResponse = await FirmwaresIdAuthorizationsPostAsyncWithHttpInfo(id, body);
             return localVarResponse.Data;

        }
    
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse (FirmwareAuthorizationsResponse)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<ApiResponse<FirmwareAuthorizationsResponse>> FirmwaresIdAuthorizationsPostAsyncWithHttpInfo (string id, FirmwareAuthorizationPostBody body = null)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // The same authorizations path is used as for the GET, and only the HTTP method
            // differs.
            var resourcePath = Strings.FirmwaresSIdAuthorizations;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            // This is a per-call copy of the default headers. The authentication entries added
            // below must not modify Configuration.DefaultHeader.
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] {
                Strings.AppJson
            };
            // JSON is declared as the body type even when the optional body is null and nothing is
            // serialized.
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));
            
            // body parameter
            postBody = body != null && body.GetType() != typeof(byte[]) ? 
                Configuration.ApiClient.Serialize(body) : 
                (Object) body;

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both go out on this POST.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) await Configuration.ApiClient.CallApiAsync(resourcePath, 
                Method.Post, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            // The status code is read before any deserializing, so a non-200 body is never parsed.
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields a body. Every other code, including other 2xx codes, gives
            // null headers and null Data, and the caller sees no exception.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareAuthorizationsResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareAuthorizationsResponse)));
            
        }
        
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>FirmwareAuthorizationsResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApiResponse< FirmwareAuthorizationsResponse > FirmwaresIdAuthorizationsPostWithHttpInfo (string id, FirmwareAuthorizationPostBody body = null)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // The same authorizations path is used as for the GET, and only the HTTP method
            // differs.
            var resourcePath = Strings.FirmwaresSIdAuthorizations;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            // This is a per-call copy of the default headers. The authentication entries added
            // below must not modify Configuration.DefaultHeader.
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] {
                Strings.AppJson
            };
            // JSON is declared as the body type even when the optional body is null and nothing is
            // serialized.
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));
            
            // body parameter
            postBody = body != null && body.GetType() != typeof(byte[]) ? 
                Configuration.ApiClient.Serialize(body) : 
                (Object) body;

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both go out on this POST.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) Configuration.ApiClient.CallApi(resourcePath, 
                Method.Post, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields a body. A rejected POST comes back as a response with its
            // status code and null Data, not as an exception.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareAuthorizationsResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareAuthorizationsResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareAuthorizationsResponse)));
            
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<byte[]> FirmwaresIdContentGetAsync (string id)
        {
             // Only Data is returned, so a failed download surfaces as a null array. Use the
             // WithHttpInfo variant when the status code matters.
             ApiResponse<byte[]> localVarResponse = await FirmwaresIdContentGetAsyncWithHttpInfo(id);
             return localVarResponse.Data;

        }
    
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>Task of ApiResponse (byte[])</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<ApiResponse<byte[]>> FirmwaresIdContentGetAsyncWithHttpInfo (string id)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // The content path is templated like the others. The id was checked only for null, so
            // an empty string still passes.
            var resourcePath = Strings.FirmwaresSIdContent;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            // This is a per-call copy of the default headers, so the content-specific Accept value
            // stays local to this download.
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.FirmwareContentAccept
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept. The
            // firmware content type asked for here would otherwise clash with it.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both go out with the download.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) await Configuration.ApiClient.CallApiAsync(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            // The status code is read before the content is converted, so a non-200 body is never
            // treated as firmware bytes.
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields content. For any other code the byte array is null, so
            // callers cannot tell an empty firmware image from a failed download without checking
            // StatusCode.
            if (localVarStatusCode != 200) return new ApiResponse<byte[]>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<byte[]>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (byte[]) Configuration.ApiClient.Deserialize(localVarResponse, typeof(byte[])));
            
        }
        
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>byte[]</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApiResponse< byte[] > FirmwaresIdContentGetWithHttpInfo (string id)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            var resourcePath = Strings.FirmwaresSIdContent;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.FirmwareContentAccept
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both go out with the download.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) Configuration.ApiClient.CallApi(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields content. For any other code the byte array is null, so check
            // StatusCode before treating the result as a firmware image.
            if (localVarStatusCode != 200) return new ApiResponse<byte[]>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<byte[]>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (byte[]) Configuration.ApiClient.Deserialize(localVarResponse, typeof(byte[])));
            
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FirmwaresIdErrorTrailsGet (string id)
        {
             // Only Data is returned, so a failed request surfaces as null, not as an empty trail.
             ApiResponse<string> localVarResponse = FirmwaresIdErrorTrailsGetWithHttpInfo(id);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>Task of string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<string> FirmwaresIdErrorTrailsGetAsync (string id)
        {
             // Only Data is returned, so a failed request surfaces as null, not as an empty trail.
             ApiResponse<string> localVarResponse = await FirmwaresIdErrorTrailsGetAsyncWithHttpInfo(id);
             return localVarResponse.Data;

        }
    
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>Task of ApiResponse (string)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<ApiResponse<string>> FirmwaresIdErrorTrailsGetAsyncWithHttpInfo (string id)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            var resourcePath = Strings.FirmwaresSIdErrorTrails;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.TextPlain,
                Strings.ErrorTrailsAccept
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept. The text
            // and error-trail types are offered together so the server can pick either.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both are sent.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) await Configuration.ApiClient.CallApiAsync(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields the trail. Any other code returns null text, which is not the
            // same as an empty trail.
            if (localVarStatusCode != 200) return new ApiResponse<string>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<string>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (string) Configuration.ApiClient.Deserialize(localVarResponse, typeof(string)));
            
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <returns>string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApiResponse< string > FirmwaresIdErrorTrailsGetWithHttpInfo (string id)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            var resourcePath = Strings.FirmwaresSIdErrorTrails;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.TextPlain,
                Strings.ErrorTrailsAccept
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both are sent.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) Configuration.ApiClient.CallApi(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields the trail. Any other code returns null text, which is not the
            // same as an empty trail.
            if (localVarStatusCode != 200) return new ApiResponse<string>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<string>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (string) Configuration.ApiClient.Deserialize(localVarResponse, typeof(string)));
            
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="includeAuthorizations"> (optional)</param>
        /// <returns>FirmwareResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApiResponse< FirmwareResponse > FirmwaresIdGetWithHttpInfo (string id, bool? includeAuthorizations = null)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // The details path is shared with the PATCH calls.
            var resourcePath = Strings.FirmwaresSId;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));
            // query parameter
            if (includeAuthorizations != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", Strings.IncludeAuthorizations, includeAuthorizations));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both are sent.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) Configuration.ApiClient.CallApi(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            // The status code is read before any deserializing, so a non-200 body is never parsed.
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields the firmware details. Any other code, including not found,
            // returns null Data without throwing.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareResponse>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareResponse)));
            
        }
        
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="includeAuthorizations"> (optional)</param>
        /// <returns>FirmwareResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<FirmwareResponse> FirmwaresIdGetAsync (string id, bool? includeAuthorizations = null)
        {
             // Only Data is returned. A null includeAuthorizations leaves the query parameter off,
             // and the server's own default then applies.
             ApiResponse<FirmwareResponse> localVarResponse = await FirmwaresIdGetAsyncWithHttpInfo(id, includeAuthorizations);
             return localVarResponse.Data;

        }
    
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="includeAuthorizations"> (optional)</param>
        /// <returns>Task of ApiResponse (FirmwareResponse)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<ApiResponse<FirmwareResponse>> FirmwaresIdGetAsyncWithHttpInfo (string id, bool? includeAuthorizations = null)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            var resourcePath = Strings.FirmwaresSId;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] { };
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));
            // query parameter
            if (includeAuthorizations != null) queryParams.AddRange(Configuration.ApiClient.ParameterToKeyValuePairs("", Strings.IncludeAuthorizations, includeAuthorizations));

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both are sent.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) await Configuration.ApiClient.CallApiAsync(resourcePath, 
                Method.Get, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields the firmware details. Any other code, including not found,
            // returns null Data without throwing.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareResponse>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareResponse)));
            
        }
        
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>FirmwareResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FirmwareResponse FirmwaresIdPatch (string id, FirmwarePatchBody body = null)
        {
             // Only Data is returned, so a rejected PATCH surfaces as null. A null body sends an
             // update with no content.
             ApiResponse<FirmwareResponse> localVarResponse = FirmwaresIdPatchWithHttpInfo(id, body);
             return localVarResponse.Data;
        }

        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of FirmwareResponse</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<FirmwareResponse> FirmwaresIdPatchAsync (string id, FirmwarePatchBody body = null)
        {
             // Only Data is returned, so a rejected PATCH surfaces as null. A null body sends an
             // update with no content.
             ApiResponse<FirmwareResponse> localVarResponse = await FirmwaresIdPatchAsyncWithHttpInfo(id, body);
             return localVarResponse.Data;

        }
    
        /// <summary>
        /// Firmware. 
        /// </summary>
        /// <exception cref="Core.CyvoFen.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id">Firmware ID</param>
        /// <param name="body"> (optional)</param>
        /// <returns>Task of ApiResponse (FirmwareResponse)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async System.Threading.Tasks.Task<ApiResponse<FirmwareResponse>> FirmwaresIdPatchAsyncWithHttpInfo (string id, FirmwarePatchBody body = null)
        {
            
            // verify the required parameter 'id' is set
            if (id == null)
                throw new ApiException(HttpStatusCode.BadRequest, Strings.NoProp);
            
            // The details path is shared with the GET calls, and only the method and body differ.
            var resourcePath = Strings.FirmwaresSId;
            var queryParams = new List<KeyValuePair<string, string>>();
            var formParams = new Dictionary<string, string>();
            var headerParams = new Dictionary<string, string>(Configuration.DefaultHeader);
            var pathParams = new Dictionary<String, String>();
            var postBody = (Object)null;
            var fileParams = new Dictionary<string, FileParameter>();
            
            // to determine the Content-Type header
            var localVarHttpContentTypes = new String[] {
                Strings.AppJson
            };
            // JSON is declared as the body type even when the optional body is null, in which case
            // the PATCH goes out without content.
            var localVarHttpContentType = Configuration.ApiClient.SelectHeaderContentType(localVarHttpContentTypes);
            
            // to determine the Accept header
            var localVarHttpHeaderAccepts = new[] {
                Strings.AppJson
            };
            var localVarHttpHeaderAccept = Configuration.ApiClient.SelectHeaderAccept(localVarHttpHeaderAccepts);
            // Add throws ArgumentException if the default headers already contain Accept, so the
            // defaults must leave that key unset.
            if (localVarHttpHeaderAccept != null)
                headerParams.Add(Strings.HeaderAccept, localVarHttpHeaderAccept);
            
            // path (path) parameter
            if (id != null) pathParams.Add(Strings.Id, Configuration.ApiClient.ParameterToString(id));
            
            // body parameter
            postBody = body != null && body.GetType() != typeof(byte[]) ? 
                Configuration.ApiClient.Serialize(body) : 
                (Object) body;

            // authentication (APIKey) required
            if (!string.IsNullOrEmpty(Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader)))
            {
                // The configured key overwrites any default header of the same name. An empty key
                // skips this header entirely.
                headerParams[Strings.ApiKeyHeader] = Configuration.GetApiKeyWithPrefix(Strings.ApiKeyHeader);
            }
            // authentication (OAuth) required
            if (!String.IsNullOrEmpty(Configuration.AccessToken))
            {
                // When both the key and the token are configured, both go out with the PATCH.
                headerParams[Strings.Authorization] = Strings.Bearer + Configuration.AccessToken;
            }
            
            // make the HTTP request
            var localVarResponse = (RestResponse) await Configuration.ApiClient.CallApiAsync(resourcePath, 
                Method.Patch, queryParams, postBody, headerParams, formParams, fileParams, pathParams, 
                localVarHttpContentType);
            
            int localVarStatusCode = (int) localVarResponse.StatusCode;

            // Only status 200 yields the updated details. Any other code returns null Data, so a
            // rejected PATCH is visible only through StatusCode.
            if (localVarStatusCode != 200) return new ApiResponse<FirmwareResponse>(localVarStatusCode, null, null);

            // The headers are copied into a dictionary keyed by name; the values of a header name
            // that appears more than once are joined with ", ".
            return new ApiResponse<FirmwareResponse>(localVarStatusCode, 
                localVarResponse.Headers.GroupBy(x => x.Name).ToDictionary(g => g.Key, g => String.Join(", ", g.Select(x => x.Value.ToString()))),
                (FirmwareResponse) Configuration.ApiClient.Deserialize(localVarResponse, typeof(FirmwareResponse)));
            
        }
    }

   
}
