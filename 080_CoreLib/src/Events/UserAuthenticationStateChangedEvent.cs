using System;

namespace Core.Lib.Events
{
    /// <summary>
    /// Payload pairs the affected drive with its new authentication state.
    /// </summary>
    public class UserAuthenticationStateChangedEvent : Microsoft.Practices.Prism.PubSubEvents.PubSubEvent<UserAuthenticationStateChangedEventArgs>
    {
    }

    /// <summary>
    /// Event args for when the input screen is closed.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class UserCredentialsInputViewClosedEventArgs : EventArgs
    {
        /// <summary>
        /// The response is not null-checked, so IsAuthenticated throws when it is null.
        /// </summary>
        public UserCredentialsInputViewClosedEventArgs(Interface.IAuthenticationDataResponse authenticationDataResponse)
        {
            AuthenticationResp = authenticationDataResponse;
        }

        /// <summary>
        /// Gets IAuthenticationDataResponse.
        /// </summary>
        public Core.Lib.Interface.IAuthenticationDataResponse AuthenticationResp { get; }

        /// <summary>
        /// Gets a value indicating whether drive failed login or timed-out or closed or successfully authenticated.
        /// </summary>
        public bool IsAuthenticated => AuthenticationResp.IsAuthenticated;
    }

    /// <summary>
    /// The event args for <see cref="UserAuthenticationStateChangedEvent" />.
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class UserAuthenticationStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserAuthenticationStateChangedEventArgs" /> class.
        /// </summary>
        /// <param name="drive"> The drive. </param>
        public UserAuthenticationStateChangedEventArgs(Core.Lib.Interface.IBaseDrive drive, Core.Lib.Interface.AuthenticationState userAuthenticationState)
        {
            // This default is overwritten unconditionally below, so the passed state always wins.
            UserAuthenticationState = Core.Lib.Interface.AuthenticationState.Uninitialized;
            // A null drive leaves Drive null, which IsDriveDefined reports as false.
            if (drive != null)
            {
                Drive = drive;
            }

            UserAuthenticationState = userAuthenticationState;
        }

        /// <summary>
        /// Gets or sets the drive.
        /// </summary>
        public Core.Lib.Interface.IBaseDrive Drive { get; set; }

        /// <summary>
        /// Gets a value indicating whether is drive defined.
        /// </summary>
        public bool IsDriveDefined => Drive != null;

        /// <summary>
        /// Only Authenticated counts; every other state, including Uninitialized, reads as false.
        /// </summary>
        public bool IsUserAuthenticated => UserAuthenticationState == Core.Lib.Interface.AuthenticationState.Authenticated;

        /// <summary>
        /// Settable, so a subscriber that changes it alters what later subscribers to the same
        /// publication read.
        /// </summary>
        public Core.Lib.Interface.AuthenticationState UserAuthenticationState { get; set; }
    }
}
