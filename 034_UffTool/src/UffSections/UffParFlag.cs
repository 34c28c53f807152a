/*
 * Holds a flag section that marks either a set of groups or a set of parameters within one group
 * with an attribute, and packs that set into a bitmap of 32-bit words. Attributes up to 63 make a
 * group section and higher ones a parameter section, and each Add method accepts ids only for the
 * matching kind. SetBaseData, run by both Serialize and DeSerialize, sizes the bitmap with
 * GetDataWordsCount and fills ClientData with a header word followed by the bitmap words.
 * DeSerialize decodes the header and bitmap back into the id lists, and the node members render
 * those lists as text or as a tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    /// <summary>
    /// Кастомный атрибут перечисления.
    /// </summary>
    public class UffParFlag : UFFBase
    {
        /// <summary>
        /// Chains to the other constructor first, so the lists exist before the group is added.
        /// </summary>
        public UffParFlag(FlagAttribute attribute, byte group) : this(attribute)
        {
            // In a parameter section this is the single group whose parameters the bits address.
            // AddGroup refuses that kind, so this constructor or DeSerialize is the only way such
            // a section gets its group.
            GroupIds.Add(group);
        }

        /// <summary>
        /// A section built here has no group yet. SetBaseData calls GroupIds.Min(), which throws on
        /// an empty list, so at least one group must be present before serializing.
        /// </summary>
        public UffParFlag(FlagAttribute attribute)
        {
            sectionType = eUFFSectionType.UFFSEC_PAR_FLAG;
            Attribute = attribute;
            GroupIds = new List<byte>();
            ParamIds = new List<byte>();
            // Attributes up to 63 act on groups, higher ones on the parameters of one group.
            FlagSectType = (byte)attribute <= 63 ? flagSectType.group_attr : flagSectType.par_attr;
        }

        /// <summary>
        /// Тип секции.
        /// </summary>
        public enum flagSectType { group_attr, par_attr }

        /// <summary>
        /// Группы/Переменные устройства.
        /// </summary>
        public FlagAttribute Attribute
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Идентификаторы групп.
        /// </summary>
        public List<byte> GroupIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Идентификаторы переменных.
        /// </summary>
        public List<byte> ParamIds
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        /// <summary>
        /// Тип секции.
        /// </summary>
        public flagSectType FlagSectType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get; [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        #region Public methods

        /// <summary>
        /// Добавление группы.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddGroup(byte bitToSet)
        {
            // Duplicates are not checked: a repeated id is stored twice but sets the same bit, so
            // it comes back once after a round trip.
            if (FlagSectType != flagSectType.group_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            GroupIds.Add(bitToSet);
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Добавление переменной.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddParam(byte bitToSet)
        {
            if (FlagSectType != flagSectType.par_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            ParamIds.Add(bitToSet);
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Добавление переменных.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddParams(IEnumerable<byte> bitsToSet)
        {
            if (FlagSectType != flagSectType.par_attr)
                return eUffSecRetVal.incorrect_flag_section_type;

            // No range check happens here. Ids only meet the bitmap in SetBaseData, where
            // parameter id n sets bit n - 1.
            ParamIds.AddRange(bitsToSet);
            return eUffSecRetVal.Ok;
        }

        /// <summary>
        /// Внесение необходимых данных в секцию и расчет поля размер секции.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetBaseData()
        {
            // Header word layout: bits 0–7 hold the attribute, bits 8–15 the lowest group id and
            // bits 16–23 the word count, with bits 24–31 left zero.
            int wordsCount = GetDataWordsCount();
            ClientData = new uint[1 + wordsCount];
            // The double cast keeps only the low 8 bits of the attribute value.
            ClientData[0] = (byte)(int)Attribute;

            int firstGroup = GroupIds.Min();
            // In a parameter section this is the section's own group id. In a group section it is
            // the offset that bit 0 of the bitmap stands for.
            ClientData[0] |= (uint)(firstGroup << 8);
            ClientData[0] |= (uint)(wordsCount << 16);

            BitArray bits = new BitArray(wordsCount * 32);
            if (FlagSectType == flagSectType.group_attr)
            {
                // Bits are relative to the lowest group. For example, groups 5, 7 and 40 set bits
                // 0, 2 and 35, and a count of 2 words gives 64 bits of room.
                int minGroup = GroupIds.Min();
                foreach (byte groupId in GroupIds)
                    bits.Set(groupId - minGroup, true);
            }
            else
            {
                // Parameter ids are 1-based, so id 1 sets bit 0 and id 33 sets bit 32, in the
                // second word.
                foreach (byte paramId in ParamIds)
                    bits.Set(paramId - 1, true);
            }

            int[] words = new int[wordsCount];
            // BitArray.CopyTo places bit 0 in the least significant bit of words[0], and each
            // later run of 32 bits goes to the next word.
            bits.CopyTo(words, 0);

            uint[] data = new uint[wordsCount];
            int dataIndex = 0;
            for (int i = 0; i < words.Length; i++)
            {
                // Converting to bytes and back with the same BitConverter reinterprets each int as
                // a uint with identical bits.
                byte[] wordBytes = BitConverter.GetBytes(words[i]);
                data[dataIndex++] = BitConverter.ToUInt32(wordBytes, 0);
            }

            int clientIndex = 1;
            for (int i = 0; i < data.Length; i++)
                ClientData[clientIndex++] = data[i];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt on every write, so it always reflects the lists as they are at
            // that moment.
            SetBaseData();
            base.Serialize(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            // The four bytes are read in the same order as the header fields SetBaseData packs:
            // attribute, first id, word count, then an unused byte.
            byte attribute = reader.ReadByte();
            Attribute = (FlagAttribute)attribute;
            byte firstId = reader.ReadByte();
            byte wordsCount = reader.ReadByte();
            reader.ReadByte();

            int[] words = new int[wordsCount];
            for (int i = 0; i < wordsCount; i++)
                words[i] = reader.ReadInt32();

            // new BitArray(int[]) reverses the CopyTo mapping, so enumeration yields wordsCount *
            // 32 bits starting with the low bit of the first word.
            BitArray bits = new BitArray(words);
            byte itemId = 0;

            // Uses the same 63 threshold as the constructor to choose the section kind.
            if (attribute <= 63)
            {
                if (GroupIds == null)
                    GroupIds = new List<byte>();
                FlagSectType = flagSectType.group_attr;

                // Bit i stands for group firstId + i, which mirrors the minGroup offset used when
                // encoding.
                itemId = firstId;
                foreach (bool isSet in bits)
                {
                    if (isSet)
                        GroupIds.Add(itemId);
                    itemId++;
                }
            }
            else
            {
                if (ParamIds == null)
                    ParamIds = new List<byte>();
                FlagSectType = flagSectType.par_attr;
                // In a parameter section the header's id byte is the owning group, not a bitmap
                // offset.
                GroupIds.Add(firstId);

                // Starts at 1 to undo the paramId - 1 shift used when encoding.
                itemId = 1;
                foreach (bool isSet in bits)
                {
                    if (isSet)
                        ParamIds.Add(itemId);
                    itemId++;
                }
            }

            // Rebuilds ClientData from the decoded lists before the base class continues reading.
            SetBaseData();
            base.DeSerialize(reader);
        }

        /// <summary>
        /// Shows the section type enum name, which the constructor sets to UFFSEC_PAR_FLAG.
        /// </summary>
        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sectionType.ToString(); }
        }

        public override string NodeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Every id is followed by a newline, so "Params: " begins on its own line after
                // the last group.
                string[] parts = new string[6];
                parts[0] = GetHeaderText();
                parts[1] = Environment.NewLine;
                parts[2] = "Groups: ";
                parts[3] = GetGroupsText();
                parts[4] = "Params: ";
                parts[5] = GetParamsText();
                return string.Concat(parts);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode()
        {
            // The root holds the header node, then either a Groups branch or the owning group plus
            // a Params branch.
            UffTreeNode node = new UffTreeNode(NodeName, "");
            UffTreeNode child = new UffTreeNode(GetHeaderText(), "");
            node.AddChildNode(child);

            if (FlagSectType == flagSectType.group_attr)
            {
                child = new UffTreeNode("Groups", "");
                child.AddChildNode(new UffTreeNode(GetGroupsText(), ""));
                node.AddChildNode(child);
            }
            else
            {
                // GroupIds must contain at least one entry here, or indexing throws.
                string groupText = "Group: " + GroupIds[0].ToString();
                child = new UffTreeNode(groupText, "");
                node.AddChildNode(child);

                child = new UffTreeNode("Params", "");
                child.AddChildNode(new UffTreeNode(GetParamsText(), ""));
                node.AddChildNode(child);
            }

            return node;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Расчет количества слов данных секции.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private byte GetDataWordsCount()
        {
            uint maxId, minId;
            byte result;
            byte count = 1;

            try
            {
                if (FlagSectType == flagSectType.group_attr)
                {
                    maxId = GroupIds.Max();
                    minId = GroupIds.Min();

                    // A single group always fits in one word, at bit 0.
                    if (GroupIds.Count == 1)
                    {
                        result = 1;
                    }
                    else if (maxId - minId < 32u)
                    {
                        // Bits are offset by the lowest id, so any span under 32 fits in one word.
                        result = count;
                    }
                    else
                    {
                        // For a wider span, the count comes from the highest id: id / 32, plus 1
                        // for a remainder or a lowest id of 0. For example, a highest id of 70
                        // gives 70 / 32 = 2, plus 1 for the remainder, so 3 words.
                        count = (byte)(maxId / 32u);
                        // For example, groups 0 and 32 give 32 / 32 = 1, plus 1 because the lowest
                        // id is 0, so 2 words for bits 0 and 32.
                        if (maxId % 32u != 0u || minId == 0u)
                            count++;
                        result = count;
                    }
                }
                else
                {
                    maxId = ParamIds.Max();
                    minId = ParamIds.Min();

                    // A lone parameter from 1 to 32 lands in bits 0–31 of one word.
                    if (ParamIds.Count == 1 && maxId <= 32u && minId <= 32u)
                    {
                        result = 1;
                    }
                    else
                    {
                        // For example, parameters 1 and 33 give 33 / 32 = 1, plus 1 for the
                        // remainder, so 2 words.
                        count = (byte)(maxId / 32u);
                        if (maxId % 32u != 0u)
                            count++;
                        result = count;
                    }
                }
            }
            catch (Exception e)
            {
                // Covers failures such as Min or Max on an empty list, and keeps the inner
                // message.
                throw new Exception("Section size calculation error: " + Environment.NewLine + e.Message);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetHeaderText()
        {
            object[] parts = new object[5];
            parts[0] = "Attribute: ";
            parts[1] = Attribute;
            parts[2] = Environment.NewLine;
            parts[3] = "Section type: ";
            parts[4] = FlagSectType;
            return string.Concat(parts);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetGroupsText()
        {
            // An empty list yields an empty string, and every id is followed by a newline.
            return GroupIds.Aggregate("", (text, id) => text + id + Environment.NewLine);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetParamsText()
        {
            return ParamIds.Aggregate("", (text, id) => text + id + Environment.NewLine);
        }

        #endregion
    }
}
