/*
 * Holds one section made of packed parameter words and 32-bit data words, sharing a capacity of
 * 497 entries across both lists, counted in curInd. AddParameter and the AddData overloads pack
 * values into uint words and refuse new ones with SectionFull once the capacity is used. Before
 * serialization, ExpandClientData flattens both lists into ClientData behind a header word.
 * DeSerialize reads the same layout back, restores curInd and rebuilds ClientData. The text
 * properties and GetNode show the section as a tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    public class UffParameterDiscListShared : UFFBase
    {
        public UffParameterDiscListShared()
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_DISCLIST_SHARED;
            ParamData = new List<uint>();
            DataUInt32 = new List<uint>();
        }

        //No. of uint's occupied so far
        int curInd = 0;

        //Entry Type
        private eEntryType mEntryType;

        public List<uint> DataUInt32 { get; private set; }
        /// <summary>
        /// Each entry packs a parameter index in the low 16 bits and its group in the high 16 bits.
        /// </summary>
        public List<uint> ParamData { get; private set; }
        public eEntryType EntryType
        {
            get { return mEntryType; }
            set { mEntryType = value; }
        }

        /// <summary>
        /// Only one byte, because ExpandClientData packs it into bits 24-31 of the header word.
        /// </summary>
        private byte mUffSource = 0;
        public byte UffSource
        {
            get { return mUffSource; }
            set { mUffSource = value; }
        }

        /// <summary>
        /// Uses one slot of the shared capacity. Example: index 5 and group 2 give 0x00020005,
        /// which is 131077.
        /// </summary>
        public eUffSecRetVal AddParameter(ushort index, ushort group)
        {
            // Both lists draw on the same counter, so parameters and data together never exceed
            // 497 entries; free_space drops below 1 once curInd reaches 497.
            int free_space = 497 - curInd;
            uint param;
            if (free_space < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                curInd++;
                param = index;
            }
            param |= (uint)group << 16;
            ParamData.Add(param);

             return eUffSecRetVal.Ok;
        }

        /*
         * This function adds the number as the upper word
         * */
        public eUffSecRetVal AddData(ushort data)
        {
            // The value goes into the upper half and the lower half stays zero. Example: 0x1234 is
            // stored as 0x12340000.
            int free_space = 497 - curInd;
            uint word = 0;
            
            if(free_space < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
            	curInd += 1;
            }
            
            word = (uint) data << 16;
            this.DataUInt32.Add (word);

            return eUffSecRetVal.Ok;
        }

        /*
         * This function adds the number as the upper word
         * */
        public eUffSecRetVal AddData(short data)
        {
            int free_space = 497 - curInd;
            
            if(free_space < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                curInd += 1;
            }
            
            //Expects the upper word
            byte[] value = BitConverter.GetBytes(data);
            
            // Reading the bytes back as ushort keeps the two's complement bit pattern without sign
            // extension. Example: -1 becomes 0xFFFF and is stored as 0xFFFF0000.
            ushort word = BitConverter.ToUInt16(value, 0);
            
         	uint dataToAdd = (uint) word << 16;
         	
         	this.DataUInt32.Add (dataToAdd);
            
            return eUffSecRetVal.Ok;
        }


        /*
         * This function adds the number as the upper and lower word
         * */
        public eUffSecRetVal AddData(uint data)
        {
            int free_space = 497 - curInd;
            
            if(free_space < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                curInd += 1;
            }
            
            // Fills the whole word unchanged, still using only one slot.
            this.DataUInt32.Add (data);
            
            return eUffSecRetVal.Ok;
        }

        /*
         * This function adds the number as the upper and lower word
         * */
        public eUffSecRetVal AddData(int data)
        {
            int free_space = 497 - curInd;

            if(free_space < 1)
            {
                return eUffSecRetVal.SectionFull;
            }
            else
            {
                curInd += 1;
            }
            
            //Expects the lower and upper word
            byte[] bytes = BitConverter.GetBytes(data);
            
            // Reinterprets the signed bits as unsigned. Example: -2 is stored as 0xFFFFFFFE.
            uint value = BitConverter.ToUInt32(bytes, 0);
            
            this.DataUInt32.Add (value);
            
            return eUffSecRetVal.Ok;
        }

        //============ Serializing methods =========================
        //===========================================================
        
        private void ExpandClientData()
        {
            // Param0 + Param Array + Data Count + Data Array
            int len = 1 + ParamData.Count + 1 + DataUInt32.Count;
            // Slot 0 is the header word, so the parameter words start at 1.
            int index = 1;

            ClientData = new UInt32[len];

            // Initialize array
            ClientData[0] = (uint)ParamData.Count;
            // Header example: 3 params, entry type 1 and source 2 give 0x02010003. With 4 data
            // words, len is 9: params in 1-3, the data count in 4 and data in 5-8.
            ClientData[0] |= (uint)EntryType << 16;
            ClientData[0] |= (uint)UffSource << 24;

            // serialize param data
            foreach (var curParam in ParamData)
            {
                ClientData[index++] = curParam;
            }
            
            // serialize data count
            ClientData[index++] = (uint)DataUInt32.Count;
            
            // serialize data
            foreach (var curData in DataUInt32)
            {
                ClientData[index++] = curData;
            }
        }

        public override void Serialize(System.IO.BinaryWriter writer)
        {
            // Rebuilds ClientData from the current lists so it matches every add before the base
            // serialization runs.
            ExpandClientData();
            
            base.Serialize(writer);
        }
        
        public override void DeSerialize(BinaryReader reader)
        {
            UInt32 data;
            int count;
            int len;
            
            // Reads the header word as its little-endian parts: the 16-bit param count, then the
            // entry type byte, then the source byte. This is the layout ExpandClientData packs.
            count = reader.ReadUInt16();
            EntryType = (eEntryType)reader.ReadByte();
            UffSource = reader.ReadByte();
            for (int i = 0; i < count; i++)
            {
                data = reader.ReadUInt32();
                ParamData.Add(data);
            }

            // The data count is a full 32-bit value. Values are appended to whatever the lists
            // already hold.
            len = reader.ReadInt32();
            for (int i = 0; i < len; i++)
            {
                data = reader.ReadUInt32();
                DataUInt32.Add(data);
            }

            // Restores the slot counter so later Add calls respect the remaining capacity.
            curInd = ParamData.Count + DataUInt32.Count;

            // Makes ClientData mirror the lists that were just read before the base class goes on
            // reading.
            ExpandClientData();
                                   
            base.DeSerialize(reader);
        }
        
        public override string NodeName
        {
            get
            {
                // Concatenates the section type, the parameter count and the data count into a
                // multi-line label.
                var data = new object[6];

                data[0] = this.sectionType;
                data[1] = "\nParamData : ";
                data[2] = this.ParamData.Count;
                data[3] = "\nData\n";
                data[4] = this.DataUInt32.Count;
                data[5] = "";
                return string.Concat(data);
            }
        }

        public override string NodeInfo
        {
            get
            {
                string info;

                info = SourceInfo() + Environment.NewLine + "Param data : " + Environment.NewLine;
                // Starts from the source text and appends each parameter word in decimal, one per
                // line.
                info = this.ParamData.Aggregate(info, (current, str) => (current + str + Environment.NewLine));

                info += "Data : " + Environment.NewLine;
                return this.DataUInt32.Aggregate(info, (current, str) => (current + str + Environment.NewLine));
            }
        }
        
        
        /// <summary>
        /// Builds a root labelled by NodeName with three children: the source info, a parameter
        /// node with its count, and a data node with its count. The last two each hold one child
        /// that lists their values.
        /// </summary>
        public override UffTreeNode GetNode ()
		{		
			UffTreeNode PDSharedNode = new UffTreeNode(NodeName, string.Empty);
			
			PDSharedNode.AddChildNode(new UffTreeNode(SourceInfo(), string.Empty));
			
			string dataStr = "Param data : " + ParamData.Count.ToString();
			
			UffTreeNode ParamNode = new UffTreeNode(dataStr, string.Empty);
			
			ParamNode.AddChildNode(new UffTreeNode(ParamNodeInfo(), string.Empty));
			
			PDSharedNode.AddChildNode(ParamNode);
			
			dataStr = "Data : " + DataUInt32.Count.ToString();
			
			UffTreeNode DataNode = new UffTreeNode(dataStr, string.Empty);
			
			DataNode.AddChildNode(new UffTreeNode(DataNodeInfo(), string.Empty));
			
			PDSharedNode.AddChildNode(DataNode);
			
			return PDSharedNode;
		}
		
		string ParamNodeInfo ()
		{
			// Returns an empty string when there are no parameters.
			return ParamData.Aggregate("", (str1, str2) => (str1 + str2 + Environment.NewLine) );
		}
		
		string DataNodeInfo ()
		{
			return DataUInt32.Aggregate("",(str1, str2) => (str1 + str2 + Environment.NewLine));
		}
		
		string SourceInfo ()
		{
			// Reports the raw source byte and the entry type name that sit in the upper bytes of
			// the header word.
			return "UffSource : " + UffSource + Environment.NewLine + " Entry Type : " + EntryType;
		}
		
    }
}
