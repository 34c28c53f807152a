/*
 * Represents a parameter-group-create section and converts between its five properties and a
 * three-element ClientData array. DeSerialize reads twelve bytes field by field, then
 * UpdateClientData repacks them into ClientData before base.DeSerialize runs. Serialize repacks
 * the same way before calling base.Serialize. GetNode shows the section as a tree node with one
 * child holding the NodeInfo text.
 */
using System;
using System.Linq;
using System.IO;

namespace UffTool.UffSections
{
    public class UffParGroupCreate : UFFBase
    {
        public UffParGroupCreate(byte group, byte loParamIndex, byte hiParamIndex, bool groupHide, byte uffSource)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_GROUP_CREATE;
            this.group = group;
            this.loParamIndex = loParamIndex;
            this.hiParamIndex = hiParamIndex;
            this.groupHide = groupHide;
            this.uffSource = uffSource;
        }

        private byte group;
        private byte loParamIndex;
        private byte hiParamIndex;
        private bool groupHide;
        private byte uffSource;

        public byte Group
        {
            get{ return group;}
            set { group = value; }
        }

        public byte LoParamIndex
        {
            get { return loParamIndex; }
            set { loParamIndex = value; }
        }

        public byte HiParamIndex
        {
            get { return hiParamIndex; }
            set { hiParamIndex = value; }
        }

        public bool GroupHide
        {
            get { return groupHide; }
            set { groupHide = value; }
        }

        public byte UffSource
        {
            get { return uffSource; }
            set { uffSource = value; }
        }


        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilds ClientData from the current properties first, so values changed through the
            // setters are packed before base.Serialize runs.
            UpdateClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            // The twelve bytes read here line up with ClientData's three words in little-endian
            // order: bytes 0-3 form word 0, 4-7 word 1, 8-11 word 2.
            reader.ReadByte();
            UffSource = reader.ReadByte();
            reader.ReadInt16();
            short flags = reader.ReadInt16();
            // Only bit 0 of the flags word is kept as GroupHide, and the remaining flag bits are
            // dropped.
            GroupHide = (Globals.GetBits(flags, 0, 1) == 1);
            HiParamIndex = reader.ReadByte();
            Group = reader.ReadByte();
            LoParamIndex = reader.ReadByte();
            // Skips the upper three bytes of the third word, so only LoParamIndex's low byte is
            // used.
            reader.ReadBytes(3);
            UpdateClientData();
            base.DeSerialize(reader);
        }

        public override string NodeName
        {
            get { return sectionType.ToString(); }
        }

        public override string NodeInfo
        {
            get
            {
                return string.Concat(new object[]
				{
					"Data1: ",
					1,
					Environment.NewLine,
					"Group: ",
					Group,
					Environment.NewLine,
					"LoParamIndex: ",
					LoParamIndex,
					Environment.NewLine,
					"HiParamIndex: ",
					HiParamIndex,
					Environment.NewLine,
					"GroupHide: ",
					GroupHide
				});
            }
        }

        private void UpdateClientData()
        {
            // Example: UffSource=5, GroupHide=true, HiParamIndex=9, Group=2, LoParamIndex=4 packs
            // to 0x00000501, 0x02090001 and 0x00000004.
            ClientData = new uint[3];
            ClientData[0] = 1u;
            ClientData[0] |= (uint)UffSource << 8;
            if (GroupHide)
            {
                ClientData[1] = 1u;
            }
            else
            {
                ClientData[1] = 0u;
            }
            ClientData[1] |= (uint)HiParamIndex << 16;
            ClientData[1] |= (uint)Group << 24;
            ClientData[2] = (uint)LoParamIndex;
        }

        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode(NodeName, "");
            UffTreeNode infoNode = new UffTreeNode("", NodeInfo);
            node.AddChildNode(infoNode);
            return node;
        }
    }
}
