using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UffTool.UffSections
{
    /// <summary>
    ///     Uff Restore Report Class
    /// </summary>
    public class UffRestoreReport : UFFBase
    {
        public UffRestoreReport()
        {
            sectionType = eUFFSectionType.UFFSEC_RESTORE_REPORT;
            Header = new RestoreReportHeader();
            Data = new List<int>();
            // One word for the packed header.
            bufferSpace = 1;
        }

        private int bufferSpace;

        /// <summary>
        ///     Gets the header.
        /// </summary>
        public RestoreReportHeader Header { get; set; }

        /// <summary>
        ///     Gets the data.
        /// </summary>
        public List<int> Data { get; private set; }

        /// <summary>
        ///     Index of this Restore Report.
        /// </summary>
        public byte Index { get; private set; }

        /// <summary>
        ///     Group of this Restore Report.
        /// </summary>
        public byte Group { get; private set; }

        /// <summary>
        ///     Serialize to writer.
        /// </summary>
        /// <param name="writer">Serialize to this writer.</param>
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData must be rebuilt from the header and data before the base writes it.
            AddClientData();

            base.Serialize(writer);
        }

        /// <summary>
        ///     DeSerialize from reader.
        /// </summary>
        /// <param name="reader">DeSerialize from this reader.</param>
        public override void DeSerialize(BinaryReader reader)
        {
            Header.ActivitySource = (eActivitySource)reader.ReadByte();
            Header.ActivityDetails = reader.ReadByte();
            Header.ActivityOutcome = reader.ReadByte();
            Header.DataCount = reader.ReadByte();

            // One word for the packed header plus one per data value, matching the ClientData
            // length built on write.
            bufferSpace = 1 + Header.DataCount;

            for (var i = 0; i < Header.DataCount; i++)
            {
                Data.Add(reader.ReadInt32());
            }

            if (Header.ActivitySource == eActivitySource.ParameterHandling)
            {
                // For ParameterHandling, the upper 16 bits of the first data word hold Index in
                // the low byte and Group in the high byte; e.g. 0x0203ABCD gives Index 0x03, Group
                // 0x02. Throws if DataCount is zero.
                var temp = BitConverter.ToInt16(BitConverter.GetBytes(Data[0]), 2);

                Index = (byte)temp;

                Group = (byte)(temp >> 8);
            }

            // The base reads after the section's own words, mirroring Serialize.
            base.DeSerialize(reader);
        }

        void AddClientData()
        {
            uint tempClientData = 0;

            var clientDataIndex = 1;

            // Sized from bufferSpace, which must equal 1 + Data.Count or the loop below overruns
            // or leaves zero words.
            ClientData = new uint[bufferSpace];

            // Header word layout, low to high byte: source, details, outcome, count.
            tempClientData |= (uint)Header.ActivitySource;
            tempClientData |= (uint)Header.ActivityDetails << 8;
            tempClientData |= (uint)Header.ActivityOutcome << 16;
            tempClientData |= (uint)Header.DataCount << 24;

            ClientData[0] = tempClientData;

            foreach (var buff in Data.Select(BitConverter.GetBytes))
            {
                ClientData[clientDataIndex++] = BitConverter.ToUInt32(buff, 0);
            }

        }

        /// <summary>
        ///     Name of node
        /// </summary>
        /// <value>Name of the node.</value>
        public override string NodeName
        {
            get
            {
                return new[] { this.sectionType.ToString(), " (", 
                               Data.Count + " activities restored"
                               , ")" }.Aggregate((a, b) => a + b);
            }
        }

        /// <summary>
        ///     Text string for popup
        /// </summary>
        /// <value>Popup for the node.</value>
        public override string NodeInfo { get { return Header.ToString(); } }

        /// <summary>
        ///     Get the Node for this section
        /// </summary>
        /// <returns>Child nodes for this section.</returns>
        public override UffTreeNode GetNode()
        {
            var sectionNode = new UffTreeNode(NodeName, "");
            var dataNode = new UffTreeNode("", NodeInfo);

            sectionNode.AddChildNode(dataNode);

            if (Data.Count > 0)
            {
                var dataText = Data.Aggregate("", (b, x) => b + x + Environment.NewLine);

                // Strips the trailing newline added after the last value; only reached when Data
                // is non-empty.
                var i = dataText.LastIndexOf(Environment.NewLine);

                dataText = dataText.Remove(i);

                var contents = new UffTreeNode("Data (" + Header.DataCount + ") :", "");

                contents.AddChildNode(new UffTreeNode(dataText, ""));
                sectionNode.AddChildNode(contents);
            }

            return sectionNode;
        }

        ///<summary>
        /// Add an item to the report, if all is good.
        /// </summary>
        ///<param name="data">dat to add.</param>
        ///<returns>Results: eUffSecRetVal.OK or eUffSecRetVal.SectionFull.</returns>
        public eUffSecRetVal AddData(int data)
        {
            // Capacity is 497 words including the header word, but the header count is a byte,
            // so at most 255 data values fit.
            if (497 - bufferSpace < 1 || Header.DataCount >= byte.MaxValue)
            {
                return eUffSecRetVal.SectionFull;
            }

            Data.Add(data);

            bufferSpace++;

            Header.DataCount++;

            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Add an array of items to the report, if all is good.
        /// </summary>
        /// <param name="data">Array of item to add.</param>
        /// <returns>Results: eUffSecRetVal.OK or eUffSecRetVal.SectionFull.</returns>
        public eUffSecRetVal AddData(int[] data)
        {
            // The whole array is rejected if it does not fit; nothing is added on SectionFull.
            if (497 - bufferSpace < data.Length || Header.DataCount + data.Length > byte.MaxValue)
            {
                return eUffSecRetVal.SectionFull;
            }

            foreach (var i in data)
                Data.Add(i);

            // DataCount is a byte and is narrowed here, so the count written in the header must
            // stay within 255 for it to match Data.Count.
            Header.DataCount += (byte) data.Length;

            bufferSpace += data.Length;

            return eUffSecRetVal.Ok;
        }
    }
}
