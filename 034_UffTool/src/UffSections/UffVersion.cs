/*
 * Models a version section holding a version type, a two-part base version and an optional extra
 * version list. DeSerialize fills these fields from the reader, and both DeSerialize and Serialize
 * then flatten them into ClientData before the base class runs. This keeps ClientData in step with
 * the typed properties, so BaseVersionInfo must hold at least two entries before either call.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UffTool.UffSections
{
    public class UffVersion : UFFBase
    {
        private eUffVersion type;
        private int[] baseVersionInfo;
        private int[] versionInfo;

        public UffVersion()
        {
            sectionType = eUFFSectionType.UFFSEC_UFF_VERSION;
        }

        public override string NodeName => sectionType.ToString();

        /// <summary>
        /// With type T, base {1,2} and extra {3,4}, this gives "T 1.2 3.4"; a null extra list drops
        /// the trailing part.
        /// </summary>
        public override string NodeInfo => Type + " " + string.Join(".", BaseVersionInfo ?? new int[0]) + (VersionInfo == null ? "" : " " + string.Join(".", VersionInfo));

        public eUffVersion Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public int[] BaseVersionInfo
        {
            get
            {
                return this.baseVersionInfo;
            }
            set
            {
                this.baseVersionInfo = value;
            }
        }

        public int[] VersionInfo
        {
            get
            {
                return this.versionInfo;
            }
            set
            {
                this.versionInfo = value;
            }
        }

        public override void Serialize(BinaryWriter writer)
        {
            this.EnsureClientDataVersion();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            this.Type = (eUffVersion)reader.ReadUInt32();
            this.BaseVersionInfo = new int[2];
            this.BaseVersionInfo[0] = reader.ReadInt32();
            this.BaseVersionInfo[1] = reader.ReadInt32();
            // Only when the static section size exceeds 6 are extra version values read, one Int32
            // per unit above 6; otherwise VersionInfo keeps its previous value.
            if (UFFBase.sectionSize > 6u)
            {
                // For example, a section size of 9 gives a count of 3, so three more Int32 values
                // are read.
                uint count = UFFBase.sectionSize - 6u;
                List<int> values = new List<int>();
                for (uint i = 0u; i < count; i++)
                {
                    values.Add(reader.ReadInt32());
                }
                this.VersionInfo = values.ToArray();
            }
            // ClientData is built from the fields just read before base.DeSerialize runs.
            this.EnsureClientDataVersion();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// Order is type, then the two base parts, then each extra value, each cast to uint;
        /// negative ints therefore keep their bit pattern as large unsigned values.
        /// </summary>
        private void EnsureClientDataVersion()
        {
            List<uint> list = new List<uint>();
            list.Add((uint)this.Type);
            list.Add((uint)this.BaseVersionInfo[0]);
            list.Add((uint)this.BaseVersionInfo[1]);
            if (this.VersionInfo != null && this.VersionInfo.Length > 0)
            {
                for (int i = 0; i < this.VersionInfo.Length; i++)
                {
                    list.Add((uint)this.VersionInfo[i]);
                }
            }
            base.ClientData = list.ToArray();
        }
    }
}
