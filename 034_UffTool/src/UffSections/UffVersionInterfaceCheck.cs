/*
 * Reads, writes and displays one version-check section whose client data is two flag words, three
 * version numbers and, when EncryptionOn is set, extra words. DeSerialize keeps the raw flag words
 * in clientDataWords, DecodeFlags unpacks them into the properties, then Data and any extra words
 * are read, SetVersionString builds VersionStr and BuildClientData fills ClientData before the
 * base call. Serialize reverses this: BuildClientData either packs the properties back into the
 * same bit positions or, with EncryptionOn, copies the raw flag words unchanged. ParseVersion sets
 * VersionId and Data from text such as NAME_1.2.3, and NodeName, NodeInfo and GetNode turn the
 * decoded state into a tree node.
 */
using System;
using System.Linq;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.IO;
using System.Security.Cryptography;

namespace UffTool.UffSections
{
    ///<summary>
    ///UFF Version Interface Check. 
    ///</summary>
    public class UffVersionInterfaceCheck : UFFBase
    {
        /// <summary>
        /// Sizes the buffers for the fixed layout: two raw flag words plus three version numbers
        /// give the starting clientDataLength of 5 words, which DeSerialize grows when extra words
        /// follow.
        /// </summary>
        public UffVersionInterfaceCheck()
        {
            sectionType = eUFFSectionType.UFFSEC_VERSION_INTERFACE_CHECK;
            clientDataWords = new int[2];
            Data = new uint[3];
            clientDataLength = 5;
        }

