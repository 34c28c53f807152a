/*
 * Represents a conditional-break section. It packs a parameter index, a group and a comparison
 * function into one 32-bit switch word and keeps a 32-bit selector value beside it. Serialize
 * copies both words into ClientData for the base writer. DeSerialize reads the same two words
 * straight from the reader.
 */
using System.Runtime.CompilerServices;
using System.IO;

namespace UffTool.UffSections
{
    public class UffIfBreakExecution : UFFBase
    {
        public UffIfBreakExecution(byte parameterIndex, byte group, CompFunc comparisonFunc, uint selectorValue)
        {
            sectionType = eUFFSectionType.UFFSEC_IF_BREAK_EXECUTION;
            ParameterIndex = parameterIndex;
            Group = group;
            ComparisonFunc = comparisonFunc;
            SelectorValue = selectorValue;
        }

        /// <summary>
        /// Two client words: the switch word first, then the selector.
        /// </summary>
        int NumberOfClientData { get; set; } = 2;

        #region Properties

        private uint mSelectorValue;
        public uint SelectorValue
        {
            get { return mSelectorValue; }
            set { mSelectorValue = value; }
        }

        /// <summary>
        /// Bits 0–7 hold ParameterIndex, bits 8–15 hold Group, and bits 16–31 hold ComparisonFunc.
        /// </summary>
        private uint mSwitches;

        public byte ParameterIndex
        {
            get { return (byte)(mSwitches); }
            // Setters clear the field's bits before OR-ing in the new value.
            set { mSwitches = (mSwitches & ~0xFFu) | value; }
        }

        public byte Group
        {
            get { return (byte)(mSwitches >> 8); }
            set { mSwitches = (mSwitches & ~0xFF00u) | ((uint)value << 8); }
        }

        public CompFunc ComparisonFunc
        {
            // Takes all of the upper 16 bits, not just one byte.
            get { return (CompFunc)(mSwitches >> 16); }
            // Keeps the low 16 bits and replaces the upper 16: 0x00000203 with a CompFunc value of
            // 1 becomes 0x00010203.
            set { mSwitches = (mSwitches & 0xFFFFu) | ((uint)value << 16); }
        }
        #endregion


        #region Overrides

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            PrepareForWrite();
            base.Serialize(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PrepareForWrite()
        {
            ClientData = new uint[NumberOfClientData];
            ClientData[0] = mSwitches;
            ClientData[1] = SelectorValue;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            // Reads only the two words, in the order PrepareForWrite stores them; the reader must
            // already be at the switch word.
            mSwitches = reader.ReadUInt32();
            SelectorValue = reader.ReadUInt32();
        }

        public override string NodeName => sectionType.ToString();

        public override string NodeInfo =>
            $"Group={Group}\tPI={ParameterIndex}\tCF={ComparisonFunc} {SelectorValue}\t";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode() => new UffTreeNode(NodeName, NodeInfo);
        #endregion

    }
}
