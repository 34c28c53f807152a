/*
 * Models an absolute-memory section: a header holding the target, start address and 16-bit word
 * count, followed by the words themselves. Serialize and DeSerialize both call LocalSerialize
 * before the base class. LocalSerialize flattens the header and word list into the 32-bit
 * ClientData array, so property edits reach ClientData only when one of those two runs.
 * DeSerialize fills Data by appending, so it expects a freshly constructed instance.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace UffTool.UffSections
{
    public partial class UffAbsMemory : UFFBase
    {
        public UffAbsMemory()
        {
            // Data starts empty so that the second constructor and DeSerialize can append to it.
            sectionType = eUFFSectionType.UFFSEC_ABS_MEMORY;
            Data = new List<ushort>();
        }

        public enum eAbsMemDomain
        {
            ABS_ABSOLUTE_RAM = 0,
            ABS_ABSOLUTE_FLASH = 1,
            ABS_APPL_FB_LIST = 2,
            ABS_ABSOLUTE_LIST = 3,
            ABS_APPL_PWR_LIST = 4
        };

        uint _target, _startAddress, _dataSizeU16;
        List<ushort> _data;

        public uint Target { get { return _target; } set { _target = value; } }
        public uint StartAddress { get { return _startAddress; } set { _startAddress = value; } }
        public uint DataSizeU16 { get { return _dataSizeU16; } set { _dataSizeU16 = value; } }
        public List<ushort> Data { get { return _data; } set { _data = value; } }
        /// <summary>
        /// This is the upper 16 bits of Target; for example, Target 0x00020001 gives 2 here and
        /// ABS_ABSOLUTE_FLASH below.
        /// </summary>
        public ushort DataIncrement { get { return (ushort)(this.Target >> 16); } }
        /// <summary>
        /// This is the lower 16 bits of Target cast to the enum; values outside 0–4 still cast
        /// without error.
        /// </summary>
        public eAbsMemDomain AbsMemDomain { get { return (eAbsMemDomain)(0x0000FFFF & this.Target); } }

        public UffAbsMemory(uint target, uint startAddress, uint dataSizeU16, List<ushort> data)
            : this()
        {
            this.Target = target;
            this.StartAddress = startAddress;
            this.DataSizeU16 = dataSizeU16;
            // Copies the given words rather than keeping the caller's list; DataSizeU16 is taken
            // as given and not compared with data.Count.
            this.Data.AddRange(data);
        }

        public override void Serialize(BinaryWriter writer)
        {
            this.LocalSerialize();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            this.Target = reader.ReadUInt32();
            this.StartAddress = reader.ReadUInt32();
            this.DataSizeU16 = reader.ReadUInt32();

            int i;
            // Reads exactly DataSizeU16 words after the three 32-bit header fields.
            for (i = 0; i < this.DataSizeU16; i++)
            {
                this.Data.Add(reader.ReadUInt16());
            }

            // if this size is odd then add a word to the end.
            if (this.Data.Count % 2 != 0)
            {
                this.Data.Add(reader.ReadUInt16());
            }

            // Rebuilds ClientData from the fields just read, before the base class continues with
            // the same reader.
            this.LocalSerialize();
            base.DeSerialize(reader);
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
                return string.Format("Target= 0x{0:X}, StartAddr= 0x{1:X}, DataSize= 0x{2:X}",
                    this.Target, this.StartAddress, this.DataSizeU16);
            }
        }

        private void LocalSerialize()
        {
            List<uint> tempClientData = new List<uint>();
            int i;

            tempClientData.Add(this.Target);
            tempClientData.Add(this.StartAddress);
            tempClientData.Add(this.DataSizeU16);

            MemoryStream m = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(m);

            for (i = 0; i < Data.Count; i++)
            {
                // BinaryWriter writes little-endian, so each pair of words becomes one uint with
                // the first word in its low half.
                wr.Write(this.Data[i]);
            }

            if (Data.Count % 2 != 0)
            {
                wr.Write((ushort)0);
            }

            m.Position = 0;
            BinaryReader br = new BinaryReader(m);

            while (m.Position < m.Length)
            {
                // Reads back 32-bit words, so an odd word count is padded above with a zero word:
                // three words take eight bytes once padded.
                tempClientData.Add(br.ReadUInt32());
            }

            this.ClientData = tempClientData.ToArray();
        }
    }
}
