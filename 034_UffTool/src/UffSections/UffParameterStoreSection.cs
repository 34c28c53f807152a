/*
 * Builds, parses and displays one parameter-store section. The section is a header holding the
 * parameter count, function flags and source, followed by a list of parameter records. Records
 * arrive either through the AddData overloads, which enforce a 497-word budget tracked in
 * totalLength, or through DeSerialize, which reads them from a byte stream. SetBaseData flattens
 * the header and records into the ClientData word array, and Serialize calls it first so the base
 * writer always sees current content. NodeName, NodeInfo and GetNode turn the same state into a
 * two-level tree for display.
 */
namespace UffTool.UffSections
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// This class represents the Parameter section in the UFF file.
    /// </summary>
    public class UffParameterStoreSection : UFFBase
    {
        /// <summary>
        /// Starts with an empty record list and zero totalLength, so every word of the 497-word
        /// budget is free until records are added or read.
        /// </summary>
        public UffParameterStoreSection(uint baseAddress, uint length)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_STORE;
            this.baseAddress = baseAddress;
            this.length = length;
            parameterHeader = new ParameterStoreHeader();
            parameterData = new List<ParameterStoreData>();
        }

        #region Constants

        /// <summary>
        /// Bit flags combined in the header's Function byte and tested one by one in NodeInfo; each
        /// single flag is a distinct power of two.
        /// </summary>
        public const byte FUNC_NOFLASH = 1;
        public const byte FUNC_INTERNAL_VALUE = 2;
        public const byte FUNC_SKIP_PROTECTS = 4;
        public const byte FUNC_DEFAULT_VALUE = 8;
        /// <summary>
        /// Composite masks: this one is 1|4|8 = 13, the next is 1|2|4 = 7, and FUNC_INTVAL_FLASH is
        /// 2|4 = 6.
        /// </summary>
        public const byte FUNC_DEFVAL_NOFLASH = FUNC_NOFLASH | FUNC_SKIP_PROTECTS | FUNC_DEFAULT_VALUE;
        public const byte FUNC_INTVAL_NOFLASH = FUNC_NOFLASH | FUNC_INTERNAL_VALUE | FUNC_SKIP_PROTECTS;
        public const byte FUNC_NO_STOP_IF_ERROR = 16;
        public const byte FUNC_INTVAL_FLASH = FUNC_INTERNAL_VALUE | FUNC_SKIP_PROTECTS;
        #endregion

        #region Private Fields

        private ParameterStoreHeader parameterHeader;
        /// <summary>
        /// Holds only the most recently created record; each AddData or DeSerialize iteration
        /// overwrites it after adding it to the list.
        /// </summary>
        private ParameterStoreData parameterDataTemp;
        /// <summary>
        /// Records in insertion or read order, which is also the order SetBaseData writes them into
        /// ClientData.
        /// </summary>
        private List<ParameterStoreData> parameterData;
        private uint baseAddress;
        private uint length;
        /// <summary>
        /// Running word count of all records, excluding the header word, used only for the AddData
        /// capacity check; DeSerialize also adds to it so later AddData calls see the loaded
        /// records.
        /// </summary>
        private int totalLength;

        #endregion

        #region Public Properties
        /// <summary>
        /// Both properties pass straight through to the shared header, so the source and the
        /// function flags apply to the whole section, not to single records.
        /// </summary>
        public byte UffSource { get { return parameterHeader.UffSource; } set { parameterHeader.UffSource = value; } }
        public byte Function { get { return parameterHeader.Function; } set { parameterHeader.Function = value; } }
        /// <summary>
        /// Returns the live list itself; adding or removing through it directly updates neither
        /// NumberOfParameters nor totalLength.
        /// </summary>
        public List<ParameterStoreData> ParameterData { get { return parameterData; } }
        #endregion
        #region Public Methods


        public void ChangeSectionType(eUFFSectionType type)
        {
            this.sectionType = type;
        }

        /// <summary>
        /// Removes the first record matching both group and index and decrements the header count;
        /// returns false and changes nothing when no record matches.
        /// </summary>
        public bool RemoveParameterFromBackup(byte group, byte index)
        {
            bool found = false;
            foreach (var d in this.ParameterData)
            {
                if (d.DataHeader.ParameterGroup == group && d.DataHeader.ParameterIndex == index)
                {
                    // Removing from the list being enumerated is only possible because the loop
                    // breaks right after, before the enumerator advances again.
                    this.ParameterData.Remove(d);
                    this.parameterHeader.NumberOfParameters--;
                    found = true;
                    break;
                }
            }

            return found;
        }


        /// <summary>
        /// Add data to the ParameterStore
        /// </summary>
        /// <param name="index"></param>
        /// <param name="group"></param>
        /// <param name="dataType"></param>
        /// <param name="paramSrc"></param>
        /// <param name="data"></param>
        /// <param name="unit"></param>
        /// <param name="displayForm"></param>
        /// <returns></returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc,
            uint data, byte unit, byte displayForm)
        {
            // A parameter is counted as 2 words (header and data), or 3 when it has a type, since
            // some types also carry a format word.
            int requiredLength;
            if (dataType == ValueDataType.Undefined)
            {
                requiredLength = 2;
            }
            else
            {
                requiredLength = 3;
            }

            // Free words left under the fixed 497-word cap; for example, with totalLength at 495 a
            // typed parameter (3) returns SectionFull, while an untyped one (2) fits and brings
            // totalLength to exactly 497.
            int remainingLength = (497 - this.totalLength);

            if (remainingLength >= requiredLength)
            {
                this.parameterDataTemp = new ParameterStoreData(index, group,
                    dataType, paramSrc, data,
                    unit, displayForm);
                this.parameterData.Add(this.parameterDataTemp);
                // The list, the header count and totalLength are updated together only on success,
                // so a SectionFull result leaves the section unchanged.
                this.parameterHeader.NumberOfParameters++;
                this.totalLength += requiredLength;
                return eUffSecRetVal.Ok;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
        }

        /// <summary>
        /// Add an integer to the ParameterStore
        /// </summary>
        /// <param name="index"></param>
        /// <param name="group"></param>
        /// <param name="dataType"></param>
        /// <param name="paramSrc"></param>
        /// <param name="data"></param>
        /// <param name="unit"></param>
        /// <param name="displayForm"></param>
        /// <returns></returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc,
            int data, byte unit, byte displayForm)
        {

            int requiredLength;
            if (dataType == ValueDataType.Undefined)
            {
                requiredLength = 2;
            }
            else
            {
                requiredLength = 3;
            }

            // Same budget check as the uint overload; only the type of the value handed to
            // ParameterStoreData differs.
            int remainingLength = (497 - this.totalLength);

            if (remainingLength >= requiredLength)
            {
                this.parameterDataTemp = new ParameterStoreData(index, group,
                    dataType, paramSrc, data,
                    unit, displayForm);
                this.parameterHeader.NumberOfParameters++;
                this.parameterData.Add(this.parameterDataTemp);
                this.totalLength += requiredLength;
                return eUffSecRetVal.Ok;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
        }

        /// <summary>
        /// Add a float to the ParameterStore
        /// </summary>
        /// <param name="index"></param>
        /// <param name="group"></param>
        /// <param name="dataType"></param>
        /// <param name="paramSrc"></param>
        /// <param name="data"></param>
        /// <param name="unit"></param>
        /// <param name="displayForm"></param>
        /// <returns></returns>
        public eUffSecRetVal AddData(byte index, byte group, ValueDataType dataType, byte paramSrc,
            float data, byte unit, byte displayForm)
        {

            int requiredLength;
            if (dataType == ValueDataType.Undefined)
            {
                requiredLength = 2;
            }
            else
            {
                requiredLength = 3;
            }

            // Same budget check again, for a float value.
            int remainingLength = (497 - this.totalLength);

            if (remainingLength >= requiredLength)
            {
                this.parameterDataTemp = new ParameterStoreData(index, group,
                    dataType, paramSrc, data,
                    unit, displayForm);

                this.parameterData.Add(this.parameterDataTemp);
                this.parameterHeader.NumberOfParameters++;
                this.totalLength += requiredLength;
                return eUffSecRetVal.Ok;
            }
            else
            {
                return eUffSecRetVal.SectionFull;
            }
        }

        /// <summary>
        /// Computes the exact length of the ClientData array: one header word, plus 2 words per
        /// record, or 3 for the five integer types that carry a format word. For example, one U16
        /// record and one Undefined record give 1 + 3 + 2 = 6.
        /// </summary>
        private int GetTotalRequiredLength()
        {
            int contentLength = 1; // header

            foreach (var p in this.ParameterData)
            {
                // Only the five types in SetBaseData's switch are counted with a format word, the
                // same set SetBaseData writes that word for.
                ValueDataType t = p.DataHeader.DataType;
                // This test must stay in step with the switch in SetBaseData, because that method
                // writes into an array sized from this count; if the two disagree, it runs past
                // the end or leaves trailing words unset.
                bool hasFormatInfo = (t == ValueDataType.Int8 || t == ValueDataType.U8 ||
                    t == ValueDataType.Int16 || t == ValueDataType.U16 || t == ValueDataType.U32);
                if (!hasFormatInfo)
                {
                    contentLength += 2;
                }
                else
                {
                    contentLength += 3;
                }
            }

            return contentLength;
        }

        /// <summary>
        /// Set the client data.
        /// </summary>
        public void SetBaseData()
        {
            int i;

            //create new Client data list
            this.ClientData = new uint[this.GetTotalRequiredLength()];

            i = 0;
            // Word 0 is always the packed header; the records follow from index 1 onward.
            this.ClientData[i++] = this.parameterHeader.ToUInt32();

            foreach (var param in this.parameterData)
            {
                // Each record is written as its header word, then the format word if it has one,
                // then its data word.
                this.ClientData[i++] = param.Header;
                switch (param.DataHeader.DataType)
                {
                    case ValueDataType.Int8:
                    case ValueDataType.U8:
                    case ValueDataType.Int16:
                    case ValueDataType.U16:
                    case ValueDataType.U32:
                        this.ClientData[i++] = param.ValueFormatInfo;
                        break;
                }
                this.ClientData[i++] = param.Data;
            }
        }

        #endregion

        #region De/-Serialization

        /// <summary>
        /// Base implementation for deserializing
        /// </summary>
        /// <param name="reader"></param>
        public override void DeSerialize(BinaryReader reader)
        {
            int dataCount = 0;
            byte unit, displayFormat, group, index, paramSrc;
            uint data;
            ValueDataType dataType;
            ushort numParameters;
            //Header
            //number of parameters
            numParameters = reader.ReadUInt16();
            parameterHeader.NumberOfParameters = numParameters;
            //Function
            parameterHeader.Function = reader.ReadByte();
            //UFF Source
            parameterHeader.UffSource = reader.ReadByte();
            // Each record is 8 bytes (index, group, source, type, 32-bit data), or 12 bytes for
            // the five integer types, which insert unit, display format and a 16-bit word that is
            // read and discarded.
            while (dataCount < numParameters)
            {
                index = reader.ReadByte();
                group = reader.ReadByte();
                paramSrc = reader.ReadByte();
                // Any type byte is accepted; values outside the five integer types simply take the
                // 8-byte path.
                dataType = (ValueDataType)reader.ReadByte();
                // Reset for each record so types without format info are built with unit and
                // display format 0 rather than values left over from the previous record.
                unit = 0;
                displayFormat = 0;
                switch (dataType)
                {
                    case ValueDataType.Int8:
                    case ValueDataType.U8:
                    case ValueDataType.Int16:
                    case ValueDataType.U16:
                    case ValueDataType.U32:
                        {
                            unit = reader.ReadByte();
                            displayFormat = reader.ReadByte();
                            //skip word
                            reader.ReadInt16();
                        }
                        break;
                    default:
                        break;
                }
                data = reader.ReadUInt32();
                this.parameterDataTemp = new ParameterStoreData(index, group,
                    dataType, paramSrc, data, unit,
                    displayFormat);
                this.parameterData.Add(this.parameterDataTemp);
                // Counts 3 for every type except Undefined, matching the AddData overloads, so the
                // budget seen by later AddData calls follows the same rule.
                this.totalLength += (dataType == ValueDataType.Undefined) ? 2 : 3;
                dataCount++;
            }

            // Rebuilds ClientData from the freshly parsed records before the base class runs. The
            // base call comes last, so the reader is already positioned after the final record.
            SetBaseData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            // Produces, for example, the section type followed by ", N=3)" for a section holding
            // three parameters.
            get { return this.sectionType + ", N=" + this.parameterHeader.NumberOfParameters + ")"; }
        }

        public override string NodeInfo
        {
            get
            {
                var sb = new StringBuilder();
                // Writes one block per record: group and index, source, type, then unit and format
                // for the five integer types only, then the flags and the data.
                this.ParameterData.ForEach(d =>
                {
                    sb.AppendLine("G = " + d.DataHeader.ParameterGroup + ", I = " + d.DataHeader.ParameterIndex);
                    sb.AppendLine("S = " + d.DataHeader.ParameterSource);
                    sb.AppendLine("V = " + d.DataHeader.DataType);
                    switch (d.DataHeader.DataType)
                    {
                        case ValueDataType.Int8:
                        case ValueDataType.U8:
                        case ValueDataType.Int16:
                        case ValueDataType.U16:
                        case ValueDataType.U32:
                            {
                                sb.AppendLine("U = " + d.Unit);
                                sb.AppendLine("F = " + d.DisplayFormat);
                            }
                            break;
                    }
                    // The flags come from the section header, so every record's block repeats the
                    // same P value and flag names. A value of 13, for example, lists FUNC_NOFLASH,
                    // FUNC_SKIP_PROTECTS and FUNC_DEFAULT_VALUE.
                    sb.AppendLine("P = " + this.Function);

                    if ((this.Function & FUNC_NOFLASH) > 0)
                    {
                        sb.AppendLine("FUNC_NOFLASH");
                    }
                    if ((this.Function & FUNC_INTERNAL_VALUE) > 0)
                    {
                        sb.AppendLine("FUNC_INTERNAL_VALUE");
                    }
                    if ((this.Function & FUNC_SKIP_PROTECTS) > 0)
                    {
                        sb.AppendLine("FUNC_SKIP_PROTECTS");
                    }
                    if ((this.Function & FUNC_DEFAULT_VALUE) > 0)
                    {
                        sb.AppendLine("FUNC_DEFAULT_VALUE");
                    }
                    if ((this.Function & FUNC_NO_STOP_IF_ERROR) > 0)
                    {
                        sb.AppendLine("FUNC_NO_STOP_IF_ERROR");
                    }
                    sb.AppendLine("D = " + d.Data);
                });
                return sb.ToString();
            }
        }

        /// <summary>
        /// Builds a single child under the section node, holding the full NodeInfo text as its
        /// label.
        /// </summary>
        public override UffTreeNode GetNode()
        {
            UffTreeNode node, tmp;

            node = new UffTreeNode(this.NodeName, "");

            tmp = new UffTreeNode(this.NodeInfo, "");

            node.AddChildNode(tmp);

            return node;
        }

        public override void Serialize(BinaryWriter writer)
        {
            // Regenerates ClientData so records added or removed since the last SetBaseData call
            // are included before the base class writes the section.
            this.SetBaseData();

            base.Serialize(writer);
        }

        #endregion
    }
}
