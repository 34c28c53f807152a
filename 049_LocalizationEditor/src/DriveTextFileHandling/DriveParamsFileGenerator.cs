/*
 * Serializes a ParamsContainer into a byte array, with a header at the start followed by every
 * item in ascending key order. The header is either the container's own header bytes or a fresh
 * 16-byte one. A null container is replaced with a new ParamsContainer before anything is written.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LocalizationEditor.DriveTextFileHandling
{
    public class DriveParamsFileGenerator : IDriveParamsFileGenerator
    {
        public byte[] GenerateParamsFileContent(ParamsContainer paramsContainer)
        {
            if (paramsContainer == null)
            {
                paramsContainer = new ParamsContainer();
            }

            // The header is written before the items, so it occupies the start of the returned
            // array.
            using (var stream = new MemoryStream())
            {
                this.WriteParamsFileHeader(stream, paramsContainer);
                this.WriteAllTheParams(stream, paramsContainer);

                return stream.ToArray();
            }
        }

        private void WriteParamsFileHeader(MemoryStream stream, ParamsContainer paramsContainer)
        {
            // A missing or non-positive HeaderSize falls back to a new header. Otherwise exactly
            // HeaderSize bytes of GetHeader() are copied, so that array must hold at least that
            // many bytes.
            if (paramsContainer == null || !paramsContainer.HeaderSize.HasValue || paramsContainer.HeaderSize <= 0)
            {
                WriteNewParamsFileHeader(stream);
                return;
            }

            stream.Write(paramsContainer.GetHeader(), 0, paramsContainer.HeaderSize.Value);
        }

        private static void WriteNewParamsFileHeader(object stream)
        {
            var header = new byte[16];
            header[8] = 4;

            ((Stream)stream).Write(header, 0, header.Length);
        }

        private void WriteAllTheParams(MemoryStream stream, ParamsContainer paramsContainer)
        {
            // The sorted dictionary yields keys in ascending order, so keys 7 and 3 are written as
            // 3's key byte and value, then 7's.
            foreach (var item in paramsContainer.Items)
            {
                stream.WriteByte((byte)item.Key);
                stream.Write(item.Value);
            }
        }

        private void WriteParamsOffsetTable(MemoryStream stream, ParamsContainer paramsContainer)
        {
            uint paramOffset = 0u;
            SortedDictionary<uint, uint> items = paramsContainer.Items;

            foreach (KeyValuePair<uint, uint> item in items)
            {
                byte[] reversedKey = ((IEnumerable<byte>)BitConverter.GetBytes(item.Key)).Reverse().ToArray();
                stream.Write(BitConverter.ToUInt32(reversedKey, 0));
                stream.Write(paramOffset);

                paramOffset += 2u + item.Value;
            }
        }
    }
}
