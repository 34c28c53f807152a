using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Core.UserAuthentication
{
    /// <summary>
    /// This class contains necessary functionalities to create shared secret data which can be sent
    /// to the <see cref="IAuthenticatedDriveParameterSource"/> to authenticate the <see cref="IAuthenticationSessionProvider"/>.
    /// </summary>
    public sealed class SharedSecretDataFactory
    {
        #region Constructor

        /// <summary>
        /// Private constructor to avoid instantiation.
        /// </summary>
        private SharedSecretDataFactory()
        {
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Creates a byte sequence containing the provided shared secret and its length 
        /// encoded as specified by the authentication encryption method. Shared secret can be
        /// used for authentication purposes.
        /// </summary>
        /// <param name="encryptionMethod">The encryption method used when creating the shared secret data.</param>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>Shared secret byte sequence.</returns>
        public static byte[]? Create(AuthenticationEncryptionMethod encryptionMethod, string sharedSecret)
        {
            // A null string yields null rather than throwing, the same result as an unsupported
            // method.
            if (null == sharedSecret)
            {
                return null;
            }

            // UTF-8 is used, so the length prefix counts bytes, not characters; for example, "ä"
            // counts as 2.
            byte[] buf = Encoding.UTF8.GetBytes(sharedSecret);

            return Create(encryptionMethod, buf);
        }

        /// <summary>
        /// Creates a byte sequence containing the provided shared secret and its length 
        /// encoded as specified by the authentication encryption method. Shared secret can be
        /// used for authentication purposes.
        /// </summary>
        /// <param name="encryptionMethod">The encryption method used when creating the shared secret data.</param>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>Shared secret byte sequence.</returns>
        public static byte[]? Create(AuthenticationEncryptionMethod encryptionMethod, byte[]? sharedSecret)
        {
            switch (encryptionMethod)
            {
                // Uninitialized and unknown methods both yield null, just like invalid input, so a
                // null result does not tell the caller the cause.
                case AuthenticationEncryptionMethod.Uninitialized:
                    return null;

                case AuthenticationEncryptionMethod.Xor255:
                    var xorData = PrepareShareSecretData(sharedSecret);

                    if (null == xorData)
                    {
                        return null;
                    }

                    // The inversion covers the whole buffer, including the length prefix as well
                    // as the secret. For example, 0x41 becomes 0xBE.
                    for (int i = 0; i < xorData.Length; i++)
                    {
                        xorData[i] ^= 0xff;
                    }

                    return xorData;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Pre-processes the byte sequence, so it fits to the shared secret data requirements.
        /// </summary>
        /// <param name="sharedSecret">The shared secret.</param>
        /// <returns>Byte sequence containing the data length (encoded as specified by 
        /// authenitation encryption method)
        /// and the shared secret.</returns>
        private static byte[]? PrepareShareSecretData(byte[]? sharedSecret)
        {
            // The length must fit into the ushort prefix, so 65535 bytes is accepted and 65536 is
            // rejected with null.
            if (null == sharedSecret || sharedSecret.Length > ushort.MaxValue)
            {
                return null;
            }

            var data = new List<byte>();

            // The length prefix comes first and the secret follows, so the result is the prefix
            // plus sharedSecret.Length bytes.
            data.AddRange(AuthenticationDataEndianness.GetBigEndianBytes((ushort)sharedSecret.Length));
            data.AddRange(sharedSecret);

            return data.ToArray();
        }

        #endregion Methods
    }
}
