/*
 * Declares a single log-off action with no arguments and no result.
 */
namespace Core.UserAuthentication
{
    public interface IUserAuthenticationLogOff
    {
        void LogOff();
    }
}
