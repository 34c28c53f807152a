/*
 * Describes a block of non-UFF content that is held as raw bytes, and reads and writes the header
 * of that block as a list of 32-bit words. The two static builders make a language-resource or
 * panel-config section. Callers then add parameters and bytes, and Serialize turns the fields into
 * ClientData through SetBaseData, taking the LANSARA and length from a DataSection built over the
 * current bytes. DeSerialize reads the same words in the same order, checks that the info version
 * is 1.0, and rebuilds ClientData before handing the reader to the base class. Until a header has
 * been read, FileLength and FileLANSARA are computed from the content; after a read they return
 * the stored header values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace UffTool.UffSections
{
    /// <summary>
    /// The section type is fixed by the constructor. The data type, versions, compression and
    /// parameters are what tell one instance from another.
    /// </summary>
    public class UffNonUffDataInfo : UFFBase
    {
        /// <summary>
        /// Both lists start empty rather than null, so AddNonUffDataParameter, AddDataContent,
        /// NodeInfo and SetBaseData can be used on a new instance straight away.
        /// </summary>
        public UffNonUffDataInfo()
        {
            sectionType = eUFFSectionType.UFFSEC_NONUFFDATA_INFO;
            NonUffDataParameters = new List<NonUffDataParameter>();
            dataContent = new List<byte>();
        }

        #region Enums
        public enum LangDataLocation : uint
        {
            Undefined = 0,
            ToolMemory = 1,
            DriveMemory = 2
        }

        public enum DataType : uint
        {
            Undefined = 0,
            LanguageResource = 1,
            PanelConfig = 2
        }

        public enum Compression : uint
        {
            None = 0,
            Puff = 1,
            UncompressedFromOriginal = 2
        }

        /// <summary>
        /// Only these two LANSARA types are named, but DeSerialize casts whatever word it reads, so
        /// an unnamed value is kept as a plain number.
        /// </summary>
        public enum LansaraType : uint
        {
            IgnoreLANSARA = 0x00,
            Modbus = 0xA001
        }
        #endregion

        #region Structs
        /// <summary>
        /// Packs a parameter into one word, with the group in bits 8 to 15 and the index in bits 0
        /// to 7. For example, group 3 and index 5 give 0x0305, which is 773.
        /// </summary>
        protected struct NonUffDataParameter
        {
            internal byte group;
            internal byte index;

            public NonUffDataParameter(byte g, byte i)
            {
                group = g;
                index = i;
            }

            /// <summary>
            /// Reverses ToUint32. Only the low 16 bits count, because each byte cast drops the
            /// higher bits: 0x12345 gives index 0x45 and group 0x23.
            /// </summary>
            public NonUffDataParameter(uint val)
            {
                index = (byte)(val & 0xFF);
                group = (byte)(val >> 8);
            }

            public uint ToUint32()
            {
                return ((uint)group << 8 | index);
            }
        }
        #endregion

        #region Fields
        protected UffNonUffDataInfo.DataType NonUffDataType;
        protected uint NonUffDataMajorVersion;
        protected uint NonUffDataMinorVersion;
        protected UffNonUffDataInfo.LansaraType NonUffDataLansaraType;
        protected uint NonUffDataLansara;
        protected UffNonUffDataInfo.Compression NonUffDataCompressStatus;
        /// <summary>
        /// Kept as a raw uint rather than LangDataLocation, so any value read from a header is
        /// carried through unchanged. Both builders set it to 0.
        /// </summary>
        protected uint NonUffDataLocation;
        
        protected List<UffNonUffDataInfo.NonUffDataParameter> NonUffDataParameters;
        internal List<byte> dataContent;

        /// <summary>
        /// A value of -1 means no header length has been stored yet. While it stays negative, both
        /// FileLength and FileLANSARA are computed from dataContent.
        /// </summary>
        private int fileLength = -1;
        private uint fileLANSARA = 0x00;
        /// <summary>
        /// This flag is separate from NonUffDataCompressStatus, and DataSection looks only at the
        /// status. The builders and DeSerialize set the two together so they agree.
        /// </summary>
        private bool nonUffDataCompressed = false;
        #endregion

        #region Properties
        /// <summary>
        /// Always reports true and does not depend on any instance state.
        /// </summary>
        public static bool SupportsCompression
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return true; }
        }
        /// <summary>
        /// Before a header is read, returns the length that DataSection computes from the current
        /// content. After DeSerialize, returns the length stored in the header.
        /// </summary>
        public uint FileLength
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if ( fileLength < 0 )
                    return DataSection.FileLength;
                else
                    return (uint) fileLength;   
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { fileLength = (int) value; }
        }

        public uint FileLANSARA
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // This branch tests fileLength, not fileLANSARA, so both values switch together from
                // computed to stored once a header is read; a stored LANSARA of zero is still returned
                // as zero.
                if (fileLength < 0 )
                    return DataSection.NonUffDataLANSARA;
                else
                    return fileLANSARA;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { fileLANSARA = value; }
        }

        public UffEndAndNonUffData DataSection
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { 
                // A new object is built from dataContent on every access, so each read of
                // FileLength, FileLANSARA or NodeInfo repeats the work over the full content.
                UffEndAndNonUffData retVal = new UffEndAndNonUffData(dataContent, 
                    NonUffDataCompressStatus == Compression.Puff );
                return retVal; }
        }

        public bool NonUffDataCompressed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return nonUffDataCompressed; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { nonUffDataCompressed = value; }
        }
        #endregion

        #region Created Sections
        /// <summary>
        /// The version array is read only at indexes 0 and 1: { 2, 1 } gives version 2.1, extra
        /// elements are ignored, and a shorter array throws IndexOutOfRangeException. Passing null
        /// gives version 0.0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UffNonUffDataInfo GetLanguageResourceSection(bool compression = false,
            uint[] version = null)
        {
            UffNonUffDataInfo retVal = new UffNonUffDataInfo();

            retVal.NonUffDataType = UffNonUffDataInfo.DataType.LanguageResource;
            if (version != null)
            {
                retVal.NonUffDataMajorVersion = version[0];
                retVal.NonUffDataMinorVersion = version[1];
            }
            else
            {
                retVal.NonUffDataMajorVersion = 0;
                retVal.NonUffDataMinorVersion = 0;
            }

            // Compression sets both the Puff status and the compressed flag, so that DataSection
            // and NonUffDataCompressed agree.
            if (compression == true)
            {
                retVal.NonUffDataCompressStatus = UffNonUffDataInfo.Compression.Puff;
                retVal.NonUffDataCompressed = true;
            }
            else
            {
                retVal.NonUffDataCompressStatus = UffNonUffDataInfo.Compression.None;
                retVal.NonUffDataCompressed = false;
            }

            retVal.NonUffDataLansaraType = UffNonUffDataInfo.LansaraType.Modbus;
            retVal.NonUffDataLansara = 0x00;
            retVal.NonUffDataLocation = 0x00;

            return retVal;
        }
        
        /// <summary>
        /// Builds a panel-config section with a fixed version of 1.0. Apart from the type and
        /// version, the settings match the language-resource builder.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static UffNonUffDataInfo GetLogicalGroupsSection(bool compression = false)
        {
            UffNonUffDataInfo retVal = new UffNonUffDataInfo();

            retVal.NonUffDataType = UffNonUffDataInfo.DataType.PanelConfig;
            retVal.NonUffDataMajorVersion = 1;
            retVal.NonUffDataMinorVersion = 0;
            
            if (compression == true)
            {
                retVal.NonUffDataCompressStatus = UffNonUffDataInfo.Compression.Puff;
                retVal.NonUffDataCompressed = true;
            }
            else
            {
                retVal.NonUffDataCompressStatus = UffNonUffDataInfo.Compression.None;
                retVal.NonUffDataCompressed = false;
            }
            
            retVal.NonUffDataLansaraType = UffNonUffDataInfo.LansaraType.Modbus;
            retVal.NonUffDataLansara = 0x00;
            retVal.NonUffDataLocation = 0x00;
            
            return retVal;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parameters are appended in order and duplicates are kept. That order is the order in
        /// which SetBaseData writes them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddNonUffDataParameter(byte group, byte index )
        {
            NonUffDataParameters.Add(new UffNonUffDataInfo.NonUffDataParameter(group, index));
        }

        /// <summary>
        /// The bytes are appended to whatever content is already there. A null array makes
        /// List.AddRange throw ArgumentNullException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AddDataContent( byte[] data )
        {
            dataContent.AddRange(data);
        }

        #region UFFTOOLNG Functions
        public override string NodeName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // The name joins the section type and the data type, for example
                // "UFFSEC_NONUFFDATA_INFO_LanguageResource", and ends with a newline.
                return (sectionType.ToString() + "_" + NonUffDataType + Environment.NewLine);
            }
        }

        public override string NodeInfo
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                StringBuilder sb = new StringBuilder();

                // The info version is printed as the fixed 1.0 that SetBaseData writes and
                // DeSerialize accepts, not as a value kept from a header.
                sb.AppendLine("InfoMajorVersion: " + 1u);
                sb.AppendLine("InfoMinorVersion: " + 0u);
                sb.AppendLine("NonUffDataType: " + NonUffDataType);
                sb.AppendLine("NonUffDataMajorVersion: " + NonUffDataMajorVersion);
                sb.AppendLine("NonUffDataMinorVersion: " + NonUffDataMinorVersion);
                sb.AppendLine("NonUffDataLansaraType: " + NonUffDataLansaraType);
                // FileLANSARA and FileLength show the header values after a read and the computed
                // values otherwise.
                sb.AppendLine("NonUffDataLansara: 0x" + FileLANSARA.ToString("X"));
                sb.AppendLine("NonUffDataCompressStatus: " + NonUffDataCompressStatus);
                sb.AppendLine("NonUffDataLength: " + FileLength); 
                sb.AppendLine("NonUffDataLocation: " + NonUffDataLocation);
                // The count shown is the live list size, so parameters added after a read are
                // included.
                sb.AppendLine("NonUffDataParameterCount: " + NonUffDataParameters.Count);
                foreach (NonUffDataParameter p in NonUffDataParameters)
                {
                    sb.AppendLine("NonUffDataParameter:  Group: " + p.group + " Index: " + p.index);
                }
                return (sb.ToString());
            }
        }
        #endregion

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData must be rebuilt just before the base class writes, so the LANSARA and length
            // match the content as it is at that moment, not when the section was created.
            SetBaseData();
            base.Serialize(writer);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void SetBaseData()
        {
            // The layout is 11 fixed words followed by one word per parameter. A section with two
            // parameters therefore produces 13 words.
            List<uint> lClientData = new List<uint>();

            lClientData.Add(1);                                     // sectionSpecificData[0] = Info major version
            lClientData.Add(0);                                     // sectionSpecificData[1] = Info minor version
            lClientData.Add((uint)NonUffDataType);                  // sectionSpecificData[2] = NonUffDataType
            lClientData.Add(NonUffDataMajorVersion);                // sectionSpecificData[3] = NonUffDataMajorVersion
            lClientData.Add(NonUffDataMinorVersion);                // sectionSpecificData[4] = NonUffDataMinorVersion
            lClientData.Add((uint)NonUffDataLansaraType);               // sectionSpecificData[5] = NonUffDataLansaraType
            // The LANSARA and length come from the current content, never from FileLANSARA or FileLength,
            // so values read from an earlier header are replaced on write.
            lClientData.Add(DataSection.NonUffDataLANSARA);             // sectionSpecificData[6] = Data LANSARA
            lClientData.Add((uint)NonUffDataCompressStatus);        // sectionSpecificData[7] = NonUffDataCompressStatus
            lClientData.Add(DataSection.FileLength);                // sectionSpecificData[8] = Data Length
            lClientData.Add(NonUffDataLocation);                    // sectionSpecificData[9] = NonUffDataLocation
            lClientData.Add((uint)NonUffDataParameters.Count);      // sectionSpecificData[10] = NonUffDataParameterCount
            foreach (NonUffDataParameter p in NonUffDataParameters)
                lClientData.Add(p.ToUint32());                      // sectionSpecificData[11] (thru) [10+NonUffDataParameterCount] = NonUffDataParameters

            // ClientData is replaced as a whole each time, so repeated calls do not pile up old
            // words.
            ClientData = lClientData.ToArray();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            List<uint> lClientData = new List<uint>();

            // The read order has to mirror the layout in SetBaseData word for word, or every field
            // after the first mismatch is shifted.
            uint infoMajorVersion = reader.ReadUInt32();
            lClientData.Add(infoMajorVersion);
            // The version word has already been taken from the reader when this throws, so the
            // stream is left part-way into the section.
            if (infoMajorVersion != 1)
                throw (new NotSupportedException(this.sectionType.ToString() +
                    " info major version not supported: " + infoMajorVersion));

            uint infoMinorVersion = reader.ReadUInt32();
            lClientData.Add(infoMinorVersion);
            if (infoMinorVersion != 0)
                throw (new NotSupportedException(this.sectionType.ToString() +
                    " info minor version not supported: " + infoMinorVersion));

            // The enum cast does no checking, so unknown data types are stored and later written
            // out unchanged.
            NonUffDataType = (DataType)reader.ReadUInt32();
            lClientData.Add((uint)NonUffDataType);

            NonUffDataMajorVersion = reader.ReadUInt32();
            NonUffDataMinorVersion = reader.ReadUInt32();
            NonUffDataLansaraType = (LansaraType)reader.ReadUInt32();
            lClientData.Add(NonUffDataMajorVersion);
            lClientData.Add(NonUffDataMinorVersion);
            lClientData.Add((uint)NonUffDataLansaraType);

            // FileLength must be set before FileLANSARA is read back for ClientData, because FileLANSARA
            // returns the stored value only once fileLength is no longer negative.
            FileLANSARA = reader.ReadUInt32();
            NonUffDataCompressStatus = (Compression)reader.ReadUInt32();
            FileLength = reader.ReadUInt32();
            // The flag is derived from the status that was just read, so the two cannot disagree
            // after a read.
            NonUffDataCompressed = (NonUffDataCompressStatus == Compression.Puff);
            lClientData.Add(FileLANSARA);
            lClientData.Add((uint)NonUffDataCompressStatus);
            lClientData.Add(FileLength);

            NonUffDataLocation = reader.ReadUInt32();
            // The count is used as read, with no upper bound. The parameters are appended to
            // NonUffDataParameters, so any entries already in the list stay ahead of the ones read
            // here.
            uint count = reader.ReadUInt32();
            lClientData.Add(NonUffDataLocation);
            lClientData.Add(count);
            for (int j = 0; j < count; j++)
            {
                lClientData.Add(reader.ReadUInt32());
                // Last() is the word that was just added, so the same value goes into ClientData
                // and is decoded as a parameter.
                NonUffDataParameters.Add(new NonUffDataParameter(lClientData.Last()));
            }

            ClientData = lClientData.ToArray();

            // This is called only after every section-specific word has been consumed and
            // ClientData has been filled in.
            base.DeSerialize(reader);
        }
        #endregion
    }
}
