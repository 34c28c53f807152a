/*
 * Turns authentication enum values into yes/no checks by comparing them with fixed members. Each
 * method is a pure equality test with no shared state, so any value outside the members it names
 * yields false. Each enum decides for itself which values count as initialized.
 */
namespace Core.Lib.Interface
{
    public static class AuthenticationFeatureEnabledStateExtensionMethods
    {
        public static bool IsEnabled(this AuthenticationFeatureEnabledState value)
        {
            return AuthenticationFeatureEnabledState.Enabled == value;
        }

        /// <summary>
        /// Disabled also counts as initialized, so a feature can be initialized without being
        /// enabled.
        /// </summary>
        public static bool IsInitialized(this AuthenticationFeatureEnabledState value)
        {
            return AuthenticationFeatureEnabledState.Disabled == value || AuthenticationFeatureEnabledState.Enabled == value;
        }
    }

    public static class AuthenticationEncryptionMethodExtensionMethods
    {
        public static bool IsEncryptionSaltRequired(this AuthenticationEncryptionMethod value)
        {
            return IsInitialized(value) && AuthenticationEncryptionMethod.Xor255 != value;
        }

        public static bool IsInitialized(this AuthenticationEncryptionMethod value)
        {
            // Xor255 is the only method treated as initialized, and every other member reports
            // false.
            return AuthenticationEncryptionMethod.Xor255 == value;
        }
    }

    public static class AuthenticationOperationErrorCodeExtensionMethods
    {
        public static bool IsSuccess(this AuthenticationOperationErrorCode value)
        {
            // Only Ok counts as success, so every other error code, including any unnamed numeric
            // value, reads as failure.
            return AuthenticationOperationErrorCode.Ok == value;
        }
    }


    public static class AuthenticationUserAccessLevelExtensionMethods
    {
        public static bool IsInitialized(this AuthenticationUserAccessLevel value)
        {
            // None counts as initialized here too, so a check for access has to compare the level
            // itself rather than rely on this.
            return AuthenticationUserAccessLevel.Basic == value ||
                   AuthenticationUserAccessLevel.Service == value ||
                   AuthenticationUserAccessLevel.None == value;
        }
    }

    public static class AuthenticationStateExtensionMethods
    {
        public static bool IsAuthenticated(this AuthenticationState value)
        {
            return AuthenticationState.Authenticated == value;
        }

        public static bool IsInitialized(this AuthenticationState value)
        {
            // A pending request also counts as initialized, so true here does not mean
            // IsAuthenticated is true.
            return AuthenticationState.Authenticated == value || AuthenticationState.AuthenticationRequested == value;
        }
    }
}
