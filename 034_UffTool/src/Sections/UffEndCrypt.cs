/*
 * Marks where an encrypted run of sections ends by clearing the shared static UFFBase.EncryptionOn
 * flag, whether this section is being read or written. On read it takes the section's body words
 * from the stream, copies them into ClientData and then passes the same reader on to
 * base.DeSerialize. On write it rebuilds ClientData from the held words before base.Serialize
 * writes them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UffTool.UffSections;

namespace UffTool.Sections
{
    public class UffEndCrypt : UFFBase
    {
        public UffEndCrypt()
        {
            sectionType = UffTool.UffSections.eUFFSectionType.UFFSEC_END_CRYPT;
            data = new List<uint>();
        }

        List<UInt32> data;

        public override string NodeName
        {
            get
            {
                return this.sectionType.ToString();
            }
        }
        public override string NodeInfo
        {
            get
            {
                return string.Format(UffEndCrypt.GetString(8034), new object[0]);
            }
        }

		public override void DeSerialize(BinaryReader reader)
		{
			// Cleared before the body is read, so the shared flag already reads false when
			// base.DeSerialize runs.
			UffTool.UffSections.UFFBase.EncryptionOn = false;
			this.data = new List<uint>();
			this.SectionSize = UffTool.UffSections.UFFBase.sectionSize;
			// Reads sectionSize minus 3 UInt32 words; for example, a sectionSize of 5 reads two
			// words.
			for (int idx = 0; idx < UffTool.UffSections.UFFBase.sectionSize - 3u; idx++)
			{
				this.data.Add(reader.ReadUInt32());
			}
			this.SetBaseData();
			base.DeSerialize(reader);
		}

		public override void Serialize(BinaryWriter writer)
		{
			UffTool.UffSections.UFFBase.EncryptionOn = false;
			this.SetBaseData();
			base.Serialize(writer);
		}

		public void SetBaseData()
		{
			// A new array is built on each call, so ClientData always has exactly data's current
			// count and values.
			this.ClientData = new uint[this.data.Count];
			for (int idx = 0; idx < this.data.Count; idx++)
			{
				this.ClientData[idx] = this.data[idx];
			}
		}

		internal static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
