/*
 * Serializes a CustomTextContainer into one byte array: a header, a type table and an item table
 * for each of the 32-bit and 64-bit item sets, a data area of length-prefixed UTF-8 texts, and an
 * 8-byte trailer. GenerateTextFileContent first sizes every section so that the header can carry
 * the pointers and the total length. It then writes the sections in the same order into a buffer
 * of exactly that size. The lists returned by ConvertToBit32Entries and ConvertToBit64Entries
 * drive both the sizing pass and the writing pass.
 */
using Core.Lib.Extensions;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace LocalizationEditor.DriveTextFileHandling
{
    public class DriveTextFileGenerator : IDriveTextFileGenerator
    {
        private readonly ICustomLogger _logger;

        public DriveTextFileGenerator(ICustomLogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// A null container is replaced by an empty one after a warning, so a file image is still
        /// returned.
        /// </summary>
        public byte[] GenerateTextFileContent(CustomTextContainer customTextContainer)
        {
            if (customTextContainer == null)
            {
                _logger.Warn("customTextContainer is null -> empty data will be generated");
                customTextContainer = new CustomTextContainer();
            }

            var bit32TypeEntries = customTextContainer.IdentifyItemTypes(false);
            var bit64TypeEntries = customTextContainer.IdentifyItemTypes(true);
            var bit32Items = customTextContainer.GetItems(false);
            var bit64Items = customTextContainer.GetItems(true);

            // Entries are 8 bytes per type, 8 bytes per 32-bit item and 12 bytes per 64-bit item,
            // matching a key followed by a 4-byte data offset.
            int bit32TypeTableLen = bit32TypeEntries.Count * 8;
            int bit64TypeTableLen = bit64TypeEntries.Count * 8;
            uint bit32ItemTableLen = (uint)(bit32Items.Count * 8);
            uint bit64ItemTableLen = (uint)(bit64Items.Count * 12);
            // Sections follow a 58-byte header (22 + 36) back to back, so each pointer is the
            // previous pointer plus that section's length. For example, with 2 32-bit types the
            // 64-bit type table starts at 58 + 16 = 74.
            ushort bit32TypeTablePtr = 22 + 36;
            ushort bit64TypeTablePtr = (ushort)(bit32TypeTablePtr + bit32TypeTableLen);
            ushort bit32ItemTablePtr = (ushort)(bit64TypeTablePtr + bit64TypeTableLen);
            ushort bit64ItemTablePtr = (ushort)(bit32ItemTablePtr + bit32ItemTableLen);
            uint dataAreaPtr = bit64ItemTablePtr + bit64ItemTableLen;

            List<(byte[] key, ushort dataLen, byte[] data)> bit32Entries = ConvertToBit32Entries(bit32Items);
            // Each text in the data area takes a 2-byte length prefix plus its UTF-8 bytes, hence
            // dataLen + 2.
            uint dataAreaLen = 0;
            bit32Entries.ForEach(entry => dataAreaLen += entry.dataLen + 2u);

            List<(byte[] key, ushort dataLen, byte[] data)> bit64Entries = ConvertToBit64Entries(bit64Items);
            bit64Entries.ForEach(entry => dataAreaLen += entry.dataLen + 2u);

            // This total must equal the bytes actually written. A MemoryStream over a fixed array
            // cannot grow and throws on any write past its end.
            uint fileLen = 22 + 36 + (uint)bit32TypeTableLen + (uint)bit64TypeTableLen + bit32ItemTableLen + bit64ItemTableLen + dataAreaLen + 8;

            byte[] ret = new byte[fileLen];

            using (var memoryStream = new MemoryStream(ret))
            {
                // The header holds constants and the total length, then each table's pointer,
                // count or byte length and entry size, then the data area pointer and length.
                memoryStream.Write(43953);
                memoryStream.Write(fileLen);
                memoryStream.Write(5);
                memoryStream.Write(3u);
                memoryStream.Write(0u);
                memoryStream.Write(0);
                memoryStream.Write(0u);
                memoryStream.Write(bit32TypeTablePtr);
                memoryStream.Write((ushort)bit32TypeEntries.Count);
                memoryStream.Write(0x08);
                memoryStream.Write(bit64TypeTablePtr);
                memoryStream.Write((ushort)bit64TypeEntries.Count);
                memoryStream.Write(0x08);
                memoryStream.Write(bit32ItemTablePtr);
                memoryStream.Write(0x08);
                memoryStream.Write(bit32ItemTableLen);
                memoryStream.Write(bit64ItemTablePtr);
                memoryStream.Write(12);
                memoryStream.Write(bit64ItemTableLen);
                memoryStream.Write(dataAreaPtr);
                memoryStream.Write(dataAreaLen);

                ushort offset = 0;

                // 32bit item type table
                bit32TypeEntries.ForEach(bit32TypeEntry =>
                {
                    ushort key = bit32TypeEntry.Key;
                    ushort value = bit32TypeEntry.Value;

                    memoryStream.Write(key);
                    memoryStream.Write(value);
                    // Each type entry records the offsets of its first and last item, stepping 8
                    // per item. Counts 3 then 2 give 0..16 and 24..32.
                    memoryStream.Write(offset);
                    offset += (ushort)(value * 8);
                    memoryStream.Write((ushort)(offset - 8));
                });

                // The 64-bit type entries count again from zero.
                offset = 0;

                // 64bit item type table
                bit64TypeEntries.ForEach(bit64TypeEntry =>
                {
                    ushort key = bit64TypeEntry.Key;
                    ushort value = bit64TypeEntry.Value;

                    memoryStream.Write(key);
                    memoryStream.Write(value);
                    memoryStream.Write(offset);
                    offset += (ushort)(value * 8);
                    memoryStream.Write((ushort)(offset - 8));
                });

                // One running offset spans both item tables, so 64-bit items point past all 32-bit
                // data. Offsets are relative to dataAreaPtr: texts of 2 and 5 bytes get offsets 0
                // and 4.
                var dataOffset = 0u;

                // 32bit item table
                bit32Entries.ForEach(bit32Entry =>
                {
                    memoryStream.Write(bit32Entry.key);
                    memoryStream.Write(dataOffset);

                    dataOffset += (uint)(2 + bit32Entry.dataLen);
                });

                // 64bit item table
                bit64Entries.ForEach(bit64Entry =>
                {
                    memoryStream.Write(bit64Entry.key);
                    memoryStream.Write(dataOffset);

                    dataOffset += (uint)(2 + bit64Entry.dataLen);
                });

                // Data 
                bit32Entries.ForEach(bit32Entry =>
                {
                    // The data is written in the same order as the item tables, so each stored
                    // offset lands on its length prefix.
                    memoryStream.Write(bit32Entry.dataLen);
                    memoryStream.Write(bit32Entry.data);
                });
                bit64Entries.ForEach(bit64Entry =>
                {
                    memoryStream.Write(bit64Entry.dataLen);
                    memoryStream.Write(bit64Entry.data);
                });

                // This is the 8-byte trailer counted by the + 8 in fileLen.
                memoryStream.Write(14757395258967641292);
            }

            return ret;
        }

        /// <summary>
        /// Entries follow the sorted dictionary order. The key's Low part is reversed from
        /// BitConverter's host byte order, which puts the most significant byte first on
        /// little-endian hosts.
        /// </summary>
        private static List<(byte[] key, ushort dataLen, byte[] data)> ConvertToBit32Entries(SortedDictionary<ItemIdentifier, string> e)
        {
            var ret = new List<(byte[] key, ushort dataLen, byte[] data)>();

            e.ForEach(bit32Item =>
            {
                byte[] key = BitConverter.GetBytes(bit32Item.Key.Low).AsEnumerable().Reverse().ToArray();
                byte[] dataBytes = Encoding.UTF8.GetBytes(bit32Item.Value);

                // The cast fits the length into the 2-byte prefix written before the text.
                ret.Add((key, (ushort)dataBytes.Length, dataBytes));
            });

            return ret;
        }

        /// <summary>
        /// Works like ConvertToBit32Entries, but the key is the whole identifier from
        /// ItemIdentifier.ToUlong, giving 8 reversed key bytes.
        /// </summary>
        private static List<(byte[] key, ushort dataLen, byte[] data)> ConvertToBit64Entries(SortedDictionary<ItemIdentifier, string> e)
        {
            var ret = new List<(byte[] key, ushort dataLen, byte[] data)>();

            e.ForEach(bit64Item =>
            {
                byte[] key = BitConverter.GetBytes(ItemIdentifier.ToUlong(bit64Item.Key)).AsEnumerable().Reverse().ToArray();
                byte[] dataBytes = Encoding.UTF8.GetBytes(bit64Item.Value);

                ret.Add((key, (ushort)dataBytes.Length, dataBytes));
            });

            return ret;
        }
    }
}
