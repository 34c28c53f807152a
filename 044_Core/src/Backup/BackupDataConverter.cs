/*
 * Packs a list of backup file items into one byte array, and unpacks such an array back into
 * items. The layout is an 8-byte Header, then one 74-byte FileEntry per item, then the contents of
 * all items back to back in the same order. Each entry stores the absolute offset and size of its
 * content. Both structs are turned to and from bytes through the marshalling helpers below, so
 * field order and packing define the format. Decode hands each entry to the injected factory,
 * which builds the item or returns null to have it dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Core.Backup
{
    /// <summary>
    /// Implementation of <see cref="IBackupDataConverter" />.<br />
    /// Class to encode or decode backup files used for transfer files between PC and drive.
    /// </summary>
    public class BackupDataConverter : IBackupDataConverter
    {
        /// <summary>
        /// File header. Should be 8 byte long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected internal struct Header
        {
            /// <summary>
            /// Encode writes this from its argument; Decode reads only FileCount from the header.
            /// </summary>
            public uint FileFormatVersion;

            public uint FileCount;
        }

        /// <summary>
        /// File entry. Should be 74 byte long.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        protected internal struct FileEntry
        {
            /// <summary>
            /// Position of this file's content counted from the start of the whole array, not from
            /// the end of the entry table.
            /// </summary>
            public uint Offset;

            public uint Size;

            public byte CommandId;

            public byte GroupId;

            /// <summary>
            /// Fixed 64-byte inline text; with Pack = 1 the entry totals 4 + 4 + 1 + 1 + 64 = 74
            /// bytes. Names that do not fit are cut short by the marshaller.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string FileName;
        }


        /// <summary>
        /// Assigned only in the constructor and used only by Decode.
        /// </summary>
        private IBackupFileItemFactory _backupFileItemFactory;
        /// <summary>
        /// Constructor.
        /// </summary>
        public BackupDataConverter(IBackupFileItemFactory backupFileItemFactory)
        {
            _backupFileItemFactory = backupFileItemFactory;
        }

        /// <inheritdoc />
        public List<BackupFileItem> Decode(byte[] data)
        { 
           var files = new List<BackupFileItem>();
           // Null or empty input counts as an empty backup, not an error.
           if (data == null || data.Length == 0)
           {
               return files;
           }
           int headerSize = Marshal.SizeOf(typeof(Header));
           int fileEntrySize = Marshal.SizeOf(typeof(FileEntry));

            // Anything shorter than 8 bytes cannot hold a header, so reading one would run past
            // the array.
            if (data.Length < headerSize)
            {
                throw new ArgumentException("Backup data is shorter than the file header.", nameof(data));
            }

            var dataHeader = new byte[headerSize];
            Array.Copy(data, 0, dataHeader, 0, headerSize);
            uint fileCount = ByteArrayToStructure<Header>(dataHeader).FileCount;
            // The count is checked against how many whole entries fit after the header before any
            // entry is read. Example: 156 bytes give (156 - 8) / 74 = 2, so a header claiming 3
            // files is rejected. Comparing as uint also rejects counts above int.MaxValue before
            // the cast below.
            if (fileCount > (uint)((data.Length - headerSize) / fileEntrySize))
            {
                throw new ArgumentException("Backup data does not contain the number of file entries given in the header.", nameof(data));
            }
            int numberOfFiles = (int)fileCount;
            // Entries are read one after another from just behind the header; this cursor moves by
            // 74 each time, independent of the content offsets stored in the entries.
            int offset = headerSize;

            for (int j = 0; j < numberOfFiles; j++)
            {
                var d2 = new byte[fileEntrySize];
                Array.Copy(data, offset, d2, 0, fileEntrySize);
                var fileItem = ByteArrayToStructure<FileEntry>(d2);
                // The sum is done in long so that a large Offset plus Size cannot wrap around as
                // uint and slip past the check. Example: Offset 100 and Size 60 need at least 160
                // bytes.
                if ((long)fileItem.Offset + fileItem.Size > data.Length)
                {
                    throw new ArgumentException("File entry in backup data points outside of the data.", nameof(data));
                }
                byte[] fileData = new byte[fileItem.Size];
                Array.Copy(data, fileItem.Offset, fileData, 0, fileData.Length);
                offset += fileEntrySize;

                // The factory gets the raw ids, the marshalled name and a copy of the content. A
                // null result drops the entry, so the list can be shorter than FileCount.
                BackupFileItem? file = _backupFileItemFactory.Create(fileItem.CommandId, fileItem.GroupId, fileItem.FileName, fileData);
                if (file != null)
                {
                    files.Add(file);
                }              
            }
            
           return files;
         }

        /// <inheritdoc />
        public byte[] Encode(uint fileFormatVersion, List<BackupFileItem> items)
         {
            // A null list yields an empty array without even a header, and Decode turns that back
            // into an empty list.
            if (items == null)
            {
                return new byte[0];
            }
            int headerSize = Marshal.SizeOf(typeof(Header));
            var data = new byte[CalculateArraySize(items)];
            // Contents start after the header and the full entry table. Example: two items with 10
            // and 5 bytes of content give a 171-byte array with content offsets 156 and 166.
            int dataPosition = items.Count * Marshal.SizeOf(typeof(FileEntry)) + headerSize;     // position of data content
            int headerPosition = headerSize;                                                      // position in the file header structure

            //add file header in front of the file data
            byte[] mHDataBuffer = StructureToByteArray(new Header()
            {
                FileFormatVersion = fileFormatVersion,
                FileCount = (uint)items.Count
            });

             Array.Copy(mHDataBuffer, 0, data, 0, mHDataBuffer.Length);

              foreach (var item in items)
             {
                   byte[] fileDataHeader = StructureToByteArray(new FileEntry()
                   {
                        CommandId = (byte)item.CommandId,
                        GroupId = (byte)item.GroupId,
                        FileName = item.FileName,
                        Size = (uint)item.Content.Length,
                        Offset = (uint)dataPosition
                      });
               
                   // Entries and contents advance with separate cursors, so the i-th entry always
                   // points at the i-th content block.
                   Array.Copy(fileDataHeader, 0, data, headerPosition, fileDataHeader.Length);
                   headerPosition += fileDataHeader.Length;
                   Array.Copy(item.Content, 0, data, dataPosition, item.Content.Length);
                   dataPosition += item.Content.Length;
              }
             return data;
         }

        /// <summary>
        /// Convert a byte array into a structure.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        protected internal static T ByteArrayToStructure<T>(byte[] data) where T : struct
        {
            // Only the first SizeOf<T> bytes are read, so the input must be at least that long.
            // They pass through an unmanaged buffer because PtrToStructure reads from a pointer.
            int byteSize = Marshal.SizeOf<T>();
            IntPtr ptrData = Marshal.AllocHGlobal(byteSize);
            Marshal.Copy(data, 0, ptrData, byteSize);
            T structure = Marshal.PtrToStructure<T>(ptrData);
            Marshal.FreeHGlobal(ptrData);
            return structure;
        }

        /// <summary>
        /// Calculates the expected size of the data storage array.
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        protected internal static int CalculateArraySize(List<BackupFileItem> items)
        {
            if (items == null)
            {
                return 0;
            }
            int fileHeaderByteSize = Marshal.SizeOf(typeof(Header));
            int fileInfoSize = Marshal.SizeOf(typeof(FileEntry));
            // Example: two items with 10 and 5 bytes of content give 8 + 2 * 74 + 15 = 171.
            return fileHeaderByteSize + (fileInfoSize * items.Count) + items.Sum(x => x.Content.Length);
        }

        /// <summary>
        /// Convert a structure into an byte array.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="structure"></param>
        /// <returns></returns>
        protected internal static byte[] StructureToByteArray<T>(T structure) where T : struct
        {
            // The bytes come out in host memory order, which ByteArrayToStructure reads back the
            // same way.
            int byteSize = Marshal.SizeOf<T>();
            var bytes = new byte[byteSize];
            IntPtr ptr = Marshal.AllocHGlobal(byteSize);
            Marshal.StructureToPtr(structure, ptr, true);
            Marshal.Copy(ptr, bytes, 0, byteSize);
            Marshal.FreeHGlobal(ptr);
            return bytes;
        }
    }
}
