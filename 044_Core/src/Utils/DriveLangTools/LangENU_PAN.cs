/*
 * Keeps a keyed collection of UTF-8 strings and converts it to and from one binary file layout: a
 * 58-byte header, two group tables, two index tables and a length-prefixed data section. Each key
 * is a 64-bit id whose high 32 bits are a type and whose low 32 bits are a string id; type 0 is
 * stored as no type, which makes the item untyped. AddLangItem, RemoveLangItem and GetLangItem
 * edit and read the shared item list. PopulateItemsFromLangFile parses a file and feeds each entry
 * through AddLangItem, while CreateENU_PAN sorts the list and serialises it. Every public method
 * holds one lock object while it touches the list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Core.Lib.Interface;

namespace Core.Utils.DriveLangTools
{
    public class LangENU_PAN
    {
        /// <summary>
        /// One stored string: its key and its UTF-8 bytes. Data must be set before GetDataLength is
        /// called; AddLangItem sets it on both of its paths before an item is used.
        /// </summary>
        class LangItem
        {
            public LangKey Key;
            byte[] _data;
            public byte[] GetData() { return _data; }

            public void SetData(byte[] data) { _data = data; }

            public int GetDataLength() { return _data.Length; }

            public LangItem()
            {
                Key = new LangKey();
            }
        }

        /// <summary>
        /// A null LangType marks an untyped item. AddLangItem stores type 0 as null, so keys it
        /// creates carry either a non-zero type or none.
        /// </summary>
        class LangKey
        {
            public uint? LangType;
            public uint? StringId;

            public LangKey()
            {
                LangType = null;
                StringId = null;
            }
        }

        /// <summary>
        /// In-memory copy of the 58-byte file header. The constructor supplies the constants that
        /// CreateENU_PAN writes unchanged; counts, offsets and lengths start at zero and are
        /// computed while writing, or overwritten field by field when parsing.
        /// </summary>
        class PanFileHeader
        {
            public ushort Magic;
            public uint FileLength;
            public ushort Field06;
            public uint Field08;
            public uint Field0C;
            public ushort Field10;
            public uint Field12;
            public ushort UntypedCount;
            public ushort UntypedGroupEntrySize;
            public ushort Field1C;
            public ushort TypedCount;
            public ushort TypedGroupEntrySize;
            public ushort UntypedIndexOffset;
            public ushort UntypedIndexEntrySize;
            public uint UntypedIndexLength;
            public ushort TypedIndexOffset;
            public ushort TypedIndexEntrySize;
            public uint TypedIndexLength;
            public uint DataOffset;
            public ushort HeaderLength;
            public uint DataLength;

            public PanFileHeader()
            {
                Magic = (ushort)43953;
                FileLength = 0;
                Field06 = (ushort)5;
                Field08 = 3;
                Field0C = 0;
                Field10 = 0;
                Field12 = 0;
                UntypedCount = 0;
                // Each group-table entry is 8 bytes: a 2-byte group, a 2-byte position within the
                // group and a 4-byte index offset.
                UntypedGroupEntrySize = 8;
                Field1C = 0;
                TypedCount = 0;
                TypedGroupEntrySize = 8;
                UntypedIndexOffset = 0;
                // Untyped index entries are 8 bytes (string id, data offset); typed ones are 12
                // bytes (type, string id, data offset).
                UntypedIndexEntrySize = 8;
                UntypedIndexLength = 0;
                TypedIndexOffset = 0;
                TypedIndexEntrySize = 12;
                TypedIndexLength = 0;
                DataOffset = 0;
                // Must equal the size of the placeholder written first in CreateENU_PAN and the
                // minimum input length PopulateItemsFromLangFile accepts.
                HeaderLength = (ushort)58;
                DataLength = 0;
            }
        }

        //
        // Members
        //

        private readonly object _syncRoot;
        private readonly ICustomLogger _logger;
        /// <summary>
        /// Running total of bytes passed through WriteBytes; the code here only ever adds to it.
        /// </summary>
        private int _bytesWritten;
        /// <summary>
        /// Kept in insertion order until CreateENU_PAN sorts it in place; FindItem scans it
        /// linearly.
        /// </summary>
        private List<LangItem> _items;

        //
        // Public methods
        //

        public LangENU_PAN(ICustomLogger customLogger)
        {
            _syncRoot = new object();
            _items = new List<LangItem>();
            _logger = customLogger;
        }

        /// <summary>
        /// Inserts or replaces. If FindItem already matches the id, only the text bytes are swapped
        /// and the stored key stays as it was. Example: langID 0x0000000700000042 gives type 7 and
        /// string id 0x42, while langID 0x42 gives type 0, which is stored as null (untyped).
        /// Returns false only when the list is null.
        /// </summary>
        public bool AddLangItem(ulong langID, string text)
        {
            lock (_syncRoot)
            {
                if (_items == null)
                    return false;

                uint LangType = (uint)(langID >> 32);
                uint LangStrID = (uint)(0xffffffff & langID);
                // Encoding.UTF8.GetBytes throws ArgumentNullException on null text, and nothing
                // here catches it.
                byte[] data = Encoding.UTF8.GetBytes(text);

                LangItem item = FindItem(langID);
                if (item != null)
                {
                    item.SetData(data);
                    return true;
                }

                item = new LangItem();
                if (LangType != 0)
                    item.Key.LangType = LangType;
                else
                    item.Key.LangType = null;
                item.Key.StringId = LangStrID;
                item.SetData(data);
                _items.Add(item);

                return true;
            }
        }

        /// <summary>
        /// Removes the first item FindItem matches and returns false when nothing matches. LangItem
        /// does not override Equals, so List.Remove compares references and removes exactly that
        /// instance.
        /// </summary>
        public bool RemoveLangItem(ulong langID)
        {
            lock (_syncRoot)
            {
                if (_items == null)
                    return false;

                LangItem item = FindItem(langID);
                if (item == null)
                    return false;

                return _items.Remove(item);
            }
        }

        /// <summary>
        /// Returns the decoded text, or an empty string when nothing matches, so callers cannot
        /// tell a missing item from one with empty text.
        /// </summary>
        public string GetLangItem(ulong langID)
        {
            string text = string.Empty;
            lock (_syncRoot)
            {
                if (_items == null)
                    return text;

                LangItem item = FindItem(langID);
                if (item == null)
                    return text;

                text = Encoding.UTF8.GetString(item.GetData());
                return text;
            }
        }

        /// <summary>
        /// Builds the file in one stream behind a zeroed header placeholder, then seeks back and
        /// writes the header once the counts are known. Finally it copies everything into a larger
        /// array to append an 8-byte trailer and patch in the total length. Sections follow in this
        /// order: header, untyped group table, typed group table, untyped index, typed index, data.
        /// Returns null, after logging, if anything throws.
        /// </summary>
        public byte[] CreateENU_PAN()
        {
            lock (_syncRoot)
            {
                if (_items == null)
                    return null;

                MemoryStream result = new MemoryStream();
                try
                {
                    // The sort keeps data offsets consistent. Untyped keys are below 2^32 and
                    // typed keys are at least 2^32, so every untyped item comes before every typed
                    // one. That matches the order in which the index loops assign offsets and the
                    // data loop writes text, and it also brings ids with the same top byte
                    // together.
                    _items.Sort(CompareItems);

                    PanFileHeader header = new PanFileHeader();

                    MemoryStream stream = new MemoryStream();

                    // 58 bytes, the same as HeaderLength; the real header overwrites them later.
                    byte[] headerPlaceholder = new byte[58];
                    WriteBytes(headerPlaceholder, ref stream);

                    ushort entryNumber = 0;
                    ushort indexInGroup = 0;
                    ushort currentGroup = 0;
                    uint indexOffset = 0;

                    // Untyped group table. The group is the top byte of the string id,
                    // indexInGroup counts from 1 and restarts when the group changes, and the last
                    // field is this entry's byte offset within the untyped index. Example: ids
                    // 0x01000001, 0x01000002 and 0x02000001 write (1,1,0), (1,2,8) and (2,1,16).
                    foreach (LangItem item in _items)
                    {
                        if (!item.Key.StringId.HasValue)
                            continue;
                        if (item.Key.LangType.HasValue && item.Key.LangType.Value != 0)
                            continue;

                        ushort group = (ushort)(item.Key.StringId.Value >> 24);
                        WriteUInt16(group, ref stream);

                        indexInGroup++;
                        if (currentGroup == 0)
                        {
                            currentGroup = group;
                        }
                        else if (currentGroup != group)
                        {
                            currentGroup = group;
                            indexInGroup = 1;
                        }
                        WriteUInt16(indexInGroup, ref stream);

                        indexOffset = (uint)entryNumber * (uint)header.UntypedIndexEntrySize;
                        WriteUInt32(indexOffset, ref stream);
                        entryNumber++;
                    }

                    entryNumber = 0;
                    indexInGroup = 0;
                    currentGroup = 0;
                    indexOffset = 0;
                    // Typed group table, built the same way over typed items, with offsets
                    // stepping by the 12-byte typed index entry.
                    foreach (LangItem item in _items)
                    {
                        if (!item.Key.LangType.HasValue || item.Key.LangType.Value == 0)
                            continue;

                        ushort group = (ushort)(item.Key.StringId.Value >> 24);
                        WriteUInt16(group, ref stream);

                        indexInGroup++;
                        if (currentGroup == 0)
                        {
                            currentGroup = group;
                        }
                        else if (currentGroup != group)
                        {
                            currentGroup = group;
                            indexInGroup = 1;
                        }
                        WriteUInt16(indexInGroup, ref stream);

                        indexOffset = (uint)entryNumber * (uint)header.TypedIndexEntrySize;
                        WriteUInt32(indexOffset, ref stream);
                        entryNumber++;
                    }

                    // Data offsets are relative to the start of the data section and keep counting
                    // across both index loops, because the data loop below writes untyped then
                    // typed text in the same sorted order.
                    uint dataOffset = 0;
                    foreach (LangItem item in _items)
                    {
                        if (!item.Key.StringId.HasValue || item.Key.LangType.HasValue)
                            continue;

                        byte[] idBytes = BitConverter.GetBytes(item.Key.StringId.Value);
                        // BitConverter returns bytes in host order, and treating byte 0 as the
                        // most significant reverses them. On a little-endian host the id therefore
                        // lands in the file big-endian: id 0x01000002 is stored as bytes 01 00 00
                        // 02.
                        uint hashKey = ((uint)idBytes[0] << 24) + ((uint)idBytes[1] << 16) + ((uint)idBytes[2] << 8) + idBytes[3];
                        WriteUInt32(hashKey, ref stream);
                        WriteUInt32(dataOffset, ref stream);

                        // Each text takes a 2-byte length prefix plus its bytes, so a 5-byte text
                        // moves the next offset on by 7.
                        dataOffset += (uint)(2 + item.GetDataLength()); // text length
                    }

                    foreach (LangItem item in _items)
                    {
                        if (!item.Key.LangType.HasValue || item.Key.LangType.Value == 0)
                            continue;
                        if (!item.Key.StringId.HasValue)
                            continue;

                        byte[] typeBytes = BitConverter.GetBytes(item.Key.LangType.Value);
                        byte[] idBytes = BitConverter.GetBytes(item.Key.StringId.Value);

                        // Here the bytes are put back in their own order, so the value is
                        // unchanged and type and id are stored in host order, unlike the untyped
                        // index.
                        uint value = ((uint)typeBytes[3] << 24) + ((uint)typeBytes[2] << 16) + ((uint)typeBytes[1] << 8) + typeBytes[0];
                        WriteUInt32(value, ref stream);
                        value = ((uint)idBytes[3] << 24) + ((uint)idBytes[2] << 16) + ((uint)idBytes[1] << 8) + idBytes[0];
                        WriteUInt32(value, ref stream);
                        WriteUInt32(dataOffset, ref stream);

                        dataOffset += (uint)(2 + item.GetDataLength()); // text length
                    }

                    // Data section: each item's length as a 16-bit value, followed by its UTF-8
                    // bytes with no terminator.
                    foreach (LangItem item in _items)
                    {
                        WriteUInt16((ushort)item.GetDataLength(), ref stream);
                        WriteBytes(item.GetData(), ref stream);
                    }

                    // Rewrites the header over the placeholder. The writes must follow the field
                    // order PopulateItemsFromLangFile reads, from offset 0 through 57.
                    stream.Seek(0, SeekOrigin.Begin);

                    WriteUInt16(header.Magic, ref stream);
                    // Still zero at this point; the real total is patched into bytes 2 to 5 after
                    // the trailer is added.
                    WriteUInt32(header.FileLength, ref stream);
                    WriteUInt16(header.Field06, ref stream);
                    WriteUInt32(header.Field08, ref stream);
                    WriteUInt32(header.Field0C, ref stream);
                    WriteUInt16(header.Field10, ref stream);
                    WriteUInt32(header.Field12, ref stream);

                    header.UntypedCount = (ushort)CountUntypedItems();
                    WriteUInt16(header.HeaderLength, ref stream);
                    WriteUInt16(header.UntypedCount, ref stream);
                    WriteUInt16(header.UntypedGroupEntrySize, ref stream);

                    // Field1C receives the offset where the typed group table starts: the header
                    // plus the untyped group table.
                    header.Field1C = (ushort)(header.HeaderLength + (CountUntypedItems() * header.UntypedGroupEntrySize));
                    header.TypedCount = (ushort)CountTypedItems();
                    WriteUInt16(header.Field1C, ref stream);
                    WriteUInt16(header.TypedCount, ref stream);
                    WriteUInt16(header.TypedGroupEntrySize, ref stream);

                    // Example with 3 untyped and 2 typed items: untyped group table at 58 (24
                    // bytes), typed group table at 82 (16), untyped index at 98 (24), typed index
                    // at 122 (24), data at 146.
                    header.UntypedIndexOffset = (ushort)(header.HeaderLength +   // 58
                            (header.UntypedCount * header.UntypedGroupEntrySize) +
                            (header.TypedCount * header.TypedGroupEntrySize));

                    header.UntypedIndexLength = (uint)header.UntypedIndexEntrySize * (uint)header.UntypedCount;

                    WriteUInt16(header.UntypedIndexOffset, ref stream);
                    WriteUInt16(header.UntypedIndexEntrySize, ref stream);
                    WriteUInt32(header.UntypedIndexLength, ref stream);

                    header.TypedIndexOffset = (ushort)(header.HeaderLength + // 58
                        (header.UntypedCount * header.UntypedGroupEntrySize) +
                        (header.TypedCount * header.TypedGroupEntrySize) +
                        (header.UntypedCount * header.UntypedIndexEntrySize));
                    header.TypedIndexLength = (uint)header.TypedCount * (uint)header.TypedIndexEntrySize;

                    WriteUInt16(header.TypedIndexOffset, ref stream);
                    WriteUInt16(header.TypedIndexEntrySize, ref stream);
                    WriteUInt32(header.TypedIndexLength, ref stream);

                    header.DataOffset = (uint)(header.HeaderLength + // 58
                        (header.UntypedCount * header.UntypedGroupEntrySize) +
                        (header.TypedCount * header.TypedGroupEntrySize) +
                        (header.UntypedCount * header.UntypedIndexEntrySize) +
                        (header.TypedCount * header.TypedIndexEntrySize));
                    WriteUInt32(header.DataOffset, ref stream);

                    // Sums 2 plus the text length for every item, matching the bytes the data loop
                    // wrote.
                    foreach (LangItem item in _items)
                    {
                        header.DataLength += (uint)(2 + item.GetDataLength()); // text length (__int16)
                    }
                    WriteUInt32(header.DataLength, ref stream);

                    // The array is 8 bytes longer than the stream so that a trailer can follow the
                    // data; the FileLength stored at offset 2 counts the trailer too.
                    byte[] file = new byte[stream.Length + 8];
                    byte[] content = stream.ToArray();
                    Buffer.BlockCopy(content, 0, file, 0, content.Length);

                    uint fileLength = (uint)file.Length;
                    byte[] lengthBytes = BitConverter.GetBytes(fileLength);
                    for (int index = 0; index < 4; index++)
                    {
                        file[2 + index] = lengthBytes[index];
                    }

                    // The trailer is eight bytes of 0xCC.
                    Buffer.BlockCopy(BitConverter.GetBytes(0xCCCCCCCCCCCCCCCCUL),
                                        0,
                                        file,
                                        file.Length - 8,
                                        8);

                    result.Write(file, 0, file.Length);
                    result.Seek(0, SeekOrigin.Begin);
                    return result.ToArray();
                }
                catch (Exception ex)
                {
                    string message = "---CreateENU_PAN---" + ex.Message;
                    _logger.Error(message);

                    result = null;
                    return null;
                }
            }
        }


        /// <summary>
        /// Parses a file in the layout CreateENU_PAN writes and merges its entries through
        /// AddLangItem, so existing items are kept and matching ids are overwritten. Only the
        /// header and the two index tables are read; the group tables are skipped. Returns false
        /// for null input, input shorter than the header, a wrong magic value, or any exception.
        /// Entries added before an exception stay in the list.
        /// </summary>
        public bool PopulateItemsFromLangFile(byte[] driveLangFile)
        {
            lock (_syncRoot)
            {
                // 0x3A is 58, the header size.
                if ((driveLangFile == null) || (driveLangFile.Length < 0x3A))
                    return false;

                try
                {
                    PanFileHeader header = new PanFileHeader();
                    // Fields are read in host byte order at the same fixed offsets CreateENU_PAN
                    // writes them to.
                    header.Magic = BitConverter.ToUInt16(driveLangFile, 0);
                    header.FileLength = BitConverter.ToUInt32(driveLangFile, 2);
                    header.Field06 = BitConverter.ToUInt16(driveLangFile, 6);
                    header.Field08 = BitConverter.ToUInt32(driveLangFile, 8);
                    header.Field0C = BitConverter.ToUInt32(driveLangFile, 12);
                    header.Field10 = BitConverter.ToUInt16(driveLangFile, 16);
                    header.Field12 = BitConverter.ToUInt32(driveLangFile, 18);
                    header.HeaderLength = BitConverter.ToUInt16(driveLangFile, 22);
                    header.UntypedCount = BitConverter.ToUInt16(driveLangFile, 24);
                    header.UntypedGroupEntrySize = BitConverter.ToUInt16(driveLangFile, 26);
                    header.Field1C = BitConverter.ToUInt16(driveLangFile, 28);
                    header.TypedCount = BitConverter.ToUInt16(driveLangFile, 30);
                    header.TypedGroupEntrySize = BitConverter.ToUInt16(driveLangFile, 32);
                    header.UntypedIndexOffset = BitConverter.ToUInt16(driveLangFile, 34);
                    header.UntypedIndexEntrySize = BitConverter.ToUInt16(driveLangFile, 36);
                    header.UntypedIndexLength = BitConverter.ToUInt32(driveLangFile, 38);
                    header.TypedIndexOffset = BitConverter.ToUInt16(driveLangFile, 42);
                    header.TypedIndexEntrySize = BitConverter.ToUInt16(driveLangFile, 44);
                    header.TypedIndexLength = BitConverter.ToUInt32(driveLangFile, 46);
                    header.DataOffset = BitConverter.ToUInt32(driveLangFile, 50);
                    header.DataLength = BitConverter.ToUInt32(driveLangFile, 54);

                    if (header.Magic != (ushort)43953)
                        return false;

                    ushort untypedIndexOffset = header.UntypedIndexOffset;
                    ushort untypedCount = header.UntypedCount;

                    for (int entry = 0; entry < untypedCount; entry++)
                    {
                        int entryOffset = untypedIndexOffset + entry * header.UntypedIndexEntrySize;

                        // Reverses the writer's byte swap to turn the big-endian id back into a
                        // number. As a uint it widens to a langID with type 0, so the item is
                        // added untyped.
                        byte[] keyBytes = BitConverter.GetBytes(BitConverter.ToUInt32(driveLangFile, entryOffset));
                        uint langStrID = ((uint)keyBytes[0] << 24) + ((uint)keyBytes[1] << 16) + ((uint)keyBytes[2] << 8) + keyBytes[3];

                        // Index offsets are relative to DataOffset, and the 2-byte length found
                        // there sizes the copy. Offsets or lengths past the end of the array make
                        // ToUInt16 or BlockCopy throw, and the catch turns that into false.
                        uint textOffset = header.DataOffset + BitConverter.ToUInt32(driveLangFile, entryOffset + 4);
                        byte[] textBytes = new byte[BitConverter.ToUInt16(driveLangFile, (int)textOffset)];
                        Buffer.BlockCopy(driveLangFile, (int)textOffset + 2, textBytes, 0, textBytes.Length);

                        string text = Encoding.UTF8.GetString(textBytes);
                        // Trailing NUL characters are dropped, so text that ends in '\0' does not
                        // come back unchanged.
                        text = text.TrimEnd(new char[] { '\0' });
                        // AddLangItem takes the same lock again; this works because a C# lock is
                        // re-entrant for the thread that holds it.
                        AddLangItem(langStrID, text);
                    }

                    ushort typedIndexOffset = header.TypedIndexOffset;
                    ushort typedCount = header.TypedCount;

                    for (int entry = 0; entry < typedCount; entry++)
                    {
                        int entryOffset = typedIndexOffset + entry * header.TypedIndexEntrySize;

                        byte[] valueBytes = BitConverter.GetBytes(BitConverter.ToUInt32(driveLangFile, entryOffset));
                        // Rebuilt in the bytes' own order, so value is the stored type unchanged;
                        // it becomes the high 32 bits of langID.
                        uint value = ((uint)valueBytes[3] << 24) + ((uint)valueBytes[2] << 16) + ((uint)valueBytes[1] << 8) + valueBytes[0];
                        ulong langID = ((ulong)value) << 32;

                        valueBytes = BitConverter.GetBytes(BitConverter.ToUInt32(driveLangFile, entryOffset + 4));
                        value = ((uint)valueBytes[3] << 24) + ((uint)valueBytes[2] << 16) + ((uint)valueBytes[1] << 8) + valueBytes[0];
                        // The string id fills the low 32 bits; adding cannot carry into the type
                        // because the low half is still zero.
                        langID += value;

                        uint textOffset = header.DataOffset + BitConverter.ToUInt32(driveLangFile, entryOffset + 8);
                        byte[] textBytes = new byte[BitConverter.ToUInt16(driveLangFile, (int)textOffset)];
                        Buffer.BlockCopy(driveLangFile, (int)textOffset + 2, textBytes, 0, textBytes.Length);

                        string text = Encoding.UTF8.GetString(textBytes);
                        text = text.TrimEnd(new char[] { '\0' });
                        AddLangItem(langID, text);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    string message = "---PopulateItemsFromLangFile---" + ex.Message;
                    _logger.Error(message);

                    return false;
                }
            }
        }

        /// <summary>
        /// Orders items by a 64-bit key: (type &lt;&lt; 32) + id for typed items, the id alone for
        /// untyped ones, and 0 when there is no id. Example: untyped id 0x05000000 sorts before
        /// typed (1, 0x01), whose key is 0x100000001.
        /// </summary>
        static int CompareItems(LangItem first, LangItem second)
        {
            ulong firstKey;
            ulong secondKey;

            if (first.Key.LangType.HasValue && first.Key.StringId.HasValue)
                firstKey = ((ulong)first.Key.LangType.Value << 32) + first.Key.StringId.Value;
            else if (first.Key.StringId.HasValue)
                firstKey = first.Key.StringId.Value;
            else
                firstKey = 0;

            if (second.Key.LangType.HasValue && second.Key.StringId.HasValue)
                secondKey = ((ulong)second.Key.LangType.Value << 32) + second.Key.StringId.Value;
            else if (second.Key.StringId.HasValue)
                secondKey = second.Key.StringId.Value;
            else
                secondKey = 0;

            if (firstKey < secondKey)
                return -1;

            if (firstKey > secondKey)
                return 1;

            return 0;
        }

        /// <summary>
        /// Linear search that returns the first match in list order. Typed items must match both
        /// halves, while untyped items match on the low 32 bits alone, whatever the high part of
        /// langID is. A typed lookup can therefore return an untyped item that has the same string
        /// id.
        /// </summary>
        LangItem FindItem(ulong langID)
        {
            uint LangType = (uint)(langID >> 32);
            uint LangStrID = (uint)(0xffffffff & langID);

            foreach (LangItem item in _items)
            {
                if (item.Key.LangType.HasValue)
                {
                    if (item.Key.LangType == LangType && item.Key.StringId == LangStrID)
                        return item;
                }
                else if (item.Key.StringId.HasValue && item.Key.StringId == LangStrID)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts items whose type is null or 0; the header uses this for UntypedCount and for the
        /// offsets of the sections that follow the untyped tables.
        /// </summary>
        uint CountUntypedItems()
        {
            uint count = 0;

            foreach (LangItem item in _items)
            {
                if (item.Key.LangType.HasValue && item.Key.LangType.Value != 0)
                    continue;

                count++;
            }

            return count;
        }

        /// <summary>
        /// Counterpart of CountUntypedItems: counts items that have a non-zero type.
        /// </summary>
        uint CountTypedItems()
        {
            uint count = 0;

            foreach (LangItem item in _items)
            {
                if (!item.Key.LangType.HasValue || item.Key.LangType.Value == 0)
                    continue;

                count++;
            }

            return count;
        }

        /// <summary>
        /// Writes the value as 4 bytes in host byte order via BitConverter; WriteUInt16 does the
        /// same with 2 bytes.
        /// </summary>
        int WriteUInt32(uint value, ref MemoryStream stream)
        {
            return WriteBytes(BitConverter.GetBytes(value), ref stream);
        }

        int WriteUInt16(ushort value, ref MemoryStream stream)
        {
            return WriteBytes(BitConverter.GetBytes(value), ref stream);
        }

        /// <summary>
        /// Writes the whole array at the stream's current position and adds its length to
        /// _bytesWritten; null writes nothing and returns 0. The ref parameter is never reassigned,
        /// so the caller's stream is written in place.
        /// </summary>
        int WriteBytes(byte[] data, ref MemoryStream stream)
        {
            if (data == null)
                return 0;

            int length = data.Length;

            stream.Write(data, 0, length);

            this._bytesWritten += length;

            return length;
        }

    }
}