        #region VARIABLES
        /// <summary>
        /// Version String
        /// </summary>
        public string VersionStr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// Check Command flags for the first interface
        /// </summary>
        public eCheckCmd VerData1CheckCmd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Check Command flags for the second interface
        /// </summary>
        public eCheckCmd VerData2CheckCmd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Check Command flags for the third interface
        /// </summary>
        public eCheckCmd VerData3CheckCmd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Is the version checked when data is loaded
        /// </summary>
        public bool VersionCheckedWhenDataLoaded { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Continue UFF execution on Error
        /// </summary>
        public bool ContinueUffExecutionOnError { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Don't produce a compatibility error when EME Calc Angle
        /// </summary>
        public byte DontMakeCompatibilityError { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Operation scope for versioning checking
        /// </summary>
        public eOperationScope CheckOperationScope { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// UFF
        /// </summary>
        public eVersionId VersionId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF will stop parsing the UFF File when the first interface version error is found
        /// </summary>
        public eState VerData1UffParsingCut { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF Tool generated at least one warning message for the first interface
        /// </summary>
        public eState VerData1WarningCreated { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF will stop parsing the UFF File when the second interface version error is found
        /// </summary>
        public eState VerData2UffParsingCut { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF Tool generated at least one warning message for the second interface
        /// </summary>
        public eState VerData2WarningCreated { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF will stop parsing the UFF File when the third interface version error is found
        /// </summary>
        public eState VerData3UffParsingCut { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// State of flag that UFF Tool generated at least one warning message for the third interface
        /// </summary>
        public eState VerData3WarningCreated { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// The method used to check versions
        /// </summary>
        public eVerCheckMethod VersionCheckingMethod { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Additional version information
        /// </summary>
        public uint[] AdditionalVersionInfo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        /// <summary>
        /// uff Client Data 0 and 1
        /// </summary>
        private int[] clientDataWords;
        /// <summary>
        /// Holds the three numeric version parts in order; ParseVersion keeps each in 0..255, while
        /// DeSerialize stores whatever 32-bit values it reads. The reference is readonly but its
        /// items are overwritten in place.
        /// </summary>
        internal readonly uint[] Data;
        /// <summary>
        /// Count of uint words BuildClientData allocates for ClientData: 5 for the fixed part,
        /// raised by the extra word count in DeSerialize or recomputed from SectionSize in
        /// Serialize.
        /// </summary>
        private int clientDataLength;
        #endregion VARIABLES

        #region FUNCTIONS

        #region UFF SECTION RELATED FUNCTIONS
        /// <summary>
        /// Parse Version string in to valid UFF data
        /// </summary>
        /// <param name="ver">Version String</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ParseVersion(string ver)
        {
            try
            {
                // The underscore count marks the last part as the numeric one: for "a_b_1.2.3"
                // sepr is 2 and parts is {"a","b","1.2.3"}. With no underscore sepr is 0, the
                // prefix stays empty, no enum member name can match it, and the method throws.
                var sepr = ver.Count(b => b == '_');
                var parts = ver.Split('_');
                string verstr = "";
                // Rejoins every part except the last with underscores, so the name may itself
                // contain underscores; the example above yields "A_B" after upper-casing.
                for (int i = 0; i < sepr; ++i)
                {
                    verstr += parts[i];
                    if (i < sepr - 1)
                        verstr += "_";
                }
                verstr = verstr.ToUpper();
                bool gtFound = false;
                // The whole upper-cased prefix must equal an eVersionId member name exactly.
                // VersionId is set here, before the numbers are checked, so a later format error
                // still leaves it changed.
                foreach (eVersionId item in Enum.GetValues(typeof(eVersionId)))
                {
                    if (verstr == item.ToString())
                    {
                        VersionId = item;
                        gtFound = true;
                        break;
                    }
                }
                if (!gtFound)
                {
                    throw new ArgumentException("Wrong version string format : " + ver);
                }
                // A numeric part of 12 or more characters skips the number parsing, leaving Data
                // and the already assigned VersionId in place without any error.
                if (parts[sepr].Length < 12)
                {
                    string s = parts[sepr];
                    int sepr2 = s.Count(b => b == '.');
                    // At most two dots means one to three numbers, each stored into Data in order,
                    // so "7.8" changes only Data[0] and Data[1] and leaves Data[2] as it was. An
                    // empty part, as in "1..2", fails conversion.
                    if (sepr2 < 3)
                    {
                        uint[] Gt3 = new uint[3];
                        int i = 0;
                        var cd2 = parts[sepr].Split('.');
                        foreach (var item in cd2)
                        {
                            Gt3[i] = Convert.ToUInt32(item);
                            // Values above 255 are rejected, but earlier parts are already stored
                            // in Data, so a bad third number keeps the first two written.
                            if (Gt3[i] > 255)
                            {
                                throw new ArgumentException("Wrong version string format : " + ver);
                            }
                            Data[i] = Gt3[i];
                            ++i;
                        }
                    }
                    else
                    {
                        throw new ArgumentException("Wrong version string format : " + ver);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure inside is rethrown as the same ArgumentException carrying the input
                // text. This covers the explicit throws, null input, non-numeric text and numbers
                // too large for uint.
                throw new ArgumentException("Wrong version string format : " + ver);
            }
        }

        /// <summary>
        /// Serialize version section
        /// </summary>
        /// <param name="writer">BinaryWriter</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // Extra version words change the word count to SectionSize minus 3. DeSerialize
            // reaches the same total as 5 + (size - 8); for example, a size of 10 gives 7 words.
            if ((AdditionalVersionInfo != null) && (AdditionalVersionInfo.Length > 0))
                clientDataLength = (int)SectionSize - 3;
            // ClientData is rebuilt from scratch on every call, so it must be filled here before
            // base.Serialize runs.
            BuildClientData();
            base.Serialize(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildClientData()
        {
            // A fresh array of clientDataLength words starts all zero, so any word neither branch
            // writes stays 0, such as extra positions in the unencrypted branch.
            ClientData = new uint[clientDataLength];
            // With EncryptionOn the two flag words are written back exactly as read, so edits to
            // the flag properties do not reach the output in this mode. The three Data words and
            // any extra words follow from index 2.
            if (EncryptionOn)
            {
                ClientData[0] = (uint)clientDataWords[0];
                ClientData[1] = (uint)clientDataWords[1];
                int index = 2;
                foreach (var item in Data)
                {
                    ClientData[index++] = item;
                }
                if ((AdditionalVersionInfo != null) && (AdditionalVersionInfo.Length > 0))
                {
                    foreach (var item in AdditionalVersionInfo)
                        ClientData[index++] = item;
                }
            }
            else
            {
                // Packs word 0 using the same positions DecodeFlags reads. Bits 0-2, 3-5 and 6-8
                // hold the three check commands, bits 9 and 10 the two bools, bits 11-12
                // DontMakeCompatibilityError, bits 13-14 the scope and bits 16-31 VersionId.
                // Nothing is masked, so each value must fit its field or it spills into the next;
                // for example, command values 1 and 2 give 1 | (2 << 3) = 17.
                ClientData[0] = (uint)VerData1CheckCmd;
                ClientData[0] |= (uint)((int)VerData2CheckCmd << 3);
                ClientData[0] |= (uint)((int)VerData3CheckCmd << 6);
                ClientData[0] |= (uint)(VersionCheckedWhenDataLoaded ? (1 << 9) : 0);
                ClientData[0] |= (uint)(ContinueUffExecutionOnError ? (1 << 10) : 0);
                ClientData[0] |= (uint)(DontMakeCompatibilityError << 11);
                ClientData[0] |= (uint)((int)CheckOperationScope << 13);
                ClientData[0] |= (uint)((int)VersionId << 16);
                // Word 1 holds the six one-bit states in bits 0-5 and the checking method from bit
                // 6, again without masking.
                ClientData[1] = (uint)((int)VerData1UffParsingCut);
                ClientData[1] |= (uint)((int)VerData1WarningCreated << 1);
                ClientData[1] |= (uint)((int)VerData2UffParsingCut << 2);
                ClientData[1] |= (uint)((int)VerData2WarningCreated << 3);
                ClientData[1] |= (uint)((int)VerData3UffParsingCut << 4);
                ClientData[1] |= (uint)((int)VerData3WarningCreated << 5);
                ClientData[1] |= (uint)((int)VersionCheckingMethod << 6);
                // The version numbers always occupy words 2-4, after the two flag words.
                int index = 2;
                foreach (var item in Data)
                {
                    ClientData[index++] = item;
                }
            }
        }

        /// <summary>
        /// DeSerialize version section
        /// </summary>
        /// <param name="reader">BinaryReader</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            // The first two words are kept raw in clientDataWords so BuildClientData can copy them
            // back unchanged when EncryptionOn is set; they are also decoded into the properties.
            clientDataWords[0] = reader.ReadInt32();
            clientDataWords[1] = reader.ReadInt32();
            DecodeFlags();
            Data[0] = reader.ReadUInt32();
            Data[1] = reader.ReadUInt32();
            Data[2] = reader.ReadUInt32();
            if (EncryptionOn)
            {
                // Section size minus 8 gives the count of extra 32-bit words after the three
                // version numbers. A size of 12 gives 4 extra words and a final clientDataLength
                // of 9. A size below 8 is rejected rather than creating a negative-length array.
                int additionalCount = (int)sectionSize - 8;
                if (additionalCount < 0)
                {
                    throw new InvalidDataException("Invalid version section size : " + sectionSize);
                }
                Stream baseStream = reader.BaseStream;
                // On seekable streams the count is checked against the whole words left before
                // allocating, so an oversized count fails early; 10 remaining bytes allow at most
                // 2 words. Non-seekable streams skip this check, and ReadUInt32 throws at the end
                // of the stream instead.
                if (baseStream.CanSeek && additionalCount > (baseStream.Length - baseStream.Position) / sizeof(uint))
                {
                    throw new EndOfStreamException("Version section size exceeds the remaining data : " + sectionSize);
                }
                AdditionalVersionInfo = new uint[additionalCount];
                for (int i = 0; i < additionalCount; i++)
                {
                    AdditionalVersionInfo[i] = reader.ReadUInt32();
                }
                // Grows from the current value, which is 5 for a newly constructed section.
                clientDataLength += additionalCount;
            }
            // Order matters here: VersionStr needs VersionId and Data, and BuildClientData needs
            // the grown clientDataLength, all of which are set above.
            SetVersionString();
            BuildClientData();
            base.DeSerialize(null);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DecodeFlags()
        {
            short lowWord, highWord;
            // The shift on an int is arithmetic and the cast keeps the low 16 bits, so highWord is
            // the top half read as a signed short. A set top bit therefore gives a negative
            // VersionId value.
            lowWord = (short)clientDataWords[0];
            highWord = (short)(clientDataWords[0] >> 16);
            // Field offsets and widths match the shifts in BuildClientData, so decoding and
            // repacking an unencrypted section gives the same bits for these fields. Bit 15 of
            // word 0 is not decoded.
            VerData1CheckCmd = (eCheckCmd)Globals.GetBits(lowWord, 0, 3);
            VerData2CheckCmd = (eCheckCmd)Globals.GetBits(lowWord, 3, 3);
            VerData3CheckCmd = (eCheckCmd)Globals.GetBits(lowWord, 6, 3);
            VersionCheckedWhenDataLoaded = Globals.GetBits(lowWord, 9, 1) == 1;
            ContinueUffExecutionOnError = Globals.GetBits(lowWord, 10, 1) == 1;
            DontMakeCompatibilityError = (byte)Globals.GetBits(lowWord, 11, 2);
            CheckOperationScope = (eOperationScope)Globals.GetBits(lowWord, 13, 2);
            VersionId = (eVersionId)highWord;
            // Only the low byte's fields of word 1 are decoded, so bits 8 and up are dropped when
            // the unencrypted branch repacks it.
            lowWord = (short)clientDataWords[1];
            VerData1UffParsingCut = (eState)Globals.GetBits(lowWord, 0, 1);
            VerData1WarningCreated = (eState)Globals.GetBits(lowWord, 1, 1);
            VerData2UffParsingCut = (eState)Globals.GetBits(lowWord, 2, 1);
            VerData2WarningCreated = (eState)Globals.GetBits(lowWord, 3, 1);
            VerData3UffParsingCut = (eState)Globals.GetBits(lowWord, 4, 1);
            VerData3WarningCreated = (eState)Globals.GetBits(lowWord, 5, 1);
            VersionCheckingMethod = (eVerCheckMethod)Globals.GetBits(lowWord, 6, 2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetVersionString()
        {
            string versionName = "";
            // Matching VersionId against the defined members, rather than calling ToString, means
            // a value with no member leaves versionName empty where ToString would give digits.
            foreach (eVersionId item in Enum.GetValues(typeof(eVersionId)))
            {
                if (VersionId == item)
                {
                    versionName = item.ToString();
                    break;
                }
            }
            // Keeps the text after the first underscore. IndexOf returns -1 when there is none, so
            // Substring(0) keeps the whole name, and an empty name yields a VersionStr starting
            // with "_". Data {1,2,3} appends "_1.2.3".
            int index = versionName.IndexOf('_');
            VersionStr = versionName.Substring(index + 1);
            VersionStr = VersionStr + "_" + Data[0] + "." + Data[1] + "." + Data[2];
        }
        #endregion

        #region TREE NODE RELATED FUNCTIONS
        /// <summary>
        /// Gets name of UFF node.
        /// </summary>
        public override string NodeName { [MethodImpl(MethodImplOptions.NoInlining)] get { return sectionType.ToString(); } }
        /// <summary>
        /// Gets UFF node description.
        /// </summary>
        public override string NodeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Lists each decoded field on its own line in a fixed order. Enum values print as
                // member names, or as numbers when undefined, and VersionStr prints empty until
                // DeSerialize has set it.
                return "Data1CheckCommand = " + VerData1CheckCmd + Environment.NewLine +
                    "Data2CheckCommand = " + VerData2CheckCmd + Environment.NewLine +
                    "Data3CheckCommand = " + VerData3CheckCmd + Environment.NewLine +
                    "VersionCheckedWhenDataLoaded = " + VersionCheckedWhenDataLoaded + Environment.NewLine +
                    "ContinueUffExecutionOnError = " + ContinueUffExecutionOnError + Environment.NewLine +
                    "DontMakeCompatibilityError = " + DontMakeCompatibilityError + Environment.NewLine +
                    "CheckOperationScope = " + CheckOperationScope + Environment.NewLine +
                    "Name = " + VersionId + Environment.NewLine +
                    "Data1UffParsingCut = " + VerData1UffParsingCut + Environment.NewLine +
                    "Data1WarningCreated = " + VerData1WarningCreated + Environment.NewLine +
                    "Data2UffParsingCut = " + VerData2UffParsingCut + Environment.NewLine +
                    "Data2WarningCreated = " + VerData2WarningCreated + Environment.NewLine +
                    "Data3UffParsingCut = " + VerData3UffParsingCut + Environment.NewLine +
                    "Data3WarningCreated = " + VerData3WarningCreated + Environment.NewLine +
                    "VersionCheckingMethod = " + VersionCheckingMethod + Environment.NewLine +
                    "VersionStr = " + VersionStr;
            }
        }
        /// <summary>
        /// Gets tree node with extended UFF node information.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode()
        {
            // Builds a two-level node: the section name as the parent and one child built from the
            // full NodeInfo text.
            UffTreeNode strr, infoNode;
            strr = new UffTreeNode(NodeName, "");
            infoNode = new UffTreeNode("", NodeInfo);
            strr.AddChildNode(infoNode);
            return strr;
        }
        #endregion
        #endregion FUNCTIONS
    }
}
