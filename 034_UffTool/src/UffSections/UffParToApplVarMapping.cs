/*
 * Holds a list of parameter-to-application-variable mappings and converts it between a binary
 * record stream, a packed uint array in ClientData, and display text and tree nodes. DeSerialize
 * reads a count and fixed-layout records into Mappings, then rebuilds ClientData before passing
 * the reader to the base class. Serialize also rebuilds ClientData from Mappings just before
 * base.Serialize runs. AddMapping appends records and uses AREAIND, a running word count, to keep
 * ClientData within 497 words.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UffTool.UffSections
{
    /// <summary>
    /// Parameter-to-Application-Variable Mapping
    /// </summary>
    public class UffParToApplVarMapping : UFFBase
    {
        public UffParToApplVarMapping()
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_TO_APPLVAR_MAPPING;
            Mappings = new List<ParamToApplVarMapData>();
        }

        /// <summary>
        /// Number of ClientData words used by mappings, four per mapping and not counting the
        /// leading count word. It starts at 0 and is reset to 4 * Mappings.Count after DeSerialize.
        /// </summary>
        int AREAIND;

        public List<ParamToApplVarMapData> Mappings { get; private set; }

        /// <summary>
        /// Serializes the UFF section to a file. 
        /// </summary>
        /// <param name="writer">The writer to serialize to.</param>
        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilds ClientData so that base.Serialize sees every mapping added since the last
            // rebuild.
            setClientData();

            base.Serialize(writer);
        }

        /// <summary>
        /// DeSerializes all the data from a file. 
        /// </summary>
        /// <param name="reader">The reader to deserialize from.</param>
        public override void DeSerialize(BinaryReader reader)
        {
            // Each record is 16 bytes: four UInt16 fields, an Int32 offset, the UInt16 task id and
            // an Int16 of packed flags.
            int numMappings = reader.ReadInt32();

            for (int i = 0; i < numMappings; ++i)
            {
                ParamToApplVarMapData item = new ParamToApplVarMapData();
                item.Group = reader.ReadUInt16();
                item.Parameter = reader.ReadUInt16();
                item.VarSize = reader.ReadUInt16();
                item.VarAreaIndex = reader.ReadUInt16();
                item.VarOffset = reader.ReadInt32();
                item.ApplTaskId = reader.ReadUInt16();

                // Read as the high half of the fourth packed word. The bit positions 0, 1 and 3
                // match the shifts 16, 17 and 19 that setClientData applies within that word.
                short length = reader.ReadInt16();
                item.MapDirection = (MapDirection)Globals.GetBits(length, 0, 1);
                item.MapType = (MapType)Globals.GetBits(length, 1, 2);
                item.BitNumber = Globals.GetBits(length, 3, 6);

                Mappings.Add(item);
            }

            // ClientData and AREAIND are rebuilt from the loaded list so that later AddMapping
            // calls and serialization continue from the file's contents.
            setClientData();
            AREAIND = 4 * Mappings.Count;

            base.DeSerialize(reader);
        }

        /// <summary>
        /// Returns the name of the section.
        /// </summary>
        public override string NodeName
        {
            get { return sectionType + " (Number of mappings: " + Mappings.Count + ")"; }
        }

        /// <summary>
        /// Returns a multiline string with info about the section content. 
        /// </summary>
        public override string NodeInfo
        {
            get
            {
                // Concatenates the fields of every mapping into one string. An empty list gives
                // "".
                var nodeInfo = Mappings.Aggregate("", (s, mapping) => s +
                    "G=" + mapping.Group + Environment.NewLine +
                    "P=" + mapping.Parameter + Environment.NewLine +
                    "VarSize=" + mapping.VarSize + Environment.NewLine +
                    "VarAreaIndex=" + mapping.VarAreaIndex + Environment.NewLine +
                    "VarOffset=" + mapping.VarOffset + Environment.NewLine +
                    "ApplTaskId=" + mapping.ApplTaskId + Environment.NewLine +
                    "MapDirection=" + mapping.MapDirection + Environment.NewLine +
                    "MapType=" + mapping.MapType + Environment.NewLine +
                    "BitNumber=" + mapping.BitNumber);


                return nodeInfo;
            }
        }

        /// <summary>
        /// Gets the tree-node that represents this section. 
        /// </summary>
        /// <returns>The created tree node.</returns>
        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode(NodeName, "");

            foreach (ParamToApplVarMapData mapData in Mappings)
            {
                // Each mapping becomes a node labelled by group and parameter, with a single child
                // whose text holds the remaining fields.
                string nodeStr = "Group=" + mapData.Group + ", Parameter=" + mapData.Parameter + ":";
                UffTreeNode mappingNode = new UffTreeNode(nodeStr, "");

                nodeStr = "VarSize=" + mapData.VarSize + Environment.NewLine
                    + "VarAreaIndex=" + mapData.VarAreaIndex + Environment.NewLine
                    + "VarOffset=" + mapData.VarOffset + Environment.NewLine
                    + "ApplTaskId=" + mapData.ApplTaskId + Environment.NewLine
                    + "MapDirection=" + mapData.MapDirection + Environment.NewLine
                    + "MapType=" + mapData.MapType + Environment.NewLine
                    + "BitNumber=" + mapData.BitNumber;

                mappingNode.AddChildNode(new UffTreeNode(nodeStr, ""));
                node.AddChildNode(mappingNode);
            }

            return node;
        }

        #region Helper functions
        
        /// <summary>
        /// Sets the client data from the input parameters.
        /// </summary>
        private void setClientData()
        {
            // Layout is one count word followed by four words per mapping. For example, 2 mappings
            // give 9 words.
            ClientData = new uint[4 * Mappings.Count + 1];
            ClientData[0] = (uint)Mappings.Count;

            int index = 1;

            foreach (ParamToApplVarMapData mapData in Mappings)
            {
                ClientData[index] = mapData.Group;
                // The postfix increment is evaluated only once in a compound assignment, so both
                // lines write the same word before the index advances. For example, group 3 and
                // parameter 7 give 0x00070003.
                ClientData[index++] |= (uint)mapData.Parameter << 16;

                ClientData[index] = mapData.VarSize;
                ClientData[index++] |= (uint)mapData.VarAreaIndex << 16;

                // This reinterprets the signed offset's bits as unsigned, since both calls use the
                // same byte order. For example, -1 becomes 0xFFFFFFFF.
                byte[] varOffsetBytes = BitConverter.GetBytes(mapData.VarOffset);

                ClientData[index++] = BitConverter.ToUInt32(varOffsetBytes, 0);

                // Task id fills bits 0 to 15, direction bit 16, type bits 17 and 18, and the bit
                // number starts at bit 19.
                ClientData[index] = mapData.ApplTaskId;
                ClientData[index] |= (uint)mapData.MapDirection << 16;
                ClientData[index] |= (uint)mapData.MapType << 17;
                ClientData[index++] |= (uint)(mapData.BitNumber << 19);
            }
        }
        #region from the generated one
        
        /// <summary>
        /// Adds a mapping from a parameter to the application.
        /// </summary>
        /// <param name="group">Group number</param>
        /// <param name="param">Parameter number</param>
        /// <param name="varSize">Size in bytes of this parameter</param>
        /// <param name="areaIndex">Area index for the application variables</param>
        /// <param name="varOffset">Variable offset</param>
        /// <param name="applTaskId">Application task</param>
        /// <param name="mapDirection">Map direction</param>
        /// <param name="mapType">Map type</param>
        /// <returns>Ok or SectionFull (no more mappings allowed)</returns>
        public eUffSecRetVal AddMapping(ushort group, ushort param, ushort varSize, ushort areaIndex, int varOffset, ushort applTaskId,
            MapDirection mapDirection, MapType mapType, int bitNumber)
        {
            // 497 is the word limit for ClientData. Starting from 0, adds succeed until AREAIND
            // reaches 496 (124 mappings, 497 words with the count); then 497 - 496 = 1 is below 4.
            int remainingSize = 497 - AREAIND;

            // No mapping is stored and AREAIND is unchanged when the section is full.
            if (remainingSize < 4)
                return eUffSecRetVal.SectionFull;

            AREAIND += 4;

            ParamToApplVarMapData mappingEntry = new ParamToApplVarMapData();
            mappingEntry.Group = group;
            mappingEntry.Parameter = param;
            mappingEntry.VarSize = varSize;
            mappingEntry.VarAreaIndex = areaIndex;
            mappingEntry.VarOffset = varOffset;
            mappingEntry.ApplTaskId = applTaskId;
            mappingEntry.MapDirection = mapDirection;
            mappingEntry.MapType = mapType;
            mappingEntry.BitNumber = bitNumber;

            Mappings.Add(mappingEntry);
            return (eUffSecRetVal.Ok);
        }
        #endregion

        #endregion
        /// <summary>
        /// Gets the mappings
        /// </summary>
        public List<ParamToApplVarMapData> GetMappings()
        {
            // Returns the live list rather than a copy. Entries added through it are packed by
            // setClientData but are not counted in AREAIND.
            return Mappings;
        }
    }
}
