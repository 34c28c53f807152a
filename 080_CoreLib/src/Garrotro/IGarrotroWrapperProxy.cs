/*
 * Declares the disposable contract through which callers reach drives over numbered channels, plus
 * the enum of port kinds a channel is created with. Many members pick their target with a channel
 * index followed by a drive index, and several go further down by group and parameter index, so
 * the same integers select one device across a whole series of calls. Many operations return an
 * int status. They hand data back through ref or out parameters, or leave it to separate accessor
 * calls that take the same indices. Many text lookups have twin overloads keyed either by channel
 * and drive or by a single mapid.
 */
using System;
using System.Collections.Generic;

namespace Core.Lib.Garrotro
{
    /// <summary>
    /// Extends IDisposable, so the code that obtains a proxy is responsible for disposing it,
    /// typically with a using block, once it has finished making calls through it.
    /// </summary>
    public interface IGarrotroWrapperProxy : IDisposable
    {
        /// <summary>
        /// Input goes in as data with its length as a separate datasize argument, so the caller
        /// keeps the two in agreement. The response counts and arrays are ref, so the
        /// implementation may assign new arrays; read RespInputs and RespOutputs from the variables
        /// after the call, together with RespInputCount and RespOutputCount.
        /// </summary>
        int AdaptiveProgBlockConnections(int iChannel, int iDrive, ushort type, uint blockID, ushort datasize, ushort[] data, ref ushort RespInputCount, ref ushort[] RespInputs, ref ushort RespOutputCount, ref ushort[] RespOutputs);
        int AdaptiveProgBlockOperation(int iChannel, int iDrive, ushort type, uint blockID, ushort position, ref uint respBlockID, ref uint respBlockIndex);
        int AdaptiveProgManagement(int iChannel, int iDrive, ushort command, ushort datasize, ushort[] data, ref ushort respCommand, ref ushort[] RespData);
        /// <summary>
        /// Takes no index and returns only a status, so anything it establishes about channels is
        /// read afterwards through GetNumberOfChannels and the Channel_ members, which take a
        /// channel index.
        /// </summary>
        int BrowseChannels();
        int ChangeLanguage(int iChannel, int iDrive, uint langCode);
        /// <summary>
        /// Browse and destroy pairs exist at three levels: drives of a channel here, groups of a
        /// drive with Drive_BrowseGroups and Drive_DestroyGroupList, and parameters of a group with
        /// Group_BrowseParameters and Group_DestroyParamList. None of the browse calls returns a
        /// list, so results are reached through the matching GetNumberOf and name accessors using
        /// the same indices.
        /// </summary>
        int Channel_BrowseDrives(int iChannel);
        int Channel_DestroyDriveList(int iChannel);
        string Channel_GetName(int iChannel);
        int Channel_GetNumberOfDrives(int iChannel);
        string Channel_GetPortAddress(int iChannel);
        GarrotroPortType Channel_GetPortType(int iChannel);
        string Channel_GetPortTypeName(int iChannel);
        bool Channel_IsDynamic(int iChannel);
        /// <summary>
        /// Sending takes serviceCounter by ref and so may change the caller's counter, while both
        /// receive calls take it by value and only see the number the caller passes. Here
        /// bLastFrame, nextSeqNumber and buffer are ref, so the call can overwrite all three, and
        /// buffer may refer to a different array afterwards.
        /// </summary>
        int Channel_ReceiveGenericMessage(int iChannel, int nodeID, ref bool bLastFrame, ushort serviceCounter, ref uint nextSeqNumber, ref byte[] buffer);
        int Channel_ReceiveMultiFrameMessage(int iChannel, int nodeID, ushort serviceCounter, ref byte[] buffer);
        /// <summary>
        /// messageLen is passed apart from message, so nothing in the signature ties it to
        /// message.Length; the caller keeps the two consistent.
        /// </summary>
        int Channel_SendGenericMessage(int iChannel, int nodeID, int messageID, bool bLastFrame, ref ushort serviceCounter, int messageLen, byte[] message);
        int ClearNotificationMessage(int iChannel, int iDrive, uint notification);
        int CloseCommunication(int iChannel);
        void ConvertDateToTicks(GarrotroCommWrapper.DRIVE_TIME_STRUCT driveTime);
        void ConvertTicksToDate(GarrotroCommWrapper.DRIVE_TIME_STRUCT driveTime);
        /// <summary>
        /// Returns neither a status nor an index, so a caller learns about the new channel only
        /// through GetNumberOfChannels and the Channel_GetPortType, Channel_GetPortTypeName and
        /// Channel_GetPortAddress getters.
        /// </summary>
        void CreateNewChannel(GarrotroPortType portType, string portTypeName, string portAddress);
        int CreatePartition(int iChannel, int iDrive);
        int CreatePartitionProperty(int iChannel, int iDrive, uint propertyValue, ushort propertyID);
        int DataLoggerActiveFunctionConfig(int iChannel, int iDrive, ushort functionID, ushort function, uint interval, ushort multiplier, ushort signalType, uint signalID, uint dataFormat, ushort[] ent);
        int DCP_ChannelOpen(int iChannel, int iDrive, bool bOpen, uint profile);
        void DestroyAllOffLineTexts();
        void DestroyChannels();
        /// <summary>
        /// Offline texts are dropped either for one id here or all at once with
        /// DestroyAllOffLineTexts; neither call reports a result.
        /// </summary>
        void DestroyOffLineTexts(int garrotroID);
        /// <summary>
        /// folderItems is ref, so the listing can come back as a new array; read the variable after
        /// the call rather than a reference taken before it.
        /// </summary>
        int DirList(int iChannel, int iDrive, ushort attributes, string pathName, ref GarrotroCommWrapper.DirListItem[] folderItems);
        int Drive_BrowseGroups(int iChannel, int iDrive);
        int Drive_DestroyGroupList(int iChannel, int iDrive);
        string Drive_GetName(int iChannel, int iDrive);
        int Drive_GetNumberOfGroups(int iChannel, int iDrive);
        int ErasePartition(int iChannel, int iDrive, string partitionName);
        /// <summary>
        /// Event logger members mirror the fault logger members below, with an extra iLogger
        /// argument choosing among the loggers counted by GetNumberOfEventLoggers. Items are
        /// fetched by int index, while counts come back as uint.
        /// </summary>
        GarrotroCommWrapper.EventLoggerDataItem EventLogger_GetEventDataItem(int iChannel, int iDrive, int iLogger, int index);
        GarrotroCommWrapper.EventLoggerInterfaceItem EventLogger_GetEventInterfaceItem(int iChannel, int iDrive, int iLogger, int index);
        uint EventLogger_GetLatestIndex(int iChannel, int iDrive, int iLogger);
        uint EventLogger_GetNumberOfEventDataItems(int iChannel, int iDrive, int iLogger);
        uint EventLogger_GetNumberOfEventInterfaceItems(int iChannel, int iDrive, int iLogger);
        uint EventLogger_GetNumberOfEventsInLogger(int iChannel, int iDrive, int iLogger);
        /// <summary>
        /// Returns only a status, so any data it reads cannot come back through its parameters.
        /// Items are fetched afterwards with EventLogger_GetEventDataItem by index, up to the count
        /// from EventLogger_GetNumberOfEventDataItems.
        /// </summary>
        int EventLogger_ReadBasicEventData(int iChannel, int iDrive, int iLogger, uint latestIndex, uint offset, int size);
        int EventLogger_ReadEventInterfaceItems(int iChannel, int iDrive, int iLogger);
        int EventLogger_ReadEventNumberAndLatestIndex(int iChannel, int iDrive, int iLogger);
        GarrotroCommWrapper.FaultLoggerDataItem FaultLogger_GetFaultDataItem(int iChannel, int iDrive, int index);
        GarrotroCommWrapper.FaultLoggerInterfaceItem FaultLogger_GetFaultInterfaceItem(int iChannel, int iDrive, int index);
        uint FaultLogger_GetLatestIndex(int iChannel, int iDrive);
        string FaultLogger_GetNameOfFaultId(int iChannel, int iDrive, uint faultId);
        uint FaultLogger_GetNumberOfFaultDataItems(int iChannel, int iDrive);
        uint FaultLogger_GetNumberOfFaultInterfaceItems(int iChannel, int iDrive);
        uint FaultLogger_GetNumberOfFaultsInLogger(int iChannel, int iDrive);
        int FaultLogger_ReadBasicFaultData(int iChannel, int iDrive, uint latestIndex, uint offset, int size);
        int FaultLogger_ReadFaultInterfaceItems(int iChannel, int iDrive);
        int FaultLogger_ReadFaultNumberAndLatestIndex(int iChannel, int iDrive);
        /// <summary>
        /// Unlike FaultLogger_ReadBasicFaultData, index and offset are ushort and size is short, so
        /// a uint from FaultLogger_GetLatestIndex needs an explicit cast. In an unchecked context
        /// 70000 becomes 4464, and a size of 40000 becomes -25536.
        /// </summary>
        int FaultLogger_ReadFullFaultData(int iChannel, int iDrive, ushort latestIndex, ushort offset, short size);
        uint GetAdaptiveProgramEngineInterfaceVersion(int iChannel, int iDrive);
        /// <summary>
        /// Many text lookups from here on are paired overloads, one keyed by channel and drive and
        /// one by mapid, with the identifier split into two or three uint parts. The channel and
        /// drive form takes one more leading int, so for the same name three arguments, as in
        /// GetAlarmText(mapid, id0, id1), select the mapid overload and four select the other.
        /// </summary>
        string GetAlarmText(int mapid, uint AlarmID_0, uint AlarmID_1);
        string GetAlarmText(int iChannel, int iDrive, uint AlarmID_0, uint AlarmID_1);
        string GetAnimation(int iChannel, int iDrive, uint Animation_ID_0, uint Animation_ID_1);
        string GetAnimation(int mapid, uint Animation_ID_0, uint Animation_ID_1);
        string GetAssistantAnimation(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetAssistantAnimation(int mapid, uint ID_0, uint ID_1);
        string GetAssistantChoicedialogChoice(int mapid, uint ChoiceID_0, uint ChoiceID_1);
        string GetAssistantChoicedialogChoice(int iChannel, int iDrive, uint ChoiceID_0, uint ChoiceID_1);
        string GetAssistantChoicedialogPrompt(int iChannel, int iDrive, uint PromptID_0, uint PromptID_1);
        string GetAssistantChoicedialogPrompt(int mapid, uint PromptID_0, uint PromptID_1);
        string GetAssistantCode(int mapid, uint ScriptID_0, uint ScriptID_1);
        string GetAssistantCode(int iChannel, int iDrive, uint ScriptID_0, uint ScriptID_1);
        string GetAssistantFileNameText(int mapid, uint FileID_0, uint FileID_1);
        string GetAssistantFileNameText(int iChannel, int iDrive, uint FileID_0, uint FileID_1);
        string GetAssistantIcon(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetAssistantIcon(int mapid, uint ID_0, uint ID_1);
        string GetAssistantMessage(int iChannel, int iDrive, uint MsgID_0, uint MsgID_1);
        string GetAssistantMessage(int mapid, uint MsgID_0, uint MsgID_1);
        string GetAssistantMessageHeader(int iChannel, int iDrive, uint HeaderID_0, uint HeaderID_1);
        string GetAssistantMessageHeader(int mapid, uint HeaderID_0, uint HeaderID_1);
        /// <summary>
        /// The members that name their first two parameters driveChannel and driveNode use the same
        /// positions that iChannel and iDrive hold elsewhere. Each of these getters returns a
        /// status and writes its value through ref, so the caller's variable keeps what it held if
        /// nothing is written.
        /// </summary>
        int GetAuthenticationDataProcessState(int driveChannel, int driveNode, ref ushort processState);
        int GetAuthenticationDataProcessTimeout(int driveChannel, int driveNode, ref uint timeoutMs);
        /// <summary>
        /// Aux and basic fault codes and their text ids are read one int index at a time, and the
        /// count for each comes from GetNumberOfAuxFaultItems or GetNumberOfBasicFaultItems.
        /// </summary>
        uint GetAuxFaultCode(int iChannel, int iDrive, int index);
        uint GetAuxFaultCodeTextID(int iChannel, int iDrive, int index);
        uint GetBasicFaultCode(int iChannel, int iDrive, int index);
        uint GetBasicFaultCodeTextID(int iChannel, int iDrive, int index);
        string GetBitPointerValueName(int iChannel, int iDrive, uint group, uint parameter, uint value);
        string GetBitPointerValueName(int mapid, uint group, uint parameter, uint value);
        /// <summary>
        /// Byte counters come back through out parameters, which C# requires the method to assign
        /// on every normal return. A number is therefore present even when the int status reports
        /// failure, so check the status before using it. GetBytesSent also takes resetCounter along
        /// with the read.
        /// </summary>
        int GetBytesReceived(int iChannel, int iDrive, out uint bytesReceived);
        int GetBytesSent(int iChannel, int iDrive, out uint bytesWritten, bool resetCounter);
        uint GetCmdRefActualReference(int iChannel, int iDrive);
        uint GetCmdRefActualReferenceMax(int iChannel, int iDrive);
        uint GetCmdRefActualReferenceMin(int iChannel, int iDrive);
        ushort GetCmdRefActualReferenceScale(int iChannel, int iDrive);
        ushort GetCmdRefActualReferenceUnit(int iChannel, int iDrive);
        uint GetCmdRefStatus(int iChannel, int iDrive, int iStatusword);
        uint GetCommand(int iChannel, int iDrive, int iCommand);
        string GetDefaultTextItem(int iChannel, int iDrive, uint id);
        int GetDeviceInfo(int iChannel, int iDrive, int deviceInfoStructurePosition, GarrotroCommWrapper.DeviceInfo pDeviceInfo);
        string GetFaultDataName(int mapid, uint DataID_0, uint DataID_1);
        string GetFaultDataName(int iChannel, int iDrive, uint DataID_0, uint DataID_1);
        string GetFaultHandlerID(int mapid, uint ID_0, uint ID_1, uint ID_2);
        string GetFaultHandlerID(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2);
        string GetFaultText(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1);
        string GetFaultText(int mapid, uint FaultID_0, uint FaultID_1);
        string GetGeneralPurposeText(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetGeneralPurposeText(int mapid, uint ID_0, uint ID_1);
        int GetHeartBeatInfo(int iChannel, int iDrive, ref byte info);
        int GetHWaddress(int iChannel, int iDrive, ref uint address);
        string GetIcon(int mapid, uint Icon_ID0, uint Icon_ID1);
        string GetIcon(int iChannel, int iDrive, uint Icon_ID0, uint Icon_ID1);
        int GetInitialPartitionData(int iChannel, int iDrive, out string initialPartitionName, out uint partitionStart, out uint partitionLength);
        int GetInitialPartitions(int iChannel, int iDrive, out ushort initialPartitionCount);
        string GetIOChannelName(int mapid, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1);
        string GetIOChannelName(int iChannel, int iDrive, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1);
        string GetIOGroupName(int iChannel, int iDrive, uint IoGroupID_0, uint IoGroupID_1);
        string GetIOGroupName(int mapid, uint IoGroupID_0, uint IoGroupID_1);
        /// <summary>
        /// Success comes back as the bool and the name through ref, so after false the caller's
        /// string may still be the one it passed in. GetSupportedLanguage returns a uint code while
        /// this takes an int, so passing one here needs a cast.
        /// </summary>
        bool GetLanguageName(int langCode, ref string languageName);
        int GetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer);
        int GetMaxSpeed(int iChannel, int iDrive, ref uint speed);
        string GetMessageText(int iChannel, int iDrive, uint MessageID_0, uint MessageID_1);
        string GetMessageText(int mapid, uint MessageID_0, uint MessageID_1);
        int GetNodeId(int iChannel, int iDrive, ref byte id);
        int GetNodeStatus(int iChannel, int iDrive, ref byte status);
        string GetNoticeText(int iChannel, int iDrive, uint NoticeID_0, uint NoticeID_1);
        string GetNoticeText(int mapid, uint NoticeID_0, uint NoticeID_1);
        int GetNumberOfAuxFaultItems(int iChannel, int iDrive);
        int GetNumberOfBasicFaultItems(int iChannel, int iDrive);
        int GetNumberOfChannels();
        uint GetNumberOfDeviceInfoStructures(int iChannel, int iDrive);
        int GetNumberOfEventLoggers(int iChannel, int iDrive);
        int GetNumberOfSupportedLanguages(int iChannel, int iDrive);
        string GetPanelGUIcode(int mapid, uint ID_0, uint ID_1);
        string GetPanelGUIcode(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetPanelGUIcodeLayout(int mapid, uint ID_0, uint ID_1);
        string GetPanelGUIcodeLayout(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetPanelLabel(int mapid, uint ID_0, uint ID_1);
        string GetPanelLabel(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetParamerEditHint(int mapid, uint ID_0, uint ID_1, uint ID_2);
        string GetParamerEditHint(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2);
        string GetParameterBitName(int iChannel, int iDrive, uint group, uint parameter, uint bit);
        string GetParameterBitName(int mapid, uint group, uint parameter, uint bit);
        string GetParameterBitValueName(int iChannel, int iDrive, uint group, uint parameter, uint bitValueName);
        string GetParameterBitValueName(int mapid, uint group, uint parameter, uint bitValueName);
        /// <summary>
        /// list is passed by ref, so the implementation may add to the caller's list or assign a
        /// different one; read the variable after the call. Only a mapid overload exists for this
        /// lookup.
        /// </summary>
        void GetParameterEnumValues(int mapid, uint group, uint parameter, ref List<uint> list);
        string GetParameterGroupName(int iChannel, int iDrive, uint group);
        string GetParameterGroupName(int mapid, uint group);
        string GetParameterHidingLevelName(int mapid, uint LevelID_0, uint LevelID_1);
        string GetParameterHidingLevelName(int iChannel, int iDrive, uint LevelID_0, uint LevelID_1);
        string GetParameterInfoHeader(int mapid, uint ParInfoID_0, uint ParInfoID_1);
        string GetParameterInfoHeader(int iChannel, int iDrive, uint ParInfoID_0, uint ParInfoID_1);
        string GetParameterLogicalGrpName(int mapid, uint ID_0, uint ID_1, uint ID_2);
        string GetParameterLogicalGrpName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2);
        string GetParameterName(int mapid, uint group, uint parameter);
        string GetParameterName(int iChannel, int iDrive, uint group, uint parameter);
        string GetParameterValueName(int iChannel, int iDrive, uint group, uint parameter, uint value);
        string GetParameterValueName(int mapid, uint group, uint parameter, uint value);
        int GetRadiusServerCommTimeout(int driveChannel, int driveNode, ref ushort timeoutMs);
        int GetRadiusServerCommTryCount(int driveChannel, int driveNode, ref ushort commTryCount);
        int GetRadiusServerIPv4(int driveChannel, int driveNode, ref uint ipv4);
        int GetRadiusServerPort(int driveChannel, int driveNode, ref ushort port);
        string GetRestoreActivityDetailName(int mapid, uint ID_0, uint ID_1);
        string GetRestoreActivityDetailName(int iChannel, int iDrive, uint ID_0, uint ID_1);
        string GetRestoreActivityOutcomeName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2);
        string GetRestoreActivityOutcomeName(int mapid, uint ID_0, uint ID_1, uint ID_2);
        string GetShortFaultName(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1);
        string GetShortFaultName(int mapid, uint FaultID_0, uint FaultID_1);
        int GetSlotCount(int iChannel, int iDrive, out ushort slotCount);
        /// <summary>
        /// All nine results are out parameters and so are assigned on every normal return, whatever
        /// the status. slot is a ushort, the same type as the count from GetSlotCount.
        /// </summary>
        int GetSlotInfo(int iChannel, int iDrive, ushort slot, out uint natSize_smallestErasable, out uint natSize_quickWritabe, out uint natSize_safelyErasable, out uint natSize_totalSize, out uint natSize_OTP, out uint otpStartAddr, out uint natAddr_PartitionTableAddr, out uint natAddr_PartitionTableSize, out string deviceName);
        uint GetSupportedLanguage(int iChannel, int iDrive, int i);
        string GetTextFile(int iChannel, int iDrive, uint File_ID);
        string GetTextFile(int mapid, uint File_ID);
        /// <summary>
        /// Text items come in three widths: GetTextItem and GetTextItem64 take a ulong id and
        /// GetTextItem32 a uint. Because uint converts implicitly to ulong, a uint argument to
        /// GetTextItem compiles without a cast, while a ulong passed to GetTextItem32 needs one.
        /// </summary>
        string GetTextItem(int iChannel, int iDrive, ulong id);
        string GetTextItem(int mapid, ulong id);
        string GetTextItem32(int iChannel, int iDrive, uint id);
        string GetTextItem32(int mapid, uint id);
        string GetTextItem64(int mapid, ulong id);
        string GetTextItem64(int iChannel, int iDrive, ulong id);
        int GetTime(int iChannel, int iDrive, GarrotroCommWrapper.DRIVE_TIME_STRUCT driveTime);
        int GetTimeout(int iChannel, int iDrive);
        string GetUnitName(int iChannel, int iDrive, uint unit);
        string GetUnitName(int mapid, uint unit);
        int GetUserAuthenticationFeatureEnabled(int driveChannel, int driveNode, ref ushort featureEnabled);
        int GetUserAuthenticationFeatureVersion(int driveChannel, int driveNode, ref ushort featureVersion);
        int GetUserAuthenticationLogOnDataEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod);
        int GetUserAuthenticationOperationErrorCode(int driveChannel, int driveNode, ref ushort operationErrorCode);
        int GetUserAuthenticationSharedSecretEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod);
        int GetUserAuthenticationState(int driveChannel, int driveNode, ref ushort userAuthenticationState);
        int GetUserAuthenticationUserAccessLevel(int driveChannel, int driveNode, ref ushort userAccessLevel);
        int Group_BrowseParameters(int iChannel, int iDrive, int iGroup);
        int Group_DestroyParamList(int iChannel, int iDrive, int iGroup);
        int Group_Exists(int iChannel, int iDrive, int iGroupIndex);
        int Group_GetIndex(int iChannel, int iDrive, int iGroup);
        string Group_GetName(int iChannel, int iDrive, int iGroup);
        int Group_GetNumberOfParams(int iChannel, int iDrive, int iGroup);
        ushort Group_GetStatusWord(int iChannel, int iDrive, int iGroup);
        int Group_ReadParameterInterfaces(int iChannel, int iDrive, int iGroup, byte interfaceMask);
        int InitCommunication(int iChannel);
        int LogIn(int iChannel, int iDrive, string userName, string password);
        int LogOut(int iChannel, int iDrive);
        int Param_Exists(int iChannel, int iDrive, int iGroupIndex, int iParamIndex);
        string Param_GetBitPointerValueName(int iChannel, int iDrive, int iGroup, int iParam, uint bitPointerValue);
        ushort Param_GetDatainfo(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetDataType(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetDefaultValue(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetDiscreteListItem(int iChannel, int iDrive, int iGroup, int iParam, int i);
        byte Param_GetDisplayFormat(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_GetEDSDataType(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_GetIndex(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_GetLengthOfDiscreteList(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetMaximum(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetMinimum(int iChannel, int iDrive, int iGroup, int iParam);
        string Param_GetName(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_GetNumberOfValueNames(int iChannel, int iDrive, int iGroup, int iParam);
        uint Param_GetReadingStatus(int iChannel, int iDrive, int iGroup, int iParam);
        ushort Param_GetStatusWord(int iChannel, int iDrive, int iGroup, int iParam);
        byte Param_GetUnitID(int iChannel, int iDrive, int iGroup, int iParam);
        string Param_GetUnitName(int iChannel, int iDrive, int iGroup, int iParam);
        /// <summary>
        /// Param_GetValue returns a bare uint with no status, while Param_ReadValue and
        /// Param_WriteValue return an int. A failed read or write is noticed through those results
        /// or through the Param_ValueReadingFailed and Param_ValueWritingFailed flags.
        /// </summary>
        uint Param_GetValue(int iChannel, int iDrive, int iGroup, int iParam);
        string Param_GetValueName(int iChannel, int iDrive, int iGroup, int iParam, uint itemValue);
        /// <summary>
        /// The arrays are not ref, so the implementation can write into their elements but cannot
        /// resize or replace them; the caller allocates pValue and pValueName and passes their
        /// length as size. ReadParamValues works the same way, while ReadPointingParameters takes
        /// its array by ref and may replace it.
        /// </summary>
        void Param_GetValueNames(int iChannel, int iDrive, int iGroup, int iParam, int size, uint[] pValue, string[] pValueName);
        uint Param_GetWritingStatus(int iChannel, int iDrive, int iGroup, int iParam);
        bool Param_InterfaceReadingFailed(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_ReadDiscreteList(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_ReadInterfaces(int iChannel, int iDrive, int iGroup, int iParam, byte mask);
        int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam, ushort u16Datatype);
        int Param_RestoreParamDefault(int iChannel, int iDrive, int iGroup, int iParam);
        bool Param_ValueReadingFailed(int iChannel, int iDrive, int iGroup, int iParam);
        bool Param_ValueWritingFailed(int iChannel, int iDrive, int iGroup, int iParam);
        int Param_WriteValue(int iChannel, int iDrive, int iGroup, int iParam, uint value);
        /// <summary>
        /// Offline language data is parsed either from byte arrays already in memory here or from
        /// file names in ReadAndParseOfflineLanguageFiles. parameterList is not ref, so an
        /// implementation can change the contents of the caller's list but cannot swap in another
        /// list.
        /// </summary>
        int ParseOfflineLanguageFiles(List<byte[]> byteArrays, List<GarrotroCommWrapper.ConditionalParameter> parameterList);
        int PartitionDelete(int iChannel, int iDrive, byte partitionType, string partitionName);
        int ReadActiveReference(int iChannel, int iDrive, ref uint reference, ref uint min, ref uint max, ref ushort scale, ref ushort unit);
        int ReadAndClearNotificationMessage(int iChannel, int iDrive, ref uint notification);
        int ReadAndParseOfflineLanguageFiles(List<string> fileNames, List<GarrotroCommWrapper.ConditionalParameter> parameterList);
        uint ReadAuxStatusWord(int iChannel, int iDrive, uint type);
        int ReadCommand(int iChannel, int iDrive, int numberOfCommands);
        int ReadDataLoggerActiveFunctionInfo(int iChannel, int iDrive, ushort activeFunctionID, ref uint status, ref ushort[] allowedFunctions, ref uint[] timeLevel);
        int ReadDataLoggerActiveFunctionStatus(int iChannel, int iDrive, ushort activeFunctionID, ref uint status);
        int ReadDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ref ushort mode, ref uint interval, ref ushort multiplier, ref uint postTriggerCount, ref GarrotroCommWrapper.DLOG_SIGNAL[] signalTable, ref uint numberOfSampleSets);
        int ReadDataLoggerProperties(int iChannel, int iDrive, ushort loggerID, ref uint bufferSize, ref ushort numberOfSignals, ref uint[] timeLevel);
        /// <summary>
        /// sizeOfSampleset, sequenceNumber and samplesetData are all ref, so a call can overwrite
        /// each and may hand back a new array; read them from the variables after checking the
        /// status.
        /// </summary>
        int ReadDataLoggerSamples(int iChannel, int iDrive, ushort loggerID, bool bHighPiriority, ushort type, uint samplesToRead, ref uint sizeOfSampleset, ref uint sequenceNumber, ref byte[] samplesetData, uint maxSamples);
        int ReadDataLoggerStatus(int iChannel, int iDrive, ushort loggerID, ref uint status);
        int ReadDataLoggerSysInfo(int iChannel, int iDrive, ref ushort[] loggerTypeTable, ref ushort[] triggerAssociationTable);
        int ReadDataLoggerTimeStamps(int iChannel, int iDrive, ushort loggerID, ref uint newestSequenceNumber, GarrotroCommWrapper.DLOG_TIME samplesetTime, GarrotroCommWrapper.DLOG_TIME startTime, GarrotroCommWrapper.DLOG_TIME triggerTime, GarrotroCommWrapper.DLOG_TIME stopTime);
        int ReadDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, ref uint timeLevel, ref ushort multiplier, ref uint mode, ref GarrotroCommWrapper.DLOG_TRIGGER_SIGNAL[] signal, ref ushort[] loggerId, ref ushort[] activeFunctionId);
        int ReadDataLoggerTriggerInfo(int iChannel, int iDrive, ushort triggerID, ref uint triggerModes, ref ushort numberOfLoggers, ref ushort numberOfFunctions, ref ushort numberOfSignals, ref uint[] timeLevel);
        int ReadDeviceInfo(int iChannel, int iDrive, int numberOfIds, ushort[] pInfoEnumNumber);
        int ReadDeviceStatus(int iChannel, int iDrive, GarrotroCommWrapper.DeviceStatus deviceStatus);
        int ReadFaultsAndWarnings(int iChannel, int iDrive, FaultDataType type);
        /// <summary>
        /// One ReadFile overload hands the file back through a ref byte array that may be replaced,
        /// and the other takes a destination file name instead; both name the source by sDrive and
        /// a file name.
        /// </summary>
        int ReadFile(int iChannel, int iDrive, string sDrive, string sFileName, ref byte[] dataBuffer);
        int ReadFile(int iChannel, int iDrive, string sDrive, string sSourceFileName, string sDestFileName);
        int ReadNotificationMessage(int iChannel, int iDrive, ref uint notification);
        int ReadParamValues(int iChannel, int iDrive, int size, ushort[] pGroupIndex, uint[] pValue);
        int ReadPointingParameters(int iChannel, int iDrive, ushort groupIndexTarget, ushort bitTarget, ushort groupIndexSeed, uint size, ref ushort[] pGroupIndex);
        int ReadStatusAndReference(int iChannel, int iDrive);
        int ReadSupportedLanguages(int iChannel, int iDrive);
        int ReadTimeSource(int iChannel, int iDrive, ref ushort source);
        int ReadUserAuthenticationLogOnDataEncryptionSalt(int iChannel, int iDrive, ref byte[] buffer);
        int ReadUserAuthenticationSharedSecretEncryptionSalt(int iChannel, int iDrive, ref byte[] buffer);
        int Reboot(int iChannel, int iDrive, ushort command);
        int Refresh();
        int ReleaseStartInhibit(int iChannel, int iDrive);
        int RequestConnection(int iChannel, int iDrive, uint connectionIdentifier, uint versionNumber);
        int RequestStartInhibit(int iChannel, int iDrive);
        int SafetyConfigurationCheck(int iChannel, int iDrive, ValueType valid);
        int SafetyManagement_ChangePassword(int iChannel, int iDrive, byte[] oldPassword, byte[] newPassword);
        int SafetyManagement_InvalidateConfiguration(int iChannel, int iDrive);
        int SafetyManagement_LogIn(int iChannel, int iDrive, byte[] password);
        int SafetyManagement_ResetModule(int iChannel, int iDrive);
        int SendAuthenticationDataProcessCommand(int driveChannel, int driveNode, ushort processCmd);
        int SendUserAuthenticationLogOnData(int iChannel, int iDrive, byte[] data, ref ushort processState);
        int SendUserAuthenticationSharedSecretData(int iChannel, int iDrive, byte[] sharedSecret, ref ushort operationErrorCode);
        int SetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer);
        int SetTime(int iChannel, int iDrive, GarrotroCommWrapper.DRIVE_TIME_STRUCT driveTime);
        int SetTimeout(int iChannel, int iDrive, uint timeout);
        int StartPartitionCreation(int iChannel, int iDrive, byte slot, string partitionName, uint partitionStart, uint partitionSize, ushort partitionProperties);
        int UploadAndParseLanguageFiles(int iChannel, int iDrive, uint langCode);
        /// <summary>
        /// suggestedVersion is out, so it is assigned on every normal return whatever the status,
        /// and it may differ from askedVersion.
        /// </summary>
        int VersionHandshake(int iChannel, int iDrive, int id, int askedVersion, out int suggestedVersion);
        /// <summary>
        /// Returns a uint, unlike the other write members here, which return an int status.
        /// </summary>
        uint WriteCommand(int iChannel, int iDrive, uint iCommand);
        int WriteCommandReference(int iChannel, int iDrive, uint command, uint reference);
        int WriteDataLoggerCommand(int iChannel, int iDrive, ushort loggerID, uint command);
        int WriteDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ushort mode, uint interval, ushort multiplier, uint postTriggerCount, GarrotroCommWrapper.DLOG_SIGNAL[] signalTable);
        int WriteDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, uint timeLevel, ushort multiplier, uint mode, GarrotroCommWrapper.DLOG_TRIGGER_SIGNAL[] signal, ushort[] loggerId, ushort[] activeFunctionId);
        int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, string sData);
        int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, byte[] data);
        /// <summary>
        /// WriteFile and WriteFile2 each have one overload taking a source file name and one taking
        /// the data as a byte array. All four name the target by sDrive and sDestFileName and take
        /// doNotRetryOnError.
        /// </summary>
        int WriteFile(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError);
        int WriteFile(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError);
        int WriteFile2(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError);
        int WriteFile2(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError);
        int WriteReference(int iChannel, int iDrive, uint @ref);
    }
    /// <summary>
    /// Backed by uint so that Unknown can be 0xFFFFFFFF, the type's largest value, while Serial
    /// through VirtualDrive take the implicit values 0 to 3. A cast of 4 or any other unlisted
    /// number still yields a GarrotroPortType, so a switch on it needs a default case.
    /// </summary>
    public enum GarrotroPortType : uint
    {
        Serial,
        EthernetIp,
        EthernetFile,
        VirtualDrive,
        Unknown = 0xFFFFFFFF,
    }
}
