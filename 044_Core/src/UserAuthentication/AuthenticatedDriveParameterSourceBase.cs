using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib;
using System;

namespace Core.UserAuthentication
{
    /// <summary>
    /// Base class that enables a <see cref="IDriveParameterSource"/> to automatically
    /// update its user authentication state when authentication sessions are established or revoked
    /// by connected <see cref="IAuthenticationSessionProvider"/>s.
    /// </summary>
    public abstract class AuthenticatedDriveParameterSourceBase : IAuthenticatedDriveParameterSource
    {
        /// <summary>
        /// Creates a new instance with the specified default authentication state.
        /// </summary>
        /// <param name="initialAuthenticationState">The default value that the
        /// <see cref="IAuthenticatedDriveParameterSource.UserAuthenticationState"/> property
        /// will be set to.</param>
        protected AuthenticatedDriveParameterSourceBase(AuthenticationState initialAuthenticationState)
        {
            // Starts from the given state without raising UserAuthenticationStateChanged, so
            // subscribers only hear about later changes.
            UserAuthenticationState = initialAuthenticationState;
        }


        /// <summary>
        /// Event that notifies event subscribers when <see cref="UserAuthenticationState"/> has changed.
        /// </summary>
        public event EventHandler<UserAuthenticationStateChangedEventArgs> UserAuthenticationStateChanged;

        #region Properties

        /// <summary>
        /// Reports if the user is currently authenticated (<c>true</c>) or not (<c>false</c>).
        /// </summary>
        public bool IsUserAuthenticated => UserAuthenticationState.IsAuthenticated();

        /// <summary>
        /// Reports the current user authentication state.
        /// </summary>
        public AuthenticationState UserAuthenticationState { get; protected set; }

        #endregion

        /// <summary>
        /// Subscriber to be used with <see cref="IAuthenticationManager.UserAuthenticationStateChanged"/>,
        /// used to notify <see cref="UserAuthenticationStateChanged"/> subscribers about changes of
        /// <see cref="UserAuthenticationState"/>.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Event data.</param>
        public void UserAuthenticationStateChangedHandler(object? sender, UserAuthenticationStateChangedEventArgs? e)
        {
            // A null event argument is ignored: the state stays as it was and no subscriber is
            // notified.
            if (null == e)
            {
                return;
            }

            // The state is stored before the event is raised so that handlers reading
            // UserAuthenticationState or IsUserAuthenticated see the new value. The incoming
            // sender and arguments are forwarded unchanged.
            UserAuthenticationState = e.UserAuthenticationState;
            UserAuthenticationStateChanged?.Invoke(sender, e);
        }
    }
}
