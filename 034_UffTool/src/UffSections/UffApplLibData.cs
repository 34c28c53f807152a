/*
 * Holds a section that lists software libraries, each as a name and a version, kept both as
 * display text and as arrays of 16-bit UTF-16 code units. Entries arrive either through
 * DeSerialize, which reads a count and then a length-prefixed name array and version array per
 * library, or through the AddLib overloads. AddLib encodes the strings and refuses an entry once a
 * 497-word budget tracked in Total_uff_Library_Count would be exceeded. Libs_Datas keeps name and
 * version arrays in alternating order, and Serialize packs them two code units per 32-bit word
 * into ClientData before the base class runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

namespace UffTool.UffSections
{
    public class UffApplLibData : UFFBase
    {
        public UffApplLibData()
        {
            sectionType = eUFFSectionType.UFFSEC_APPL_LIB_DATA;
            Libs_Datas = new List<short[]>();
            Libraries = new List<string>();
        }

        /// <summary>
        /// Alternating name and version arrays, two per library, in read or add order;
        /// UpdateClientData relies on this pairing when it writes half the list's count as the
        /// library count.
        /// </summary>
        private List<short[]> Libs_Datas;
        /// <summary>
        /// Running size in 32-bit words of every entry: each array's packed words plus one length
        /// word per array, checked against the 497-word limit in AddLib.
        /// </summary>
        private int Total_uff_Library_Count;
        private int intCount;
        private List<string> vcLibsNames;

        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return intCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { intCount = value; }
        }

        /// <summary>
        /// Display strings, with name and version joined by the separator; the getter returns the
        /// list itself.
        /// </summary>
        public List<string> Libraries
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vcLibsNames; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { vcLibsNames = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Serialize(BinaryWriter writer)
        {
            // ClientData is rebuilt from Libs_Datas just before base.Serialize runs, so libraries
            // added with AddLib since the last write are included.
            UpdateClientData();
            base.Serialize(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeSerialize(BinaryReader reader)
        {
            Count = reader.ReadInt32();
            if (Count < 0)
            {
                throw new InvalidDataException("Library count is negative: " + Count);
            }
            Libraries = new List<string>();
            for (int i = 0; i < Count; i++)
            {
                fnReadLib(reader);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void fnReadLib(BinaryReader b)
        {
            int nParts;
            short[] shDataDesc;
            string name;
            int j;
            short[] shDataVer;
            // Each library is two length-prefixed runs of 16-bit code units, name then version;
            // zero units stay in the stored array but are skipped in the display name, so zero
            // padding for odd-length strings does not show.
            nParts = ReadPartCount(b);
            shDataDesc = new short[nParts];
            name = "";
            for (j = 0; j < nParts; j++)
            {
                shDataDesc[j] = b.ReadInt16();
                if (shDataDesc[j] != 0)
                {
                    name += (char)shDataDesc[j];
                }
            }
            Libs_Datas.Add(shDataDesc);
            // Same separator that both AddLib overloads put between name and version.
            name += "??????";
            nParts = ReadPartCount(b);
            shDataVer = new short[nParts];
            for (j = 0; j < nParts; j++)
            {
                shDataVer[j] = b.ReadInt16();
                if (shDataVer[j] != 0)
                {
                    name += (char)shDataVer[j];
                }
            }
            Libs_Datas.Add(shDataVer);
            // Each array rounds up to whole 32-bit words, plus two length words; a 3-unit name and
            // 4-unit version give 2 + 2 + 2 = 6.
            Total_uff_Library_Count += (shDataDesc.Length + 1) / 2 + (shDataVer.Length + 1) / 2 + 2;
            Libraries.Add(name);
        }

        /// <summary>
        /// Rejects negative counts and, on seekable streams, counts needing more bytes than remain
        /// at two per unit: with 10 bytes left, 5 passes and 6 throws, before any array of that
        /// size is allocated.
        /// </summary>
        private static int ReadPartCount(BinaryReader b)
        {
            int n = b.ReadInt32();
            if (n < 0)
            {
                throw new InvalidDataException("Library entry length is negative: " + n);
            }
            Stream s = b.BaseStream;
            if (s.CanSeek && n > (s.Length - s.Position) / 2)
            {
                throw new EndOfStreamException();
            }
            return n;
        }

        public override string NodeName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return sectionType + "]  " + Count + "  Library version"; }
        }

        public override string NodeInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Each library is followed by a newline; the result is empty when there are none.
                return Libraries.Aggregate("", (b, c) => b + c + Environment.NewLine);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UffTreeNode GetNode()
        {
            // One parent titled with the count, and one child carrying the whole library list as
            // its info.
            UffTreeNode Node = new UffTreeNode(NodeName, "");
            UffTreeNode Child = new UffTreeNode("", NodeInfo);
            Node.AddChildNode(Child);
            return Node;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddLib(string name, string version)
        {
            if (name == null) throw new ArgumentException("name");
            if (version == null) throw new ArgumentException("version");
            short[] shNameVector = Libs_Datas_Conversions(name);
            short[] shVerVector = Libs_Datas_Conversions(version);
            // Arrays from Libs_Datas_Conversions always have even length, so halving is exact; the
            // +2 covers the two length words.
            int nLibLength = shNameVector.Length / 2 + shVerVector.Length / 2 + 2;
            int nFreeSpaceInBytes = 497 - Total_uff_Library_Count;
            // A full section is reported only by the return value, and no field is changed.
            if (nFreeSpaceInBytes < nLibLength)
            {
                return eUffSecRetVal.SectionFull;
            }
            Libs_Datas.Add(shNameVector);
            Libs_Datas.Add(shVerVector);
            Total_uff_Library_Count += nLibLength;
            Count += 1;
            Libraries.Add(name + "??????" + version);
            return eUffSecRetVal.Ok;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public eUffSecRetVal AddLib(string library)
        {
            string current = "";
            try
            {
                // The last underscore splits name from version, and earlier underscores become the
                // separator inside the name. For example, "abc_def_1.2" gives name abc + separator
                // + def and version 1.2. With no underscore the name stays empty and is rejected
                // below.
                int libCounter = library.Count(a => a == '_');
                string[] parts = library.Split("_".ToCharArray());
                for (int i = 0; i < libCounter; )
                {
                    current = current + parts[i++];
                    if (i < libCounter)
                    {
                        current += "??????";
                    }
                }
                // A version may have at most 15 characters and at most three dots.
                if (parts[libCounter].Length > 15) throw new ArgumentException("Version length is greather than 15: " + library);
                if (parts[libCounter].Count(b => b == '.') > 3) throw new ArgumentException("Version cannot de defined: " + library);
                string version = parts[libCounter];
                if (current == "" || version == "") throw new ArgumentException("Library name or version is empty: " + library);
                short[] shNameVector = Libs_Datas_Conversions(current);
                short[] shVerVector = Libs_Datas_Conversions(version);
                int nLibLength = shNameVector.Length / 2 + shVerVector.Length / 2 + 2;
                int nFreeSpaceInBytes = 497 - Total_uff_Library_Count;
                if (nFreeSpaceInBytes < nLibLength)
                {
                    return eUffSecRetVal.SectionFull;
                }
                Libs_Datas.Add(shNameVector);
                Libs_Datas.Add(shVerVector);
                Total_uff_Library_Count += nLibLength;
                Count += 1;
                Libraries.Add(current + "??????" + version);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(ex.Message);
            }
            return eUffSecRetVal.Ok;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static short[] Libs_Datas_Conversions(object current)
        {
            // Default UnicodeEncoding makes GetBytes return little-endian UTF-16 with no byte
            // order mark, two bytes per code unit.
            UnicodeEncoding c = new UnicodeEncoding();
            short[] outData = null;
            if (current == null)
            {
                return outData;
            }
            byte[] bDataName = c.GetBytes((string)current);
            int nLength = c.GetCharCount(bDataName);
            // An odd unit count is padded by one, which leaves a trailing zero: "abc" yields 6
            // bytes, 3 units and the 4-element array a, b, c, 0.
            int nRest = nLength % 2, j = 0;
            if (nRest == 1)
            {
                nLength += 1;
            }
            outData = new short[nLength];
            for (int i = 0; i < bDataName.Length; i += 2)
            {
                outData[j++] = BitConverter.ToInt16(bDataName, i);
            }
            return outData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetSize()
        {
            // Total code units are halved and rounded up, then one length word is added per array;
            // two 4-unit arrays give 4 + 2 = 6.
            int nTotalLength = Libs_Datas.Sum(a => a.Length);
            int nSize = nTotalLength / 2;
            int nRestBytes = nTotalLength % 2;
            if (nRestBytes == 1)
            {
                nSize++;
            }
            return nSize + Libs_Datas.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateClientData()
        {
            // The extra leading word holds the library count, which is half the number of arrays.
            ClientData = new uint[GetSize() + 1];
            ClientData[0] = (uint)Libs_Datas.Count / 2;
            int iData = 1;
            foreach (short[] shData in Libs_Datas)
            {
                ClientData[iData++] = (uint)shData.Length;
                for (int i = 0; i < shData.Length; i += 2)
                {
                    // The cast goes through ushort so that a unit with its high bit set fills only
                    // the low half; the following unit goes into the high half.
                    ClientData[iData] = (uint)(ushort)shData[i];
                    if (i + 1 < shData.Length)
                    {
                        ClientData[iData] |= (uint)(shData[i + 1] << 16);
                    }
                    else
                    {
                        ClientData[iData - 1]++;
                    }
                    iData++;
                }
            }
        }
    }
}
