using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Core.Lib.Streams
{
    // Microsoft Advanced Encryption Standard (AES) has encryption key sizes of 128, 192, and 256 bits.
    internal class StreamProtection : IStreamProtection
    {
        public MemoryStream Decrypt(Stream encrypted, string password) =>
            DecryptFromStream(encrypted, password) as MemoryStream;

        public MemoryStream Encrypt(Stream unEncrypted, string password) =>
            new MemoryStream(EncryptFromStream(unEncrypted, password));

        /// <summary>
        /// Key and IV both come from one derivation of the password bytes with the 64-byte value as
        /// salt: the first 32 bytes are the key, the next 16 the IV, so the order of the GetBytes
        /// calls must stay.
        /// </summary>
        private static RijndaelManaged GetEncoder(byte[] salt, byte[] iv)
        {
            // 50 000 iterations, do this to make brute force attacks more difficult
            var key = new Rfc2898DeriveBytes(salt, iv, 50000);
            var encoder = new RijndaelManaged
            {
                KeySize = 256, // size of the key in bits
                BlockSize = 128, // pertains to the block cipher type, irrelevant for the specified key size
                Padding = PaddingMode.PKCS7,
                Mode = CipherMode.CFB,
                Key = key.GetBytes(32),
                IV = key.GetBytes(16)
            };

            return encoder;
        }

        private static MemoryStream DecryptFromStream(object source, object password)
        {
            // null || empty input is nonsense
            if (source == Stream.Null || source == null)
            {
                return null;
            }

            if (string.IsNullOrWhiteSpace(password as string))
            {
                return null;
            }

            // Any failure, such as a wrong password or a corrupt stream, yields null rather than
            // an exception.
            try
            {
                // load the first 64 bytes of the source stream, we expect this to contain a salt and iv string to create an encoder
                var encoding = Encoding.UTF8.GetBytes(password as string);
                // The stream must be positioned at the 64-byte header written by
                // EncryptFromStream; everything after it is ciphertext.
                var iv = new byte[64];
                (source as Stream).Read(iv, 0, 64);
                // create an Encoder
                var encoder = (RijndaelManaged)GetEncoder(encoding, iv);
                // create the admitted memory stream
                var dcms = new MemoryStream();
                var dcs = new CryptoStream((Stream)source, encoder.CreateDecryptor(), CryptoStreamMode.Read);

                using (dcs)
                {
                    dcs.CopyTo(dcms);
                }

                // Rewound so callers can read the plaintext from the start.
                dcms.Position = 0;
                return dcms;
            }
            catch
            {
                return null;
            }
        }

        private static byte[] EncryptFromStream(object source, object password)
        {
            if (source == Stream.Null || source == null)
            {
                return Array.Empty<byte>();
            }

            if (string.IsNullOrWhiteSpace(password as string))
            {
                return Array.Empty<byte>();
            }

            try
            {
                var encoding = Encoding.UTF8.GetBytes(password as string);
                // A fresh random value per call, so the same password and data give different
                // output each time.
                var iv = GetRandomBytesArray(64);
                var encoder = (RijndaelManaged)GetEncoder(encoding, iv);
                var ms = new MemoryStream();
                // The header must be written before the CryptoStream is created, so it stays
                // unencrypted ahead of the ciphertext.
                ms.Write(iv, 0, iv.Length);
                var cs = new CryptoStream(ms, encoder.CreateEncryptor(), CryptoStreamMode.Write);

                // Disposing the CryptoStream flushes the final padded block; ToArray must come
                // after it.
                using (cs)
                {
                    (source as Stream).CopyTo(cs);
                }

                var cipherText = ms.ToArray();

                return cipherText;
            }

            catch
            {
                // Failures and invalid input give an empty array, never null.
                return Array.Empty<byte>();
            }
        }

        private static byte[] GetRandomBytesArray(int size)
        {
            byte[] data = null;

            using (var random = new RNGCryptoServiceProvider())
            {
                data = new byte[size];
                random.GetBytes(data);
            }

            return data;
        }
    }
}
