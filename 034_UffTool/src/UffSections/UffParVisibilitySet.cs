/*
 * Builds and parses a visibility-set section made of a header word, a menu-set mask, two 32-bit
 * index masks and, for menu set files only, a list of two-word extra definitions. Callers fill the
 * three 32-bit BitArrays and the definition list through the Add methods. Serialize packs that
 * state into ClientData through WriteClientData before the base writer runs. DeSerialize reads the
 * same words back into the fields, rebuilds ClientData from them and then calls the base reader.
 * NodeName and NodeInfo render the same state as text.
 */
namespace UffTool.UffSections
{
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    public class UffParVisibilitySet : UFFBase
    {
        public UffParVisibilitySet(FileLevel fileLevel, FileApplicationType fileApplicationType)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET;
            _fileLevel = fileLevel;
            _fileApplicationType = fileApplicationType;
            // All three masks hold 32 bits, which is why every Add method rejects values above 31
            // and why CopyTo into a single int works.
            _menuSetIds = new BitArray(32);
            _set1Indexes = new BitArray(32);
            _set2Indexes = new BitArray(32);
            visibilitySetDefs = new List<ExtraDefinitionVisibilitySet>();
        }

        public enum FileLevel
        {
            FirmwareFile = 0,
            OemAppFile = 1,
            EndUserFile = 2
        }

        public enum FileApplicationType
        {
            MenuSetFile = 0,
            MacroFile = 1
        }

        private FileLevel _fileLevel;

        private FileApplicationType _fileApplicationType;

        private BitArray _menuSetIds;
        private BitArray _set1Indexes;
        private BitArray _set2Indexes;

        /// <summary>
        /// Holds entries only for output and display when the application type is MenuSetFile; for
        /// other types they are kept but neither counted nor written.
        /// </summary>
        internal List<ExtraDefinitionVisibilitySet> visibilitySetDefs;

        public void AddVisibilitySetDefinition(uint passcode, byte setNumber, ushort moveFromSets) =>
            this.visibilitySetDefs.Add(new ExtraDefinitionVisibilitySet(passcode, setNumber, moveFromSets));

        public int SetsInFile
        {
            get
            {
                int[] availableToWrite = new int[1];
                this._menuSetIds.CopyTo(availableToWrite, 0);
                // The stored mask is shifted right by one, so bit 0 is dropped. For example, ids 1
                // and 3 give mask 0b1010 = 10, which is reported as 5. DeSerialize shifts left by
                // one to undo this.
                availableToWrite[0] >>= 1;
                if (this._fileApplicationType != FileApplicationType.MenuSetFile)
                {
                    return availableToWrite[0];
                }
                if (this._fileLevel != FileLevel.FirmwareFile)
                {
                    return availableToWrite[0];
                }
                if (availableToWrite[0] != 0)
                {
                    return availableToWrite[0];
                }
                // A firmware-level menu set file with no ids set still reports 1; every other
                // combination returns the shifted mask, even when it is zero.
                return 1;
            }
        }

        public void AddMenuSetId(ushort setId)
        {
            if (setId > 31)
            {
                throw new System.ArgumentException("Set ID out of range.");
            }
            this._menuSetIds.Set(setId, true);
        }

        public void AddMacroId(ushort setIndex)
        {
            if (setIndex > 31)
            {
                throw new System.ArgumentException("Set Index out of range.");
            }
            // Macro ids share the menu set mask, so they end up in the same SetsInFile word.
            this._menuSetIds.Set(setIndex, true);
        }

        public void AddSet1Index(ushort setIndex)
        {
            if (setIndex > 31)
            {
                throw new System.ArgumentException("Set Index out of range.");
            }
            this._set1Indexes.Set(setIndex, true);
        }

        public void AddSet2Index(ushort macroId)
        {
            if (macroId > 31)
            {
                throw new System.ArgumentException("Set Index out of range.");
            }
            this._set2Indexes.Set(macroId, true);
        }

        /// <summary>
        /// Writes the header, SetsInFile, set-1 mask and set-2 mask in that order, then two words
        /// per extra definition, matching the order DeSerialize reads.
        /// </summary>
        private void WriteClientData()
        {
            List<uint> list = new List<uint>();
            byte extraDefCount = this.NumberOfExtraDefinitions;
            // The header places the definition count in bits 0–7, the file level at bit 8 and the
            // application type at bit 10. For example, EndUserFile (2) in a MenuSetFile (0) with 3
            // definitions gives 3 | 2<<8 = 0x203.
            list.Add((uint)(((int)extraDefCount | ((int)this._fileApplicationType << 10) | ((int)this._fileLevel << 8)) | (int)extraDefCount));
            list.Add((uint)this.SetsInFile);
            int[] availableToWrite = new int[1];
            this._set1Indexes.CopyTo(availableToWrite, 0);
            list.Add((uint)availableToWrite[0]);
            this._set2Indexes.CopyTo(availableToWrite, 0);
            list.Add((uint)availableToWrite[0]);
            // Extra definitions are appended only for menu set files, which keeps the output in
            // step with the count that NumberOfExtraDefinitions puts in the header.
            if (this._fileApplicationType == FileApplicationType.MenuSetFile)
            {
                foreach (ExtraDefinitionVisibilitySet set in this.visibilitySetDefs)
                {
                    list.AddRange(set.ToList());
                }
            }
            this.ClientData = list.ToArray();
        }

