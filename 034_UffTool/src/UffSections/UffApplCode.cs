/*
 * Holds an application-code section: a packed processor word, a size, a block index and an array
 * of 32-bit code words. DeSerialize reads the three header words and then the code words.
 * WriteToByteBuffer packs the same layout into ClientData before the base Serialize or DeSerialize
 * runs, and the remaining members render the fields as text or as a UffTreeNode tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
namespace UffTool.UffSections
{
    public class UffApplCode : UFFBase
    {
        /// <summary>
        /// ProcessorType must be assigned before ProcessorRev, because its setter replaces all of
        /// userCode while ProcessorRev only ORs into the upper 16 bits; type 3 and rev 2 give
        /// userCode 0x00020003.
        /// </summary>
        public UffApplCode(short processorType, short processorRev, int applCodeSize, int codeBlockIndex, int[] applCode)
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_CODE;
            ProcessorType = processorType;
            ProcessorRev = processorRev;
            ApplCodeSize = applCodeSize;
            CodeBlockIndex = codeBlockIndex;
            ApplCode = applCode;
        }

        private int userCode; //User code stored in the data block.
        private int codeBlockIndex;//Byte offset to the first code data element in the FORTAMN application
        private int applCodeSize;//Number of words in the application code section.
        private Int32[] applCode;//The machine instructions in the application program section of the FORTRAN   <applCodeSize>   long.

        private Int32 UserCode
        {
            get { return this.userCode; }
            set { this.userCode = value; }
        }

        public Int32 CodeBlockIndex
        {
            get { return this.codeBlockIndex; }
            set { this.codeBlockIndex = value; }
        }

        public Int32 ApplCodeSize
        {
            get { return this.applCodeSize; }
            set { this.applCodeSize = value; }
        }

        public Int32[] ApplCode
        {
            get { return this.applCode; }
            set { this.applCode = value; }
        }

        public Int16 ProcessorType
        {
            // Takes the low 16 bits of userCode; for 0x00020003 this yields 3.
            get { return (Int16)userCode; }
            set { this.userCode = value; }
        }

        public Int16 ProcessorRev
        {
            // Takes the upper 16 bits; 0x00020003 >> 16 yields 2.
            get { return (Int16)(userCode >> 16); }
            set { this.userCode = (userCode | (value << 16)); }
        }

        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilds ClientData first, so changes made through the properties are present when
            // base.Serialize runs.
            WriteToByteBuffer();
            base.Serialize(writer);
        }
        public override void DeSerialize(BinaryReader reader)
        {
            this.UserCode = reader.ReadInt32();
            ApplCodeSize = reader.ReadInt32();
            CodeBlockIndex = reader.ReadInt32();

            // This only validates the size; it does not decide how many words are read below.
            if ((ApplCodeSize % 4) != 0)
            {
                throw new Exception("Data to parse: applCodeSize%4!=0, applCodeSize: "
                    + ApplCodeSize
                    + " sectionType: "
                    + sectionType);
            }

            if (sectionSize < 3 * 2)
            {
                throw new Exception("Data to parse: sectionSize < 6, sectionSize: "
                    + sectionSize
                    + " sectionType: "
                    + sectionType);
            }

            // The word count comes from sectionSize minus 6, not from ApplCodeSize, so a
            // sectionSize of 10 reads 4 Int32 values. The check above keeps this UInt32
            // subtraction from wrapping.
            UInt32 numData = ((UInt32)sectionSize - 3 * 2);
            List<Int32> codeWords = new List<Int32>();
            for (long j = 0; j < (long)numData; j++)
            {
                codeWords.Add(reader.ReadInt32());
            }
            this.ApplCode = codeWords.ToArray();

            // ClientData is rebuilt from the parsed fields before the base class continues with
            // the reader.
            WriteToByteBuffer();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get { return this.sectionType.ToString();}
        }

        public override string NodeInfo
        {
            get { 
                // Seeds the fold with the header text and appends each code word on its own line;
                // an empty array leaves only the header.
                return this.ApplCode.Aggregate(this.GetPhysicalInfo()
                    + Environment.NewLine
                    + "ApplCode:"
                    + Environment.NewLine, (b, c) => b + c + Environment.NewLine); 
            }
        }

        private string GetPhysicalInfo()
        {
            // Yields four label/value lines in the order type, revision, size, index, with no
            // trailing newline, which NodeInfo adds itself.
            return "sectionIndex: " + this.ProcessorType
                + Environment.NewLine
                + "sectionChecksum: " + this.ProcessorRev
                + Environment.NewLine
                + "sectionLabel: " + this.ApplCodeSize
                + Environment.NewLine
                + "modelNameLen: " + this.CodeBlockIndex;
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode result = new UffTreeNode(this.NodeName,string.Empty);
            UffTreeNode phys = new UffTreeNode(string.Empty, this.GetPhysicalInfo());
            result.AddChildNode(phys);

            UffTreeNode rawApplCode = new UffTreeNode("ApplCode:", "");
            // Joins all code words into one multiline string, which becomes the name of a single
            // child node.
            string codeText = this.ApplCode.Aggregate("", (b, c) => b + c + Environment.NewLine);
            rawApplCode.AddChildNode(new UffTreeNode(codeText, ""));

            result.AddChildNode(rawApplCode);
            return result;
        }
        public Int32[] GetApplCode()
        {
            return this.applCode;
        }
        private void WriteToByteBuffer()
        {
            List<UInt32> tempBuffer = new List<UInt32>();
            // Each header word is reinterpreted bit for bit as UInt32, so negative values keep
            // their pattern; the buffer ends up with 3 + ApplCode.Length words.
            tempBuffer.Add(BitConverter.ToUInt32(BitConverter.GetBytes(this.UserCode), 0));
            tempBuffer.Add(BitConverter.ToUInt32(BitConverter.GetBytes(this.ApplCodeSize), 0));
            tempBuffer.Add(BitConverter.ToUInt32(BitConverter.GetBytes(CodeBlockIndex),0));
            tempBuffer.AddRange(this.ApplCode.Select(b => (UInt32)b));
            this.ClientData = tempBuffer.ToArray();
        }
    }
}
