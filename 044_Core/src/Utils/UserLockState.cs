/*
 * Result of a user lock query: locked, unlocked or unknown.
 */
namespace Core.Utils
{ 
    public enum UserLockState
    {
        Locked,
        Unlocked,
        Unknown
    }
}
