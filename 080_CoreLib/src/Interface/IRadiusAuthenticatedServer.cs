namespace Core.Lib.Interface {
    /// <summary>
    /// Represents a drive server that connects via RADIUS to an access control server
    /// and provides methods for the user authentication.
    /// </summary>
    public interface IRadiusAuthenticatedServer : IAuthenticatedServer {
        /// <summary>
        /// Reads the user authentication shared secret encryption method.
        /// </summary>
        /// <param name="channel">The drive channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns>The user authentication shared secret encryption method, or null, if an error occured.</returns>
        AuthenticationEncryptionMethod? ReadUserAuthenticationSharedSecretEncryptionMethod(int channel, int driveNode);

        /// <summary>
        /// Reads the shared secret encryption salt.
        /// </summary>
        /// <param name="channel">The drive channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns>The shared secret encryption salt, or null, if an error occured.</returns>
        byte[] ReadUserAuthenticationSharedSecretEncryptionSalt(int channel, int driveNode);

        /// <summary>
        /// Sends the shared secret data to the drive.
        /// </summary>
        /// <param name="channel">The drive channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>The return code, or null, if an error occured.</returns>
        AuthenticationOperationErrorCode? SendAuthenticationSharedSecretData(
            int channel,
            int driveNode,
            byte[] sharedSecret);
    }
}
