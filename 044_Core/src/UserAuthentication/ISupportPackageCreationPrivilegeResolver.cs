/*
 * Declares a disposable resolver exposing whether support package creation is allowed, plus a
 * change event for that privilege.
 */
using System;

namespace Core.UserAuthentication
{
    public interface ISupportPackageCreationPrivilegeResolver : IDisposable
    {
        event EventHandler<SupportPackageCreationPrivilegeChangedEventArgs> OnSupportPackageCreationPrivilegeChanged;

        bool IsSupportPackageCreationAllowed { get; }
    }
}
