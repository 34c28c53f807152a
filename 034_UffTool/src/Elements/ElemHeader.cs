/*
 * Abstract base for parsed element headers: it stores the element type and raw 32-bit words, and
 * offers static bit and byte splitters plus helpers that turn the first header words into
 * multi-line text. The text helpers always start reading at index 1 of the word array and move a
 * shared ref index forward. GetFirst5Fields and GetFirst9Fields both call GetFirst4Fields first
 * and continue from where it stops. Subclasses supply the node name and info, and may override
 * DeSerialize.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace UffTool.Elements
{
    public abstract class ElemHeader
    {
        #region Fields

        public const int ElemHeaderSize16Bit = 2;

        /// <summary>
        /// Set by subclasses and read back through ElementType.
        /// </summary>
        protected internal UffSections.eElementType Type;

        protected ushort Size;

        /// <summary>
        /// Raw header words; the text helpers receive an array like this and skip index 0.
        /// </summary>
        public uint[] Data;

        #endregion

        #region Properties

        public abstract string NodeName { get; }

        public abstract string NodeInfo { get; }

        public UffSections.eElementType ElementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Type; }
        }

        #endregion

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected ElemHeader()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// The result shows decimal byte values, not hex: 0x1234 gives "Low byte: 52" and "High
        /// byte: 18".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Get16BitValueInHex(ushort b)
        {
            var a = new byte[2];
            a[0] = (byte)b;
            a[1] = (byte)(b >> 8);

            return $"{Environment.NewLine}Low byte: {a[0]}{Environment.NewLine}High byte: {a[1]}";
        }

        /// <summary>
        /// Extracts count bits starting at offset. For example, 0b10110100 with offset 3 and count
        /// 3 gives 0b10110 &amp; 0b111, which is 6. Count must be below 32, or the mask shift
        /// wraps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static int GetBits(byte b, int offset, int count)
        {
            return (b >> offset) & ((1 << count) - 1);
        }

        /// <summary>
        /// Throws whenever the high (group) byte is zero, so 0x00FF fails and 0x0100 passes; the
        /// message prints the value as four hex digits.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CheckParIdx(ushort idx)
        {
            if (idx < 0x100)
                throw new Exception("parIdx wrong " + idx.ToString("X4"));
        }

        /// <summary>
        /// Takes the low byte of a parameter index; 0x0305 yields 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetParIndex(ushort parIdx)
        {
            return ((byte)parIdx);
        }

        /// <summary>
        /// Takes the high byte of a parameter index; 0x0305 yields group 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte GetGroup(ushort parIdx)
        {
            return ((byte)(parIdx >> 8));
        }

        /// <summary>
        /// The base version reads nothing from the reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void DeSerialize(BinaryReader r)
        {
        }

        /// <summary>
        /// Always returns a new array of even length. An odd-length input gets one trailing zero
        /// (length 3 becomes 4), an even-length input is copied unchanged, and an empty input gives
        /// an empty array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort[] Make16BitTblEven(ushort[] tbl)
        {
            var mod = tbl.Length % 2;
            var len = tbl.Length;
            if (mod == 1)
            {
                ++len;
            }

            var newTbl = new ushort[len];
            tbl.CopyTo(newTbl, 0);

            return newTbl;
        }

        /// <summary>
        /// Unlike the even version, an odd-length input is returned as the same instance, not
        /// copied. An even length, including zero, gets one extra trailing zero, so an empty input
        /// yields a one-element array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ushort[] Make16BitTblUnEven(ushort[] tbl)
        {
            var mod = tbl.Length % 2;
            var len = tbl.Length;
            if (mod == 1)
            {
                return tbl;
            }
            ++len;
            var newTbl = new ushort[len];
            tbl.CopyTo(newTbl, 0);

            return newTbl;
        }

        /// <summary>
        /// Adds the word at index 4 to the four-field text and leaves i at 5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetFirst5Fields(ref int i, uint[] myData)
        {
            string ss;
            object[] b;

            if (myData != null)
            {
                // This assignment is overwritten because GetFirst4Fields resets i itself.
                i = 1;
                b = new object[4];
                b[0] = GetFirst4Fields(ref i, myData);
                b[1] = Environment.NewLine;
                b[2] = "Header space: ";
                b[3] = myData[i++];

                ss = string.Concat(b);

                return ss;
            }
            return "";
        }

        /// <summary>
        /// Reads words 1 to 3 and leaves i at 4. A null array returns an empty string and leaves i
        /// untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetFirst4Fields(ref int i, uint[] myData)
        {
            ushort s;
            string ss;
            object ssHdr;
            object[] b;

            if (myData != null)
            {
                i = 1;
                // Word 1 holds two 16-bit halves: the low half is the type ID, and the high half
                // is printed as two bytes.
                s = (ushort)myData[i];
                ss = "Element type ID: " + s;
                s = (ushort)(myData[i++] >> 0x10);
                ssHdr = ss;

                b = new object[6];
                b[0] = ssHdr;
                b[1] = Get16BitValueInHex(s);
                b[2] = GetIsoBits(myData[i++]);
                b[3] = Environment.NewLine;
                b[4] = "All-zero: ";
                b[5] = myData[i++];

                ss = string.Concat(b);
                return ss;
            }
            return "";
        }

        /// <summary>
        /// Continues after the four fields. It prints the low 16 bits of word 4 as the size, then
        /// words 5, 6 and 7. The last read does not advance i, so i ends at 7.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetFirst9Fields(ref int i, uint[] myData)
        {
            ushort u;
            string s;
            object ss;
            object[] b;

            if (myData != null)
            {
                i = 1;
                s = GetFirst4Fields(ref i, myData);
                u = (ushort)myData[i++];
                ss = s;

                b = new object[13];
                b[0] = ss;
                b[1] = Environment.NewLine;
                b[2] = "Element size: ";
                b[3] = u;
                b[4] = Environment.NewLine;
                b[5] = "Header space: ";
                b[6] = myData[i++];
                b[7] = Environment.NewLine;
                b[8] = "Reserved: ";
                b[9] = myData[i++];
                b[10] = Environment.NewLine;
                b[11] = "All-zero: ";
                b[12] = myData[i];

                s = string.Concat(b);
                return s;
            }
            return "";
        }

        /// <summary>
        /// Formats selected bits of one word. BitConverter returns the bytes in machine order, and
        /// BitArray numbers bit 0 as the low bit of bytes[0]. Bits 4 to 7, 16 to 20, 23 and 24 are
        /// not shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetIsoBits(uint b)
        {
            byte[] bytes;
            System.Collections.BitArray bitArray;
            object[] bits;

            bytes = BitConverter.GetBytes(b);
            bitArray = new System.Collections.BitArray(bytes);
            bits = new object[48];

            bits[0] = Environment.NewLine;
            bits[1] = "00-03: ";
            // The low nibble of the first byte is shown as an enum name, or as its number if no
            // member matches.
            bits[2] = (Sections.eInternalType)GetBits(bytes[0], 0, 4);
            bits[3] = Environment.NewLine;
            bits[4] = "08: ";
            bits[5] = bitArray[8];
            bits[6] = Environment.NewLine;
            bits[7] = "09: ";
            bits[8] = bitArray[9];
            bits[9] = Environment.NewLine;
            bits[10] = "10: ";
            bits[11] = bitArray[10];
            bits[12] = Environment.NewLine;
            bits[13] = "11-13: ";
            // Bits 3 to 5 of the second byte are word bits 11 to 13, shown as one number from 0 to
            // 7.
            bits[14] = GetBits(bytes[1], 3, 3);
            bits[15] = Environment.NewLine;
            bits[16] = "14: ";
            bits[17] = bitArray[14];
            bits[18] = Environment.NewLine;
            bits[19] = "15: ";
            bits[20] = bitArray[15];
            bits[21] = Environment.NewLine;
            bits[22] = "21: ";
            bits[23] = bitArray[21];
            bits[24] = Environment.NewLine;
            bits[25] = "22: ";
            bits[26] = bitArray[22];
            bits[27] = Environment.NewLine;
            bits[28] = "25: ";
            bits[29] = bitArray[25];
            bits[30] = Environment.NewLine;
            bits[31] = "26: ";
            bits[32] = bitArray[26];
            bits[33] = Environment.NewLine;
            bits[34] = "27: ";
            bits[35] = bitArray[27];
            bits[36] = Environment.NewLine;
            bits[37] = "28: ";
            bits[38] = bitArray[28];
            bits[39] = Environment.NewLine;
            bits[40] = "29: ";
            bits[41] = bitArray[29];
            bits[42] = Environment.NewLine;
            bits[43] = "30: ";
            bits[44] = bitArray[30];
            bits[45] = Environment.NewLine;
            bits[46] = "31: ";
            bits[47] = bitArray[31];

            return string.Concat(bits);
        }

        #endregion
    }
}
