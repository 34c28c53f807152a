/*
 * Queries drives through the provided Garrotro wrapper and turns the raw results into .NET values:
 * device info, clock time, fault and event texts, groups, parameter items, status and command
 * words, and logs. Most methods follow the same pattern. The method asks the wrapper to read into
 * its own buffer, checks for a zero result, and then fetches items by index, so each read call
 * must come before its matching get call on the same channel and node. GetDrives is the entry
 * point. It browses every channel, registers drives into the shared connectedDrives list, opens
 * command channels and starts the item updater; later calls reuse that list. Failures are mostly
 * reported through null, false, zero, an empty list or a default value rather than through
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Modules.OpcServer.Wrapper;
using GarrotroCommWrapper;
// ReSharper disable BuiltInTypeReferenceStyle

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// Reads one device-info entry selected by code. On success, displayFormat becomes the
        /// entry's type and value becomes the decoded data, which is replaced by a text item when a
        /// non-empty one exists for that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat)
        {
            // Defaults kept on every early exit, so a null value with format -1 means a wrapper
            // step returned nonzero or no information was available.
            value = null;
            displayFormat = -1;

            var driveInfo = new DeviceInfo();

            // The wrapper takes an array of codes; a one-element array with count 1 requests only
            // this code, and its result is then fetched as structure index 0.
            var res = new ushort[1];
            res[0] = (ushort) code;

            if (providedGarrotroWrapper.ReadDeviceInfo(channel, node, 1, res) != 0)
            {
                return;
            }

            if (providedGarrotroWrapper.GetDeviceInfo(channel, node, 0, driveInfo) != 0)
            {
                return;
            }

            if (!driveInfo.InformationAvailable)
            {
                return;
            }

            displayFormat = driveInfo.Type;

            var reader = new GarrotroDeviceInfoReader();

            value = reader.ReadValue(driveInfo);

            // Text key built by shifting the info type above bit 24 and adding a fixed low part;
            // for example, type 2 gives 0x2000000 + 0x53 = 0x2000053. The cast to ulong happens
            // before the shift so large types do not overflow.
            var uskey = ((ulong)driveInfo.Type << 24) + 0x53;

            var infoText = GetText(channel, node, uskey);

            // A null or empty text leaves the decoded value in place; only a non-empty text
            // overrides it.
            if (string.IsNullOrEmpty(infoText))
            {
                return;
            }

            value = infoText;
        }

        /// <summary>
        /// Returns the drive clock as a DateTime, or default(DateTime) when the wrapper read fails.
        /// An out-of-range field such as month 0 makes the DateTime constructor throw
        /// ArgumentOutOfRangeException, which is not caught here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateTime GetDeviceTime(int channel, int driveNode)
        {
            var deviceTimeStruct = new DRIVE_TIME_STRUCT();
            var deviceTime = new DateTime();

            var readTimeRes = providedGarrotroWrapper.GetTime(channel, driveNode, deviceTimeStruct);
            
            if (readTimeRes != 0)
            {
                return deviceTime;
            }
            deviceTime = new DateTime(deviceTimeStruct.year, deviceTimeStruct.month,
                    deviceTimeStruct.day, deviceTimeStruct.hour,
                    deviceTimeStruct.minute, deviceTimeStruct.second,
                    deviceTimeStruct.millsecond);
            return deviceTime;
        }    

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetDeviceTimeSource(int channel, int driveNode)
        {
            // Zero is both the starting value and the value returned on a failed read, so callers
            // see a failure the same way as a real source code of 0.
            ushort timeSource = 0;

            if (providedGarrotroWrapper.ReadTimeSource(channel, driveNode, ref timeSource) != 0)
                timeSource = 0;

            return timeSource;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<IDeviceDrive> GetDrives()
        {
            // Browsing happens only while connectedDrives is empty; once it holds any drive, a
            // fresh copy of that list is returned without touching the wrapper.
            if (connectedDrives.Count > 0)
            {
                return connectedDrives.Cast<IDeviceDrive>().ToList();
            }

            // With no channels, an empty list is returned and the item updater is not started.
            if (providedGarrotroWrapper.GetNumberOfChannels() <= 0)
                return new List<IDeviceDrive>();

            // The channel count is asked of the wrapper again on every iteration.
            for (var channel = 0; channel < providedGarrotroWrapper.GetNumberOfChannels(); channel++)
            {
                // A failed browse is only logged; the drive count for the channel is still read
                // and its drives processed.
                if (providedGarrotroWrapper.Channel_BrowseDrives(channel) != 0)
                {
                    Logger.Warn("Browse drives failed");
                }

                // driveLanguages is cleared for every channel, so it holds per-channel state only.
                driveLanguages.Clear();
                var driveCount = providedGarrotroWrapper.Channel_GetNumberOfDrives(channel);
                
                Logger.Debug($"Found {driveCount} drive(s) on channel {channel}");

                for (var drive = 0; drive < driveCount; drive++)
                {
                    // Language files for this drive index are uploaded and parsed before the drive
                    // object is created.
                    UploadAndParseLanguageFiles(channel, drive);
                    var ad = CreateDrive(channel, drive);

                    // Drives for which CreateDrive returns null are skipped without a log entry.
                    if(ad != null)
                    {
                        var addDrive = false;

                        // With the limitation active, only the first drive created across all
                        // channels is registered. Every later one only sets LimitedNumberOfDrives
                        // and gets no command channel, connection request or updating.
                        if(DrivesNumberLimitationActive)
                        {
                            if(connectedDrives.Count == 0)
                            {
                                RegisterDrive(ad);
                                addDrive = true;
                            }
                            else
                            {
                                // Set that drives count was limited
                                LimitedNumberOfDrives = true;
                            }
                        }
                        else
                        {
                            RegisterDrive(ad);
                            addDrive = true;
                        }

                        if(addDrive)
                        {
                            // Registered drives go through this order: command channel selection,
                            // a connection request as the PC-tool requestor type, start of
                            // updating, group browsing, then the parameter-system lock status
                            // refresh.
                            OpenCommandChannel(channel, drive);
                            var requestConnectionRes = providedGarrotroWrapper.RequestConnection(channel, drive, ConnectingRequestorTypeId.PcTool.Value(), 0u);
                            if(requestConnectionRes != 0)
                            {
                                // A failed connection request is logged with its result code, and
                                // setup of the drive continues.
                                Logger.Warn("PcTool request connection failed: " + requestConnectionRes);
                            }

                            ad.StartUpdating();
                            // A failed group browse is logged, and the lock status refresh still
                            // runs.
                            if(providedGarrotroWrapper.Drive_BrowseGroups(channel, drive) != 0)
                                Logger.Error("GarrotroServer: Failed to browse groups on drive {0}-{1}");
                            ad.UpdateParameterSysLockedStatus();
                        }
                    }
                }
            }

            Logger.Debug($"Adding {connectedDrives.Count} drive(s).");

            // The updater is started once after all channels are browsed, whether or not any drive
            // was added, as long as it exists.
            if (ItemValueUpdater != null)
                ItemValueUpdater.Start(10);

            return connectedDrives.Cast<IDeviceDrive>().ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetEventText(int channel, int driveNode, int baseCode)
        {
            // Each message-text getter differs only in the contents selector passed to
            // GetMessageText. The base code is reinterpreted as uint, so -1 becomes 4294967295.
            const uint contents = 44u;

            return providedGarrotroWrapper.GetMessageText(channel, driveNode, (uint)baseCode, contents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetEventTextInstruction(int channel, int driveNode, int baseCode)
        {
            const uint contents = 35u;

            return providedGarrotroWrapper.GetMessageText(channel, driveNode, (uint)baseCode, contents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetFaultCode(int channel, int driveNode)
        {
            // The warning list is read first, and the fault list only if that read fails; codes
            // then come from whichever read succeeded. If both fail, an empty list is returned.
            var faultCount = 0;
            var faultCodes = new List<int>();
            var readResult = 0;
            readResult = providedGarrotroWrapper.ReadFaultsAndWarnings(channel, driveNode, (int)FaultDataType.WarningBasicDataList);
            if (readResult != 0) readResult = providedGarrotroWrapper.ReadFaultsAndWarnings(channel, driveNode, (int)FaultDataType.FaultBasicDataList);

            if (readResult == 0)
            {
                // The count and codes come from the wrapper buffer filled by the preceding read,
                // so this must follow it for the same channel and node.
                faultCount = providedGarrotroWrapper.GetNumberOfBasicFaultItems(channel, driveNode);
                for (var index = 0; index < faultCount; index++)
                {
                    faultCodes.Add((int)providedGarrotroWrapper.GetBasicFaultCode(channel, driveNode, index));
                }
            }
            return faultCodes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFaultText(int channel, int driveNode, int baseCode)
        {
            const uint contents = 36u;

            return providedGarrotroWrapper.GetMessageText(channel, driveNode, (uint)baseCode, contents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetFaultTextInstruction(int channel, int driveNode, int baseCode)
        {
            const uint contents = 32u;

            return providedGarrotroWrapper.GetMessageText(channel, driveNode, (uint)baseCode, contents);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<GarrotroGroup> GetGroups(int channel, int driveNode)
        {
            var groups = new List<GarrotroGroup>();
            // The group count is asked of the wrapper again on every iteration.
            for (var index = 0; index < providedGarrotroWrapper.Drive_GetNumberOfGroups(channel, driveNode); index++)
            {
                // Groups with bit 1 of the status word set are skipped. For example, status 6
                // gives (6 >> 1) & 1 = 1 and is skipped, while status 5 gives 0 and is kept.
                if (((ushort)((int)providedGarrotroWrapper.Group_GetStatusWord(channel, driveNode, index) >> 1) & 1) != 1)
                {
                    var groupIndex = providedGarrotroWrapper.Group_GetIndex(channel, driveNode, index);
                    var name = providedGarrotroWrapper.Group_GetName(channel, driveNode, index);
                    // Each group keeps both its own group index and its position in the browse
                    // list, which later wrapper calls use.
                    var group = new GarrotroGroup(this, Logger, channel, driveNode, name, groupIndex, index);
                    groups.Add(group);
                }
            }
            return groups;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Core.Lib.Interface.MemoryChipsetType GetMemoryChipsetType(int channel, int drive)
        {
            // Slots are scanned in order, and the first slot whose text matches a pattern decides
            // the result. Within a slot the three checks run in the order shown, so a text
            // matching several patterns takes the first one; Unknown results when no slot matches.
            ushort slotCount = 0;
            uint num2 = 0, num3 = 0, num4 = 0, num5 = 0, num6 = 0, num7 = 0, num8 = 0, num9 = 0;
            string chipsetTypeText = null;

            providedGarrotroWrapper.GetSlotCount(channel, drive, out slotCount);

            for (ushort slotIndex = 0; slotIndex < slotCount; slotIndex++)
            {
                // Only the chipset text is used from each slot; the numeric outputs are filled
                // only because the call requires them.
                providedGarrotroWrapper.GetSlotInfo(channel, drive, slotIndex, out num2, out num3, out num4, out num5, out num6, out num7, out num8, out num9, out chipsetTypeText);

                if (string.IsNullOrEmpty(chipsetTypeText))
                {
                    // Slots without chipset text are passed over, so a later slot can still decide
                    // the type.
                    continue;
                }

                if (chipsetTypeText.StartsWith(Strings.Get(153088), StringComparison.Ordinal))
                {
                    return Core.Lib.Interface.MemoryChipsetType.Winbond_FB14;
                }

                if (chipsetTypeText.Contains(Strings.Get(153096)))
                {
                    return Core.Lib.Interface.MemoryChipsetType.Macronix;
                }

                if (chipsetTypeText.StartsWith(Strings.Get(153118), StringComparison.Ordinal))
                {
                    return Core.Lib.Interface.MemoryChipsetType.Winbond;
                }
            }

            return Core.Lib.Interface.MemoryChipsetType.Unknown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetMonitoringSamples(ref MonitorSampleList samplesSets)
        {
            // Returns false without touching samplesSets, like the other monitoring methods in
            // this class.
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<IDataItem> GetParameterItems(int channel, int drive, int groupIndex)
        {
            var parameterItems = new List<IDataItem>();
            // A failed browse yields an empty list after a debug log.
            if (providedGarrotroWrapper.Group_BrowseParameters(channel, drive, groupIndex) != 0)
            {
                Logger.Debug(string.Format(Strings.Get(153124), channel, drive, groupIndex));
                return parameterItems;
            }

            var parameterCount = providedGarrotroWrapper.Group_GetNumberOfParams(channel, drive, groupIndex);

            for (var paramIndex = 0; paramIndex < parameterCount; paramIndex++)
            {
                // These two checks only feed the debug log, and the value check is skipped once
                // the interface check has failed. Whether an item is created depends only on the
                // reading status below.
                var readingSuccess = true;
                if (providedGarrotroWrapper.Param_InterfaceReadingFailed(channel, drive, groupIndex, paramIndex))
                {
                    readingSuccess = false;
                    Logger.Debug(Strings.Get(153240) + channel + Strings.Get(153326) + drive + Strings.Get(153326) + groupIndex + Strings.Get(9526) + paramIndex);
                }

                if (readingSuccess && providedGarrotroWrapper.Param_ValueReadingFailed(channel, drive, groupIndex, paramIndex))
                {
                    readingSuccess = false;
                    Logger.Debug(string.Format(Strings.Get(153334), new object[]
                    {
                        channel.ToString(), drive.ToString(), groupIndex,
                        paramIndex
                    }));
                }

                var readingStatus = providedGarrotroWrapper.Param_GetReadingStatus(channel, drive, groupIndex, paramIndex);
                // Only reading status 1 produces an item; any other status is logged with its
                // value and the parameter is left out.
                if (readingStatus == 1U)
                {
                    var item = CreateDataItem(channel, drive, groupIndex, paramIndex);
                    if (item != null)
                    {
                        // CreateDataItem may return null; such parameters are logged and left out,
                        // so the list can be shorter than parameterCount.
                        parameterItems.Add(item);
                    }
                    else
                    {
                        Logger.Debug(string.Format(Strings.Get(153448), new object[]
                        {
                            channel.ToString(), drive.ToString(), groupIndex,
                            paramIndex
                        }));
                    }
                }
                else
                {
                    Logger.Debug(string.Format(Strings.Get(153562), new object[]
                    {
                        readingStatus, channel.ToString(), drive.ToString(), groupIndex,
                        paramIndex
                    }));
                }
            }
            return parameterItems;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return base.GetParameterViewModelSingle(driveAddress, group, index);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress)
        {
            PolledItemPropertyValues result;
            // Parameter addresses go through the data-item property path; any other address is
            // read as a plain data item and wrapped with only its value.
            if (OpcParameterAddress.IsParameterAddress(opcAddress))
            {
                result = GetDataItemPropertyValues(opcAddress);
            }
            else
            {
                result = new PolledItemPropertyValues(ReadDataItem(opcAddress));
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetText(int channel, int node, uint key)
        {
            // Overload for 32-bit keys; the ulong overload below takes wider keys such as the one
            // built in GetDeviceInfoData.
            return providedGarrotroWrapper.GetTextItem(channel, node, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetText(int channel, int node, ulong key)
        {
            return providedGarrotroWrapper.GetTextItem(channel, node, key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitMonitoringBuffers(uint signals)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsConnected(int channel, int node)
        {
            // Returns true only when the status read succeeds and bit 0 of the status byte is set;
            // for example, 0x03 counts as connected and 0x02 does not. The loop runs at most once
            // and serves only as a block to break out of.
            byte b = 0;
            for(;;)
            {
                if(providedGarrotroWrapper.GetNodeStatus(channel, node, ref b) != 0)
                {
                    break;
                }

                if((b & 1) != 0)
                {
                    return true;
                }

                break;
            }

            return false;
        }

        /// <inheritdoc />
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool? IsParameterSystemLocked(int channel, int node)
        {
            // null means unknown. It stays null when the info read fails, no structure comes back,
            // the entry is not type 29 or has fewer than 2 bytes, the parameter test returns null,
            // the status read is not a uint, or anything throws.
            bool? value = null;

            try
            {
                var paramIndexes = new ushort[] { 1004 };

                var drivInfo = new DeviceInfo();
                if(providedGarrotroWrapper.ReadDeviceInfo(channel, node, 1, paramIndexes) == 0)
                {
                    var infoAmount = providedGarrotroWrapper.GetNumberOfDeviceInfoStructures(channel, node);

                    // Collect and search the flag
                    if(infoAmount > 0)
                    {
                        providedGarrotroWrapper.GetDeviceInfo(channel, node, 0, drivInfo);

                        if (drivInfo.InformationAvailable && drivInfo.Type == 29)
                        {
                            if (drivInfo.DataLen < 2)
                                return null;

                            var paramArray = new byte[2];
                            // At most the first two data bytes are copied: byte 0 is the parameter
                            // index and byte 1 the group. For example, bytes 5 and 3 give the
                            // address n.[3.5].
                            for (uint u = 0; u < drivInfo.DataLen; u++)
                            {
                                if(u > 1)
                                {
                                    break;
                                }
                                paramArray[u]= drivInfo.GetData(u);
                            }

                            var paramGroup= Convert.ToInt32(paramArray[1]);
                            var paramInd = Convert.ToInt32(paramArray[0]);

                            var testParam = TestParameter(channel, node, paramGroup, paramInd);
                            if(testParam == null)
                                return null;

                            // Allow parameter read
                            var opcParamAdr = string.Format("n.[{0}.{1}]", paramArray[1], paramArray[0]);
                            // The parameter address is marked as always allowed to read on the
                            // drive before the status read. If the drive does not implement
                            // IAuthenticatedDrive, the cast throws and the catch returns null.
                            var drive = GetDrive(channel, node);
                            if(drive != null)
                            {
                                ((IAuthenticatedDrive)drive).AddAlwaysAllowedOpcItemToRead(opcParamAdr);
                            }

                            // Get the connection status word
                            var opcItem = string.Format("h.{0}.{1}.s[{2}]", channel, node, opcParamAdr);
                            // The item address wraps the parameter address with channel and node;
                            // for example, channel 0 and node 1 give h.0.1.s[n.[3.5]].
                            object response = null;
                            response = ReadValue(opcItem);

                            if(response != null && response is uint val)
                            {
                                // Check status bit that parameter system lock is on
                                if (( val & 16384) > 0)
                                {
                                    // 16384 is 0x4000, bit 14, so a status of 0x4003 lands here
                                    // while 0x0003 gives false.
                                    value = true;
                                }
                                else
                                {
                                    value = false;
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Reading parameter system lock failed: " + ex.Message);
                return null;
            }

            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoginToFSOModule(int channel, int driveNode, string password)
        {
            byte[] bytePass;
            // A null or empty password is sent as an empty byte array. Otherwise ASCII encoding is
            // used, which turns characters outside ASCII into '?' bytes. Login succeeds only on a
            // zero wrapper result.
            if (string.IsNullOrEmpty(password))
            {
                bytePass = new byte[0];
            }
            else
            {
                bytePass = Encoding.ASCII.GetBytes(password);
            }

            return providedGarrotroWrapper.SafetyManagement_LogIn(channel, driveNode, bytePass) == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MonitoringSamplesAvailable()
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenCommandChannel(int channel, int drive)
        {
            // Reads device-info code 106 and selects the 32-bit value it holds as the command
            // channel. Only a failed info read returns false; when no structure or no information
            // comes back, true is returned without selecting anything.
            var resIds = new ushort[1];
            resIds[0] = 106;

            if (providedGarrotroWrapper.ReadDeviceInfo(channel, drive, 1, resIds) != 0)
                return false;

            if (providedGarrotroWrapper.GetNumberOfDeviceInfoStructures(channel, drive) <= 0u)
                return true;

            var di = new DeviceInfo();

            providedGarrotroWrapper.GetDeviceInfo(channel, drive, 0, di);

            if (!di.InformationAvailable)
                return true;

            var commandChannel = di.GetDataAsUInt32();

            return providedGarrotroWrapper.Drive_SelectCommandChannel(channel, drive, true, commandChannel) == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <inheritdoc />
        public uint? ReadDriveCommandWord(int channel, int drive)
        {
            uint? result = null;
            // The connection check runs first, so no command read is issued for a disconnected
            // node; null means not connected or read failed.
            if (IsConnected(channel, drive) && providedGarrotroWrapper.ReadCommand(channel, drive, 1) == 0)
            {
                result = providedGarrotroWrapper.GetCommand(channel, drive, 0);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <inheritdoc />
        public uint? ReadDriveStatusWord(int channel, int drive)
        {
            uint? result = null;
            // Same pattern as the command word: null when the node is not connected or the
            // status-and-reference read fails, otherwise item 0 of the wrapper buffer.
            if (IsConnected(channel, drive) && providedGarrotroWrapper.ReadStatusAndReference(channel, drive) == 0)
            {
                result = providedGarrotroWrapper.GetCmdRefStatus(channel, drive, 0);
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FaultLogMessage> ReadEventLog(string driveName, int channel, int node)
        {
            var messages = new List<FaultLogMessage>();

            foreach (var item in GetEventLoggerItems(channel, node))
            {
                // Items that convert to null are dropped, so the result can be shorter than the
                // logger's item list; order follows the logger's enumeration.
                var messageItem = ConvertEventLoggerItem(driveName, channel, node, item);

                if(messageItem != null)
                    messages.Add(messageItem);
            }

            return messages;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<FaultLogMessage> ReadFaultLog(string driveName, int channel, int node)
        {
            var messages = new List<FaultLogMessage>();

            var log = GetFaultLogger(channel, node);

            // Parse each fault item from the log
            foreach (var item in log)
            {
                // As with the event log, null conversions are dropped and the remaining messages
                // keep the logger's order.
                var faultLogItem = ConvertFaultLoggerItem(driveName, channel, node, item);

                if (faultLogItem != null)
                {
                    // Collect
                    messages.Add(faultLogItem);
                }
            }

            return messages;
        }
    }
}
