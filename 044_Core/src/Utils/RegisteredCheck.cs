/*
 * Validates a product key given as a hex string. The hex is turned into bytes and decrypted with
 * Triple DES. The first four plain bytes must match the given version bytes, and then check bytes
 * are compared against a lookup table. Check hands the version to CheckInternal through a static
 * field.
 */
using Core.Utils.Interfaces;

using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace Core.Utils
{
	internal partial class RegisteredCheck : IRegisteredCheck
	{
		private static readonly byte[,] CheckTable;

		private static readonly byte[] InitVec;

		private static readonly byte[] Key;

		/// <summary>
		/// Check sets this on every call and CheckInternal reads it; being static, all instances
		/// share it.
		/// </summary>
		private static byte[] ver;

		/// <summary>
		/// The check byte the table holds for the two given bytes. The table, the key and the
		/// vector are not in the tree, so CheckInternal answers Unknown before it gets here.
		/// </summary>
		private static byte Generate(byte[,] table, byte row, byte column)
		{
			return table[row % table.GetLength(0), column % table.GetLength(1)];
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeyState Check(string test, byte[] ver)
		{
			RegisteredCheck.ver = ver;
			return CheckInternal(test);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private KeyState CheckInternal(string test)
		{
			// Two hex digits make one byte, so "0A1B" gives {0x0A, 0x1B}. A non-hex pair or an odd
			// trailing digit throws in Substring or ToByte and becomes InvalidKey.
			byte[] sourceArray = new byte[test.Length / 2];
			int index = 0;
			int num2 = 0;
			while (num2 < test.Length)
			{
				try
				{
					sourceArray[index] = Convert.ToByte(test.Substring(num2, 2), 16);
				}
				catch
				{
					return KeyState.InvalidKey;
				}
				index++;
				num2 += 2;
			}
			MemoryStream stream = new MemoryStream();
			CryptoStream stream2 = null;
			try
			{
				stream2 = new CryptoStream(stream, new TripleDESCryptoServiceProvider().CreateDecryptor(Key, InitVec), CryptoStreamMode.Write);
			}
			catch
			{
				// A key or vector the provider rejects lands here rather than as a key fault.
				return KeyState.Unknown;
			}
			byte[] buffer2 = null;
			try
			{
				stream2.Write(sourceArray, 0, sourceArray.Length);
				// FlushFinalBlock ends decryption and checks padding, so input of the wrong length
				// or with bad padding throws here and yields InvalidKey.
				stream2.FlushFinalBlock();
				stream.Position = 0L;
				buffer2 = stream.ToArray();
				stream2.Close();
			}
			catch
			{
				return KeyState.InvalidKey;
			}
			if (buffer2[0] != ver[0] || buffer2[1] != ver[1] || buffer2[2] != ver[2] || buffer2[3] != ver[3])
			{
				return KeyState.WrongProductKey;
			}
			// Either pair passes: byte 6 must equal the table entry picked by bytes 4 and 5, or
			// byte 9 the entry picked by bytes 7 and 8.
			if (buffer2[6] == Generate(CheckTable, buffer2[4], buffer2[5]) || buffer2[9] == Generate(CheckTable, buffer2[7], buffer2[8]))
			{
				return KeyState.OK;
			}
			return KeyState.WrongKey;
		}
	}
}
