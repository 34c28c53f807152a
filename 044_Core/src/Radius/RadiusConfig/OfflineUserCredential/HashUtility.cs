/*
 * Turns text into a SHA-256 digest and parses a 64-character hex string into its 32-byte form.
 * Both methods return null instead of throwing on null, wrong-length or non-hex input.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Core.Radius.RadiusConfig.OfflineUserCredential
{
	public partial class HashUtility : IHashUtility
	{
		public const int SHA256HashLength = 32;

		public byte[] CalculateSHA256(string data, Encoding stringEncoding)
		{
			if (data == null)
			{
				return null;
			}
			if (stringEncoding == null)
			{
				return null;
			}
			using (System.Security.Cryptography.SHA256 sHA = System.Security.Cryptography.SHA256.Create())
			{
				byte[] array = PrepareHashInput(stringEncoding.GetBytes(data));
				return sHA.ComputeHash(array);
			}
		}

		public byte[] ParseSHA256String(string sha256)
		{
			if (string.IsNullOrWhiteSpace(sha256))
			{
				return null;
			}
			if (64 != sha256.Length)
			{
				return null;
			}
			byte[] array = new byte[32];
			try
			{
				for (int i = 0; i < 32; i++)
				{
					// Each byte comes from two hex characters, e.g. "a3" at offset 2i gives 0xA3;
					// a non-hex pair makes Convert.ToByte throw, which the catch turns into null.
					array[i] = Convert.ToByte(sha256.Substring(i * 2, 2), 16);
				}
			}
			catch
			{
				return null;
			}
			return array;
		}
	}
}
