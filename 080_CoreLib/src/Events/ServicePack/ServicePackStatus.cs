/*
 * Service pack states. Unknown is zero, so an unset field reads as Unknown.
 */
namespace Core.Lib.Events.ServicePack
{
    public enum ServicePackStatus
    {
        Unknown,
        NotRequired,
        Installed,
        Required,
        NoConnection
    }
}
