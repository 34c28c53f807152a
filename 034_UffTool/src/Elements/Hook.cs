using System;
using System.IO;

namespace UffTool.Elements
{
    /// <summary>
    /// Hook record: skipped datasizeType, amount, three uint constants, then ParAmount ushort
    /// indices padded to an even count.
    /// </summary>
    public class Hook : ElemHeader
    {
        public Hook()
        {
            Type = UffSections.eElementType.Hook;
            Size = 10;
        }

        public Hook(ushort parAmount, uint fwPreOffset, uint fwPostOffsetTL, uint fwPostOffsetBG, ushort[] parIdx) : this()
        {
            ParAmount = parAmount;
            FWPreOffset = fwPreOffset;
            FWPostOffsetTL = fwPostOffsetTL;
            FWPostOffsetBG = fwPostOffsetBG;
            ParIdx = parIdx;
            Size += (ushort)(parAmount + parAmount % 2);
            Data = new uint[Size / 2];
            FillData();
        }

        // parAmount			= parameter amount of this hook function
        // FWPreOffset			= General constant (pre amp)
        // FWPostOffsetTimeLin	= General constant (post amp)
        // FWPostOffsetBGSubtr	= General constant (post amp)
        // ParIdx				= Index array of the target data
        //						=>  Type of the coresponding target set with parIdx

        private string MyInfo;
        private ushort parAmount;
        private uint fwPreOffset;
        private uint fwPostOffsetTL;
        private uint fwPostOffsetBG;
        private ushort[] parIdx;

        public ushort ParAmount
        {
            get { return parAmount; }
            set { parAmount = value; }
        }

        public uint FWPreOffset
        {
            get { return fwPreOffset; }
            set { fwPreOffset = value; }
        }

        public uint FWPostOffsetTL
        {
            get { return fwPostOffsetTL; }
            set { fwPostOffsetTL = value; }
        }

        public uint FWPostOffsetBG
        {
            get { return fwPostOffsetBG; }
            set { fwPostOffsetBG = value; }
        }

        public ushort[] ParIdx
        {
            get { return this.parIdx; }
            set { parIdx = value; }
        }

        public override void DeSerialize(BinaryReader br)
        {
            // skip datasizeType
            br.ReadUInt16();

            // parameter amount
            ParAmount = br.ReadUInt16();

            // General constant (pre amp)
            FWPreOffset = br.ReadUInt32();
            // General constant (post amp)
            FWPostOffsetTL = br.ReadUInt32();
            // General constant (post amp)
            FWPostOffsetBG = br.ReadUInt32();

            // index array of the target data
            ParIdx = new ushort[ParAmount];
            // Reads exactly ParAmount indices; an amount of zero gives an empty array and no pad.
            for (int i = 0; i < ParAmount; i++)
                ParIdx[i] = br.ReadUInt16();

            // in case the parAmount is odd, the element has an additional 
            // pad byte which has to be read
            if (ParAmount % 2 == 1)
            {
                // The pad ushort keeps the stream aligned for the next element. Size++ counts it;
                // with 3 indices Size grows by 1 plus 3.
                br.ReadUInt16();
                Size++;
            }

            // Size = pascal data size + 2 byte datasizeType
            //      + parAmount (1 data every 2 byte)
            Size += ParAmount;

            // Size/2 must leave room for five header words plus one word per index pair, or
            // FillData writes past the end.
            Data = new uint[Size / 2];

            FillData();
        }

        #region Data to Node, vice versa
        /// <summary>
        /// Node data generation
        /// </summary>
        protected void FillData()
        {
            int cnt = 0;
            uint data = 0;

            // header type
            data = (uint)(Type);
            // size
            data |= (uint)(Size << 16);
            Data[cnt++] = data;
            // add the ushort length of the data array
            data = 0;
            // The low 16 bits stay zero; only the amount goes in the high half.
            data |= (uint)(ParAmount << 16);
            Data[cnt++] = data;
            // general constant (pre amp)
            Data[cnt++] = FWPreOffset;
            // General constant (post amp)
            Data[cnt++] = FWPostOffsetTL;
            // General constant (post amp)
            Data[cnt++] = FWPostOffsetBG;

            // in case the parAmount is odd, add a pad byte
            ushort[] tmp = Make16BitTblEven(ParIdx);

            // fill the data of the parIndex array (float iteration due to 16 bit format)
            for (int j = 0; j < tmp.Length / 2; j++)
            {
                // Two indices per word, the even one low: indices 5 and 9 become 0x00090005.
                data = tmp[2 * j];
                data |= (uint)(tmp[2 * j + 1] << 16);
                Data[cnt++] = data;
            }
            // create the node name and node info
            CreateNodeInfo();
        }

        private void CreateNodeInfo()
        {
            this.MyInfo = Commons.LanguageTag(222) + ": " + FWPreOffset + Environment.NewLine +	// FWPreOffset
            Commons.LanguageTag(223) + ": " + FWPostOffsetTL + Environment.NewLine +	// FWPostOffsetTimelin
            Commons.LanguageTag(224) + ": " + FWPostOffsetBG; // FWPostOffsetBgSubtr
            // With zero indices no target list is added.
            if (ParAmount > 0)
            {
                MyInfo += Environment.NewLine + Commons.LanguageTag(225) + ": ";				// Targets:

                foreach (ushort s in ParIdx)
                {
                    // The trailing ", " is left on every entry, including the last.
                    MyInfo += Environment.NewLine + GetGroup(s) + "|" + GetParIndex(s) + ", ";	// index
                }
            }
        }
        #endregion

        #region Get Node info

        public override string NodeName
        {
            get
            {
                // Uses the hook's parameter amount where Group's name uses its index.
                return Type.ToString() + ": " + this.ParAmount.ToString() + ")";
            }
        }

        public override string NodeInfo
        {
            get
            {
                return MyInfo;
            }
        }
        #endregion
    }
}
