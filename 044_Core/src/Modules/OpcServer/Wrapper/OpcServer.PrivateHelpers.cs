/*
 * Holds the OPC server's private helpers, plus a few public reads that build item strings and pass
 * them to ReadValue. AddDrive and RemoveDrive keep the drive list in step with the
 * authentication-change handler, so that each listed drive is subscribed to it once. Reads are
 * serialized on _opcItemsRegisterLock. ReleaseOpcServer takes that lock and then _syncRoot, so
 * nesting the two locks in the other order elsewhere could deadlock against it. SplitItems filters
 * item ids by read permission and records where each kept item landed, so results for the filtered
 * set can be mapped back to the caller's positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Lib.Events;

namespace Core.Modules.OpcServer.Wrapper
{
    // OPC Server 객체
    public partial class OpcServer : ServerBase, IOpcServer
    {
        // OPC Server 객체 해제
        private void ReleaseOpcServer()
        {
            // Taking the register lock first holds off ReadParameter, DirList and ReadFile, which
            // lock only on it, while the OPC objects are torn down.
            lock (_opcItemsRegisterLock)
            {
                lock (_syncRoot)
                {
                    // Copying the field to a local makes the null check and the call use the same
                    // reference.
                    var browser = _opcBrowser;
                    // OPC Browser 인터페이스가 할당되었다면
                    if (browser != null)
                    {
                        browser.Initialize(null);
                    }

                    // 1) OPC 그룹 매니저
                    _groupManager.Initialize(null);

                    // 2) OPC 값 쓰기 전용 OPC 데이터 엑세스 객체
                    _opcAccessor.Initialize(null);

                    // The server is released only after its browser, group manager and accessor
                    // have been reinitialized with null.
                    OPCServerCreator.ReleaseServer(ref _opcServerLock);
                    // The field is cleared again after the ref call, so it ends up null whatever
                    // ReleaseServer leaves in it.
                    _opcServerLock = null;
                }
            }

            // The forced collection and the wait for finalizers run after both locks are released,
            // so other threads are not held up while they finish.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        // 파라미터 데이터 형식
        private ParameterNativeDataType GetParameterNativeDataType(object value)
        {
            // Short 형식이라면
            if (value is short)
            {
                // The `is` tests match the exact boxed type, so a boxed byte or long is not caught
                // by any branch and falls through to the default.
                return ParameterNativeDataType.Int16;
            }

            // Unsigned Short 형식이라면
            if (value is ushort)
            {
                return ParameterNativeDataType.UInt16;
            }

            // 정수 형식이라면
            if (value is int)
            {
                return ParameterNativeDataType.Int32;
            }

            // 부호 없는 정수 형식이라면
            if (value is uint)
            {
                return ParameterNativeDataType.UInt32;
            }

            // 실수 형식이라면
            if (value is float || value is double)
            {
                return ParameterNativeDataType.Float;
            }

            // 문자열 형식이라면
            if (value is string)
            {
                return ParameterNativeDataType.UTF8;
            }

            // Any other runtime type, including null, is reported as Int32; both float and double
            // map to Float.
            return ParameterNativeDataType.Int32;
        }

        // 드라이브 추가
        private bool AddDrive(int index, IOpcDrive drive)
        {
            if (drive == null)
            {
                Logger.Warn("AddDrive::드라이브가 유효하지 않습니다");
                return false;
            }

            // Index may equal Count, so a drive removed from the end of the list, or the only
            // one, can be put back at its place; a larger index is rejected.
            if ((index < 0) || (index > _drives.Count))
            {
                // With two drives listed, indexes 0 through 2 pass and index 3 is logged here.
                Logger.Warn("AddDrive::드라이브 인덱스가 범위를 벗어났습니다: " + index.ToString());
                return false;
            }

            // Drive의 인증 상태 변경시 OPC Drive의 인증 상태 변경 이벤트 수신
            ((IAuthenticatedDrive) drive).UserAuthenticationStateChanged -=
                DriveUserAuthenticationStateChangedHandler;
            ((IAuthenticatedDrive) drive).UserAuthenticationStateChanged +=
                DriveUserAuthenticationStateChangedHandler;

            // Because the handler is removed before it is added, a drive added twice keeps one
            // subscription. The cast throws if the drive does not implement IAuthenticatedDrive,
            // and that happens before anything is inserted.
            _drives.Insert(index, drive);

            // The language is set after insertion, so the drive is already in _drives when
            // SetLanguage runs.
            InitializeDrive(drive);

            return true;
        }

        /// <summary>
        /// A drive added to the server reads its texts in the default drive language.
        /// </summary>
        private void InitializeDrive(IOpcDrive drive)
        {
            // The default is read from the shared container at call time, so each drive gets
            // whatever default is current when it is added.
            drive.SetLanguage(Core.Utils.InstanceContainer.DriveLanguages.DefaultLanguage);
        }

        // 파라미터 읽기
        private object ReadParameter(string item)
        {
            object result = null;

            // ReleaseOpcServer takes this same lock, so it cannot run between the drive lookup and
            // the read.
            lock (_opcItemsRegisterLock)
            {
                var drive = GetDrive(item);
                // The drive is looked up before the permission check; a null from GetDrive is
                // refused like a denied read and gets the fallback below.
                if (drive != null && IsAllowedToRead(item))
                {
                    result = drive.ReadEnumValue(item);
                }
                else
                {
                    // The null-conditional accesses let the message print empty channel and node
                    // values when no drive was found.
                    Logger.Warn(string.Format("ReadRequest::드라이브가 유효하지 않습니다 {0} {1}",
                        drive?.Channel, drive?.DriveNode));
                    // The fallback is a boxed uint zero rather than null, so callers still receive
                    // a value for denied or unknown items.
                    result = UInt32.MinValue;
                }
            }

            return result;
        }

        // 읽기 요청
        private object ReadRequest(string item, ItemType type)
        {
            // Only enumerated items go through the drive's enum read and permission check; every
            // other type goes to ReadValue.
            if (type == ItemType.Enumerated)
            {
                return ReadParameter(item);
            }

            return ReadValue(item);
        }

        // 삭제 드라이브
        private bool RemoveDrive(int index)
        {
            // Unlike AddDrive, an index equal to Count is rejected because no element exists
            // there; with two drives, only 0 and 1 pass.
            if ((index < 0) || (index >= _drives.Count))
            {
                return false;
            }

            // Drive의 인증 상태 변경 이벤트 수신 해제
            ((IAuthenticatedDrive) _drives[index]).UserAuthenticationStateChanged -=
                DriveUserAuthenticationStateChangedHandler;

            // The handler is detached first, while the drive can still be reached by its index.
            _drives.RemoveAt(index);

            return true;
        }

        // 아이템 분리
        private bool SplitItems(string[] itemIds, ItemType[] itemTypes,
            out string[] normalItems, out ItemType[] normalItemTypes, out int[] index)
        {
            // A null itemIds gives false with all three outputs null. A null itemTypes on its own
            // is allowed and gives a null normalItemTypes.
            if (itemIds == null)
            {
                Logger.Error("SplitItems::아이템 리스트가 비어있습니다");
                normalItems = null;
                normalItemTypes = null;
                index = null;
                return false;
            }

            List<string> temp = new List<string>();
            List<ItemType> temp2 = itemTypes != null ? new List<ItemType>() : null;

            index = new int[itemIds.Length];

            for (var i = 0; i < itemIds.Length; ++i)
            {
                var item = itemIds[i];

                if (IsAllowedToRead(item))
                {
                    // For ids [a, b, c] with b denied, the result is normalItems [a, c] and index
                    // [0, -1, 1].
                    index[i] = temp.Count;

                    temp.Add(item);

                    if (temp2 != null)
                    {
                        // itemTypes is read by i, so when it is given it must be at least as long
                        // as itemIds, or an IndexOutOfRangeException is thrown.
                        temp2.Add(itemTypes[i]);
                    }
                }
                else
                {
                    index[i] = -1;
                }
            }

            normalItems = temp.ToArray();
            normalItemTypes = temp2 != null ? temp2.ToArray() : null;
            return true;
        }

        // Master 파라미터 설정
        private bool SetData(DataItem dataItem,
            object value, object quality, object lowLimit,
            object controlWord, object statusWord, object type)
        {
            try
            {
                // A null item returns false without logging. A failed conversion is logged and
                // returns false, but fields assigned before the failing line keep their new
                // values.
                if (dataItem == null)
                {
                    return false;
                }

                if (value != null)
                {
                    // A null value leaves Value unchanged, whereas a null quality overwrites
                    // Quality with null.
                    dataItem.Value = Convert.ToInt32(value);
                }

                dataItem.Quality = quality != null ? quality.ToString() : null;
                // A null low limit is stored as a boxed int zero.
                dataItem.ValueMin = lowLimit ?? 0;

                if (controlWord != null)
                {
                    dataItem.ControlWord = Convert.ToUInt16(controlWord);
                }

                if (statusWord != null)
                {
                    dataItem.StatusWord = Convert.ToUInt16(statusWord);
                }

                if (type == null)
                {
                    dataItem.ValueType = -1;
                }
                else
                {
                    dataItem.ValueType = Convert.ToInt16(type);
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.ToString());
                return false;
            }

            return true;
        }

        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            lock (_opcItemsRegisterLock)
            {
                folderItems = null;

                // Channel 1, node 2 and path "/a" give "V_1_2_/a_0_0".
                string driveItem =
                    string.Format("V_{0}_{1}_{2}_0_0", channel, drivenode, filepath);

                try
                {
                    var readValue2 = ReadValue(driveItem);

                    // A null read and a successful read both return 0, so callers tell them apart
                    // by whether folderItems is null. A non-array read or an exception returns 1.
                    if (readValue2 == null)
                    {
                        return 0;
                    }

                    string[] readValue = readValue2 as string[];

                    if (readValue == null)
                    {
                        return 1;
                    }

                    folderItems = new string[readValue.Length];
                    folderItems = readValue;
                }
                catch (Exception exception)
                {
                    Logger.Error("DirList::" + exception.ToString());
                    return 1;
                }
            }

            return 0;
        }

        // Bit 이름 추출
        public List<string> GetBitNames(int channel, int driveNode, int group, int parameter)
        {
            List<string> bitNames = new List<string>();

            // The group's low byte goes into bits 8–15, the parameter's into 16–23 and the bit
            // number into 24–31. For example, group 2, parameter 5 and bit 1 give 0x01050203,
            // which is formatted in decimal as 17105411.
            uint groupPart = (uint)((group << 8) & 0xFF00);
            uint paramPart = (uint)((parameter << 16) & 0xFF0000);

            for (uint bit = 0; bit < 32; bit++)
            {
                uint bitPart = (bit << 24) & 0xFF000000;
                uint fullIndex = groupPart | paramPart | bitPart | 3; // 3을 Bit Name의 Element 번호로 사용
                string itemHandle = string.Format(@"V_{0}_{1}_{2}", channel, driveNode, fullIndex);
                string bitName = ReadValue(itemHandle) as string;
                // A null or non-string read adds an empty entry, so the list always holds 32 names
                // in bit order.
                if (bitName != null)
                {
                    bitNames.Add(bitName);
                }
                else
                {
                    bitNames.Add(string.Empty);
                }
            }

            return bitNames;
        }

        public int GetDataItems(int channel, int drive,
            int size, ushort[] groupIndexes, uint[] values)
        {
            return 0;
        }

        public int ReadFile(int channel, int drivenode, string drive,
            int filetype, string filepath, out byte[] buffer)
        {
            lock (_opcItemsRegisterLock)
            {
                int result = 1;
                buffer = null;

                string fullPath = string.Empty;
                // Drive "C" with path "x.bin" gives "C/x.bin"; a null or empty drive leaves just
                // the path.
                if (!string.IsNullOrEmpty(drive))
                {
                    fullPath = drive + "/";
                }
                fullPath = fullPath + filepath;

                string readItem;
                // A filetype of 2 selects the F_ prefix, and any other value selects V_.
                if (filetype == 2)
                {
                    readItem = string.Format(@"F_{0}_{1}_{2}", channel, drivenode, fullPath);
                }
                else
                {
                    readItem = string.Format(@"V_{0}_{1}_{2}", channel, drivenode, fullPath);
                }

                object returnValue = ReadValue(readItem);

                // A null read returns 1 without logging; only a read of the wrong type is logged.
                if (returnValue == null)
                {
                    return result;
                }

                var readValue = returnValue as byte[];

                if (readValue == null)
                {
                    Logger.Error("ReadFile::값을 읽어오는데 실패 하였습니다");
                    return result;
                }

                // The buffer is allocated before the length check, so an empty read yields a
                // zero-length array and result 0, not null.
                buffer = new byte[readValue.Length];

                if (readValue.Length <= 0)
                {
                    result = 0;
                    return result;
                }
                // CopyTo fills the new array element by element, so the caller's buffer is a
                // different array from the one ReadValue returned.
                readValue.CopyTo(buffer, 0);

                result = 0;
                return result;
            }
        }

        public int ReadFile(int channel, int drivenode, string drive,
            string filepath, out byte[] buffer)
        {
            // This overload passes filetype 0, so it always reads through the V_ item form.
            return ReadFile(channel, drivenode, drive, 0, filepath, out buffer);
        }
    }
}
