/*
 * Constant texts the firmware client builds its requests from: error messages for missing required
 * parameters, resource path templates whose {id} and {authorizationId} placeholders are filled
 * from path parameters of the same name, query and header names, and media types.
 */
namespace Core.CyvoFen.Api
{
    /// <summary>
    /// Resource paths, header names and media types of the firmware service.
    /// </summary>
    internal static class Strings
    {
        internal const string NoProp = "Missing required parameter 'id' when calling DefaultApi";
        internal const string NoAuthorizationId = "Missing required parameter 'authorizationId' when calling DefaultApi";
        /// <summary>
        /// The {id} placeholder is replaced by the value stored under the Id name when the client
        /// adds its path parameters.
        /// </summary>
        internal const string FirmwaresSId = "/firmwares/{id}";
        internal const string FirmwaresSIdAuthorizations = "/firmwares/{id}/authorizations";
        internal const string FirmwaresSIdAuthorizationId = "/firmwares/{id}/authorizations/{authorizationId}";
        internal const string FirmwaresSIdContent = "/firmwares/{id}/content";
        internal const string FirmwaresSIdErrorTrails = "/firmwares/{id}/error-trails";
        internal const string FirmwaresSIdPublishTrails = "/firmwares/{id}/publish-trails";
        internal const string Id = "id";
        internal const string AuthorizationId = "authorizationId";
        internal const string IncludeAuthorizations = "includeAuthorizations";
        internal const string HeaderAccept = "Accept";
        internal const string ApiKeyHeader = "API_KEY";
        internal const string Authorization = "Authorization";
        /// <summary>
        /// Ends in a space, so the token is appended directly after it.
        /// </summary>
        internal const string Bearer = "Bearer ";
        internal const string AppJson = "application/json";
        internal const string TextPlain = "text/plain";
        internal const string ErrorTrailsAccept = "application/json";
        internal const string FirmwareContentAccept = "application/octet-stream";
    }
}
