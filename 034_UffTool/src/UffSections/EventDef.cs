/*
 * Splits two 32-bit words into four 16-bit halves, low half first, and reads and writes event
 * fields over them. Type and the fault flag are bits of the first half, while the two codes are
 * the whole third and fourth halves. Events rejoins each pair of halves into one int.
 */
using System;
using Enums = UffTool.UffSections;

namespace UffTool.UffSections
{
    public class EventDef
    {
        public EventDef(uint[] data)
        {
            // Exactly two words are needed because their four halves fill the fixed buffer.
            if (data.Length != 2)
            {
                throw new ArgumentException("Expected data array of length 2; received " + data.Length + ".");
            }

            int i = 0;
            foreach(var u in data)
            {
                int t = (int)u;
                // For example, 0x00050003 stores 0x0003 and then 0x0005.
                _data[i++] = (ushort)(0xFFFF & t);
                _data[i++] = (ushort)(0xFFFF & (t >> 16));
            }
        }

        public int[] Events
        {
            get
            {
                int[] i = new int[2];
                // The low half is ORed with the high half shifted up, so the halves 0x0003 and
                // 0x0005 give back 0x00050003.
                i[0] = _data[0] | (_data[1] << 16);
                i[1] = _data[2] | (_data[3] << 16);

                return i;
            }
        }

        public Enums.EventType Type
        {
            get
            {
                return (Enums.EventType)(Globals.GetBits(_data[0], 0, 3));
            }
            set
            {
                // Clears bits 0 to 2 before ORing in the new type, so the other bits of the first
                // half are kept.
                _data[0] = (ushort)((_data[0] & 0xFFF8) | (ushort)value);
            }
        }

        public bool PermanentFault
        {
            get
            {
                return Globals.GetBits(_data[0], 4, 1) == 1;
            }
            set
            {
                if(value)
                {
                    // Bit 4 (value 16) holds the flag, and the mask 0xFFEF clears only that bit.
                    _data[0] |= 16;
                }
                else
                {
                    _data[0] &= 0xFFEF;
                }
            }
        }

        public ushort BasicCode
        {
            get
            {
                // This is the low half of the second word, so Events[1] changes along with it.
                return _data[2];
            }
            set
            {
                _data[2] = value;
            }
        }

        public ushort FieldBusCode
        {
            get
            {
                return _data[3];
            }
            set
            {
                _data[3] = value;
            }
        }

        /// <summary>
        /// Indexes 0 and 1 come from the first word, and 2 and 3 from the second.
        /// </summary>
        private ushort[] _data = new ushort[4];
    }
}
