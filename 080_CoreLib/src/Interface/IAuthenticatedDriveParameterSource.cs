/*
 * Mirrors a drive's authentication state for a parameter source.
 * UserAuthenticationStateChangedHandler matches the event handler signature, so it can subscribe
 * to another source's UserAuthenticationStateChanged event.
 */
using System;
using Core.Lib.Events;

namespace Core.Lib.Interface
{
    public interface IAuthenticatedDriveParameterSource
    {
        event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        bool IsUserAuthenticated { get; }
        AuthenticationState UserAuthenticationState { get; }

        void UserAuthenticationStateChangedHandler(object sender, UserAuthenticationStateChangedEventArgs e);
    }
}
