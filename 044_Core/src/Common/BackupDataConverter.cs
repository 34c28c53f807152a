/*
 * Packs a list of backup file items into one byte array and parses such an array back into items.
 * The layout is a fixed header holding the version and file count, then one fixed-size entry per
 * file (offset, size, command id, group id, name), then every file's content back to back in the
 * same order. Each struct is copied byte for byte through Marshal, so the struct layouts below are
 * the wire format. Decoding checks the header length, that the entry table fits, and that each
 * entry's byte range fits before copying. Each decoded item derives its display texts from its
 * group and command ids.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Core.Common
{
    /// <summary>
    /// 备份数据转换器
    /// </summary>
    public static class BackupDataConverter
    {
        /// <summary>
        /// Fixed character count of the name field inside each entry; with the struct's default
        /// ANSI marshalling this is 64 bytes, and the marshaller truncates longer names to fit.
        /// </summary>
        private const int FILENAME_MAX_LENGTH = 64;

        /// <summary>
        /// Pack = 1 removes padding, so this header is exactly two uints, 8 bytes, at the start of
        /// the data.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct Header
        {
            public uint fileFormatVersion;  // 备份文件的版本号，格式是(主版本号3位)(分支版本号3位)(阶段版本号3位)
            public uint fileCount;          // 备份文件的数量
        }

        /// <summary>
        /// With Pack = 1 and the 64-byte name, an entry is 4 + 4 + 1 + 1 + 64 = 74 bytes; Offset
        /// counts from the start of the whole array, not from the content area.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct FileHeader
        {
            public uint Offset;         // 文件的实际偏移地址
            public uint FileSize;       // 文件的大小
            public byte CmdId;          // 命令ID
            public byte GroupId;        // 组ID
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = FILENAME_MAX_LENGTH)]
            public string FileName;     // 文件名
        };

        /// <summary>
        /// 将 struct 转换为 byte[]
        /// </summary>
        private static byte[] StructToBytes(object obj)
        {
            // The struct goes through unmanaged memory so that marshalling rules such as the
            // fixed-length string field apply; the result is always exactly Marshal.SizeOf bytes.
            int size = Marshal.SizeOf(obj);
            IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
            Marshal.StructureToPtr(obj, bufferIntPtr, true);
            byte[] bytes = new byte[size];
            Marshal.Copy(bufferIntPtr, bytes, 0, size);
            Marshal.FreeHGlobal(bufferIntPtr);
            return bytes;
        }
        /// <summary>
        /// 将 byte[] 中指定位置的数据转换为 struct
        /// </summary>
        private static void BytesToStruct(byte[] bytes, ref object obj)
        {
            // Only the first SizeOf bytes of the array are read, so the caller must supply at
            // least that many; the boxed argument is replaced by a new boxed struct, and callers
            // unbox it afterwards.
            int size = Marshal.SizeOf(obj);
            IntPtr bufferIntPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, bufferIntPtr, size);
            obj = Marshal.PtrToStructure(bufferIntPtr, obj.GetType());
            Marshal.FreeHGlobal(bufferIntPtr);
        }
        /// <summary>
        /// Total size is header plus one entry and the content length per item; for example, two
        /// items of 10 and 20 bytes give 8 + 2 * 74 + 30 = 186.
        /// </summary>
        private static int EstimateAllDataLength(IEnumerable<BackupFileItem> itemList)
        {
            int dataLength = Marshal.SizeOf(typeof(Header));
            int sizeOfFileHeader = Marshal.SizeOf(typeof(FileHeader));
            foreach (BackupFileItem item in itemList)
            {
                dataLength += sizeOfFileHeader;
                dataLength += item.Content.Length;
            }
            return dataLength;
        }

        /// <summary>
        /// 创建包含了ZTool代码的备份文件的二进制数据的方法
        /// </summary>
        /// <param name="fileFormatVersion">备份文件的版本号，格式是(主版本号3位)(分支版本号3位)(阶段版本号3位)</param>
        /// <param name="itemList">文件项列表</param>
        /// <returns>符合约定ZTool的备份文件的二进制数据</returns>
        public static byte[] CreateBinary(uint fileFormatVersion, List<BackupFileItem> itemList)
        {
            int headerLength = Marshal.SizeOf(typeof(Header));
            int dataLength = EstimateAllDataLength(itemList);
            byte[] result = new byte[dataLength];

            int sizeOfFileHeader = Marshal.SizeOf(typeof(FileHeader));
            // Content begins right after the whole entry table; with two items that is 2 * 74 + 8
            // = 156, while entries start at 8.
            int dataOffsetAddr = sizeOfFileHeader * itemList.Count + headerLength;
            int headerOffsetAddr = headerLength;

            Header header = new Header { 
                fileFormatVersion = fileFormatVersion, 
                fileCount = (uint)itemList.Count
            };
            byte[] headerBytes = StructToBytes(header);
            // The header goes at position 0; the entries follow at headerOffsetAddr.
            Array.Copy(headerBytes, 0, result, 0, headerBytes.Length);

            foreach (BackupFileItem item in itemList)
            {
                // The (byte) casts keep only the low 8 bits of CmdId and GroupId.
                FileHeader fileHeader = new FileHeader
                {
                    Offset = (uint)dataOffsetAddr,
                    FileSize = (uint)item.Content.Length,
                    CmdId = (byte)item.CmdId,
                    GroupId = (byte)item.GroupId,
                    FileName = item.FileName
                };
                byte[] fileHeaderBytes = StructToBytes(fileHeader);
                // Two cursors move independently: one through the entry table by 74 bytes per
                // item, one through the content area by each item's length, so entry order matches
                // content order.
                Array.Copy(fileHeaderBytes, 0, result, headerOffsetAddr, fileHeaderBytes.Length);
                headerOffsetAddr += fileHeaderBytes.Length;
                Array.Copy(item.Content, 0, result, dataOffsetAddr, item.Content.Length);
                dataOffsetAddr += item.Content.Length;
            }
            return result;
        }

        /// <summary>
        /// 解析包含了ZTool代码的备份文件的二进制数据的方法
        /// </summary>
        /// <param name="data">包含ZTool代码的备份文件的二进制数据</param>
        /// <param name="fileFormatVersion">包含了备份文件的版本号的输出参数</param>
        /// <returns></returns>
        public static List<BackupFileItem> DecodeBinary(byte[] data, out uint fileFormatVersion)
        {
            List<BackupFileItem> backupFileItemArray = new List<BackupFileItem>();
            int sizeOfHeader = Marshal.SizeOf(typeof(Header));
            int sizeOfFileHeader = Marshal.SizeOf(typeof(FileHeader));

            // The struct sizes above don't depend on data, so computing them before this check is
            // harmless.
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }
            if (data.Length < sizeOfHeader)
            {
                throw new ArgumentException("Backup data is shorter than its header.", "data");
            }

            byte[] headerBytes = new byte[sizeOfHeader];
            Array.Copy(data, 0, headerBytes, 0, sizeOfHeader);
            Header header = new Header();
            object objHeader = header;
            BytesToStruct(headerBytes, ref objHeader);
            header = (Header)objHeader;

            // The product is computed in long so that a large declared count cannot overflow; for
            // example, three files need at least 8 + 3 * 74 = 230 bytes.
            if ((long)header.fileCount * sizeOfFileHeader > (long)data.Length - sizeOfHeader)
            {
                throw new ArgumentException("Backup data is too short for the declared file count.", "data");
            }
            // This cast cannot go negative, because the check above bounds fileCount * 74 by the
            // data length.
            int fileCount = (int)header.fileCount;
            // The out value is assigned only after validation; on any earlier exception the caller
            // receives no version.
            fileFormatVersion = header.fileFormatVersion;
            int indexHeaderAddress = sizeOfHeader;
            for (int i = 0; i < fileCount; i++)
            {
                FileHeader fileHeader = new FileHeader();
                byte[] fileHeaderBytes = new byte[sizeOfFileHeader];

                Array.Copy(data, indexHeaderAddress, fileHeaderBytes, 0, sizeOfFileHeader);
                object objFileHeader = fileHeader;
                BytesToStruct(fileHeaderBytes, ref objFileHeader);
                fileHeader = (FileHeader)objFileHeader;

                // Offset and size are added as long so that a sum past uint range is still
                // rejected; only the upper bound is checked, because both values are unsigned.
                if ((long)fileHeader.Offset + (long)fileHeader.FileSize > data.Length)
                {
                    throw new ArgumentException("Backup file entry lies outside the backup data.", "data");
                }

                // A FileSize of zero yields an empty content array.
                byte[] itemData = new byte[fileHeader.FileSize];
                Array.Copy(data, (long)fileHeader.Offset, itemData, 0L, itemData.Length);
                
                indexHeaderAddress += sizeOfFileHeader;
                
                // The constructor copies itemData again and fills in the display texts from the
                // two ids.
                BackupFileItem backupFileItem = new BackupFileItem(fileHeader.CmdId, fileHeader.GroupId, fileHeader.FileName, itemData);
                backupFileItemArray.Add(backupFileItem);
            }
            return backupFileItemArray;
        }
    }

    /// <summary>
    /// 备份文件的数据结构
    /// </summary>
    public class BackupFileItem
    {
        /// <summary>
        /// 命令ID
        /// </summary>
        public int CmdId { get; set; }
        /// <summary>
        /// 组ID
        /// </summary>
        public int GroupId { get; set; }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件内容
        /// </summary>
        public byte[] Content { get; set; }

        /// <summary>
        /// Set by the byte-based constructor or by OverrideHardcodedCommandText; the parameterless
        /// constructor leaves it null.
        /// </summary>
        public string CmdIdText { get; private set; }

        public bool IsGroupHeader { get; set; }

        /// <summary>
        /// Assigned only as a side effect of GetCmdIdText, or by OverrideHardcodedGroupText.
        /// </summary>
        public string GroupText { get; private set; }
        public bool RestoreSupported { get; set; }

        public BackupFileItem()
        {
            IsGroupHeader = false;
            RestoreSupported = true;
        }

        /// <summary>
        /// Copies data into a fresh array, so later changes to the caller's buffer don't reach
        /// Content.
        /// </summary>
        public BackupFileItem(byte commandId, byte groupId, string file, byte[] data)
        {
            IsGroupHeader = false;
            RestoreSupported = true;
            CmdId = commandId;
            GroupId = groupId;
            FileName = file;
            // This call also sets GroupText, so both display texts are ready once construction
            // finishes.
            CmdIdText = GetCmdIdText(commandId, groupId);

            Content = new byte[data.Length];
            Array.Copy(data, Content, data.Length);
        }

        /// <summary>
        /// Null or empty text is ignored, so the earlier value stays in place.
        /// </summary>
        public void OverrideHardcodedCommandText(string commandText)
        {
            if (!string.IsNullOrEmpty(commandText))
            {
                CmdIdText = commandText;
            }
        }

        /// <summary>
        /// Same rule as the command override: null or empty input keeps the existing GroupText.
        /// </summary>
        public void OverrideHardcodedGroupText(string groupText)
        {
            if (!string.IsNullOrEmpty(groupText))
            {
                GroupText = groupText;
            }
        }

        /// <summary>
        /// Picks the group first, sets GroupText from it, and then returns the command name within
        /// that group; ids it doesn't know become hex text. For example, group 0x09 with command
        /// 0x01 gives GroupText "Unknown GROUP:09" and returns "Unknown CMD:01".
        /// </summary>
        private string GetCmdIdText(byte commandId, byte groupId)
        {
            try
            {
                switch (groupId)
                {
                    #region 05
                    // Command ids are resolved per group, so the same name can sit under different
                    // ids, such as SXZB_1FDB_O at 0x03 here and 0x05 in groups 0x06 and 0x07.
                    case 0x05:
                        {
                            GroupText = "CISI\\USF任务";
                            switch (commandId)
                            {
                                case 0x02:
                                    return "SEED_2FDB_O";
                                case 0x03:
                                    return "SXZB_1FDB_O";
                                case 0x04:
                                    return "FXZB";
                                case 0x05:
                                    return "KXD_3DXD_O";
                                case 0x06:
                                    return "3DXD_O";
                                default:
                                    return string.Format("Unknown CMD:{0:x2}", commandId);
                            }
                        }
                    #endregion
                    #region 06
                    case 0x06:
                        {
                            GroupText = "CISI";
                            switch (commandId)
                            {
                                case 0x01:
                                    return "CISI_OUT_CE";
                                case 0x02:
                                    return "SEED_2FDB_O";
                                case 0x03:
                                    return "THETA";
                                case 0x04:
                                    return "SPLIT";
                                case 0x05:
                                    return "SXZB_1FDB_O";
                                default:
                                    return string.Format("Unknown CMD:{0:x2}", commandId);
                            }
                        }
                    #endregion
                    #region 07
                    case 0x07:
                        {
                            GroupText = "USF";
                            switch (commandId)
                            {
                                case 0x01:
                                    return "USF_OUT_CE";
                                case 0x02:
                                    return "SEED_1FDB_O";
                                case 0x03:
                                    return "C2-C4-C5";
                                case 0x04:
                                    return "R1R2";
                                case 0x05:
                                    return "SXZB_1FDB_O";
                                case 0x06:
                                    return "C2-C4-C5_N";
                                default:
                                    return string.Format("Unknown CMD:{0:x2}", commandId);
                            }
                        }
                    #endregion
                    // Group 0x08 knows only command 0x01; any other command falls through to the
                    // hex text.
                    case 0x08:
                        {
                            GroupText = "锁定OR";
                            switch (commandId)
                            {
                                case 0x01:
                                    return "sys_RelatedSetting.dat";
                                default:
                                    return string.Format("Unknown CMD:{0:x2}", commandId);
                            }
                        }
                    default:
                        {
                            GroupText = string.Format("Unknown GROUP:{0:x2}", groupId);
                            return string.Format("Unknown CMD:{0:x2}", commandId);
                        }
                }
            }
            catch (Exception)
            {
                // Any exception yields an empty command text; GroupText then keeps whatever it
                // held before the call.
                return string.Empty;
            }
        }
    }
}
