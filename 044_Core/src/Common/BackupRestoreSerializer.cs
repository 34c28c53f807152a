/*
 * Saves backup item lists as one binary blob and loads them back from a file, a single stream or
 * several zip streams. BackupDataConverter does all encoding and decoding; the file loader defers
 * to the stream loader, and the zip loader joins its streams before decoding.
 */
using System.Collections.Generic;
using System.IO;
using Core.Utils;

namespace Core.Common
{
    internal class BackupRestoreSerializer
    {
        /// <summary>
        /// Version stamped into every blob written by Serialize.
        /// </summary>
        private const uint kCurrentVersion = 1;


        public void Serialize(string filename, List<BackupFileItem> itemsList)
        {
            // FileMode.Create overwrites any existing file.
            using (BinaryWriter bw = new BinaryWriter(new FileStream(filename, FileMode.Create)))
            {
                byte[] data = BackupDataConverter.CreateBinary(kCurrentVersion, itemsList);
                bw.Write(data);
            }
        }

        public List<BackupFileItem> Deserialize(string filename)
        {
            using (Stream stream = new FileStream(filename, FileMode.Open))
            {
                return Deserialize(stream);
            }
        }

        public List<BackupFileItem> Deserialize(IEnumerable<ZipStream> zipStreams)
        {
            int totalLength = 0;
            var bytesList = new List<byte[]>();
            foreach (var item in zipStreams)
            {
                // Each stream is rewound, read whole, then closed, so callers cannot reuse it.
                item.Stream.Position = 0;
                BinaryReader br = new BinaryReader(item.Stream);
                byte[] tb = br.ReadBytes((int)item.Stream.Length);
                totalLength += tb.Length;
                bytesList.Add(tb);
            
                br.Close();
                item.Stream.Close();
            }

            byte[] buffer = new byte[totalLength];
            int offset = 0;
            // Chunks are appended in enumeration order; streams of 3 and 5 bytes give an 8-byte
            // buffer with the second copied at offset 3.
            foreach (var item in bytesList)
            {
                System.Array.Copy(item, 0, buffer, offset, item.Length);
                offset += item.Length;
            }

            uint version;
            return BackupDataConverter.DecodeBinary(buffer, out version);
        }

        public List<BackupFileItem> Deserialize(Stream backup_stream)
        {
            backup_stream.Position = 0;
            BinaryReader br = new BinaryReader(backup_stream);
            byte[] buffer = br.ReadBytes((int)backup_stream.Length);

            uint version;
            List<BackupFileItem> items = BackupDataConverter.DecodeBinary(buffer, out version);

            // Rewinding leaves the stream reusable; unlike the zip overload, it is not closed
            // here.
            backup_stream.Position = 0;
            return items;
        }

    }
}
