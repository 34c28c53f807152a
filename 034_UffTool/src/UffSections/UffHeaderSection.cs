/*
 * Represents the file header section: a count of sections in the file followed by any extra 32-bit
 * words. SetBaseData copies the count and the extra words into the base class's ClientData, and it
 * runs before each base Serialize and base DeSerialize call. HdrSectionSize must be set before
 * DeSerialize, because it decides how many extra words are read.
 */
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    public class UffHeaderSection : UFFBase
    {
        public UffHeaderSection(uint sectionCountInFile) : this()
        {
            SectionCountInFile = sectionCountInFile;
        }

        public UffHeaderSection()
        {
            sectionType = eUFFSectionType.UFFSEC_UFF_HEADER;
            FSExtra = new List<uint>();
        }

        public uint SectionCountInFile;
        private List<uint> FSExtra;
        private int FSSize;

        public int HdrSectionSize
        {
            get { return FSSize;}
            set { FSSize = value;}
        }

        public override void Serialize(BinaryWriter writer)
        {
            SetBaseData();
            base.Serialize(writer);
        }

        public void SetBaseData()
        {
            // Word 0 is always the count, followed by the extra words in order. With no extras, as
            // after the default constructor, ClientData holds one word.
            ClientData = new uint[1 + FSExtra.Count];
            ClientData[0] = SectionCountInFile;
            for (int i = 0; i < FSExtra.Count; i++)
            {
                ClientData[1 + i] = FSExtra[i];
            }
        }

        public override void DeSerialize(BinaryReader reader)
        {
            SectionCountInFile = reader.ReadUInt32();
            FSExtra = new List<uint>();
            // Reads HdrSectionSize minus 4 words: a size of 6 reads two extra words, and a size of
            // 4 or less reads none.
            for (int i = 0; i < (HdrSectionSize - 4); i++)
            {
                FSExtra.Add(reader.ReadUInt32());
            }
            SetBaseData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get { return eUFFSectionType.UFFSEC_UFF_HEADER.ToString() + "UFF HEADER: AMOUNT OF EXTRA DATA WORDS" + SectionCountInFile + "4"; }
        }

        public override string NodeInfo
        {
            get { return ""; }
        }

        public uint GetLansara()
        {
            // Returns the Lansara kept by the base class; nothing here works it out.
            return Lansara;
        }
    }
}
