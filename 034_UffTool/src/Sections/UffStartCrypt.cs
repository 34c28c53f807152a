/*
 * Marks where an encrypted run of sections starts by setting the shared static
 * UFFBase.EncryptionOn flag, whether this section is being read or written. On read it takes the
 * body words from the stream and copies them into ClientData. Unlike the end marker, it passes
 * null rather than the reader to base.DeSerialize. On write it refreshes ClientData from the held
 * words before base.Serialize runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UffTool.UffSections;

namespace UffTool.Sections
{
    public class UffStartCrypt : UFFBase
    {
        public UffStartCrypt()
        {
            sectionType = UffTool.UffSections.eUFFSectionType.UFFSEC_START_CRYPT;
            data = new List<uint>();
        }

        List<UInt32> data;

		public void SetBaseData()
		{
			this.ClientData = new uint[this.data.Count];
			for (int idx = 0; idx < this.data.Count; idx++)
			{
				this.ClientData[idx] = this.data[idx];
			}
		}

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
                return string.Format(UffStartCrypt.GetString(8008), new object[0]);
            }
        }

		public override void DeSerialize(BinaryReader reader)
		{
			// Set before the body is read, so the shared flag is already true for the base call
			// and for any later section until it is cleared again.
			UffTool.UffSections.UFFBase.EncryptionOn = true;
			this.data = new List<uint>();
			this.SectionSize = UffTool.UffSections.UFFBase.sectionSize;
			// Reads sectionSize minus 3 words; for example, a sectionSize of 4 yields a single
			// word.
			for (int idx = 0; idx < UffTool.UffSections.UFFBase.sectionSize - 3u; idx++)
			{
				this.data.Add(reader.ReadUInt32());
			}
			this.SetBaseData();
			// Here null is passed in place of the reader, while UffEndCrypt passes the reader it
			// was given.
			base.DeSerialize(null);
		}

		public override void Serialize(BinaryWriter writer)
		{
			UffTool.UffSections.UFFBase.EncryptionOn = true;
			this.SetBaseData();
			base.Serialize(writer);
		}

		internal static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
