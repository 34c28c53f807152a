/*
 * Stores a tree of named values (unsigned, signed, float, string and nested lists) and converts it
 * to and from a binary form padded to four-byte words. On write, CreateClientData packs the tree
 * into a memory stream behind a two-byte tag, pads it and stores it as a uint array in ClientData
 * before base.Serialize runs. On read, the loop after base.DeSerialize reads tagged blocks from
 * the remaining bytes. Inside GenericData each record is a type tag, a key length, a data length,
 * the padded key and a payload, and nested lists recurse through their own streams.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UffTool.UffSections
{
    public class UffGenericDataContainer : UFFBase
    {
        /// <summary>
        /// Every new container starts with an empty GenericData. Serialize and DeSerialize cast
        /// Data to GenericData, so a replacement must be that class.
        /// </summary>
        public UffGenericDataContainer()
        {
            sectionType = eUFFSectionType.UFFSEC_GENERIC_CONTAINER;
            Data = new GenericData();
        }

        private IGenericData _data;
        public IGenericData Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public override void Serialize(BinaryWriter writer)
        {
            // This must come before base.Serialize so that ClientData reflects the current Data
            // when the base class writes.
            this.CreateClientData();
            base.Serialize(writer);
        }

        public override void DeSerialize(BinaryReader reader)
        {
            base.DeSerialize(reader);

            // The loop stops once four or fewer bytes remain. Each block opens with a two-byte
            // tag, and only tag 1 is accepted. GenericData.Derialize keeps reading the same reader
            // under the same limit, so one tag-1 block normally consumes all remaining records.
            while (reader.BaseStream.Position < reader.BaseStream.Length - 4)
            {
                ushort type = reader.ReadUInt16();
                switch (type)
                {
                    case (ushort)1:
                        (Data as GenericData).Derialize(reader);
                        break;
                    default:
                        throw new InvalidDataException("Invalid data container type: " + type);
                        
                }
            }
        }

        private void CreateClientData()
        {
            // Example: the tag (2 bytes) plus one U32 entry keyed "ab" (2+2+4 header, 4 key, 4
            // value) gives 18 bytes. That is padded to 20 and read back as five uints.
            List<uint> dataList = new List<uint>();
            MemoryStream ms = new MemoryStream();
            BinaryWriter binWriter = new BinaryWriter(ms);

            binWriter.Write((ushort)1);
            (Data as GenericData).Serialize(binWriter);

            // Zero padding makes the length a multiple of four, so the ReadUInt32 loop below ends
            // exactly at the stream end instead of hitting a partial word.
            while(binWriter.BaseStream.Length % 4 != 0)
            {
                binWriter.Write((byte)0);
            }

            // The stream is rewound to the start so the reader sees everything just written.
            binWriter.Flush();
            ms.Position = 0;
            BinaryReader binReader = new BinaryReader(ms);

            while (binReader.BaseStream.Position < binReader.BaseStream.Length)
            {
                dataList.Add(binReader.ReadUInt32());
            }

            this.ClientData = dataList.ToArray();
        }

        #region Virtuals
        public override string NodeName
        {
            get
            {
                 // The tree label is the section type's enum name, not anything taken from the
                 // data.
                 return sectionType.ToString();
            }
        }

        public override string NodeInfo
        {
             get 
             {
                 // Reads the backing field directly and shows the nested, indented text built by
                 // GenericData.ToString.
                 return _data.ToString();
             }
        }
        #endregion

        public class GenericData : IGenericData
        {
            /// <summary>
            /// There is one dictionary per value type, and a key is unique only within its own
            /// dictionary. The same key may therefore exist once as U32 and once as string.
            /// </summary>
            internal Dictionary<string, uint> u32Vals = new Dictionary<string, uint>();
            internal Dictionary<string, int> i32Vals = new Dictionary<string, int>();
            internal Dictionary<string, float> r32Vals = new Dictionary<string, float>();
            internal Dictionary<string, string> sVals = new Dictionary<string, string>();
            internal Dictionary<string, GenericData> listVals = new Dictionary<string, GenericData>();

            /// <summary>
            /// Duplicates throw ArgumentException instead of overwriting, so a stream that repeats
            /// a key within one type fails during Derialize.
            /// </summary>
            private void AddVal<T>(Dictionary<string, T> d, string Key, T VAL)
            {
                if (d.ContainsKey(Key))
                {
                    throw new ArgumentException("Key " + Key + " already exists with value " + d[Key]);
                }
                d.Add(Key, VAL);
            }

            /// <summary>
            /// A missing key throws ArgumentException instead of returning a default value.
            /// </summary>
            private T getVal<T>(Dictionary<string, T> d, string Key)
            {
                if(!d.ContainsKey(Key))
                {
                    throw new ArgumentException("Key " + Key + " not a valid key");
                }

                return d[Key];
            }

            /// <summary>
            /// The counter is static, so the indentation depth is shared by every instance.
            /// ToString raises and lowers it in pairs, so it is back at its starting value when a
            /// call returns.
            /// </summary>
            static private int spaceCounter = 0;

            public void AddFloatElement(string Key, float Value)
            {
                AddVal<float>(r32Vals, Key, Value);
            }

            public void AddI32Element(string Key, int Value)
            {
                AddVal<int>(i32Vals, Key, Value);
            }

            public void AddU32Element(string Key, uint Value)
            {
                AddVal<uint>(u32Vals, Key, Value);
            }

            public void AddStringElement(string Key, string Value)
            {
                AddVal<string>(sVals, Key, Value);
            }

            public IGenericData AddListElement(string Key)
            {
                // The child is stored first and the stored instance is returned, so the caller
                // fills the nested list in place.
                AddVal<GenericData>(listVals, Key, new GenericData());
                return listVals[Key];
            }

            public float GetFloatElement(string Key)
            {
                return getVal<float>(r32Vals, Key);
            }

            public int GetI32Element(string Key)
            {
                return getVal<int>(i32Vals, Key);
            }

            public uint GetU32Element(string Key)
            {
                return getVal<uint>(u32Vals, Key);
            }

            public string GetStringElement(string Key)
            {
                return getVal<string>(sVals, Key);
            }

            public IGenericData GetListElement(string Key)
            {
                return getVal<GenericData>(listVals, Key);
            }

            private void writeSpace(StringBuilder b)
            {
                for (int i = 0; i < spaceCounter; ++i)
                    b.Append("  ");
            }

            /// <summary>
            /// Sections appear in the fixed order U32, I32, R32, string, list, and empty sections
            /// are skipped. For a list at depth d, the heading is at d, each key at d+1, and the
            /// child's lines at d+2. AppendLine adds a blank line after each child.
            /// </summary>
            public override string ToString()
            {
                StringBuilder b;
                b = new StringBuilder();
                if (u32Vals.Count > 0)
                {
                    writeSpace(b);
                    b.AppendLine("U32 Values:");
                    spaceCounter++;
                    foreach (string s in u32Vals.Keys)
                    {
                        writeSpace(b);
                        b.AppendLine(s + " = " + u32Vals[s]);
                    }
                    spaceCounter--;
                }

                if (i32Vals.Count > 0)
                {
                    writeSpace(b);
                    b.AppendLine("I32 Values:");
                    spaceCounter++;
                    foreach (string s in i32Vals.Keys)
                    {
                        writeSpace(b);
                        b.AppendLine(s + " = " + i32Vals[s]);
                    }
                    spaceCounter--;
                }

                if (r32Vals.Count > 0)
                {
                    writeSpace(b);
                    b.AppendLine("R32 Vals:");
                    spaceCounter++;
                    foreach (string s in r32Vals.Keys)
                    {
                        writeSpace(b);
                        b.AppendLine(s + " = " + r32Vals[s]);
                    }
                    spaceCounter--;
                }

                if (sVals.Count > 0)
                {
                    writeSpace(b);
                    b.AppendLine("S Vals:");
                    spaceCounter++;
                    foreach (string s in sVals.Keys)
                    {
                        writeSpace(b);
                        b.AppendLine(s + " = " + sVals[s]);
                    }
                    spaceCounter--;
                }

                if (listVals.Count > 0)
                {
                    writeSpace(b);
                    b.AppendLine("List Vals:");
                    spaceCounter++;
                    foreach (string s in listVals.Keys)
                    {
                        writeSpace(b);
                        b.AppendLine(s + ":");
                        spaceCounter++;
                        b.AppendLine(listVals[s].ToString());
                        spaceCounter--;
                    }
                    spaceCounter--;
                }

                return b.ToString();
            }

            /// <summary>
            /// The length must be at least minLen and no more than the bytes left. For example, an
            /// I32 record with datalen 2 throws. All datalen bytes are consumed, though numeric
            /// cases read only the first four.
            /// </summary>
            private static byte[] readData(BinaryReader rd, int datalen, int minLen)
            {
                if (datalen < minLen || datalen > rd.BaseStream.Length - rd.BaseStream.Position)
                {
                    throw new InvalidDataException("Invalid data length: " + datalen);
                }
                return rd.ReadBytes(datalen);
            }

            /// <summary>
            /// Reads records until four or fewer bytes remain, in any type order. Each record is a
            /// ushort type, a ushort key length, an int data length, the key bytes and then datalen
            /// payload bytes.
            /// </summary>
            public void Derialize(BinaryReader rd)
            {
                IDataType keytype;
                ushort len;
                int datalen;
                string currKey = "";
                Byte[] data;

                IGenericData retVal;

                while (rd.BaseStream.Position < (rd.BaseStream.Length - 4))
                {
                    keytype = (IDataType)rd.ReadUInt16();
                    len = rd.ReadUInt16();
                    datalen = rd.ReadInt32();
                    // Trimming NUL characters removes the zero padding that Serialize_Aux adds to
                    // keys.
                    currKey = System.Text.Encoding.UTF8.GetString(rd.ReadBytes((int)len)).Trim(new char[] { (char)0 });

                    switch (keytype)
                    {
                        case IDataType.I32:
                            data = readData(rd, datalen, 4);
                            AddI32Element(currKey, BitConverter.ToInt32(data, 0));
                            break;
                        case IDataType.U32:
                            data = readData(rd, datalen, 4);
                            AddU32Element(currKey, BitConverter.ToUInt32(data, 0));
                            break;
                        case IDataType.FLOAT:
                            data = readData(rd, datalen, 4);
                            AddFloatElement(currKey, BitConverter.ToSingle(data, 0));
                            break;
                        case IDataType.STRING:
                            data = readData(rd, datalen, 0);
                            // Zero padding added on write is trimmed here, so "hi" stored as four
                            // bytes comes back as "hi".
                            AddStringElement(currKey, System.Text.Encoding.UTF8.GetString(data).Trim((char)0));

                            break;
                        case IDataType.LIST:
                            // The child is registered before its payload is parsed. The payload is
                            // read into a separate MemoryStream, so the child's loop cannot run
                            // past its own datalen bytes.
                            retVal = AddListElement(currKey);
                            data = readData(rd, datalen, 0);

                            (retVal as GenericData).Derialize(new BinaryReader(new MemoryStream(data)));
                            break;
                        default:
                            throw new InvalidDataException("Invalid data type: " + keytype);
                    }
                }
            }

            public void Serialize(BinaryWriter wr)
            {
                // The loop writes groups in a fixed order: U32, I32, FLOAT, STRING, then LIST for
                // every index from 4 up. Derialize accepts any order, so the order affects only
                // byte layout.
                for (int i = 0; i < 5; ++i)
                    switch (i)
                    {
                        case 0:
                            Serialize_Aux<uint>(wr, u32Vals, IDataType.U32);
                            break;
                        case 1:
                            Serialize_Aux<int>(wr, i32Vals, IDataType.I32);
                            break;
                        case 2:
                            Serialize_Aux<float>(wr, r32Vals, IDataType.FLOAT);
                            break;
                        case 3:
                            Serialize_Aux<string>(wr, sVals, IDataType.STRING);
                            break;
                        default:
                            Serialize_Aux<GenericData>(wr, listVals, IDataType.LIST);
                            break;
                    }

            }

            /// <summary>
            /// For each key the header is written first: type, padded key length, then datalen,
            /// followed by the key and payload. Keys are UTF-8 padded with zeros to a multiple of
            /// four, so "gain" stays 4 bytes and "abcde" becomes 8.
            /// </summary>
            private void Serialize_Aux<T>(BinaryWriter b, Dictionary<string, T> c, IDataType d)
            {
                List<byte> keyVal;
                List<byte> data;

                MemoryStream ms;
                BinaryWriter tmpWr;

                GenericData gd;

                foreach (string key in c.Keys)
                {
                    keyVal = Encoding.UTF8.GetBytes(key).ToList();
                    while (keyVal.Count % 4 != 0)
                    {
                        keyVal.Add((byte)0);
                    }

                    b.Write((ushort)d);
                    b.Write((ushort)keyVal.Count); //len

                    switch (d)
                    {
                        case IDataType.U32:
                            b.Write((int)4); //datalen
                            b.Write(keyVal.ToArray()); //keyVal
                            // Convert.ChangeType returns object, so it is unboxed to the concrete
                            // type that matches the tag.
                            b.Write((uint)Convert.ChangeType(c[key], typeof(T)));
                            break;
                        case IDataType.I32:
                            b.Write((int)4); //datalen
                            b.Write(keyVal.ToArray());//keyVal
                            b.Write((int)Convert.ChangeType(c[key], typeof(T)));
                            break;
                        case IDataType.FLOAT:
                            b.Write((int)4); //datalen
                            b.Write(keyVal.ToArray());//keyVal
                            b.Write((float)Convert.ChangeType(c[key], typeof(T)));
                            break;
                        case IDataType.STRING:
                            // String payloads are padded the same way: "hi" becomes 4 bytes with
                            // datalen 4. An empty string writes datalen 0, which Derialize accepts
                            // because its minimum length is 0.
                            data = Encoding.UTF8.GetBytes((string)Convert.ChangeType(c[key], typeof(T))).ToList();
                            while (data.Count % 4 != 0)
                            {
                                data.Add((byte)0);
                            }

                            b.Write((int)data.Count); //datalen
                            b.Write(keyVal.ToArray());//keyVal
                            b.Write(data.ToArray());//data
                            break;
                        case IDataType.LIST:
                            // The nested list is serialized recursively into its own stream and
                            // padded, and that padded length becomes datalen. This keeps the
                            // parent's records word-aligned.
                            ms = new MemoryStream();
                            tmpWr = new BinaryWriter(ms);

                            gd = (GenericData)Convert.ChangeType(c[key], typeof(GenericData));
                            gd.Serialize(tmpWr);

                            while (tmpWr.BaseStream.Length % 4 != 0)
                                tmpWr.Write((byte)0);

                            b.Write((int)ms.Length); //datalen
                            b.Write(keyVal.ToArray());//keyVal
                            b.Write(ms.ToArray());//data
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// These values are the on-wire type tags. Serialize_Aux never writes UNKNOWN, and
        /// Derialize's default case rejects it.
        /// </summary>
        public enum IDataType
        {
            UNKNOWN = 0,
            FLOAT = 1,
            I32 = 2,
            U32 = 3,
            STRING = 4,
            LIST = 5
        }

        /// <summary>
        /// Add methods throw on a duplicate key within one type, and Get methods throw on a missing
        /// key. AddListElement returns the new child so it can be filled in place.
        /// </summary>
        public interface IGenericData
        {
            void AddFloatElement(string Key, float Value);
            void AddI32Element(string Key, int Value);
            void AddU32Element(string Key, uint Value);
            void AddStringElement(string Key, string Value);
            IGenericData AddListElement(string Key);

            float GetFloatElement(string Key);
            int GetI32Element(string Key);
            uint GetU32Element(string Key);
            string GetStringElement(string Key);
            IGenericData GetListElement(string Key);

        }
    }
}
