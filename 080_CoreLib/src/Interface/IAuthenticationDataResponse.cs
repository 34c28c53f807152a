/*
 * Outcome of a log-on or log-off: success and authenticated flags, plus a nullable error code,
 * access level and state.
 */
namespace Core.Lib.Interface
{
    public interface IAuthenticationDataResponse
    {
        bool IsAuthenticated { get; }
        bool IsOperationSuccessful { get; }
        AuthenticationOperationErrorCode? OperationErrorCode { get; set; }
        AuthenticationUserAccessLevel? UserAccessLevel { get; set; }
        AuthenticationState? UserAuthenticationState { get; set; }
    }
}
