using System;
using System.IO;
using System.Text;

namespace UffTool.Elements
{
    /// <summary>
    /// Group record: four ushorts (amount, index, first parameter, skipped datasizeType) then a
    /// uint of flags. Data holds Size/2 words, so Size must be at least 8 for FillData's four
    /// writes.
    /// </summary>
    public class Group : ElemHeader
    {
        public Group()
        {
            Type = UffSections.eElementType.Group;
            Size = 8;
        }

        public Group(ushort parAmount, ushort index, ushort firstParam, uint flags) : this()
        {
            ParAmount = parAmount;
            Index = index;
            FirstParam = firstParam;
            this.flags = flags;
            FlagArray = new System.Collections.BitArray(System.BitConverter.GetBytes(flags));
            Data = new uint[Size / 2];
            FillData();
        }

        // parAmount 	= parameter amount of this group
        // index		= group number (index of group in group array - 1 (0-based!)
        // firstParam	= Index of first parameter of group
        // flags		= bit data

        protected uint flags;
        protected string MyInfo;

        // BitArray to get the flags
        private System.Collections.BitArray FlagArray;

        public ushort ParAmount { get; set; }

        public ushort Index { get; set; }

        public ushort FirstParam { get; set; }

        public System.Collections.BitArray Flags
        {
            get { return FlagArray; }
            set { FlagArray = value; }
        }

        public override void DeSerialize(BinaryReader br)
        {
            // parameter amount
            ParAmount = br.ReadUInt16();
            // group index
            Index = br.ReadUInt16();
            // first parameter
            FirstParam = br.ReadUInt16();

            // skip datasizeType
            br.ReadUInt16();

            // group flags
            flags = br.ReadUInt32();
            // get the flags as array
            byte[] fb = BitConverter.GetBytes(flags);
            // BitConverter bytes follow machine endianness, so on little-endian hosts bit 0 of
            // FlagArray is bit 0 of flags.
            FlagArray = new System.Collections.BitArray(fb);

            // Size is set before DeSerialize runs; each uint word covers two size units.
            Data = new uint[Size / 2];
            FillData();
        }

        public override string NodeName
        {
            get
            {
                // The closing parenthesis has no opening one here, so the language tag text must
                // supply it.
                return Commons.LanguageTag(219) + " " + Index.ToString() + ")";
            }
        }

        public override string NodeInfo
        {
            get
            {
                return this.MyInfo;
            }
        }

        /// <summary>
        /// Node data generation
        /// </summary>
        public void FillData()
        {
            int cnt = 0;
            uint data = 0;

            // header type
            data = (uint)(Type);
            // size
            data |= (uint)(Size << 16);
            // Type goes in the low 16 bits and Size in the high 16; a Size over 0xFFFF loses its
            // upper bits.
            Data[cnt++] = data;

            // parameter amount
            data = ParAmount;
            // group index
            data |= (uint)(Index << 16);
            // Index << 16 is computed as int, so all 16 bits of Index survive the shift.
            Data[cnt++] = data;

            // first parameter
            data = FirstParam;
            Data[cnt++] = data;

            // flags
            Data[cnt] = flags;

            // create the node info
            this.MyInfo = GetGroupInfo();
        }

        /// <summary>
        /// Create the node info
        /// </summary>
        protected string GetGroupInfo()
        {
            StringBuilder myInfo = new StringBuilder(
                Environment.NewLine +
                Commons.LanguageTag(220) + ": " + ParAmount.ToString() + Environment.NewLine + 	// parameter amount
                Commons.LanguageTag(221) + ": " + FirstParam.ToString() + Environment.NewLine +	// firstParam
                Commons.LanguageTag(133) + ": ");											// flags

            // Zero flags are shown as "-" instead of "0x0".
            if (flags != 0)
                myInfo.Append("0x" + flags.ToString("x"));// flags
            else
                myInfo.Append("-");		// empty flags

            return myInfo.ToString();
        }
    }
}