        public override void Serialize(BinaryWriter writer)
        {
            // ClientData must be rebuilt first so that the base writer sees the current fields
            // rather than stale data.
            this.WriteClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            uint header = reader.ReadUInt32();
            byte extraDefCount = (byte)(header & 0xff);
            // The mask 3 keeps two bits for the level, and the application type is read from bit
            // 10 upward. For example, 0x203 decodes to count 3, level 2 and type 0.
            this._fileLevel = (FileLevel)((int)((header >> 8) & 3));
            this._fileApplicationType = (FileApplicationType)((int)((header >> 10) & 0xff));
            int menuSets = reader.ReadInt32();
            // The left shift reverses the right shift in SetsInFile, so the read value 5 becomes
            // mask 10 again, with ids 1 and 3.
            this._menuSetIds = new BitArray(new int[] { menuSets << 1 });
            this._set1Indexes = new BitArray(new int[] { reader.ReadInt32() });
            this._set2Indexes = new BitArray(new int[] { reader.ReadInt32() });
            // Definitions are appended to whatever the list already holds; it is not cleared
            // first. A non-zero count with a non-menu-set type throws before any definition is
            // read.
            for (int i = 0; i < extraDefCount; i++)
            {
                if (this._fileApplicationType != FileApplicationType.MenuSetFile)
                {
                    throw new System.Exception(string.Concat(sectionType.ToString(), ": extra definitions are not supported for application type ", this._fileApplicationType));
                }
                this.visibilitySetDefs.Add(new ExtraDefinitionVisibilitySet(reader));
            }
            // ClientData is refilled from the parsed fields before the reader is passed on to
            // base.DeSerialize.
            this.WriteClientData();
            base.DeSerialize(reader);
        }

        public byte NumberOfExtraDefinitions
        {
            get
            {
                if (this._fileApplicationType == FileApplicationType.MenuSetFile)
                {
                    // The cast to byte wraps counts above 255, and that wrapped value is what goes
                    // into the header's low byte.
                    return (byte)System.Linq.Enumerable.Count(visibilitySetDefs);
                }
                return 0;
            }
        }

        public override string NodeName
        {
            get
            {
                object[] args = new object[] { sectionType.ToString(), ";", System.Environment.NewLine, "App: ", this._fileApplicationType, "; File Level: ", this._fileLevel };
                return string.Concat(args);
            }
        }

        public override string NodeInfo
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine(string.Concat("Extra Definitions: ", this.NumberOfExtraDefinitions));
                stringBuilder.AppendLine("Menu Set Ids:");
                // After either the constructor or DeSerialize, each mask holds 32 bits, so each
                // section prints 32 lines.
                for (int p = 0; p < _menuSetIds.Count; p++)
                {
                    stringBuilder.AppendLine(string.Concat(new object[] { "SET", p.ToString().PadRight(2), ": ", _menuSetIds[p] }));
                }
                stringBuilder.AppendLine("Set 1 Indexes:");
                for (int p = 0; p < _set1Indexes.Count; p++)
                {
                    stringBuilder.AppendLine(string.Concat(new object[] { "SET", p.ToString().PadRight(2), ": ", _set1Indexes[p] }));
                }
                stringBuilder.AppendLine("Set 2 Indexes:");
                for (int p = 0; p < _set2Indexes.Count; p++)
                {
                    stringBuilder.AppendLine(string.Concat(new object[] { "SET", p.ToString().PadRight(2), ": ", _set2Indexes[p] }));
                }
                if (this._fileApplicationType == FileApplicationType.MenuSetFile)
                {
                    foreach (ExtraDefinitionVisibilitySet provider in visibilitySetDefs)
                    {
                        stringBuilder.AppendLine(provider.ToString());
                    }
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Packs one definition into two words: the set number in the top byte of the first word
        /// with the pass code below it, and MoveFromSets in the low 16 bits of the second word.
        /// </summary>
        internal class ExtraDefinitionVisibilitySet
        {
            public uint PassCode { get; private set; }

            public byte SetNumber { get; private set; }

            public ushort MoveFromSets { get; private set; }

            public ExtraDefinitionVisibilitySet(uint passcode, byte setNbr, ushort moveFromSets)
            {
                this.SetNumber = setNbr;
                this.PassCode = passcode;
                this.MoveFromSets = moveFromSets;
            }

            public ExtraDefinitionVisibilitySet(BinaryReader rdr)
            {
                uint num = rdr.ReadUInt32();
                this.SetNumber = (byte)(num >> 24);
                // Only the low 24 bits are kept as the pass code, so the word 0x02001234 reads as
                // set 2 with pass code 0x001234.
                this.PassCode = num & 0xffffff;
                num = rdr.ReadUInt32();
                this.MoveFromSets = (ushort)(num & 0xffff);
            }

            /// <summary>
            /// Produces the same two words that the reader constructor expects. For example, set 2
            /// with pass code 0x1234 gives 0x02001234, followed by MoveFromSets.
            /// </summary>
            public List<uint> ToList() =>
                new List<uint> { (uint)(((uint)this.SetNumber << 0x18) | this.PassCode), (uint)this.MoveFromSets };

            public override string ToString()
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine("Extra Definition:");
                stringBuilder.AppendLine("Pass Code: " + this.PassCode.ToString("X6"));
                stringBuilder.AppendLine("Set Number: " + this.SetNumber.ToString("D"));
                stringBuilder.AppendLine("Move From Set: " + this.MoveFromSets.ToString("X4"));
                return stringBuilder.ToString();
            }
        }
    }
}
