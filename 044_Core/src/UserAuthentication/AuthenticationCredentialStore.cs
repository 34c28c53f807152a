using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Runtime.CompilerServices;

namespace Core.UserAuthentication
{
    /// <summary>
    ///     Stores the credentials of a single user and provides handling of encrypted authentication data storage.
    ///     This class is not thread safe and needs to be intialized once for every User.
    /// </summary>
    public class AuthenticationCredentialStore : IAuthenticationCredentialStore
    {
        // members
        private readonly IDCProtectedConfigurationProvider protectedConfigurationProvider;
        /// <summary>
        /// Only the provider-encrypted form of the password is held; the plaintext exists only
        /// while the setter encodes it and in the string each getter call returns.
        /// </summary>
        private byte[] encryptedPassword;
        private bool isAuthenticated;
        private string userName;

        // constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AuthenticationCredentialStore(IDCProtectedConfigurationProvider protectedConfigurationProvider)
        {
            // Store
            this.protectedConfigurationProvider = protectedConfigurationProvider;
        }

        #region IAuthenticationCredentialStore

        /// <summary>
        ///     Gets whether a user is authenticated this instance is responsible for.
        /// </summary>
        public bool IsAuthenticated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return isAuthenticated;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isAuthenticated = value;
            }
        }

        /// <summary>
        ///     Returns whether the object has already been defined by setting the username and password.
        /// </summary>
        public bool IsDefined
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty user name counts as undefined, while an empty password still yields a
                // non-null encrypted array and counts as defined.
                return UserName != null && UserName.Length > 0 && encryptedPassword != null;
            }
        }

        /// <summary>
        ///     Gets the password that can be used to login or null.
        /// </summary>
        public string Password
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Null clears the stored bytes, so IsDefined turns false and the getter returns
                // null again.
                if (value == null)
                {
                    encryptedPassword = null;

                    return;
                }

                using var streamToEncrypt = new MemoryStream(Encoding.UTF8.GetBytes(value));
                using var encryptedStream = protectedConfigurationProvider.Encrypt(streamToEncrypt);
                using var arrayStream = new MemoryStream();

                // Copying into an array keeps the value after the provider's stream is disposed at
                // the end of this setter.
                encryptedStream.CopyTo(arrayStream);
                encryptedPassword = arrayStream.ToArray();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string result = null;

                if (encryptedPassword == null)
                {
                    return result;
                }

                using var memoryStream = new MemoryStream(encryptedPassword);
                // Decrypts anew on every read; the UTF-8 decoding here must match the encoding
                // used in the setter.
                using var streamReader = new StreamReader(protectedConfigurationProvider.Decrypt(memoryStream), Encoding.UTF8);

                result = streamReader.ReadToEnd();

                return result;
            }
        }

        /// <summary>
        ///     Gets the user name used to login.
        /// </summary>
        public string UserName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return userName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                userName = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            isAuthenticated = false;
            userName = null;
            // Goes through the setter so that its null path clears the encrypted bytes.
            Password = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Set(string userName, string userPassword, bool authenticated)
        {
            this.userName = userName;
            // If encryption throws here, the user name is already replaced while the
            // authentication flag keeps its old value.
            Password = userPassword;
            isAuthenticated = authenticated;
        }

        #endregion
    }
}
