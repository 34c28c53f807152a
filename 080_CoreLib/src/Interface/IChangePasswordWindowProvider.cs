/*
 * Adds the old and new password strings, read-only, to the password window provider.
 */
namespace Core.Lib.Interface
{
    public interface IChangePasswordWindowProvider : IBasePasswordWindowProvider
    {
        string NewPassword { get; }
        string OldPassword { get; }
    }
}
