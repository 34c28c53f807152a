/*
 * Holds the result of one authentication operation as three nullable values: user state, operation
 * error code and access level. Both constructors fill them through Set, and the two boolean
 * properties compare the stored values against a single enum member each.
 */
using Core.Lib.Interface;

namespace Core.Lib.Garrotro
{
    public class AuthenticationDataResponse : IAuthenticationDataResponse
    {
        /// <summary>
        /// The backing fields are nullable, so the public setters can store null even though both
        /// constructors always store a value.
        /// </summary>
        AuthenticationOperationErrorCode? _operationErrorCode;

        AuthenticationUserAccessLevel? _accessLevel;

        AuthenticationState? _authenticationState;

        public AuthenticationDataResponse()
        {
            // A new default response counts as a successful operation (Ok) but not as
            // authenticated (Uninitialized).
            this.Set(AuthenticationState.Uninitialized, AuthenticationOperationErrorCode.Ok, AuthenticationUserAccessLevel.None);
        }

        // For adapter pattern, the constructor sets the class response with the passed query contents..
        public AuthenticationDataResponse(AuthenticationState authenticationstate,
                                    AuthenticationOperationErrorCode operationErrorCode,
                                    AuthenticationUserAccessLevel accessLevel)
        {
            this.Set(authenticationstate, operationErrorCode, accessLevel);
        }

        public bool IsAuthenticated
        {
            // Any state other than Authenticated, null included, gives false.
            get => UserAuthenticationState == AuthenticationState.Authenticated;
        }

        public bool IsOperationSuccessful
        {
            // Only Ok counts as success; a null error code gives false.
            get => OperationErrorCode == AuthenticationOperationErrorCode.Ok;
        }

        public AuthenticationOperationErrorCode? OperationErrorCode
        {
            get => _operationErrorCode;
            set => _operationErrorCode = value;
        }

        public AuthenticationUserAccessLevel? UserAccessLevel
        {
            get => _accessLevel;
            set => _accessLevel = value;
        }

        public AuthenticationState? UserAuthenticationState
        {
            get => _authenticationState;
            set => _authenticationState = value;
        }

        /// <summary>
        /// Overwrites all three values at once, so the same instance can be reused for a later
        /// result.
        /// </summary>
        public void Set(AuthenticationState authenticationstate,
                        AuthenticationOperationErrorCode operationErrorCode,
                        AuthenticationUserAccessLevel accessLevel)
        {
            this.UserAuthenticationState = authenticationstate;

            this.OperationErrorCode = operationErrorCode;

            this.UserAccessLevel = accessLevel;
        }
    }
}
