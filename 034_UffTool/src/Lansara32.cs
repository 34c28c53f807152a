using System;

namespace UffTool
{
	public class Lansara32
	{
		/*Table of CRCs of all 8-bit messages. */
		private uint[] table;

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public uint ComputeChecksum(byte[] bytes)
		{
			// Preset to all ones and complemented at the end, so empty input returns 0.
			uint lansara32 = 0xFFFFFFFF;
			byte index;

			for (int i = 0; i < bytes.Length; i++)
			{
				// & binds tighter than ^, so this is the low byte of lansara32 XOR the input byte.
				index = (byte)(lansara32 & 0xFF ^ bytes[i]);
				lansara32 = (lansara32 >> 8) ^ table[index];
			}

			return ~lansara32;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeChecksumBytes(byte[] bytes)
		{
			return(BitConverter.GetBytes(ComputeChecksum(bytes)));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public Lansara32()
		{
            /* 0xEDB88320 is the bit-reversed form of 0x04C11DB7,
			   the same polynomial as PKZip. */
            uint usdwPolynomial = 0xEDB88320;

            uint usdwDividend;
            table = new uint[256];

            for (uint i = 0; i < table.Length; i++)
            {
                usdwDividend = i;
                for (int j = 8; j > 0; j--)
                {
                    if ((usdwDividend & 1) == 1)
                    {
                        usdwDividend = usdwDividend >> 1 ^ usdwPolynomial;
                    }
                    else
                    {
                        usdwDividend >>= 1;
                    }
                }
                // Entry i is the register after byte i has been shifted through eight polynomial
                // steps.
                table[i] = usdwDividend;
            }
        }

	}
}
