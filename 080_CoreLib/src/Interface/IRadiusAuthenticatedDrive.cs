using Core.Lib.BaseClass;

namespace Core.Lib.Interface {
    /// <summary>
    /// Represents a drive that uses Radius.
    /// </summary>
    public interface IRadiusAuthenticatedDrive : IAuthenticatedDrive {
        /// <summary>
        /// Narrows the drive's server to one that supports RADIUS authentication.
        /// </summary>
        IRadiusAuthenticatedServer Server { get; }
        /// <summary>
        /// The user authentication server configuration of the drive.
        /// </summary>
        IUserAuthenticationServerConfiguration UserAuthenticationServerConfiguration { get; }
        /// <summary>
        /// The user authentication shared secret encryption method of the drive.
        /// </summary>
        AuthenticationEncryptionMethod UserAuthenticationSharedSecretEncryptionMethod { get; }
        /// <summary>
        /// Gets the shared secret encryption salt from the drive.
        /// </summary>
        /// <returns>The shared secret encryption salt, or null, if an error occured.</returns>
        byte[] GetUserAuthenticationSharedSecretEncryptionSalt();

        /// <summary>
        /// Sets the shared secret of the drive.
        /// </summary>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>The result of the operation, or null, if an error occured.</returns>
        AuthenticationOperationErrorCode? SetSharedSecret(byte[] sharedSecret);
    }
}
