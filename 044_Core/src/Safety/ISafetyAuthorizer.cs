/*
 * Declares authorizing a drive with or without a password. It also exposes the minimum and maximum
 * password lengths and a default password.
 */
using Core.Lib.Interface;

namespace Core.Safety
{
    public interface ISafetyAuthorizer
    {
        bool Authorize(IUiDrive drive, string password);
        bool Authorize(IUiDrive drive);
        int MinFsoPasswordLength { get; }
        int MaxFsoPasswordLength { get; }

        string DefaultPassword { get; }
    }
}
