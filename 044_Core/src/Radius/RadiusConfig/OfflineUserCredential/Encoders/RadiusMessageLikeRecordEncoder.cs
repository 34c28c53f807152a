/*
 * Serializes an offline user credential into one byte record: a 26-byte header holding the total
 * length, the encoding time and an MD5 digest, followed by three type-length-value fields for the
 * username, the password hash and the access level. The parameterless Encode stamps the record
 * with the current local time and passes it to the timestamped overload. That overload fills the
 * buffer in one forward pass with a running index and leaves the digest slot empty. It then hashes
 * the rest and writes the digest back in. A null or undefined definition, or a final index that
 * disagrees with the computed length, yields null.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Core.Lib.Interface;

namespace Core.Radius.RadiusConfig.OfflineUserCredential.Encoders
{
    public class RadiusMessageLikeRecordEncoder : IOfflineUserCredentialRecordEncoder
    {
        #region Constructor

        public RadiusMessageLikeRecordEncoder(ICustomLogger logger)
        {
            this.logger = logger;
        }

        #endregion Constructor

        #region Public Methods

        public byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition)
        {
            // The intent is never to encode this offline user credential more than once.
            // Therefore it is not needed to give the option of providing a time stamp.
            // However, unit testing makes that need.
            return this.Encode(offlineUserCredentialDefinition, DateTime.Now);
        }

        public byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition, DateTime timestamp)
        {
            byte[] userNameIndicator;
            byte[] passwordHashIndicator;
            byte[] userAccessLevelIndicator;
            byte[] _hash = null;
            int userNameIndicatorLength;
            int passwordHashIndicatorLength;
            int userAccessLevelIndicatorLength;
            int messageLength;
            byte[] messageBytes;
            int index = 0;

            // Null or undefined input produces no record, which is the same null result as a
            // length mismatch at the end.
            if (offlineUserCredentialDefinition == null || !offlineUserCredentialDefinition.IsDefined())
            {
                return null;
            }

            userNameIndicator = Encoding.UTF8.GetBytes(offlineUserCredentialDefinition.Username);

            passwordHashIndicator = offlineUserCredentialDefinition.GetPasswordHash();

            // The access level is written big-endian, most significant byte first; a level of 258
            // (0x00000102) becomes 00 00 01 02.
            userAccessLevelIndicator = new byte[4];
            userAccessLevelIndicator[0] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 24) & 0xFF);
            userAccessLevelIndicator[1] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 16) & 0xFF);
            userAccessLevelIndicator[2] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 8) & 0xFF);
            userAccessLevelIndicator[3] = (byte)((offlineUserCredentialDefinition.UserAccessLevel) & 0xFF);

            // Each field length counts its own 1-byte type and 2-byte length prefix, so a 3-byte
            // UTF-8 username gives a field length of 6.
            userNameIndicatorLength = 3 + userNameIndicator.Length;
            passwordHashIndicatorLength = 3 + passwordHashIndicator.Length;
            userAccessLevelIndicatorLength = 3 + userAccessLevelIndicator.Length;

            // The 26 bytes are 1 type byte, 2 length bytes, 7 timestamp bytes and the 16-byte
            // digest; for example, fields of 6, 19 and 7 give 26 + 6 + 19 + 7 = 58.
            messageLength = 26 + userNameIndicatorLength + passwordHashIndicatorLength + userAccessLevelIndicatorLength;

            messageBytes = new byte[messageLength];

            // Header: [0x01] [message length 2 bytes] [year 2 bytes] [month] [day] [hour] [minute] [second] [MD5 digest 16 bytes]
            messageBytes[index++] = 1;
            // The total length is stored in two bytes, high byte first.
            messageBytes[index++] = (byte)((messageLength >> 8) & 0xFF);
            messageBytes[index++] = (byte)(messageLength & 0xFF);

            messageBytes[index++] = (byte)((timestamp.Year >> 8) & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Year & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Month & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Day & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Hour & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Minute & 0xFF);
            messageBytes[index++] = (byte)(timestamp.Second & 0xFF);

            // Space for the digest, filled in once the rest of the message is known.
            index += 16;

            // Fields follow in fixed order as types 1, 2 and 3, each with its own big-endian
            // length.
            messageBytes[index++] = 1;
            messageBytes[index++] = (byte)((userNameIndicatorLength >> 8) & 0xFF);
            messageBytes[index++] = (byte)(userNameIndicatorLength & 0xFF);
            userNameIndicator.CopyTo(messageBytes, index);
            index += userNameIndicator.Length;

            messageBytes[index++] = 2;
            messageBytes[index++] = (byte)((passwordHashIndicatorLength >> 8) & 0xFF);
            messageBytes[index++] = (byte)(passwordHashIndicatorLength & 0xFF);
            passwordHashIndicator.CopyTo(messageBytes, index);
            index += passwordHashIndicator.Length;

            messageBytes[index++] = 3;
            messageBytes[index++] = (byte)((userAccessLevelIndicatorLength >> 8) & 0xFF);
            messageBytes[index++] = (byte)(userAccessLevelIndicatorLength & 0xFF);
            userAccessLevelIndicator.CopyTo(messageBytes, index);
            index += userAccessLevelIndicator.Length;

            using (MD5CryptoServiceProvider hashAlgorithm = new MD5CryptoServiceProvider())
            {
                // The digest covers the first 10 header bytes and everything after the digest itself.
                hashAlgorithm.TransformBlock(messageBytes, 0, 10, null, 0);
                hashAlgorithm.TransformFinalBlock(messageBytes, 26, messageBytes.Length - 26);

                _hash = hashAlgorithm.Hash;
            }

            // The digest is written only after hashing, so the still-zero slot at offsets 10 to 25
            // never feeds into it.
            _hash.CopyTo(messageBytes, 10);

            // The running index must land exactly on the precomputed length; otherwise the
            // mismatch is logged and no record is returned.
            if (index == messageLength)
            {
                return messageBytes;
            }

            this.logger.Error
            (
                "Message Length: " + messageLength.ToString() + " ; " +
                                "Index: " + index.ToString()
            );

            return null;
        }

        #endregion Public

        #region Data
        /// <summary>
        /// Used only to report a length mismatch before Encode returns null.
        /// </summary>
        private readonly ICustomLogger logger;
        #endregion Data
    }
}
