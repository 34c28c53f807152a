using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace Core.UserAuthentication
{
    /// <summary>
    /// Holds only static builders; the private constructor prevents instances.
    /// </summary>
    public sealed class AuthenticationDataFactory
    {
        // constructor
        private AuthenticationDataFactory() { }

        /// <summary>
        ///     Creates the logoff message that should be sent from PLC -> PanelPC as soon as the authentication state of the PLC has changed or when a login request has been processed successfully.
        /// </summary>
        /// <param name="encryptionMethod">The encryption method that should be used on the data.</param>
        /// <returns>
        ///     Buffer containing the logff request.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CreateLogOff(AuthenticationEncryptionMethod encryptionMethod)
        {
            // Only Uninitialized builds a message; every other method yields null, which callers
            // must handle.
            return encryptionMethod switch
            {
                AuthenticationEncryptionMethod.Uninitialized => CreateLogOffIntermediate(),
                _ => null
            };

            [MethodImpl(MethodImplOptions.NoInlining)]
            byte[] CreateLogOffIntermediate()
            {
                var message = CreateLogOffCore();
                Encrypt(ref message);

                return message;
            }
        }

        /// <summary>
        ///     Creates the login message that can be used to login a user at the PLC.
        /// </summary>
        /// <param name="encryptionMethod">The encryption method that should be used on the data.</param>
        /// <param name="userName">The name of the user to be logged in.</param>
        /// <param name="password">The password of the user to be logged in.</param>
        /// <returns>
        ///     Buffer containing the login request
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CreateLogOn(AuthenticationEncryptionMethod encryptionMethod, string userName, string password)
        {
            // Null strings become empty arrays, so a null user name ends as a null result from
            // CreateLogOnCore, while a null password gives an empty password field.
            return CreateLogOn(encryptionMethod, userName == null ? new byte[0] : Encoding.UTF8.GetBytes(userName), password == null ? new byte[0] : Encoding.UTF8.GetBytes(password));
        }

        /// <summary>
        ///     Creates the login message that can be used to login a user at the PLC.
        /// </summary>
        /// <param name="encryptionMethod">The encryption method that should be used on the data.</param>
        /// <param name="userName">The name of the user to be logged in. The Array length must 65535 or less.</param>
        /// <param name="password">The password of the user to be logged in. The Array length must 65535 or less.</param>
        /// <returns>
        ///     Buffer containing the login request
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] CreateLogOn(AuthenticationEncryptionMethod encryptionMethod, byte[] userName, byte[] password)
        {
            return encryptionMethod switch
            {
                AuthenticationEncryptionMethod.Uninitialized => CreateLogOnIntermediate(userName, password),
                _ => null
            };

            [MethodImpl(MethodImplOptions.NoInlining)]
            byte[] CreateLogOnIntermediate(byte[] userName, byte[] password)
            {
                var message = CreateLogOnCore(userName, password);
                // Encrypt skips a null array, so rejected input passes through as null.
                Encrypt(ref message);

                return message;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] CreateLogOffCore()
        {
            List<byte> logoffMessage = new List<byte>();
            // A logoff uses the logon layout with two zero lengths and no data.
            logoffMessage.AddRange(AuthenticationDataEndianness.GetBigEndianBytes((ushort)0));
            logoffMessage.AddRange(AuthenticationDataEndianness.GetBigEndianBytes((ushort)0));

            return logoffMessage.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static byte[] CreateLogOnCore(byte[] userName, byte[] password)
        {
            // Each length must fit the ushort prefix; an empty user name is rejected but an empty
            // password is allowed. Rejected input returns null.
            if (userName == null || userName.Length == 0 || userName.Length > UInt16.MaxValue || password == null || password.Length > UInt16.MaxValue)
            {
                return null;
            }

            List<byte> logonMessage = new List<byte>();
            // Layout: user name length, user name bytes, password length, password bytes.
            logonMessage.AddRange(AuthenticationDataEndianness.GetBigEndianBytes((ushort)userName.Length));
            logonMessage.AddRange(userName);
            logonMessage.AddRange(AuthenticationDataEndianness.GetBigEndianBytes((ushort)password.Length));
            logonMessage.AddRange(password);

            return logonMessage.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Encrypt(ref byte[] array)
        {
            // inverse the bits of the array
            for (int i = 0; array != null && i < array.Length; ++i)
            {
                // Applying this twice restores the data, so the same transform also decodes; for
                // example 0x61 becomes 0x9E and back.
                array[i] ^= 0xFF;
            }
        }
    }
}
