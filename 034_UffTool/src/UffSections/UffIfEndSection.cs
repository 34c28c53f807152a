/*
 * Marks the end of an IF block and carries the id of the IF section it closes.
 */
using System.IO;

namespace UffTool.UffSections
{
    public class UffIfEndSection : UFFBase
    {
        public UffIfEndSection(uint ifSectionId)
        {
            sectionType = eUFFSectionType.UFFSEC_IF_END;
            mIfSectionId = ifSectionId;
        }

        private uint mIfSectionId;

        public uint IfSectionId
        {
            get { return mIfSectionId;}
        }

        public override void DeSerialize(BinaryReader reader)
        {
            // Reads only the id word; unlike the other sections here, this method does not call
            // base.DeSerialize.
            mIfSectionId = reader.ReadUInt32();
        }

        public override string NodeName
        {
            get { return sectionType.ToString();}
        }

        public override string NodeInfo => $"{("Matching IF section id: ")}{mIfSectionId}";

        public override UffTreeNode GetNode()
        {
            UffTreeNode tempNode = new UffTreeNode(NodeName, NodeInfo);
            return tempNode;
        }
        public override void Serialize(BinaryWriter writer)
        {
            // The id is the only ClientData word that the base class writes.
            ClientData = new uint[1];
            ClientData[0] = mIfSectionId;
            base.Serialize(writer); 
        }
    }
}
