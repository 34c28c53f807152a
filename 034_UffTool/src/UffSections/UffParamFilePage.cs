/*
 * Decodes a parameter-file page section. It reads the page's raw 32-bit words into ClientData,
 * rewinds, and then parses the same bytes as 6-byte records of index, group and value into
 * ParamValueItems before passing the reader to the base class. Serialize empties ClientData before
 * the base class writes. NodeName and NodeInfo report the parsed records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    /// <remarks>
    /// (*) According to DS-2445 UFF file parameter section format description.
    /// </remarks>
    public class UffParamFilePage : UFFBase
    {
        public UffParamFilePage()
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMFILE_PAGE;
            ParamValueItems = new List<ParamFileValue>();
        }

        /// <summary>
        /// One parsed record. It is immutable once constructed.
        /// </summary>
        internal class ParamFileValue
        {
            public byte Group { get; private set; }
            public byte Index { get; private set; }
            public uint Value { get; private set; }

            public ParamFileValue(byte grp, byte idx, uint value)
            {
                Group = grp;
                Index = idx;
                Value = value;
            }

            public override string ToString()
            {
                // The value is shown as eight uppercase hex digits, for example 255 becomes
                // 0x000000FF.
                return String.Concat("Группа: ", Group, ", Индекс: ", Index, ", Значение: 0x", Value.ToString("X8"));
            }

        }//internal class ParamFileValue
        internal List<ParamFileValue> ParamValueItems { get; private set; }

        public override void Serialize(BinaryWriter writer)
        {
            // The base class writes an empty ClientData, and this method does not write
            // ParamValueItems.
            ClientData = new uint[0];   //(*) Set default value

            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            uint u4Value = 0;
            int tmpIdx = 0, iPageSize = 0, iParamCnt = 0;
            byte bGrp = 0, bIndex = 0;

            // One word of the page is left out, and the rest is split into 6-byte records. For
            // example, a page of 10 words gives 9*4=36 bytes, which is 6 records. Integer division
            // drops any leftover bytes.
            iParamCnt = (int)((UffParamFilePage.sectionSize - this.Length - 1) * 4) / 6;

            List<uint> uint_data = new List<uint>();

            iPageSize = (int)(UffParamFilePage.sectionSize - Length);

            for (tmpIdx = 0; tmpIdx < iPageSize; tmpIdx++)
            {
                uint_data.Add(reader.ReadUInt32());
            }

            // Moves back by the bytes just read, so the record loop starts at the beginning of the
            // page. The stream must be seekable.
            reader.BaseStream.Position = reader.BaseStream.Position - iPageSize * 4;

            for (tmpIdx = 0; tmpIdx < iParamCnt; tmpIdx++)
            {   // Read parameter index
                // The index byte comes before the group byte in the stream, although the
                // constructor takes the group first.
                bIndex = reader.ReadByte();
                bGrp = reader.ReadByte();
                u4Value = reader.ReadUInt32();
                ParamValueItems.Add(new ParamFileValue(bGrp, bIndex, u4Value));
            }//for (tmpIdx == 0...)

            ClientData = uint_data.ToArray();

            base.DeSerialize(reader);
        }//public override void DeSerialize(BinaryReader reader)

        #region Very specific implementations
        public override string NodeName
        {
            get
            {
                // Shows the section type and the number of parsed records.
                return String.Concat(sectionType.ToString(), " (", ParamValueItems.Count, " записей(и))");
            }
        }

        public override string NodeInfo
        {
            get
            {
                StringBuilder sbInfo = new StringBuilder();

                sbInfo.AppendLine(String.Concat("Параметров: ", ParamValueItems.Count));

                foreach (ParamFileValue item in ParamValueItems)
                {
                    sbInfo.AppendLine(item.ToString());
                }

                return sbInfo.ToString();
            }
        }
        #endregion

    }//public class UffParamFilePage
}//namespace UffTool.UffSections
