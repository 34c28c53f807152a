/*
 * Declares one action that disables a shared connection.
 */
namespace Core.UserAuthentication
{
    public interface ISharedConnectionDisabler
    {
        void DisableSharedConnection();
    }
}
