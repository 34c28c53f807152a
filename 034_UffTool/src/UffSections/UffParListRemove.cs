using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace UffTool.UffSections {
    /// <summary>
    /// A section of attach/detach groups. Each group is kept twice: as packed words in elmtList,
    /// which is written out, and as ListRemoveElement objects, which are shown in the tree.
    /// AddVerify keeps these two in step.
    /// </summary>
    public class UffParListRemove : UFFBase {
        public UffParListRemove(bool stopIfError)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_LIST_REMOVE;
            StopIfError = stopIfError;
        }

        private string nodeInfo;

        private int actByteLength = 0;

        private List<uint> elmtList = new List<uint>();

        public List<ListRemoveElement> ListRemoveElements = new List<ListRemoveElement>();

        private ushort itemCount = 0;

        private bool _stopIfError = false;
        public bool StopIfError {
            get { return _stopIfError; }
            set { _stopIfError = value; }
        }

        /// <summary>
        /// Add a parameter removed from the list.
        /// </summary>
        /// <param name="operation">operation to perform: atach or detach.</param>
        /// <param name="checkValueFmt">check if value format are equal or not, attaches or detaches the param only if equal.</param>
        /// <param name="parIdx">parameter index (MSB) in the group.</param>
        /// <param name="source">parameter group source (LSB).</param>
        /// <param name="dataType">data type of parameters in this group.</param>
        /// <param name="valueFmtInfo">value format info.</param>
        /// <param name="elements">list of element to attach or detach.</param>
        /// <returns>Ok or full.</returns>
        /// <exception cref="ArgumentNullException">if elements is null</exception>
        /// <exception cref="ArgumentOutOfRangeException">if elements is too long</exception>
        public eUffSecRetVal AddList(eOperation operation, bool checkValueFmt,
            ushort parIdx, byte source, eDataType dataType,
            uint valueFmtInfo, List<uint> elements) {
            if (elements == null) {
                throw new System.ArgumentNullException("uff parameter list remove.",
                    "list of elements to add can't be nul.");
            }
            if (AddVerify(false, operation, checkValueFmt,
                parIdx, source, dataType, valueFmtInfo, elements)) {
                ListRemoveElement e = new ListRemoveElement(operation, checkValueFmt,
                    parIdx, source, dataType, valueFmtInfo, elements);
                // The element is added only after AddVerify has succeeded, so a full section
                // leaves both lists unchanged.
                this.ListRemoveElements.Add(e);
                return eUffSecRetVal.Ok;
            }
            return eUffSecRetVal.SectionFull;
        }

        private bool AddVerify(bool isDeserializing,
            eOperation operation, bool checkValueFmt,
            ushort parIdx, byte source, eDataType dataType,
            uint valueFmtInfo, List<uint> elements) {
            // as not thight verification is performed in class constructor, need to check the exception here:

            ushort serialLength;
            try {
                // The cast to ushort is unchecked, so a count above 65535 wraps silently instead
                // of throwing; in practice this try never catches anything.
                serialLength = (ushort)(elements.Count);
            } catch (Exception) {
                throw new ArgumentOutOfRangeException("uff parameter list remove.",
                    "Too many elments in the list to attach/detach.");
            }


            // check empty space: 3 header words plus one word per element
            int requiredLength = 3 + serialLength;
            // The limit of 497 is counted in 32-bit words, and actByteLength holds words despite
            // its name. One word is reserved for the count/stop-if-error header that SetBaseData
            // writes. For example, a group with 10 elements needs 13 words.
            int spaceAvail = 497 - actByteLength;
            if (spaceAvail >= requiredLength) {
                uint i32 = (uint)serialLength;
                // Word 0 of a group has the element count in bits 0-15, the operation in bits
                // 16-23 and the check flag in bit 24. The operation is cast through ushort, so a
                // value above 255 would spill into bit 24.
                i32 |= (uint)(((ushort)operation) << 16);
                i32 |= (uint)((checkValueFmt ? 1 : 0) << 24);
                i32 |= 0x00; // Pad
                elmtList.Add(i32);
                // Word 1 has parIdx in bits 0-15, the source in bits 16-23 and the data type in
                // bits 24-31.
                i32 = (ushort)parIdx;
                i32 |= (uint)source << 16;
                i32 |= (uint)dataType << 24;
                elmtList.Add(i32);
                elmtList.Add(valueFmtInfo);
                foreach (uint val in elements) {
                    elmtList.Add(val);
                }
                actByteLength += requiredLength;
                // During deserialization itemCount already holds the count read from the stream,
                // so it must not be incremented again.
                if (isDeserializing == false) {
                    this.itemCount++;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Set the state info of the UffSecParList node
        /// </summary>
        public override string NodeInfo {
            get { return nodeInfo; }
        }

        /// <summary>
        /// Set the NodeName property
        /// </summary>
        public override string NodeName {
            get { return sectionType + ", no " + itemCount + ", stop if error: " + StopIfError; }
        }

        public void SetBaseData() {
            // The array holds one header word followed by the elmtList words, so its length is
            // actByteLength + 1.
            ClientData = new uint[actByteLength + 1];
            int idx = 0;

            // item count
            ClientData[idx] = itemCount;
            // stop if error
            ClientData[idx] |= (uint)((StopIfError ? 1 : 0) << 16);
            idx++;

            // write the rest items
            foreach (uint i in elmtList) {
                ClientData[idx++] = i;
            }
        }

        /// <summary>
        /// Serialize this object to the BinaryWriter
        /// </summary>
        public override void Serialize(BinaryWriter writer) {
            // ClientData is rebuilt from elmtList before each write, so it always matches the
            // current groups.
            SetBaseData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader) {
            //get record count:
            itemCount = reader.ReadUInt16();
            // The header word is read as two 16-bit halves: the count, then the flags, with
            // stop-if-error in bit 0. This mirrors the layout written by SetBaseData.
            short icount = reader.ReadInt16();
            int stopIfError = Globals.GetBits(icount, 0, 1);
            StopIfError = stopIfError == 1;

            // Groups are read back in the same order that AddVerify packed them, which rebuilds
            // elmtList and actByteLength. This assumes the section starts out empty.
            for (int groupNr = 0; groupNr < itemCount; groupNr++) {
                ListRemoveElement element = new ListRemoveElement();
                ushort elmtCount = reader.ReadUInt16();
                // deserialize the operation, see UFF documentation
                element.Operation = (eOperation)reader.ReadByte();
                byte checkValueFormats = reader.ReadByte();
                int checkValueFormat = Globals.GetBits(checkValueFormats, 0, 1);
                element.CheckValueFmt = checkValueFormat == 1;
                // deserialize ParIdx: parameter index (LSB) and group index (MSB)
                ushort parIdx = reader.ReadUInt16();
                // The tree shows the low byte of parIdx as the parameter and the high byte as the
                // group.
                element.ParamIndex = (byte)parIdx;
                element.GroupIndex = (byte)(parIdx >> 8);
                element.Source = reader.ReadByte();
                element.DataType = (eDataType)reader.ReadByte();
                element.ValueFmtInfo = reader.ReadUInt32();
                for (int i = 0; i < elmtCount; i++) {
                    element.Elements.Add(reader.ReadUInt32());
                }

                //check data
                if (
                    AddVerify(true, element.Operation, element.CheckValueFmt,
                    parIdx, element.Source, element.DataType,
                    element.ValueFmtInfo, element.Elements) == false) {
                    // A stream whose groups go beyond the 497-word limit is rejected here.
                    throw new SerializationException("Serialize failed in verification of deserialized " + sectionType);
                }

                //add finished element
                ListRemoveElement addedElement = new ListRemoveElement(element.Operation, element.CheckValueFmt,
                    parIdx, element.Source, element.DataType,
                    element.ValueFmtInfo, element.Elements
                    );
                this.ListRemoveElements.Add(addedElement);
            }

            // This rebuilds ClientData from the words that were just read, before the base class
            // reads its own part.
            SetBaseData();
            base.DeSerialize(reader);
        }

        public override UffTreeNode GetNode() {
            //init;
            bool first = false;

            UffTreeNode sectionNode = new UffTreeNode(NodeName, "");
            UffTreeNode parNode = null;

            foreach (ListRemoveElement e in ListRemoveElements) {
                parNode = new UffTreeNode("group " + e.GroupIndex + ", parameter " + e.ParamIndex, "");
                UffTreeNode infoNode = new UffTreeNode("", getNodeInfo(e, ref first));
                parNode.AddChildNode(infoNode);
                // The Elements node is added only when getNodeInfo reports at least one element.
                // An empty group shows only its info node.
                if (first) {
                    UffTreeNode childNode = new UffTreeNode("Elements: " + e.Elements.Count, "");
                    //  create a single list of added elements
                    childNode.AddChildNode("", catenateList(e.Elements));
                    parNode.AddChildNode(childNode);
                }
                sectionNode.AddChildNode(parNode);
            }
            return (sectionNode);
        }

        private static string getNodeInfo(ListRemoveElement e, ref bool hasAddedElements) {
            string res = "Operation: " + e.Operation + Environment.NewLine +
                "Check value format: " + e.CheckValueFmt + Environment.NewLine +
                "Source: " + e.Source + Environment.NewLine +
                "Data type: " + e.DataType + Environment.NewLine +
                "Value format info: " + e.ValueFmtInfo;

            // This overwrites the flag for every group, so it reflects only the group currently
            // being built.
            hasAddedElements = e.Elements.Count > 0;
            return res;
        }

        /// <summary>
        /// Create a single list of data in the ListRemoveElements.
        /// </summary>
        /// <param name="elements">elements to list.</param>
        /// <returns>the elements, one per line.</returns>
        static string catenateList(IEnumerable<uint> elements) {
            return elements.Aggregate<uint, string>("", (s, i) => s + i + Environment.NewLine);
        }
    }


}
