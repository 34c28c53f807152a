/*
 * Reads and writes a UFF stream as a list of section objects. DeSerialize reads a checksum word, a
 * reserved word that must be zero and a header size, then the header. ReadSections then reads the
 * remaining records, each prefixed by its own checksum, type code and size. Records between IF and
 * IF_END go into that IF section's sub-section list instead of the outer list, and checksum
 * mismatches are flagged rather than stopping the load. Serialize writes a newly built header
 * whose count comes from the sections, then each section in list order. The constructor calls
 * UffIfSection.ResetSectionId before any section exists.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using UffTool.Sections;

#endregion

// ReSharper disable once CheckNamespace
namespace UffTool.UffSections
{
    #region using

    using System.Runtime.CompilerServices;

    #endregion

    public class UffContainer
    {
        /// <summary>
        /// Top-level sections in file order. Records read inside an IF block are added to the list
        /// from that IF section's GetSubSections, not here. DeSerialize replaces the whole list.
        /// </summary>
        internal List<UFFBase> Sections;
        /// <summary>
        /// Set only by DeSerialize. Serialize builds its own header and ignores this one.
        /// GetHeaderSectionNode on a container that was never deserialized dereferences null and
        /// throws NullReferenceException.
        /// </summary>
        internal UffHeaderSection Header;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UffContainer()
        {
            UffIfSection.ResetSectionId();
            Sections = new List<UFFBase>();
        }

        public List<UFFBase> SectionList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Returns a new list each time, so adding or removing through it leaves Sections
                // unchanged, though the section objects themselves are shared.
                var listTemp = new List<UFFBase>();
                listTemp.AddRange(Sections);
                return listTemp;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddUffSection(UFFBase section)
        {
            // Visibility-set sections always go to the front, so the last one added ends up first.
            // For example, adding A(visibility), B, then C(visibility) gives [C, A, B].
            if (section.SectionType == eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET)
            {
                Sections.Insert(0, section);
            }
            else
            {
                Sections.Add(section);
            }
        }

        /// <summary>
        /// Overload that reports the checksum result to the caller. It always reads with
        /// noUncompress false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<UFFBase> DeSerialize(Stream str, ref bool lansaraError)
        {
            var e = new BinaryReader(str);
            uint lansara32 = e.ReadUInt32();
            uint reservedWord = e.ReadUInt32();
            // Any non-zero reserved word aborts the load before the header is read.
            if (reservedWord != 0U)
            {
                throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11504));
            }
            int headerSize = e.ReadInt32();
            // The size read from the stream is stored on the header before the header reads itself
            // from the same reader.
            Header = new UffHeaderSection { HdrSectionSize = headerSize };
            Header.DeSerialize(e);
            // The header's count includes the header itself, which is why ReadSections starts at
            // 1. A count of 5 reads four section records.
            int sectionCount = (int)Header.SectionCountInFile;
            // Overwrites whatever the caller passed in. ReadSections can only turn the flag to
            // true from here, never back to false.
            lansaraError = lansara32 != Header.Lansara;
            Sections = ReadSections(sectionCount, e, ref lansaraError, false);
            return Sections;
        }

        /// <summary>
        /// Same read sequence, but the checksum flag stays local and is discarded. noUncompress is
        /// forwarded to any end-and-non-UFF-data section.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<UFFBase> DeSerialize(Stream str, bool noUncompress = false)
        {
            var b = new BinaryReader(str);
            uint lansara32 = b.ReadUInt32();
            uint reservedWord = b.ReadUInt32();
            if (reservedWord != 0U)
            {
                throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11560));
            }
            int headerSize = b.ReadInt32();
            Header = new UffHeaderSection { HdrSectionSize = headerSize };
            Header.DeSerialize(b);
            int sectionCount = (int)Header.SectionCountInFile;
            bool lansaraError = lansara32 != Header.Lansara;
            Sections = ReadSections(sectionCount, b, ref lansaraError, noUncompress);
            return Sections;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UffTreeNode GetHeaderSectionNode()
        {
            // Throws InvalidCastException if the header's GetNode returns anything other than a
            // UffTreeNode.
            return (UffTreeNode)Header.GetNode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<UFFBase> ReadSections(int sectionCount, BinaryReader reader, ref bool lansaraError, bool noUncompress = false)
        {
            var sections = new List<UFFBase>();
            // Holds a copy of the top-level list taken when the outermost IF opens. Reading
            // returns to it when the last IF closes.
            List<UFFBase> outerSections = null;
            var ifStack = new Stack<UffIfSection>();
            // Tracks the compressed flag from the most recent NONUFFDATA_INFO record, for the
            // end-and-non-UFF-data section that may follow. It stays false if no such record came
            // first.
            bool nonUffDataCompressed = false;
            // Every record counts once, including IF and IF_END markers, so the header count must
            // cover them too.
            for (int index = 1; index < sectionCount; index++)
            {
                uint lansara = reader.ReadUInt32();
                var sectionType = (eUFFSectionType)reader.ReadInt32();
                // A static field overwritten for each record before the section is constructed.
                // Anything that reads UFFBase.sectionSize sees the size of the record currently
                // being read.
                UFFBase.sectionSize = reader.ReadUInt32();
                UFFBase section;
                switch (sectionType)
                {
                    case eUFFSectionType.UFFSEC_IF:
                    {
                        var ifSection = new UffIfSection();
                        ifSection.DeSerialize(reader);
                        sections.Add(ifSection);
                        // Only the outermost IF snapshots the outer list. Nested IFs just switch
                        // to their own sub-list, and the stack remembers the way back.
                        if (ifStack.Count == 0)
                            outerSections = new List<UFFBase>(sections);
                        // From here on, records are added to this IF's sub-section list until the
                        // matching IF_END.
                        sections = ifSection.GetSubSections();
                        ifStack.Push(ifSection);
                        // IF sections skip the common Lansara and add step below, so their checksum is
                        // never compared here.
                        continue;
                    }
                    case eUFFSectionType.UFFSEC_IF_END:
                    {
                        // An IF_END with no open IF stops the load with an exception.
                        if (ifStack.Count == 0)
                            throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11614));
                        var openIfSection = ifStack.Pop();
                        var ifEndSection = new UffIfEndSection(0U);
                        ifEndSection.DeSerialize(reader);
                        // The end marker must carry the same id as the innermost open IF.
                        // Mismatched or crossed blocks abort the load.
                        if (openIfSection.IfSectionId != ifEndSection.IfSectionId)
                            throw new Exception(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11698));
                        // Resumes adding to the enclosing IF's sub-list or, once no IF is open, to
                        // the outer copy.
                        if (ifStack.Count > 0)
                            sections = ifStack.Peek().GetSubSections();
                        else
                            sections = outerSections;
                        continue;
                    }
                    // Each known type code maps to one section class, whose DeSerialize then reads
                    // the record body.
                    case eUFFSectionType.UFFSEC_PARAMETER_STORE:
                        section = new UffParameterStoreSection(0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_MAX:
                        section = new UffParameterMaxSection(0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_MIN:
                        section = new UffParameterMinSection(0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_REMOVE_SEL:
                        section = new UffParameterRemoveSel(0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_ATTRIBUTE:
                        section = new UffSetParameterAttribute(SetParAttributeType.GroupHideProdDiff, 0, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_GROUP_CREATE:
                        section = new UffParGroupCreate(0, 0, 0, false, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_DISCLIST:
                        section = new UffParameterDisclist(0, 0, eEntryType.Type_uint32, 0);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMETER_DISCLIST_SHARED:
                        section = new UffParameterDiscListShared();
                        break;
                    case eUFFSectionType.UFFSEC_PAR_FLAG:
                        section = new UffParFlag(FlagAttribute.group_unset_hd_menu);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_CREATE:
                        section = new UffParCreate(0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_PRECREATE:
                        section = new UffParPreCreate(0);
                        break;
                    case eUFFSectionType.UFFSEC_PAR_LIST_REMOVE:
                        section = new UffParListRemove(false);
                        break;
                    case eUFFSectionType.UFFSEC_VERSION_INTERFACE_CHECK:
                        section = new UffVersionInterfaceCheck();
                        break;
                    case eUFFSectionType.UFFSEC_VERSION_INTERFACE_DATA:
                        // The only section here that receives the record size directly through its
                        // constructor.
                        section = new UffVersionInterfaceData(UFFBase.sectionSize);
                        break;
                    case eUFFSectionType.UFFSEC_FA_TIMELEVELS:
                        section = new UffFATimeLevels();
                        break;
                    case eUFFSectionType.UFFSEC_APPL_TIMELEVELS:
                        section = new UffApplTimeLevels();
                        break;
                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_VERSION:
                        section = new UffSafetyParamVersion(0, new DateTime(0L), 0, "");
                        break;
                    case eUFFSectionType.UFFSEC_FDATA_ITEMS:
                        section = new UffFDataItems();
                        break;
                    case eUFFSectionType.UFFSEC_PAR_TO_APPLVAR_MAPPING:
                        section = new UffParToApplVarMapping();
                        break;
                    case eUFFSectionType.UFFSEC_APPL_CODE:
                        section = new UffApplCode(0, 0, 0, 0, new int[1]);
                        break;
                    case eUFFSectionType.UFFSEC_APPL_LIB_DATA:
                        section = new UffApplLibData();
                        break;
                    case eUFFSectionType.UFFSEC_APPL_EVNT_CREATE:
                        section = new UffApplEvntCreate(0);
                        break;
                    case eUFFSectionType.UFFSEC_APPL_INFO:
                        section = new UffAppInfo(ApplType.normal, 0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_IF_BREAK_EXECUTION:
                        section = new UffIfBreakExecution(0, 0, CompFunc.EQUAL, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_BREAK_EXECUTION:
                        section = new UffBreakSection();
                        break;
                    case eUFFSectionType.UFFSEC_RESTORE_REPORT:
                        section = new UffRestoreReport();
                        break;
                    case eUFFSectionType.UFFSEC_PAR_VISIBILITY_SET:
                        section = new UffParVisibilitySet(UffParVisibilitySet.FileLevel.FirmwareFile, UffParVisibilitySet.FileApplicationType.MacroFile);
                        break;
                    case eUFFSectionType.UFFSEC_PARAMFILE_PAGE:
                        section = new UffParamFilePage();
                        break;
                    case eUFFSectionType.UFFSEC_UFF_VERSION:
                        section = new UffVersion();
                        break;
                    case eUFFSectionType.UFFSEC_ABS_MEMORY:
                        section = new UffAbsMemory();
                        break;
                    case eUFFSectionType.UFFSEC_START_CRYPT:
                        section = new UffStartCrypt();
                        break;
                    case eUFFSectionType.UFFSEC_END_CRYPT:
                        section = new UffEndCrypt();
                        break;
                    case eUFFSectionType.UFFSEC_UFFEND_AND_GET_NONUFFDATA_FILEPOINTER:
                        // Receives the compressed flag from the latest NONUFFDATA_INFO read
                        // earlier in the stream, so that record's position before this one
                        // matters.
                        section = new UffEndAndNonUffData(nonUffDataCompressed, noUncompress);
                        break;
                    case eUFFSectionType.UFFSEC_NONUFFDATA_INFO:
                        section = new UffNonUffDataInfo();
                        break;
                    case eUFFSectionType.UFFSEC_GENERIC_CONTAINER:
                        section = new UffGenericDataContainer();
                        break;
                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_STORE:
                        section = new UffSafetyParamStoreSection(0U, 0U);
                        break;
                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_FLAG:
                        section = new UffSafetyParFlag(FlagAttribute.group_unset_hd_menu);
                        break;
                    case eUFFSectionType.UFFSEC_SAFETY_PARAM_CREATE:
                        section = new UffSafetyParCreate(0);
                        break;
                    default:
                        // An unknown type code stops the whole load, and the exception message
                        // includes the code value.
                        throw new NotImplementedException(btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11766) + sectionType + btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(11820));
                }
                // The stored checksum is set first. DeSerialize may then recompute Lansara from the
                // bytes it reads, and any mismatch marks the load as corrupt without stopping it.
                section.Lansara = lansara;
                section.DeSerialize(reader);
                sections.Add(section);
                if (sectionType == eUFFSectionType.UFFSEC_NONUFFDATA_INFO)
                    nonUffDataCompressed = (section as UffNonUffDataInfo).NonUffDataCompressed;
                if (lansara != section.Lansara)
                    lansaraError = true;
            }
            return sections;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Serialize(Stream str)
        {
            // Starts at 1 to count the header. For example, three sections each reporting a
            // SectionCount of 1 give a header count of 4, which the reader turns back into three
            // records.
            uint sectionCount = 1U;
            foreach (UFFBase section in Sections)
            {
                sectionCount += section.SectionCount;
            }
            // Built from the computed count instead of reusing Header, so the count always matches
            // the current Sections list.
            var header = new UffHeaderSection(sectionCount);
            var w = new BinaryWriter(str);
            header.Serialize(w);
            foreach (UFFBase section in Sections)
                section.Serialize(w);
        }
    }
}
