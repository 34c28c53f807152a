/*
 * Serializes an offline user credential into a byte record laid out like a RADIUS Access-Request:
 * a 26-byte header followed by username, password hash and access level attributes. The
 * one-argument Encode stamps the current time and passes it to the two-argument overload. That
 * overload sizes the buffer up front and fills it in a fixed order. It then writes an MD5 digest
 * into the reserved authenticator slot.
 */
using Core.Lib.Interface;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Core.Radius.OfflineUserCredential.Encoders
{
    //A basic implementation of a encoder that doesn't comply with radius standards.
    public class RadiusMessageLikeRecordEncoder : IOfflineUserCredentialRecordEncoder
    {
        private readonly ICustomLogger _logger;

        public RadiusMessageLikeRecordEncoder(ICustomLogger logger)
        {
            this._logger = logger;
        }

        public byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition)
        {
            // DateTime.Now is local time, so the stamped fields carry no time zone.
            return Encode(offlineUserCredentialDefinition, DateTime.Now);
        }        
        
        public byte[] Encode(IOfflineUserCredentialDefinition offlineUserCredentialDefinition, DateTime timestamp)
        {
            byte[] username = null;
            byte[] encryptedPasswordHash = null;
            byte[] time = new byte[4];

            int usernameAttributeLength;
            int userAccessLevelAttributeLength;
            int passwordAttributeLength;

            int length = 0;

            // A null or undefined credential yields null instead of a record, and the username is
            // read only after IsDefined passes.
            if (offlineUserCredentialDefinition == null)
            {
                return null;
            }

            if (offlineUserCredentialDefinition.IsDefined())
            {
                username = Encoding.UTF8.GetBytes(offlineUserCredentialDefinition.Username);
            }
            else
            {
                return null;
            }

            encryptedPasswordHash = offlineUserCredentialDefinition.GetPasswordHash();

            // The access level goes into the four-byte time array, most significant byte first;
            // for example, level 258 becomes 00 00 01 02.
            time[0] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 24) & 0xff);
            time[1] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 16) & 0xff);
            time[2] = (byte)((offlineUserCredentialDefinition.UserAccessLevel >> 8) & 0xff);
            time[3] = (byte)((offlineUserCredentialDefinition.UserAccessLevel) & 0xff);

            // Each attribute is a type byte, then a two-byte length that counts those three header
            // bytes, then the value.
            usernameAttributeLength = (3 + username.Length);
            userAccessLevelAttributeLength = (3 + time.Length);
            passwordAttributeLength = (3 + encryptedPasswordHash.Length);

            // The header is 26 bytes: code 1, length 2, timestamp 7 and authenticator 16; for
            // username "bob" and a 32-byte hash the total is 26 + 7 + 6 + 35 = 74.
            length = (26 + userAccessLevelAttributeLength + usernameAttributeLength + passwordAttributeLength);

            byte[] content = new byte[length];

            int contentIndex = 0;

            content[contentIndex++] = 1; //Code = Access request

            // Lengths are stored big-endian in two bytes, so only the low 16 bits are kept.
            content[contentIndex++] = (byte)((length >> 8) & 0xff);
            content[contentIndex++] = (byte)((length) & 0xff);

            // Year takes two bytes, and month, day, hour, minute and second take one each, filling
            // offsets 3 to 9.
            content[contentIndex++] = (byte)((timestamp.Year >> 8) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Year) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Month) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Day) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Hour) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Minute) & 0xff);
            content[contentIndex++] = (byte)((timestamp.Second) & 0xff);

            // Offsets 10 to 25 stay zero until the digest is copied in at the end.
            contentIndex += 16; //Authenticator, populate with MD5 hash last

            content[contentIndex++] = 1; //User-Name
            content[contentIndex++] = (byte)((usernameAttributeLength >> 8) & 0xff);
            content[contentIndex++] = (byte)((usernameAttributeLength) & 0xff);

            Array.Copy(username, 0, content, contentIndex, username.Length);
            contentIndex += username.Length;

            content[contentIndex++] = 2; //Password
            content[contentIndex++] = (byte)((passwordAttributeLength >> 8) & 0xff);
            content[contentIndex++] = (byte)((passwordAttributeLength) & 0xff);

            Array.Copy(encryptedPasswordHash, 0, content, contentIndex, encryptedPasswordHash.Length);
            contentIndex += encryptedPasswordHash.Length;

            content[contentIndex++] = 3; //User access level
            content[contentIndex++] = (byte)((userAccessLevelAttributeLength >> 8) & 0xff);
            content[contentIndex++] = (byte)((userAccessLevelAttributeLength) & 0xff);

            Array.Copy(time, 0, content, contentIndex, time.Length);
            contentIndex += time.Length;

            // The index must land exactly on the precomputed length; otherwise the mismatch is
            // logged and null is returned.
            if (contentIndex == length)
            {
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                // The digest covers bytes 0 to 9 and everything from offset 26, skipping the
                // authenticator slot it is written into.
                md5.TransformBlock(content, 0, 10, null, 0);
                md5.TransformFinalBlock(content, 26, content.Length - 26);

                Array.Copy(md5.Hash, 0, content, 10, 16);
            }
            else
            {
                _logger.Error($"Content index is not equal to the content length, finalize md5 hash, [ContentLength = {length}], [ContentIndex = {contentIndex}]");
                return null;
            }

            return content;
        }
    }
}
