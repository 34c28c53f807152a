/*
 * Declares the client contract for firmware operations: listing firmware with paging and filters,
 * reading or patching one firmware record, managing its authorizations, and fetching its content
 * or text records. Most operations come as a plain method returning the payload and a WithHttpInfo
 * method returning that payload wrapped in ApiResponse; the delete is the exception, returning
 * nothing or ApiResponse<object>. Every synchronous method has an asynchronous counterpart with
 * the same parameters, returning a Task of the same type. Through IApiAccessor, an implementer
 * also exposes its base path, its ClientConfiguration, and an ExceptionFactory hook that builds an
 * Exception from a method name and a RestResponse.
 */
using Core.CyvoFen.Client;
using System.Threading.Tasks;
using Core.CyvoFen.Model.FirmwareDataModel;

namespace Core.CyvoFen.Api
{
    public interface IDefaultApi : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// All twelve parameters default to null, so a caller can name only the filters it needs,
        /// for example GetFirmwareDetails(page: 2, count: 50). Because page and count are nullable
        /// ints and includeAuthorizations is a nullable bool, leaving one out is not the same as
        /// passing 0 or false.
        /// </summary>
        FirmwareListResponse GetFirmwareDetails(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null);
        /// <summary>
        /// Takes the same parameter list as GetFirmwareDetails but returns
        /// ApiResponse&lt;FirmwareListResponse&gt; instead of the bare list.
        /// </summary>
        ApiResponse<FirmwareListResponse> GetFirmwareDetailsWithHttpInfo(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null);
        /// <summary>
        /// Needs both the firmware id and the authorization id and returns nothing; use the
        /// WithHttpInfo form below when a response value is needed.
        /// </summary>
        void FirmwaresIdAuthorizationsAuthorizationIdDelete(string id, string authorizationId);
        ApiResponse<object> FirmwaresIdAuthorizationsAuthorizationIdDeleteWithHttpInfo(string id, string authorizationId);
        FirmwareAuthorizationsResponse FirmwaresIdAuthorizationsGet(string id);
        ApiResponse<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsGetWithHttpInfo(string id);
        /// <summary>
        /// The body is optional and defaults to null, and the result has the same type that the
        /// authorizations GET returns.
        /// </summary>
        FirmwareAuthorizationsResponse FirmwaresIdAuthorizationsPost(string id, FirmwareAuthorizationPostBody body = null);
        ApiResponse<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsPostWithHttpInfo(string id, FirmwareAuthorizationPostBody body = null);
        /// <summary>
        /// Returns the content as a raw byte array rather than a model type.
        /// </summary>
        byte[] GetLoadingPackageWithFirmwareId(string id);
        ApiResponse<byte[]> FirmwaresIdContentGetWithHttpInfo(string id);
        string FirmwaresIdErrorTrailsGet(string id);
        ApiResponse<string> FirmwaresIdErrorTrailsGetWithHttpInfo(string id);
        /// <summary>
        /// includeAuthorizations defaults to null, which is distinct from passing false.
        /// </summary>
        FirmwareResponse GetFirmwareDetailsById(string id, bool? includeAuthorizations = null);
        ApiResponse<FirmwareResponse> FirmwaresIdGetWithHttpInfo(string id, bool? includeAuthorizations = null);
        FirmwareResponse FirmwaresIdPatch(string id, FirmwarePatchBody body = null);
        ApiResponse<FirmwareResponse> FirmwaresIdPatchWithHttpInfo(string id, FirmwarePatchBody body = null);
        string GetFirmwareReleaseNotesById(string id);
        ApiResponse<string> FirmwaresIdPublishTrailsGetWithHttpInfo(string id);
        #endregion Synchronous Operations

        #region Asynchronous Operations
        Task<FirmwareListResponse> FirmwaresGetAsync(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null);
        Task<ApiResponse<FirmwareListResponse>> FirmwaresGetAsyncWithHttpInfo(int? page = null, int? count = null, string sort = null, string search = null, string product = null, string name = null, string version = null, string appicationInfo = null, string optionModules = null, string stateFilter = null, string availabilityFilter = null, bool? includeAuthorizations = null);
        /// <summary>
        /// Returns a bare Task because the synchronous delete returns void.
        /// </summary>
        Task FirmwaresIdAuthorizationsAuthorizationIdDeleteAsync(string id, string authorizationId);
        Task<ApiResponse<object>> FirmwaresIdAuthorizationsAuthorizationIdDeleteAsyncWithHttpInfo(string id, string authorizationId);
        Task<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsGetAsync(string id);
        Task<ApiResponse<FirmwareAuthorizationsResponse>> FirmwaresIdAuthorizationsGetAsyncWithHttpInfo(string id);
        Task<FirmwareAuthorizationsResponse> FirmwaresIdAuthorizationsPostAsync(string id, FirmwareAuthorizationPostBody body = null);
        Task<ApiResponse<FirmwareAuthorizationsResponse>> FirmwaresIdAuthorizationsPostAsyncWithHttpInfo(string id, FirmwareAuthorizationPostBody body = null);
        Task<byte[]> FirmwaresIdContentGetAsync(string id);
        Task<ApiResponse<byte[]>> FirmwaresIdContentGetAsyncWithHttpInfo(string id);
        Task<string> FirmwaresIdErrorTrailsGetAsync(string id);
        Task<ApiResponse<string>> FirmwaresIdErrorTrailsGetAsyncWithHttpInfo(string id);
        Task<FirmwareResponse> FirmwaresIdGetAsync(string id, bool? includeAuthorizations = null);
        Task<ApiResponse<FirmwareResponse>> FirmwaresIdGetAsyncWithHttpInfo(string id, bool? includeAuthorizations = null);
        Task<FirmwareResponse> FirmwaresIdPatchAsync(string id, FirmwarePatchBody body = null);
        Task<ApiResponse<FirmwareResponse>> FirmwaresIdPatchAsyncWithHttpInfo(string id, FirmwarePatchBody body = null);
        Task<string> FirmwaresIdPublishTrailsGetAsync(string id);
        Task<ApiResponse<string>> FirmwaresIdPublishTrailsGetAsyncWithHttpInfo(string id);
        #endregion Asynchronous Operations
    }
}
