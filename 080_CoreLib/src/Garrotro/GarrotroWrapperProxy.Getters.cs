/*
 * Exposes device lookups and status queries through GarrotroWrapperProxy by handing each call to
 * the garrotroWrapper field's method of the same name and returning its result unchanged. Most
 * queries exist in two overloads: one addresses a device by iChannel and iDrive, the other by
 * mapid, and each is forwarded to the matching wrapper overload. out and ref parameters pass
 * straight through, so whatever the wrapper writes reaches the caller, and integer status codes
 * are returned without being checked. GetDeviceInfo is the only method here that holds wrapperLock
 * while it calls the wrapper; the others call it without taking that lock.
 */
using System;
using System.Collections.Generic;

using FluentResults;
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    internal partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
    {
        /// <summary>
        /// Looks up the name for a value of a group and parameter on the device at iChannel and
        /// iDrive. The wrapper's string is returned as is, with no null or empty check at this
        /// level.
        /// </summary>
        public string GetBitPointerValueName(int iChannel, int iDrive, uint group, uint parameter, uint value)
        {
            return garrotroWrapper.GetBitPointerValueName(iChannel, iDrive, group, parameter, value);
        }

        /// <summary>
        /// The argument count picks the overload. GetBitPointerValueName(3, 10, 5, 1) has four
        /// arguments and binds here, because the constant literals convert to uint, so the wrapper
        /// gets mapid 3, group 10, parameter 5 and value 1. A five-argument call binds to the
        /// iChannel/iDrive form above.
        /// </summary>
        public string GetBitPointerValueName(int mapid, uint group, uint parameter, uint value)
        {
            return garrotroWrapper.GetBitPointerValueName(mapid, group, parameter, value);
        }

        /// <summary>
        /// C# requires an out argument to be assigned before a normal return, so bytesReceived
        /// always holds the wrapper's value when this returns. The int result is the wrapper's code
        /// and is not interpreted here.
        /// </summary>
        public int GetBytesReceived(int iChannel, int iDrive, out uint bytesReceived)
        {
            return garrotroWrapper.GetBytesReceived(iChannel, iDrive, out bytesReceived);
        }

        /// <summary>
        /// resetCounter is forwarded unchanged. The proxy keeps no counter of its own, so any reset
        /// is done by the wrapper.
        /// </summary>
        public int GetBytesSent(int iChannel, int iDrive, out uint bytesWritten, bool resetCounter)
        {
            return garrotroWrapper.GetBytesSent(iChannel, iDrive, out bytesWritten, resetCounter);
        }

        /// <summary>
        /// The actual reference, its maximum, minimum, scale and unit are each fetched by a
        /// separate wrapper call without wrapperLock. A caller that combines them reads them at
        /// different moments.
        /// </summary>
        public uint GetCmdRefActualReference(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetCmdRefActualReference(iChannel, iDrive);
        }

        public uint GetCmdRefActualReferenceMax(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetCmdRefActualReferenceMax(iChannel, iDrive);
        }

        public uint GetCmdRefActualReferenceMin(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetCmdRefActualReferenceMin(iChannel, iDrive);
        }

        public ushort GetCmdRefActualReferenceScale(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetCmdRefActualReferenceScale(iChannel, iDrive);
        }

        public ushort GetCmdRefActualReferenceUnit(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetCmdRefActualReferenceUnit(iChannel, iDrive);
        }

        /// <summary>
        /// iStatusword is forwarded with no range check. Any handling of out-of-range values is
        /// left to the wrapper.
        /// </summary>
        public uint GetCmdRefStatus(int iChannel, int iDrive, int iStatusword)
        {
            return garrotroWrapper.GetCmdRefStatus(iChannel, iDrive, iStatusword);
        }

        /// <summary>
        /// Like the status query above, iCommand passes through unchecked and the raw uint comes
        /// back.
        /// </summary>
        public uint GetCommand(int iChannel, int iDrive, int iCommand)
        {
            return garrotroWrapper.GetCommand(iChannel, iDrive, iCommand);
        }

        /// <summary>
        /// id is passed on unchanged, and the wrapper's string is returned directly.
        /// </summary>
        public string GetDefaultTextItem(int iChannel, int iDrive, uint id)
        {
            return garrotroWrapper.GetDefaultTextItem(iChannel, iDrive, id);
        }

        /// <summary>
        /// This is the only getter that serializes on wrapperLock, so it waits for, and blocks, any
        /// other code that locks the same object. The lock statement releases the lock even if the
        /// wrapper throws. deviceInfoStructurePosition is not range-checked here, and pDeviceInfo
        /// is handed over as given rather than by ref.
        /// </summary>
        public int GetDeviceInfo(int iChannel, int iDrive, int deviceInfoStructurePosition, DeviceInfo pDeviceInfo)
        {
            lock (wrapperLock)
            {
                // The return sits inside the lock, so the wrapper call has finished and its code
                // is taken before the lock is released.
                return garrotroWrapper.GetDeviceInfo(iChannel, iDrive, deviceInfoStructurePosition, pDeviceInfo);
            }
        }

        /// <summary>
        /// This mapid form takes three arguments and the iChannel/iDrive form below takes four,
        /// which keeps the two overloads distinct by count.
        /// </summary>
        public string GetFaultDataName(int mapid, uint DataID_0, uint DataID_1)
        {
            return garrotroWrapper.GetFaultDataName(mapid, DataID_0, DataID_1);
        }

        public string GetFaultDataName(int iChannel, int iDrive, uint DataID_0, uint DataID_1)
        {
            return garrotroWrapper.GetFaultDataName(iChannel, iDrive, DataID_0, DataID_1);
        }

        /// <summary>
        /// Three ID parts are forwarded in the same order they are received. The iChannel/iDrive
        /// overload below adds one leading argument.
        /// </summary>
        public string GetFaultHandlerID(int mapid, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetFaultHandlerID(mapid, ID_0, ID_1, ID_2);
        }

        public string GetFaultHandlerID(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetFaultHandlerID(iChannel, iDrive, ID_0, ID_1, ID_2);
        }

        /// <summary>
        /// Unlike the neighbouring pairs, the iChannel/iDrive overload is written before the mapid
        /// one. The call shape still decides which overload binds.
        /// </summary>
        public string GetFaultText(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1)
        {
            return garrotroWrapper.GetFaultText(iChannel, iDrive, FaultID_0, FaultID_1);
        }

        public string GetFaultText(int mapid, uint FaultID_0, uint FaultID_1)
        {
            return garrotroWrapper.GetFaultText(mapid, FaultID_0, FaultID_1);
        }

        /// <summary>
        /// Two ID parts go to the wrapper unchanged, and its text comes back directly.
        /// </summary>
        public string GetGeneralPurposeText(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetGeneralPurposeText(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetGeneralPurposeText(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetGeneralPurposeText(mapid, ID_0, ID_1);
        }

        /// <summary>
        /// Because info is passed by ref, the caller's byte goes in as the starting value and holds
        /// whatever the wrapper leaves in it afterwards. The int result reports the wrapper's
        /// outcome.
        /// </summary>
        public int GetHeartBeatInfo(int iChannel, int iDrive, ref byte info)
        {
            return garrotroWrapper.GetHeartBeatInfo(iChannel, iDrive, ref info);
        }

        /// <summary>
        /// address is passed by ref, so after the call it holds the value the wrapper wrote, or the
        /// caller's original value if the wrapper wrote nothing.
        /// </summary>
        public int GetHWaddress(int iChannel, int iDrive, ref uint address)
        {
            return garrotroWrapper.GetHWaddress(iChannel, iDrive, ref address);
        }

        /// <summary>
        /// Icon lookups follow the same mapid and iChannel/iDrive pattern, forwarding two ID parts.
        /// </summary>
        public string GetIcon(int mapid, uint Icon_ID0, uint Icon_ID1)
        {
            return garrotroWrapper.GetIcon(mapid, Icon_ID0, Icon_ID1);
        }
        public string GetIcon(int iChannel, int iDrive, uint Icon_ID0, uint Icon_ID1)
        {
            return garrotroWrapper.GetIcon(iChannel, iDrive, Icon_ID0, Icon_ID1);
        }

        /// <summary>
        /// All three partition outputs are out parameters, so each is assigned by the wrapper on a
        /// normal return. The int result is the wrapper's code.
        /// </summary>
        public int GetInitialPartitionData(int iChannel, int iDrive, out string initialPartitionName, out uint partitionStart, out uint partitionLength)
        {
            return garrotroWrapper.GetInitialPartitionData(iChannel, iDrive, out initialPartitionName, out partitionStart, out partitionLength);
        }

        /// <summary>
        /// initialPartitionCount is an out ushort filled by the wrapper. The proxy does not compare
        /// it with anything.
        /// </summary>
        public int GetInitialPartitions(int iChannel, int iDrive, out ushort initialPartitionCount)
        {
            return garrotroWrapper.GetInitialPartitions(iChannel, iDrive, out initialPartitionCount);
        }

        /// <summary>
        /// Takes a group ID part and two channel ID parts. The iChannel/iDrive overload below has
        /// five arguments against four here.
        /// </summary>
        public string GetIOChannelName(int mapid, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1)
        {
            return garrotroWrapper.GetIOChannelName(mapid, IoGroupID_0, IoChannelID_0, IoChannelID_1);
        }

        public string GetIOChannelName(int iChannel, int iDrive, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1)
        {
            return garrotroWrapper.GetIOChannelName(iChannel, iDrive, IoGroupID_0, IoChannelID_0, IoChannelID_1);
        }

        /// <summary>
        /// Group names take two ID parts in both overloads.
        /// </summary>
        public string GetIOGroupName(int iChannel, int iDrive, uint IoGroupID_0, uint IoGroupID_1)
        {
            return garrotroWrapper.GetIOGroupName(iChannel, iDrive, IoGroupID_0, IoGroupID_1);
        }

        public string GetIOGroupName(int mapid, uint IoGroupID_0, uint IoGroupID_1)
        {
            return garrotroWrapper.GetIOGroupName(mapid, IoGroupID_0, IoGroupID_1);
        }

        /// <summary>
        /// This getter returns bool rather than an int code. languageName is by ref, so the wrapper
        /// may replace the caller's string reference.
        /// </summary>
        public bool GetLanguageName(int langCode, ref string languageName)
        {
            return garrotroWrapper.GetLanguageName(langCode, ref languageName);
        }

        /// <summary>
        /// buffer is passed by ref, so the wrapper may put a different array into the caller's
        /// variable. A reference to the old array held elsewhere will not see that replacement.
        /// </summary>
        public int GetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer)
        {
            return garrotroWrapper.GetLanguageParsingInfo(iChannel, iDrive, ref buffer);
        }

        /// <summary>
        /// speed arrives through ref, and the int result is passed back unchanged.
        /// </summary>
        public int GetMaxSpeed(int iChannel, int iDrive, ref uint speed)
        {
            return garrotroWrapper.GetMaxSpeed(iChannel, iDrive, ref speed);
        }

        /// <summary>
        /// Message texts use two ID parts and are forwarded like the fault texts.
        /// </summary>
        public string GetMessageText(int iChannel, int iDrive, uint MessageID_0, uint MessageID_1)
        {
            return garrotroWrapper.GetMessageText(iChannel, iDrive, MessageID_0, MessageID_1);
        }

        public string GetMessageText(int mapid, uint MessageID_0, uint MessageID_1)
        {
            return garrotroWrapper.GetMessageText(mapid, MessageID_0, MessageID_1);
        }

        /// <summary>
        /// id and status in the two node queries are ref bytes written by the wrapper. Both methods
        /// return the wrapper's int code.
        /// </summary>
        public int GetNodeId(int iChannel, int iDrive, ref byte id)
        {
            return garrotroWrapper.GetNodeId(iChannel, iDrive, ref id);
        }

        public int GetNodeStatus(int iChannel, int iDrive, ref byte status)
        {
            return garrotroWrapper.GetNodeStatus(iChannel, iDrive, ref status);
        }

        public string GetNoticeText(int iChannel, int iDrive, uint NoticeID_0, uint NoticeID_1)
        {
            return garrotroWrapper.GetNoticeText(iChannel, iDrive, NoticeID_0, NoticeID_1);
        }

        public string GetNoticeText(int mapid, uint NoticeID_0, uint NoticeID_1)
        {
            return garrotroWrapper.GetNoticeText(mapid, NoticeID_0, NoticeID_1);
        }

        /// <summary>
        /// This count and the ones below are not cached. Each call goes to the wrapper again, so a
        /// value read twice can differ if the wrapper's answer changes.
        /// </summary>
        public int GetNumberOfAuxFaultItems(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetNumberOfAuxFaultItems(iChannel, iDrive);
        }

        public int GetNumberOfBasicFaultItems(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetNumberOfBasicFaultItems(iChannel, iDrive);
        }

        /// <summary>
        /// Takes no address at all, since the count is requested from the wrapper as a whole.
        /// </summary>
        public int GetNumberOfChannels()
        {
            return garrotroWrapper.GetNumberOfChannels();
        }

        /// <summary>
        /// Unlike the other counts, this one is returned as uint.
        /// </summary>
        public uint GetNumberOfDeviceInfoStructures(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetNumberOfDeviceInfoStructures(iChannel, iDrive);
        }

        public int GetNumberOfEventLoggers(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetNumberOfEventLoggers(iChannel, iDrive);
        }

        /// <summary>
        /// The language count and GetSupportedLanguage below are separate wrapper calls. Nothing
        /// here ties an index to this count.
        /// </summary>
        public int GetNumberOfSupportedLanguages(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetNumberOfSupportedLanguages(iChannel, iDrive);
        }

        /// <summary>
        /// Panel code, layout and label lookups each come as a mapid and an iChannel/iDrive
        /// overload, forwarding two ID parts.
        /// </summary>
        public string GetPanelGUIcode(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelGUIcode(mapid, ID_0, ID_1);
        }

        public string GetPanelGUIcode(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelGUIcode(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetPanelGUIcodeLayout(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelGUIcodeLayout(mapid, ID_0, ID_1);
        }

        public string GetPanelGUIcodeLayout(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelGUIcodeLayout(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetPanelLabel(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelLabel(mapid, ID_0, ID_1);
        }

        public string GetPanelLabel(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetPanelLabel(iChannel, iDrive, ID_0, ID_1);
        }

        /// <summary>
        /// The method name is kept as the wrapper spells it, because the call binds to the wrapper
        /// member by that name.
        /// </summary>
        public string GetParamerEditHint(int mapid, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetParamerEditHint(mapid, ID_0, ID_1, ID_2);
        }

        public string GetParamerEditHint(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetParamerEditHint(iChannel, iDrive, ID_0, ID_1, ID_2);
        }

        /// <summary>
        /// bit is forwarded unchanged with no bounds check, and the name string comes back from the
        /// wrapper.
        /// </summary>
        public string GetParameterBitName(int iChannel, int iDrive, uint group, uint parameter, uint bit)
        {
            return garrotroWrapper.GetParameterBitName(iChannel, iDrive, group, parameter, bit);
        }

        public string GetParameterBitName(int mapid, uint group, uint parameter, uint bit)
        {
            return garrotroWrapper.GetParameterBitName(mapid, group, parameter, bit);
        }

        public string GetParameterBitValueName(int iChannel, int iDrive, uint group, uint parameter, uint bitValueName)
        {
            return garrotroWrapper.GetParameterBitValueName(iChannel, iDrive, group, parameter, bitValueName);
        }

        public string GetParameterBitValueName(int mapid, uint group, uint parameter, uint bitValueName)
        {
            return garrotroWrapper.GetParameterBitValueName(mapid, group, parameter, bitValueName);
        }

        /// <summary>
        /// Returns nothing, so results reach the caller only through list. Because list is by ref,
        /// the wrapper may fill the caller's list or replace it with another instance.
        /// </summary>
        public void GetParameterEnumValues(int mapid, uint group, uint parameter, ref List<uint> list)
        {
            garrotroWrapper.GetParameterEnumValues(mapid, group, parameter, ref list);
        }

        /// <summary>
        /// The overload with three arguments addresses by iChannel and iDrive; the one with two
        /// uses mapid.
        /// </summary>
        public string GetParameterGroupName(int iChannel, int iDrive, uint group)
        {
            return garrotroWrapper.GetParameterGroupName(iChannel, iDrive, group);
        }

        public string GetParameterGroupName(int mapid, uint group)
        {
            return garrotroWrapper.GetParameterGroupName(mapid, group);
        }

        public string GetParameterHidingLevelName(int mapid, uint LevelID_0, uint LevelID_1)
        {
            return garrotroWrapper.GetParameterHidingLevelName(mapid, LevelID_0, LevelID_1);
        }

        public string GetParameterHidingLevelName(int iChannel, int iDrive, uint LevelID_0, uint LevelID_1)
        {
            return garrotroWrapper.GetParameterHidingLevelName(iChannel, iDrive, LevelID_0, LevelID_1);
        }

        public string GetParameterInfoHeader(int mapid, uint ParInfoID_0, uint ParInfoID_1)
        {
            return garrotroWrapper.GetParameterInfoHeader(mapid, ParInfoID_0, ParInfoID_1);
        }

        public string GetParameterInfoHeader(int iChannel, int iDrive, uint ParInfoID_0, uint ParInfoID_1)
        {
            return garrotroWrapper.GetParameterInfoHeader(iChannel, iDrive, ParInfoID_0, ParInfoID_1);
        }

        /// <summary>
        /// Logical group names take three ID parts, like fault handler IDs and hint lookups.
        /// </summary>
        public string GetParameterLogicalGrpName(int mapid, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetParameterLogicalGrpName(mapid, ID_0, ID_1, ID_2);
        }

        public string GetParameterLogicalGrpName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetParameterLogicalGrpName(iChannel, iDrive, ID_0, ID_1, ID_2);
        }

        public string GetParameterName(int mapid, uint group, uint parameter)
        {
            return garrotroWrapper.GetParameterName(mapid, group, parameter);
        }

        public string GetParameterName(int iChannel, int iDrive, uint group, uint parameter)
        {
            return garrotroWrapper.GetParameterName(iChannel, iDrive, group, parameter);
        }

        public string GetParameterValueName(int iChannel, int iDrive, uint group, uint parameter, uint value)
        {
            return garrotroWrapper.GetParameterValueName(iChannel, iDrive, group, parameter, value);
        }

        public string GetParameterValueName(int mapid, uint group, uint parameter, uint value)
        {
            return garrotroWrapper.GetParameterValueName(mapid, group, parameter, value);
        }

        /// <summary>
        /// driveChannel and driveNode take the first two positions, as iChannel and iDrive do
        /// elsewhere. timeoutMs is by ref and holds the wrapper's value afterwards.
        /// </summary>
        public int GetRadiusServerCommTimeout(int driveChannel, int driveNode, ref ushort timeoutMs)
        {
            return garrotroWrapper.GetRadiusServerCommTimeout(driveChannel, driveNode, ref timeoutMs);
        }

        public int GetRadiusServerCommTryCount(int driveChannel, int driveNode, ref ushort commTryCount)
        {
            return garrotroWrapper.GetRadiusServerCommTryCount(driveChannel, driveNode, ref commTryCount);
        }

        /// <summary>
        /// ipv4 arrives packed in a uint exactly as the wrapper writes it, with no conversion at
        /// this level.
        /// </summary>
        public int GetRadiusServerIPv4(int driveChannel, int driveNode, ref uint ipv4)
        {
            return garrotroWrapper.GetRadiusServerIPv4(driveChannel, driveNode, ref ipv4);
        }

        public int GetRadiusServerPort(int driveChannel, int driveNode, ref ushort port)
        {
            return garrotroWrapper.GetRadiusServerPort(driveChannel, driveNode, ref port);
        }

        /// <summary>
        /// Restore activity detail names forward two ID parts. Outcome names below forward three.
        /// </summary>
        public string GetRestoreActivityDetailName(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetRestoreActivityDetailName(mapid, ID_0, ID_1);
        }

        public string GetRestoreActivityDetailName(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetRestoreActivityDetailName(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetRestoreActivityOutcomeName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetRestoreActivityOutcomeName(iChannel, iDrive, ID_0, ID_1, ID_2);
        }

        public string GetRestoreActivityOutcomeName(int mapid, uint ID_0, uint ID_1, uint ID_2)
        {
            return garrotroWrapper.GetRestoreActivityOutcomeName(mapid, ID_0, ID_1, ID_2);
        }

        /// <summary>
        /// Short fault names mirror the GetFaultText overloads, with the same argument shapes.
        /// </summary>
        public string GetShortFaultName(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1)
        {
            return garrotroWrapper.GetShortFaultName(iChannel, iDrive, FaultID_0, FaultID_1);
        }

        public string GetShortFaultName(int mapid, uint FaultID_0, uint FaultID_1)
        {
            return garrotroWrapper.GetShortFaultName(mapid, FaultID_0, FaultID_1);
        }

        /// <summary>
        /// slotCount is an out ushort that the wrapper must assign before a normal return.
        /// </summary>
        public int GetSlotCount(int iChannel, int iDrive, out ushort slotCount)
        {
            return garrotroWrapper.GetSlotCount(iChannel, iDrive, out slotCount);
        }

        /// <summary>
        /// All nine outputs are out parameters filled by the wrapper and passed back in the same
        /// order. slot is not validated against GetSlotCount here.
        /// </summary>
        public int GetSlotInfo(int iChannel, int iDrive, ushort slot, out uint natSize_smallestErasable, out uint natSize_quickWritabe, out uint natSize_safelyErasable, out uint natSize_totalSize, out uint natSize_OTP, out uint otpStartAddr, out uint natAddr_PartitionTableAddr, out uint natAddr_PartitionTableSize, out string deviceName)
        {
            return garrotroWrapper.GetSlotInfo(iChannel, iDrive, slot, out natSize_smallestErasable, out natSize_quickWritabe, out natSize_safelyErasable, out natSize_totalSize, out natSize_OTP, out otpStartAddr, out natAddr_PartitionTableAddr, out natAddr_PartitionTableSize, out deviceName);
        }

        /// <summary>
        /// i is forwarded as is, so any bounds check rests with the wrapper.
        /// </summary>
        public uint GetSupportedLanguage(int iChannel, int iDrive, int i)
        {
            return garrotroWrapper.GetSupportedLanguage(iChannel, iDrive, i);
        }

        /// <summary>
        /// File_ID selects the text file in both overloads. The string is returned directly.
        /// </summary>
        public string GetTextFile(int iChannel, int iDrive, uint File_ID)
        {
            return garrotroWrapper.GetTextFile(iChannel, iDrive, File_ID);
        }

        public string GetTextFile(int mapid, uint File_ID)
        {
            return garrotroWrapper.GetTextFile(mapid, File_ID);
        }
    }
}
