/*
 * Describes a conditional block built from three parts: a parameter selector packed into one
 * 32-bit word, a value to compare against, and a list of subsections. Each new instance takes the
 * next id from a static counter shared by all instances. ResetSectionId sets that counter back to
 * zero, and DeSerialize can raise it. Serialize writes the IF header words, then each subsection,
 * then a closing IF_END carrying the same id.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    public class UffIfSection : UFFBase
    {
        public UffIfSection(byte parameterIndex, byte group, CompFunc comparisonFunc, uint selectorValue) : this()
        {
            ParameterIndex = parameterIndex;
            Group = group;
            ComparisonFunc = comparisonFunc;
            SelectorValue = selectorValue;
        }

        public UffIfSection()
        {
            sectionType = eUFFSectionType.UFFSEC_IF;
            // Because of the pre-increment, ids start at 1 after a reset. The counter is a UInt16,
            // so it wraps to 0 after 65535.
            mIfSectionId = ++mTotalAmountOfIfSectionsInUffFile;
        }

        private UInt32 mData;
        private static UInt16 mTotalAmountOfIfSectionsInUffFile;
        private bool mTreatSectionAsSelector;
        private UInt32 mSelectorValue;
        private UInt32 mIfSectionId;

        public static UInt16 TotalAmountOfIfSections
        {
            get { return mTotalAmountOfIfSectionsInUffFile;}
        }

        internal static void ResetSectionId()
        {
            mTotalAmountOfIfSectionsInUffFile = 0;
        }

        public byte ParameterIndex
        {
            // Layout of mData: bits 0-7 hold ParameterIndex, bits 8-15 hold Group, and bits 16-31
            // hold ComparisonFunc. For example, index 5, group 2 and a function value of 3 give
            // 0x00030205.
            get { return (byte)(mData & 0xff); }
            set
            {
                mData &= ~(0xFFu);
                mData |= (byte)value;
            }
        }

        public byte Group
        {
            get { return (byte)((mData >> 8) & 0xff); }
            set
            {
                mData &= ~(0xFFu << 8);// clear out group bits
                mData |= (uint)value << 8;
            }
        }

        public CompFunc ComparisonFunc
        {
            get { return (CompFunc)(mData >> 16); }
            set
            {
                // Masking with 0xFFFF keeps the index and group bytes and clears the top 16 bits
                // before the new function value is ORed in.
                mData &= 0xFFFFu;// clear out comparison function bits
                mData |= (uint)value << 16;
            }
        }

        public UInt32 IfSectionId
        {
            get { return mIfSectionId; }
        }

        public UInt32 SelectorValue
        {
            get { return mSelectorValue;}
            set { mSelectorValue = value;}
        }

        public List<UFFBase> GetSubSections()
        {
            return SubSections;
        }

        private void SetBaseData()
        {
            // Header words are written in the order id, packed mData, selector value.
            ClientData = new uint[3];
            ClientData[0] = mIfSectionId;
            ClientData[1] = mData;
            ClientData[2] = mSelectorValue;
        }

        public override void Serialize(BinaryWriter writer)
        {
            SetBaseData();
            base.Serialize(writer);
            foreach (UFFBase section in SubSections)
            {
                // Any failure in a subsection is replaced by a SystemException whose message names
                // that subsection; the original exception is not attached.
                try
                {
                    section.Serialize(writer);
                }
                catch (Exception) { throw new System.SystemException("Exception while serializing UFF IF" + section); }
            }
            // The IF_END is written only when the selector flag is false, and it reuses this
            // section's id so the two sections pair up.
            if (!mTreatSectionAsSelector)
            {
                UffIfEndSection ifEndSection = new UffIfEndSection(mIfSectionId);
                ifEndSection.Serialize(writer);
            }
        }

        public override void AddSubSection(UFFBase sect)
        {
            SubSections.Add(sect);
        }

        public override string NodeName
        {
            get { return sectionType.ToString(); }
        }

        public override string NodeInfo => $"{("SectionId ")}{mIfSectionId}{("\t  Selected Parameter index ")}{Group}{("(")}{ParameterIndex}{(")\t   [")}{ComparisonFunc}{("]\t")}{SelectorValue}";

        public void AddSubSectionRange(IEnumerable<UFFBase> range)
        {
            SubSections.AddRange(range);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            mIfSectionId = reader.ReadUInt32();
            // Raises the shared counter to at least the id just read, cast to ushort, so sections
            // constructed afterward get higher ids. The constructor has already incremented the
            // counter once for this instance.
            if (mIfSectionId > mTotalAmountOfIfSectionsInUffFile)
            {
                mTotalAmountOfIfSectionsInUffFile = (ushort)mIfSectionId;
            }
            mData = reader.ReadUInt32();
            mSelectorValue = reader.ReadUInt32();
            SetBaseData();
            base.DeSerialize(reader);
        }

        internal override uint SectionCount
        {
            get { return 1 + base.SectionCount;}
        }
    }
}
