/*
 * Models a scale element holding a display unit, a 32-bit multiplier and divisor, and a list of
 * 16-bit parameter indices, and packs them into a 32-bit Data array. The parameterised constructor
 * and DeSerialize both set these fields, grow Size (counted in 16-bit words) for the index list,
 * allocate Size/2 entries for Data and then call FillData. FillData writes the packed words and
 * rebuilds the text shown by NodeInfo, so Size must be final before Data is allocated.
 */
using System;
using System.Globalization;
using System.IO;

namespace UffTool.Elements
{
    public class CScaleVirtReal32 : CScaleGenInt
    {
        public CScaleVirtReal32()
        {
            Type = UffSections.eElementType.CScaleVirtReal32;
            // Ten 16-bit words match the five fixed 32-bit entries that FillData writes before the
            // index list.
            Size = 10;
        }

        public CScaleVirtReal32(ushort dispTypeUnit, uint int2ExtMul32, uint ext2IntDiv32, ushort parAmount, ushort[] parIdx) : this()
        {
            DispTypeUnit = dispTypeUnit;
            Int2ExtMul32 = int2ExtMul32;
            Ext2IntDiv32 = ext2IntDiv32;
            ParAmount = parAmount;
            ParIdx = parIdx;
            // Each index takes one word, rounded up to an even count so the indices fill whole
            // 32-bit entries; for 3 indices Size becomes 10 + 4 = 14 and Data gets 7 entries.
            Size += (ushort)(parAmount + parAmount % 2);
            Data = new uint[Size / 2];
            FillData();
        }

        string infoText;

        uint mInt2ExtMul32;

        public uint Int2ExtMul32
        {
            get { return mInt2ExtMul32; }
            set { mInt2ExtMul32 = value; }
        } //! Multiplier internal to external units 

        uint mExt2IntDiv32;

        public uint Ext2IntDiv32
        {
            get { return mExt2IntDiv32; }
            set { mExt2IntDiv32 = value; }
        } //! Divisor external to internal units 

        protected override void FillData()
        {
            uint locTempData; //! temporary data holder

            uint count = 0; //! counter for Data array

            //! Compound data array, first virtual header
            locTempData = (uint)Type;
            // The element type goes in the low 16 bits and the word count in the high 16 bits.
            locTempData |= (uint) (Size << 16);
            Data[count++] = locTempData;

            locTempData = 0;
            if (DispTypeUnit != 0)
                locTempData |= (uint) (DispTypeUnit << 16);
            Data[count++] = locTempData;
            Data[count++] = Int2ExtMul32;
            Data[count++] = Ext2IntDiv32;
            Data[count++] = ParAmount;

            //! "Fold" the ParIdx list into 32-bit values (16 bits of value)
            //! making sure the last word is divisible by two
            ushort[] tbl = Make16BitTblEven(ParIdx);
            int tblIdx = 0;
            for (int i = 0; i < tbl.Length/2; i++)
            {
                uint hX = tbl[tblIdx++];
                // Each entry holds two indices, with the earlier one in the low half.
                hX |= (uint) (tbl[tblIdx++] << 16);
                Data[count++] = hX;
            }

            gen_info_text();
        }


        public override void DeSerialize(BinaryReader r)
        {
            // Reading starts at the entry after the header, so this value is the low half of the
            // display-unit entry, which FillData writes as zero.
            r.ReadUInt16();
            DispTypeUnit = r.ReadUInt16();
            Int2ExtMul32 = r.ReadUInt32();
            Ext2IntDiv32 = r.ReadUInt32();
            ParAmount = r.ReadUInt16();
            // The high half of the 32-bit parameter-count entry.
            r.ReadUInt16();

            ParIdx = new ushort[ParAmount];
            for (int i = 0; i < ParAmount; i++)
                ParIdx[i] = r.ReadUInt16();

            // An odd count is followed by one padding word that must be read. Size then grows the
            // same way as in the constructor, so 3 indices give 10 + 1 + 3 = 14, as long as Size
            // still holds the default 10.
            if (ParAmount%2 == 1)
            {
                r.ReadUInt16();
                Size++;
            }
            Size += ParAmount;

            Data = new uint[Size/2];
            FillData();
        }

        #region Node info...

        public override string NodeName
        {
            get { return "Real32 virt. scale (" + ParAmount + ")"; }
        }

        public override String NodeInfo
        {
            get { return infoText; }
        }

        void gen_info_text()
        {
            infoText = "Int2Ext multiple (x-axis): " +
                       DispTypeUnit.ToString(CultureInfo.InvariantCulture) + Environment.NewLine +
                       "Int2Ext multiple: " +
                       Int2ExtMul32.ToString(CultureInfo.InvariantCulture) + Environment.NewLine +
                       "Ext2Int division: " +
                       Ext2IntDiv32.ToString(CultureInfo.InvariantCulture);
            // Adds one line per index, split by ElemHeader into a group and a parameter index.
            if (ParAmount > 0)
            {
                infoText += Environment.NewLine + "Parameters:";
                ushort[] parIdx = ParIdx;
                for (int i = 0; i < parIdx.Length; i++)
                {
                    ushort idx = parIdx[i];
                    infoText += Environment.NewLine + "Value on channel " + ElemHeader.GetGroup(idx) + " : " +
                                ElemHeader.GetParIndex(idx) + "";
                }
            }
        }

        #endregion
    }
}
