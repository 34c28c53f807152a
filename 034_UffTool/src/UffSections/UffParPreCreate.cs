/*
 * Holds a client-tagged list of predefined element entries and turns it into packed 32-bit words,
 * a tree-view node and size macro text. Each entry is a type with two 16-bit data values and a
 * count. Callers fill the list through the Add methods. Each add either merges into an existing
 * entry with the same type and both data values, or appends a new entry while word capacity
 * remains. Serialize and DeSerialize both rebuild ClientData through SetBaseData before handing
 * off to the base class, so the packed words follow the current Elements list. GetSizeAllocMacros
 * is static and works from any element list plus a list-entry total.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UffTool.Properties;

namespace UffTool.UffSections
{
    public class UffParPreCreate : UFFBase
    {
        public UffParPreCreate(ushort clientId)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_PRECREATE;
            ClientId = clientId;
            Elements = new List<PreDefElem>();
            // The first word holds the element count and the client id.
            headSize = 1;
        }

        /// <summary>
        /// Counts the 32-bit words ClientData needs: one head word plus two per distinct entry, so
        /// three entries give 7.
        /// </summary>
        private int headSize;
        private string nodeInfo;
        /// <summary>
        /// Running sum of the listEntries passed to AddElement, including calls that merge or fail
        /// for lack of room.
        /// </summary>
        private int totalListElementCount;
        private ushort sId;
        private ushort sElemCountTotal;
        private List<PreDefElem> elements;

        public class PreDefElem
        {
            public eElementType ElementType;
            public ushort ElemData;
            public ushort ElemData2;
            public ushort Elems;
        }

        public ushort ClientId
        {
            get
            {
                return sId;
            }
            set
            {
                sId = value;
            }
        }

        public ushort ElemCountTotal
        {
            get
            {
                return sElemCountTotal;
            }
            private set
            {
                sElemCountTotal = value;
            }
        }

        public List<PreDefElem> Elements
        {
            get
            {
                return elements;
            }
            private set
            {
                elements = value;
            }
        }

        public int ListEntryCount
        {
            get { return totalListElementCount; }
        }

        /// <summary>
        /// Packs each 16-bit pair into one word, low half first. The head word is count |
        /// clientId&lt;&lt;16, and each entry gives type | ElemData&lt;&lt;16 then Elems |
        /// ElemData2&lt;&lt;16. The array length comes from headSize, which must equal 1 + 2 ×
        /// Elements.Count for the loop to stay in bounds.
        /// </summary>
        public void SetBaseData()
        {
            ClientData = new uint[headSize];
            int i = 0;
            ClientData[i] = ElemCountTotal;
            // The postfix i++ writes index 0 and then moves i to 1, so each pair of statements
            // fills exactly one word.
            ClientData[i++] |= ((uint)ClientId) << 16;
            foreach (PreDefElem current in Elements)
            {
                ClientData[i] = (ushort)current.ElementType;
                ClientData[i++] |= ((uint)current.ElemData) << 16;
                ClientData[i] = current.Elems;
                ClientData[i++] |= ((uint)current.ElemData2) << 16;
            }
        }

        public override void Serialize(BinaryWriter writer)
        {
            // Rebuilding here makes elements added since the last pack appear in the written data.
            SetBaseData();
            base.Serialize(writer);
        }

        /// <summary>
        /// Reads the 16-bit halves in the same order SetBaseData packs them. This matches the word
        /// layout because BinaryReader reads little-endian, low half first.
        /// </summary>
        public override void DeSerialize(BinaryReader reader)
        {
            ElemCountTotal = reader.ReadUInt16();
            ClientId = reader.ReadUInt16();
            for (int elementIndex = 0; elementIndex < ElemCountTotal; elementIndex++)
            {
                PreDefElem item = new PreDefElem();
                item.ElementType = (eElementType)reader.ReadUInt16();
                item.ElemData = reader.ReadUInt16();
                item.Elems = reader.ReadUInt16();
                item.ElemData2 = reader.ReadUInt16();
                Elements.Add(item);
                // Keeps headSize at two words per entry so the SetBaseData call below sizes
                // ClientData to fit; this relies on the section starting empty with headSize 1.
                headSize += 2;
            }
            SetBaseData();
            base.DeSerialize(reader);
            this.UpdateNodeInfo();
        }

        /// <summary>
        /// Concatenates four labelled lines per entry; nodeInfo stays null until this runs from
        /// DeSerialize or GetNode.
        /// </summary>
        private void UpdateNodeInfo()
        {
            this.nodeInfo = "";

            foreach (PreDefElem elem in this.Elements)
            {
                this.nodeInfo += $"{Environment.NewLine}ElemDataType: {elem.ElementType}{Environment.NewLine}Data: {elem.ElemData}{Environment.NewLine}Elems: {elem.Elems}{Environment.NewLine}Data2: {elem.ElemData2}";
            }
        }

        public override string NodeName
        {
            get
            {
                return $"{this.sectionType.ToString()}_ClientID_{this.ClientId}_ElemCnt_{this.ElemCountTotal}";
            }
        }

        public override string NodeInfo
        {
            get { return this.nodeInfo; }
        }

        public override UffTreeNode GetNode()
        {
            // Refreshes the text first so entries added through the Add methods show in the node.
            this.UpdateNodeInfo();
            UffTreeNode theNode = new UffTreeNode(NodeName, "");
            UffTreeNode infoNode = new UffTreeNode("", NodeInfo);
            theNode.AddChildNode(infoNode);
            return theNode;
        }

        /// <summary>
        /// Each new entry takes two words and the total is capped at 497. Starting from headSize 1
        /// this allows 248 entries, the last one raising headSize from 495 to 497. After that, 497
        /// - 497 = 0 fails the check.
        /// </summary>
        private bool IncrementElemCount()
        {
            if (497 - this.headSize < 2)
            {
                return false;
            }
            headSize += 2;
            this.ElemCountTotal += 1;
            return true;
        }

        public eUffSecRetVal AddReset()
        {
            return this.AddElement(eElementType.Reset, 0, 1, 0, 0);
        }

        public eUffSecRetVal AddReady()
        {
            return this.AddElement(eElementType.Ready, 0, 1, 0, 0);
        }

        public eUffSecRetVal AddGroup(ushort parCount)
        {
            return this.AddElement(eElementType.Group, parCount, 1, 0, 0);
        }

        public eUffSecRetVal AddList16(ushort itemCount, ushort parCount)
        {
            return this.AddElement(eElementType.List16, itemCount, 1, parCount, 0);
        }

        public eUffSecRetVal AddList32(ushort itemCount, ushort parCount)
        {
            return this.AddElement(eElementType.List32, itemCount, 1, parCount, 0);
        }

        public eUffSecRetVal AddParameter(eElementType parameterType, ushort parCount, bool hasExternalVariable, ushort listEntries = 0)
        {
            // ElemData records only whether the parameter has an external variable (0) or not (1),
            // and parCount becomes the entry's count. As a result, internal and external
            // parameters of one type stay separate entries.
            return this.AddElement(parameterType, hasExternalVariable ? ((ushort)0) : ((ushort)1), parCount, 0, listEntries);
        }

        /// <summary>
        /// Entries are keyed by type, ElemData and ElemData2. A match only grows its Elems and uses
        /// no new words, so it succeeds even when the section is full. Elems is a ushort, so a
        /// large sum wraps in an unchecked context.
        /// </summary>
        public eUffSecRetVal AddElement(eElementType elemType, ushort elemData = 0, ushort elemCount = 1, ushort elemData2 = 0, ushort listEntries = 0)
        {
            // Added before the merge and capacity checks, so it grows even when the call returns
            // SectionFull.
            this.totalListElementCount += listEntries;
            IEnumerable<PreDefElem> source;
            source = from e in this.Elements
                     where e.ElementType.Equals(elemType) && e.ElemData.Equals(elemData) && e.ElemData2.Equals(elemData2)
                     select e;
            if (source.Count<PreDefElem>() > 0)
            {
                PreDefElem local2 = source.FirstOrDefault<PreDefElem>();
                local2.Elems += elemCount;
                return eUffSecRetVal.Ok;
            }
            if (!this.IncrementElemCount())
            {
                return eUffSecRetVal.SectionFull;
            }
            PreDefElem item = new PreDefElem
            {
                ElementType = elemType,
                ElemData = elemData,
                Elems = elemCount,
                ElemData2 = elemData2
            };
            this.Elements.Add(item);
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Emits one macro line per distinct element type, filling TYPE, ELEMS and SIZE in the
        /// resource template, then optional total lines. ELEMS is always the summed Elems; SIZE
        /// depends on the type.
        /// </summary>
        public static List<string> GetSizeAllocMacros(List<PreDefElem> elements, int totalListElementCount)
        {
            List<string> sizeDefs = new List<string>();
            int parListSize = 0;
            foreach (eElementType type in (from b in elements select b.ElementType).Distinct<eElementType>())
            {
                IEnumerable<PreDefElem> source = from b in elements
                                                 where b.ElementType.Equals(type)
                                                 select b;
                // elemsSum is the element count summed over all entries of this type; elemDataSum is the
                // summed ElemData.
                int elemsSum = source.Sum<PreDefElem>(b => b.Elems);
                int elemDataSum = source.Sum<PreDefElem>(b => b.ElemData);
                switch (type)
                {
                    case eElementType.List16:
                    case eElementType.List32:
                    case eElementType.ListFw:
                        {
                            // For lists ElemData is the item count. Entries of 4 items ×2 and 3
                            // items ×1 give ELEMS 3 and SIZE 4×2 + 3×1 = 11. The type name here
                            // comes from ToString, not GetTypeName.
                            int listSize = source.Sum<PreDefElem>(b => b.Elems * b.ElemData);
                            sizeDefs.Add(Resources.SizeAllocMacroDefList.Replace("TYPE", type.ToString().ToUpper()).Replace("ELEMS", elemsSum.ToString()).Replace("SIZE", listSize.ToString()));
                            continue;
                        }
                    case eElementType.VirtualReal:
                    case eElementType.VirtualReal16:
                    case eElementType.VirtualRealC:
                    case eElementType.GenInt:
                    case eElementType.GenIntC:
                    case eElementType.PackedBool:
                    case eElementType.ValuePtr:
                    case eElementType.BitPtr:
                    case eElementType.Raw32:
                    case eElementType.Raw16:
                    case eElementType.FloatingPoint:
                    case eElementType.FloatingPointC:
                    case eElementType.Par16Bit:
                    case eElementType.Par16BitC:
                    case eElementType.StringId:
                    case eElementType.StringPtr:
                        {
                            // Since AddParameter sets ElemData to 1 or 0, SIZE counts only
                            // parameters without an external variable. For example, 3 internal
                            // plus 2 external give ELEMS 5 and SIZE 3.
                            int size = source.Sum<PreDefElem>(b => b.Elems * b.ElemData);
                            sizeDefs.Add(Resources.SizeAllocMacroDefList.Replace("TYPE", Extensions.GetTypeName(type).ToUpper()).Replace("ELEMS", elemsSum.ToString()).Replace("SIZE", size.ToString()));
                            continue;
                        }
                    case eElementType.Group:
                        {
                            // A group of 5 parameters added twice merges into one entry with
                            // ElemData 5 and Elems 2. That gives ELEMS 2, SIZE 5, and adds 10 to
                            // the parameter list total.
                            parListSize += source.Sum<PreDefElem>(b => b.Elems * b.ElemData);
                            sizeDefs.Add(Resources.SizeAllocMacroDefList.Replace("TYPE", Extensions.GetTypeName(type).ToUpper()).Replace("ELEMS", elemsSum.ToString()).Replace("SIZE", elemDataSum.ToString()));
                            continue;
                        }
                }
                // Types not handled above, such as Reset and Ready, use the summed ElemData as
                // SIZE.
                sizeDefs.Add(Resources.SizeAllocMacroDefList.Replace("TYPE", Extensions.GetTypeName(type).ToUpper()).Replace("ELEMS", elemsSum.ToString()).Replace("SIZE", elemDataSum.ToString()));
            }
            // The extra total lines appear only when positive, so a section with no groups or list
            // entries gets none.
            if (parListSize > 0)
            {
                sizeDefs.Add(Resources.ParListSize.Replace("VALUE", parListSize.ToString()));
            }
            if (totalListElementCount > 0)
            {
                sizeDefs.Add(Resources.TotalListElements.Replace("VALUE", totalListElementCount.ToString()));
            }
            return sizeDefs;
        }

        /// <summary>
        /// Returns the same list instance as Elements, so changes to entries made through it are
        /// seen by later packing.
        /// </summary>
        public List<PreDefElem> ElementData
        {
            get { return Elements; }
        }
    }
}
