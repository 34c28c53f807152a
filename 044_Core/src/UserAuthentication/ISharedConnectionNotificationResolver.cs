/*
 * Declares a notification about an unsecure connection and an IsNotified flag.
 */
namespace Core.UserAuthentication
{
    public interface ISharedConnectionNotificationResolver
    {
        bool IsNotified { get; }

        void NotifyAboutUnsecureConnection();
    }
}
