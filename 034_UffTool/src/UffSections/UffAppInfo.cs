/*
 * Models the application info section as a header word, a device id and a device version, and
 * copies those three values into the base class's ClientData. Deserialization reads them from the
 * stream before passing the reader to the base class. Serialization refreshes ClientData before
 * the base class writes. The values are also rendered as a tree node.
 */
#region Using Directives
using System;
using System.IO;
#endregion Using Directives
namespace UffTool.UffSections
{
    public class UffAppInfo : UFFBase
    {
        public UffAppInfo(ApplType applicationType, uint deviceId, uint deviceVer)
        {
            // The ids must be set after this call, because it resets both to 0.
            UffApplInfo((byte)applicationType);
            DeviceId = deviceId;
            DeviceVer = deviceVer;
        }

        #region Private Fields
        private ApplInfoHeader header;
        private uint dbID;
        private uint dbVer;
        #endregion  

        #region Public Properties
        public ApplInfoHeader Header
        {
            get { return header; }
            set { header = value; }
        }
        public uint DeviceId
        {
            get { return dbID; }
            set { dbID = value; }
        }
        public uint DeviceVer
        {
            get { return dbVer; }
            set { dbVer = value; }
        }
        #endregion

        #region Public Methods
        public void UffApplInfo(byte applicationType)
        {
            Header = new ApplInfoHeader((uint)applicationType);
            DeviceId = 0;
            DeviceVer = 0;
            sectionType = eUFFSectionType.UFFSEC_APPL_INFO;
        }
        public override void DeSerialize(BinaryReader reader)
        {
            // BinaryReader reads three little-endian uint32 values, in the order header, device
            // id, device version.
            Header = new ApplInfoHeader(reader.ReadUInt32());
            DeviceId = reader.ReadUInt32();
            DeviceVer = reader.ReadUInt32();
            Update();
            // Update has already filled ClientData by the time the base class continues with the
            // reader.
            base.DeSerialize(reader);
        }
       #endregion

        #region UFFBase Overide
        public override string NodeName
        {
            get { return this.sectionType.ToString(); }
        }
        public override string NodeInfo
        {
            get
            {
                string s =
                    "Header                   " + Header.ApplicationType + Environment.NewLine +
                    "Db_Id                    " + DeviceId + Environment.NewLine +
                    "Db_Ver                   " + DeviceVer + Environment.NewLine;
                return s;
            }
        }
        public override UffTreeNode GetNode()
        {
            UffTreeNode node = new UffTreeNode(NodeName, "");
            UffTreeNode infoNode = new UffTreeNode("", NodeInfo);
            node.AddChildNode(infoNode);
            return node;
        }
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt from the current properties, so any later property changes are
            // what the base class writes.
            Update();
            base.Serialize(writer);
        }
        #endregion

        #region Private Methods
        private void Update()
        {
            // A new three-element array, in the same order the values are read.
            ClientData = new uint[3];
            ClientData[0] = Header.HeaderUInt32;
            ClientData[1] = DeviceId;
            ClientData[2] = DeviceVer;
        }
        #endregion
    }
}
