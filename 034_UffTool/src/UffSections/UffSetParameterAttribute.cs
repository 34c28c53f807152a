/*
 * Models one set-parameter-attribute section: a header byte quad (attribute, group, element count,
 * source) followed by a bitmap in which bit n-1 marks id n. Ids go into ListOfParameters through
 * AddParameter or AddGroup, or are read back from a bitmap in DeSerialize. SetBaseData turns the
 * list into ClientData before Serialize hands off to the base class, and again after DeSerialize.
 * The largest id seen is kept in a static field shared by every instance and only ever grows; it
 * sizes the bitmap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    public class UffSetParameterAttribute : UFFBase
    {
        public UffSetParameterAttribute(SetParAttributeType attribute, byte group, byte uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_PARAMETER_ATTRIBUTE;
            Attribute = attribute;
            Group = group;
            UffSource = uffSource;
            ListOfParameters = new List<UInt16>();
        }

        /// <summary>
        /// Shared across all instances and never reset here, so one section's bitmap is sized by
        /// the largest id any instance has added or read.
        /// </summary>
        static UInt32 maxParameterId;
        
        public SetParAttributeType Attribute { get; set; }
        public byte Group { get; set; }

        internal byte NumberOf32BitElements { get; set; }
        public byte UffSource { get; set; }

        public List<UInt16> ListOfParameters { get; private set; }

        public bool AddParameter(UInt16 paramId)
        {
            // Which of the two add methods is accepted depends on where Attribute falls against
            // SetParameter_Add: from that value on only parameters, below it only groups.
            if (Attribute < SetParAttributeType.SetParameter_Add)
                return false;

            ListOfParameters.Add(paramId);   

            if (paramId > maxParameterId)
                maxParameterId = paramId;

            return true;
        }
        public bool AddGroup(UInt16 groupId)
        {
            if (Attribute >= SetParAttributeType.SetParameter_Add)
                return false;

            ListOfParameters.Add(groupId);

            if (groupId > maxParameterId)
                maxParameterId = groupId;

            return true;
        }

        private Int32[] SetIntValues(bool serialize)
        {
            if (serialize == false)
            {
                // Element count is the ceiling of max/32 stored in a byte, e.g. max 40 gives 1
                // plus 1 for the remainder 8, so 2 words; max 64 gives exactly 2. When the flag is
                // true the count read by DeSerialize is kept.
                NumberOf32BitElements = (byte)(maxParameterId / 32);

                if (maxParameterId % 32 != 0)
                    NumberOf32BitElements += 1;
            }


            BitArray bits = new BitArray(NumberOf32BitElements * 32);



	        foreach (UInt16 pos in ListOfParameters)
	        {
		        //Parameter_Id is 1 based, but Array is 0 based -> -1;
                bits[pos - 1] = true;  
	        }
	
            Int32[] intValues = ToInt32Array(bits);    

            return intValues;

        }
        internal Int32[] ToInt32Array(BitArray bits)
        {
            Int32[] Ret = new Int32[NumberOf32BitElements];
            // CopyTo packs bit 0 into the lowest bit of element 0, so ids 1 and 33 give {1, 1}.
            bits.CopyTo(Ret, 0);
            return Ret;
        }

        public void SetBaseData(bool deSerialized)
        {          
            Int32[] int32Array =  SetIntValues(deSerialized);
	
            int Cnt = (1 + NumberOf32BitElements);
            ClientData = new UInt32[Cnt];

            // Word 0 packs Attribute in bits 0-7, Group in 8-15, the word count in 16-23 and
            // UffSource in 24-31, the same byte order DeSerialize reads through little-endian
            // BinaryReader.
            UInt32 Word1 = (UInt32)Attribute;
            Word1 |= (UInt32)(((byte)Group) << 8);
            Word1 |= (UInt32)(NumberOf32BitElements << 16);
            Word1 |= (UInt32)(UffSource << 24);
            ClientData[0] = Word1;

            for (int i = 0; i < NumberOf32BitElements; i++ )
            {     
                // Round trip through bytes keeps the bit pattern, so a set bit 31 becomes a large
                // unsigned value rather than a negative one.
                byte[] bytes = BitConverter.GetBytes(int32Array[i]);
                ClientData[i + 1] = BitConverter.ToUInt32(bytes, 0);
	        }
        }

        public override void DeSerialize(BinaryReader reader)
        {            
            // Header bytes are read before the bitmap words, and base.DeSerialize runs only after
            // this section's data is consumed.
            Attribute = (SetParAttributeType)reader.ReadByte();
	        Group = reader.ReadByte();
            NumberOf32BitElements = reader.ReadByte();
            UffSource = reader.ReadByte();

            int[] intValues = new int[NumberOf32BitElements];
            int k = 0;
            for (k = 0; k < NumberOf32BitElements; k++)
            {
		        intValues[k] = reader.ReadInt32();     
	        }

            BitArray bits = new BitArray(intValues);

            // Bit index i maps back to id i+1, undoing the -1 in SetIntValues; found ids are
            // appended to whatever the list already holds.
            UInt16 l = 1;
            foreach (bool b in bits)
            {
                if (b == true)
		        {
			        ListOfParameters.Add(l);
			        if (l > maxParameterId)
			            maxParameterId = l;
		        }
		        l++;
	        }

            SetBaseData(true);

            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get
            {
                object[] objectArray = new object[4];
        // Output order follows the array index, not the order of assignment: section type,
        // elements text, count, node-name text.
        objectArray[0] = this.sectionType;
                objectArray[3] = Strings.NodeNameString;
                objectArray[2] = this.NumberOf32BitElements;
                objectArray[1] = Strings.ElementsStr;
                return string.Concat(objectArray);
            }
        }

        public override string NodeInfo
        {
            get { return GetSetParameterText() + Environment.NewLine + Strings.Parameters + this.GetParametersText(); }
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode(this.NodeName, "");
            node.AddChildNode(new UffTreeNode(GetSetParameterText(), ""));

            UffTreeNode node2 = new UffTreeNode(Strings.ParametersNode, "");
            node2.AddChildNode(new UffTreeNode(this.GetParametersText(), ""));

            node.AddChildNode(node2);
            return node;
        }

        private string GetSetParameterText()
        {
            object[] objectArray = new object[8];
            objectArray[0] = Strings.SetParameterText;
            objectArray[1] = this.Attribute;
            objectArray[2] = Environment.NewLine;
            objectArray[3] = Strings.GroupText;
            objectArray[4] = this.Group;
            objectArray[5] = Environment.NewLine;
            objectArray[6] = Strings.UffSourceText;
            objectArray[7] = this.UffSource;
            return string.Concat(objectArray);
        }

        private string GetParametersText()
        {
            string parametersText = "";
            int lastBreakLength = 0;
            foreach (ushort current in this.ListOfParameters)
            {
                parametersText = parametersText + current + Strings.ParameterSeparator;
                // A line break is added once more than 21 characters (0x15) have accumulated since
                // the previous break.
                if ((parametersText.Length - lastBreakLength) > 0x15)
                {
                    lastBreakLength = parametersText.Length;
                    parametersText = parametersText + Environment.NewLine;
                }
            }
            // Everything from the last comma onward is cut, dropping the trailing separator and
            // any break appended after it; text with no comma is returned unchanged.
            int lastSeparator = parametersText.LastIndexOf(',');
            if (lastSeparator < 0)
                return parametersText;
            return parametersText.Remove(lastSeparator);
        }

        public override void Serialize(BinaryWriter writer)
        {
            // The false flag makes SetIntValues recompute the element count from the current
            // maximum before ClientData is built.
            SetBaseData(false);
            base.Serialize(writer);
        }
    }
}
