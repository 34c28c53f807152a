using System;
using System.Security.Cryptography;

namespace Core.Radius.OfflineUserCredential
{
	/// <summary>
	/// Helper class containing various hashing methods.
	/// </summary>
	public partial class HashUtility : IHashUtility
	{
		public const int SHA256HashLength = 32;

		/// <summary>
		/// Gets a SHA-256 hash of the provided string using the provided string encoding.
		/// </summary>
		/// <param name="data">The string to get a hash of.</param>
		/// <param name="stringEncoding">The encoding method to interpret the string.</param>
		/// <returns>A byte array of the SHA256 hash of the string, or null if the parameters are invalid.</returns>
		public byte[] CalculateSHA256(string data, System.Text.Encoding stringEncoding)
		{
			// A null string or null encoding yields null instead of throwing, so callers must
			// check the result.
			return ((data == null) || (stringEncoding == null)) ? null : CalculateSHA256(stringEncoding.GetBytes(data));
		}

		/// <summary>
		/// Gets a SHA-256 hash of the provided byte data.
		/// </summary>
		/// <param name="data">The byte data to get a hash of.</param>
		/// <returns>A byte array of the SHA256 hash of the data.</returns>
		private static byte[] CalculateSHA256(byte[] data)
		{
			using (var hashAlgorithm = SHA256.Create())
			{
				// The digest is computed over the result of gSiqGZeVFL(data), not over the raw
				// encoded bytes.
				byte[] hash = hashAlgorithm.ComputeHash(gSiqGZeVFL(data));
				return hash;
			}
		}


		/// <summary>
		/// Generates a byte array of a hash string
		/// </summary>
		/// <param name="sha256">The hexadecimal string of the hash.</param>
		/// <returns>The hash bytes, or null if the string is invalid.</returns>
		public byte[] ParseSHA256String(string sha256)
		{
			// Exactly 64 hex characters (two per byte of a 32-byte hash) are required; any other
			// length returns null.
			if (String.IsNullOrWhiteSpace(sha256) || (sha256.Length != (SHA256HashLength * 2)))
			{
				return null;
			}

			try
			{
				byte[] shaBytes = new byte[SHA256HashLength];
				for (int ii = 0; ii < SHA256HashLength; ++ii)
				{
					// Each pair of characters becomes one byte, e.g. "ab" gives 171. A non-hex
					// character throws, which the catch turns into null.
					shaBytes[ii] = Convert.ToByte(sha256.Substring(ii * 2, 2), 16);
				}

				return shaBytes;
			}
			catch
			{
				return null;
			}
		}
	}
}
