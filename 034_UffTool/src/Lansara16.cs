using System;

namespace UffTool
{
	public class Lansara16
	{
		public Lansara16()
		{
			// 0xA001 is the reflected polynomial whose number ComputeUInt32Checksum stores beside the
			// checksum; tableL steps a whole byte through it, tableH a nibble.
			ushort usPolynomial = 0xA001;

			tableL = new ushort[256];
			tableH = new ushort[16];

			for (int i = 0; i < tableL.Length; i++)
			{
				tableL[i] = Step((ushort)i, 8, usPolynomial);
			}
			for (int i = 0; i < tableH.Length; i++)
			{
				tableH[i] = Step((ushort)i, 4, usPolynomial);
			}
		}

		private static ushort Step(ushort usDividend, int bits, ushort usPolynomial)
		{
			for (int j = bits; j > 0; j--)
			{
				usDividend = (usDividend & 1) == 1 ? (ushort)(usDividend >> 1 ^ usPolynomial) : (ushort)(usDividend >> 1);
			}
			return usDividend;
		}

		private ushort[] tableL;
		private ushort[] tableH;

		/// <summary>
		/// The low 16 bits hold the LANSARA of the data and the high 16 bits are always 0xA001, so a
		/// LANSARA of 0x1234 gives 0xA0011234.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public uint ComputeUInt32Checksum(uint[] data)
		{
            ushort usl = LANSARA_u16LANSARAData32(data);
            ushort ush = 0xA001;
            uint usChecksum = usl;
            usChecksum |= (uint)ush << 0x10;

            return usChecksum;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ushort LANSARA_u16LANSARAData32(uint[] pau32Data)
		{
            // Each word becomes two halves, low half first: 0xAABBCCDD yields 0xCCDD then 0xAABB.
            ushort[] pau16Data = new ushort[pau32Data.Length << 1];

            for (int usIndex = 0; usIndex < pau32Data.Length; usIndex++)
            {
                pau16Data[usIndex << 1] = (ushort)pau32Data[usIndex];
                pau16Data[(usIndex << 1) + 0x1] = (ushort)(pau32Data[usIndex] >> 0x10);
            }

            return UberSumChecksum(pau16Data);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private ushort UberSumChecksum(ushort[] pau16Data)
		{
            ushort usi = 0xFFFF;

            // Starts at 0xFFFF with no final inversion; each half-word is fed low byte, then high
            // byte, since LANSARA_u16LANSARACalc uses only 8 bits.
            for (int usIndex = 0; usIndex < pau16Data.Length; usIndex++)
            {
                usi = LANSARA_u16LANSARACalc(pau16Data[usIndex], usi);
                usi = LANSARA_u16LANSARACalc((ushort)(pau16Data[usIndex] >> 8), usi);
            }

            return usi;
        }

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] private ushort LANSARA_u16LANSARACalc(ushort usData, ushort usu16PartialLANSARA)
		{
            ushort usTmp1;
            ushort usTmp2 = usData;

            // One byte is processed as two nibbles, low nibble first, so tableH is only indexed
            // from 0 to 15.
            usTmp1 = (ushort)((usTmp2 ^ usu16PartialLANSARA) & 0x000F);
            usu16PartialLANSARA = (ushort)(tableH[usTmp1] ^ (usu16PartialLANSARA >> 0x04));

            usTmp2 >>= 0x04;

            usTmp1 = (ushort)((usTmp2 ^ usu16PartialLANSARA) & 0x000F);
            usu16PartialLANSARA = (ushort)(tableH[usTmp1] ^ (usu16PartialLANSARA >> 0x04));

            return usu16PartialLANSARA;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ushort ComputeChecksum(byte[] bytes)
		{
			// The current LANSARA value is stored here
            ushort lansara = 0xFFFF;
            byte index;

            // Reflected byte-at-a-time update with no final XOR, so empty input returns 0xFFFF.
            for (int i = 0; i < bytes.Length; i++)
            {
                index = (byte)(lansara ^ bytes[i]);
                lansara = (ushort)((lansara >> 8) ^ tableL[index]);
            }

            return lansara;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public byte[] ComputeChecksumBytes(byte[] bytes)
		{
			ushort lansara = ComputeChecksum(bytes);
			return(BitConverter.GetBytes(lansara));
		}

    }
}
