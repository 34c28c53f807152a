// Stand-in for the managed face of the native drive communication library (GarrotroCommWrapper.GarrotroWrapper).
// No drive is attached: every call answers as a bus with no drive on it.
namespace GarrotroCommWrapper
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    public enum E_BluetoothEvent
    {
    }

    /// <summary>
    /// No drive is attached: counts are 0, texts empty, status codes 0 and results their defaults.
    /// </summary>
    public class GarrotroWrapper : IDisposable
    {
        public void Dispose()
        {
        }

        public string BitListTranslate(int languageHandle, uint group, uint index, uint bit) => "";
        public void CloseLanguageFiles(int languageHandle) { }
        public void DeleteHndDefinition(int languageHandle) { }
        public uint GetGroupId(int languageHandle, uint groupId) => default;
        public object GetParameterBitText(int languageHandle, uint groupId, uint parameterId, uint bit) => "";
        public string GetParameterUnit(int languageHandle, uint unitId) => "";
        public string GetParameterValueString(int languageHandle, uint groupId, uint parameterId) => "";
        public object GetParameterValueText(int languageHandle, uint groupId, uint parameterId, uint value) => "";
        public string LanguageTranslate(int languageHandle, uint group, uint index) => "";
        public string ListValueTranslate(int languageHandle, uint group, uint index, int value) => "";
        public string ParameterDescription(int languageHandle, uint descriptionId) => "";
        public string get_PAR_LongDescrPtrWS(int drive, uint group, uint index, uint bit) => "";
        public string get_PAR_ValueTxtPtrWS(int drive, uint group, uint index, uint value) => "";
        public int get_PAR_WriteAccessLevelWS(int drive, uint group, uint index) => default;
        public string get_UnitTextWS(int drive, uint unit) => "";
        public int AdaptiveProgBlockConnections(int iChannel, int iDrive, ushort type, uint blockID, ushort datasize, ushort[] data, ref ushort RespInputCount, ref ushort[] RespInputs, ref ushort RespOutputCount, ref ushort[] RespOutputs) => default;
        public int AdaptiveProgBlockOperation(int iChannel, int iDrive, ushort type, uint blockID, ushort position, ref uint respBlockID, ref uint respBlockIndex) => default;
        public int AdaptiveProgManagement(int iChannel, int iDrive, ushort command, ushort datasize, ushort[] data, ref ushort respCommand, ref ushort[] RespData) => default;
        public int BrowseChannels() => default;
        public int ChangeLanguage(int iChannel, int iDrive, uint langCode) => default;
        public int Channel_BrowseDrives(int iChannel) => default;
        public int Channel_DestroyDriveList(int iChannel) => default;
        public string Channel_GetName(int iChannel) => "";
        public int Channel_GetNumberOfDrives(int iChannel) => default;
        public string Channel_GetPortAddress(int iChannel) => "";
        public uint Channel_GetPortType(int iChannel) => default;
        public string Channel_GetPortTypeName(int iChannel) => "";
        public bool Channel_IsDynamic(int iChannel) => default;
        public int Channel_ReceiveGenericMessage(int iChannel, int nodeID, ref bool bLastFrame, ushort serviceCounter, ref uint nextSeqNumber, ref byte[] buffer) => default;
        public int Channel_ReceiveMultiFrameMessage(int iChannel, int nodeID, ushort serviceCounter, ref byte[] buffer) => default;
        public int Channel_SendGenericMessage(int iChannel, int nodeID, int messageID, bool bLastFrame, ref ushort serviceCounter, int messageLen, byte[] message) => default;
        public int ClearNotificationMessage(int iChannel, int iDrive, uint notification) => default;
        public int CloseCommunication(int iChannel) => default;
        public void ConvertDateToTicks(DRIVE_TIME_STRUCT driveTime) { }
        public void ConvertTicksToDate(DRIVE_TIME_STRUCT driveTime) { }
        public void CreateNewChannel(uint portType, string portTypeName, string portAddress) { }
        public int CreatePartition(int iChannel, int iDrive) => default;
        public int CreatePartitionProperty(int iChannel, int iDrive, uint propertyValue, ushort propertyID) => default;
        public int DCP_ChannelOpen(int iChannel, int iDrive, bool bOpen, uint profile) => default;
        public int DataLoggerActiveFunctionConfig(int iChannel, int iDrive, ushort functionID, ushort function, uint interval, ushort multiplier, ushort signalType, uint signalID, uint dataFormat, ushort[] ent) => default;
        public void DestroyAllOffLineTexts() { }
        public void DestroyChannels() { }
        public void DestroyOffLineTexts(int garrotroID) { }
        public int DirList(int iChannel, int iDrive, ushort attributes, string pathName, ref DirListItem[] dirList) => default;
        public int Drive_BrowseGroups(int iChannel, int iDrive) => default;
        public int Drive_DestroyGroupList(int iChannel, int iDrive) => default;
        public string Drive_GetName(int iChannel, int iDrive) => "";
        public int Drive_GetNumberOfGroups(int iChannel, int iDrive) => default;
        public int ErasePartition(int iChannel, int iDrive, string partitionName) => default;
        public EventLoggerDataItem EventLogger_GetEventDataItem(int iChannel, int iDrive, int iLogger, int index) => default;
        public EventLoggerInterfaceItem EventLogger_GetEventInterfaceItem(int iChannel, int iDrive, int iLogger, int index) => default;
        public uint EventLogger_GetLatestIndex(int iChannel, int iDrive, int iLogger) => default;
        public uint EventLogger_GetNumberOfEventDataItems(int iChannel, int iDrive, int iLogger) => default;
        public uint EventLogger_GetNumberOfEventInterfaceItems(int iChannel, int iDrive, int iLogger) => default;
        public uint EventLogger_GetNumberOfEventsInLogger(int iChannel, int iDrive, int iLogger) => default;
        public int EventLogger_ReadBasicEventData(int iChannel, int iDrive, int iLogger, uint latestIndex, uint offset, int size) => default;
        public int EventLogger_ReadEventInterfaceItems(int iChannel, int iDrive, int iLogger) => default;
        public int EventLogger_ReadEventNumberAndLatestIndex(int iChannel, int iDrive, int iLogger) => default;
        public FaultLoggerDataItem FaultLogger_GetFaultDataItem(int iChannel, int iDrive, int index) => default;
        public FaultLoggerInterfaceItem FaultLogger_GetFaultInterfaceItem(int iChannel, int iDrive, int index) => default;
        public uint FaultLogger_GetLatestIndex(int iChannel, int iDrive) => default;
        public string FaultLogger_GetNameOfFaultId(int iChannel, int iDrive, uint faultId) => "";
        public uint FaultLogger_GetNumberOfFaultDataItems(int iChannel, int iDrive) => default;
        public uint FaultLogger_GetNumberOfFaultInterfaceItems(int iChannel, int iDrive) => default;
        public uint FaultLogger_GetNumberOfFaultsInLogger(int iChannel, int iDrive) => default;
        public int FaultLogger_ReadBasicFaultData(int iChannel, int iDrive, uint latestIndex, uint offset, int size) => default;
        public int FaultLogger_ReadFaultInterfaceItems(int iChannel, int iDrive) => default;
        public int FaultLogger_ReadFaultNumberAndLatestIndex(int iChannel, int iDrive) => default;
        public int FaultLogger_ReadFullFaultData(int iChannel, int iDrive, ushort latestIndex, ushort offset, short size) => default;
        public uint GetAdaptiveProgramEngineInterfaceVersion(int iChannel, int iDrive) => default;
        public string GetAlarmText(int iChannel, int iDrive, uint AlarmID_0, uint AlarmID_1) => "";
        public string GetAlarmText(int mapid, uint AlarmID_0, uint AlarmID_1) => "";
        public string GetAnimation(int iChannel, int iDrive, uint Animation_ID_0, uint Animation_ID_1) => "";
        public string GetAnimation(int mapid, uint Animation_ID_0, uint Animation_ID_1) => "";
        public string GetAssistantAnimation(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetAssistantAnimation(int mapid, uint ID_0, uint ID_1) => "";
        public string GetAssistantChoicedialogChoice(int iChannel, int iDrive, uint ChoiceID_0, uint ChoiceID_1) => "";
        public string GetAssistantChoicedialogChoice(int mapid, uint ChoiceID_0, uint ChoiceID_1) => "";
        public string GetAssistantChoicedialogPrompt(int iChannel, int iDrive, uint PromptID_0, uint PromptID_1) => "";
        public string GetAssistantChoicedialogPrompt(int mapid, uint PromptID_0, uint PromptID_1) => "";
        public string GetAssistantCode(int iChannel, int iDrive, uint ScriptID_0, uint ScriptID_1) => "";
        public string GetAssistantCode(int mapid, uint ScriptID_0, uint ScriptID_1) => "";
        public string GetAssistantFileNameText(int iChannel, int iDrive, uint FileID_0, uint FileID_1) => "";
        public string GetAssistantFileNameText(int mapid, uint FileID_0, uint FileID_1) => "";
        public string GetAssistantIcon(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetAssistantIcon(int mapid, uint ID_0, uint ID_1) => "";
        public string GetAssistantMessage(int iChannel, int iDrive, uint MsgID_0, uint MsgID_1) => "";
        public string GetAssistantMessage(int mapid, uint MsgID_0, uint MsgID_1) => "";
        public string GetAssistantMessageHeader(int iChannel, int iDrive, uint HeaderID_0, uint HeaderID_1) => "";
        public string GetAssistantMessageHeader(int mapid, uint HeaderID_0, uint HeaderID_1) => "";
        public int GetAuthenticationDataProcessState(int driveChannel, int driveNode, ref ushort processState) => default;
        public int GetAuthenticationDataProcessTimeout(int driveChannel, int driveNode, ref uint timeoutMs) => default;
        public uint GetAuxFaultCode(int iChannel, int iDrive, int index) => default;
        public uint GetAuxFaultCodeTextID(int iChannel, int iDrive, int index) => default;
        public uint GetBasicFaultCode(int iChannel, int iDrive, int index) => default;
        public uint GetBasicFaultCodeTextID(int iChannel, int iDrive, int index) => default;
        public string GetBitPointerValueName(int iChannel, int iDrive, uint group, uint parameter, uint value) => "";
        public string GetBitPointerValueName(int mapid, uint group, uint parameter, uint value) => "";
        public int GetBytesReceived(int iChannel, int iDrive, out uint bytesReceived) { bytesReceived = default; return default; }
        public int GetBytesSent(int iChannel, int iDrive, out uint bytesWritten, bool resetCounter) { bytesWritten = default; return default; }
        public uint GetCmdRefActualReference(int iChannel, int iDrive) => default;
        public uint GetCmdRefActualReferenceMax(int iChannel, int iDrive) => default;
        public uint GetCmdRefActualReferenceMin(int iChannel, int iDrive) => default;
        public ushort GetCmdRefActualReferenceScale(int iChannel, int iDrive) => default;
        public ushort GetCmdRefActualReferenceUnit(int iChannel, int iDrive) => default;
        public uint GetCmdRefStatus(int iChannel, int iDrive, int iStatusword) => default;
        public uint GetCommand(int iChannel, int iDrive, int iCommand) => default;
        public string GetDefaultTextItem(int iChannel, int iDrive, uint id) => "";
        public int GetDeviceInfo(int iChannel, int iDrive, int deviceInfoStructurePosition, DeviceInfo pDeviceInfo) => default;
        public string GetFaultDataName(int iChannel, int iDrive, uint DataID_0, uint DataID_1) => "";
        public string GetFaultDataName(int mapid, uint DataID_0, uint DataID_1) => "";
        public string GetFaultHandlerID(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetFaultHandlerID(int mapid, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetFaultText(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1) => "";
        public string GetFaultText(int mapid, uint FaultID_0, uint FaultID_1) => "";
        public string GetGeneralPurposeText(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetGeneralPurposeText(int mapid, uint ID_0, uint ID_1) => "";
        public int GetHWaddress(int iChannel, int iDrive, ref uint address) => default;
        public int GetHeartBeatInfo(int iChannel, int iDrive, ref byte info) => default;
        public string GetIOChannelName(int iChannel, int iDrive, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1) => "";
        public string GetIOChannelName(int mapid, uint IoGroupID_0, uint IoChannelID_0, uint IoChannelID_1) => "";
        public string GetIOGroupName(int iChannel, int iDrive, uint IoGroupID_0, uint IoGroupID_1) => "";
        public string GetIOGroupName(int mapid, uint IoGroupID_0, uint IoGroupID_1) => "";
        public string GetIcon(int iChannel, int iDrive, uint Icon_ID0, uint Icon_ID1) => "";
        public string GetIcon(int mapid, uint Icon_ID0, uint Icon_ID1) => "";
        public int GetInitialPartitionData(int iChannel, int iDrive, out string initialPartitionName, out uint partitionStart, out uint partitionLength) { initialPartitionName = ""; partitionStart = default; partitionLength = default; return default; }
        public int GetInitialPartitions(int iChannel, int iDrive, out ushort initialPartitionCount) { initialPartitionCount = default; return default; }
        public bool GetLanguageName(int langCode, ref string languageName) => default;
        public int GetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer) => default;
        public int GetMaxSpeed(int iChannel, int iDrive, ref uint speed) => default;
        public string GetMessageText(int iChannel, int iDrive, uint MessageID_0, uint MessageID_1) => "";
        public string GetMessageText(int mapid, uint MessageID_0, uint MessageID_1) => "";
        public int GetNodeId(int iChannel, int iDrive, ref byte id) => default;
        public int GetNodeStatus(int iChannel, int iDrive, ref byte status) => default;
        public string GetNoticeText(int iChannel, int iDrive, uint NoticeID_0, uint NoticeID_1) => "";
        public string GetNoticeText(int mapid, uint NoticeID_0, uint NoticeID_1) => "";
        public int GetNumberOfAuxFaultItems(int iChannel, int iDrive) => default;
        public int GetNumberOfBasicFaultItems(int iChannel, int iDrive) => default;
        public int GetNumberOfChannels() => default;
        public uint GetNumberOfDeviceInfoStructures(int iChannel, int iDrive) => default;
        public int GetNumberOfEventLoggers(int iChannel, int iDrive) => default;
        public int GetNumberOfSupportedLanguages(int iChannel, int iDrive) => default;
        public string GetPanelGUIcode(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetPanelGUIcode(int mapid, uint ID_0, uint ID_1) => "";
        public string GetPanelGUIcodeLayout(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetPanelGUIcodeLayout(int mapid, uint ID_0, uint ID_1) => "";
        public string GetPanelLabel(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetPanelLabel(int mapid, uint ID_0, uint ID_1) => "";
        public string GetParamerEditHint(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetParamerEditHint(int mapid, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetParameterBitName(int iChannel, int iDrive, uint group, uint parameter, uint bit) => "";
        public string GetParameterBitName(int mapid, uint group, uint parameter, uint bit) => "";
        public string GetParameterBitValueName(int iChannel, int iDrive, uint group, uint parameter, uint bitValueName) => "";
        public string GetParameterBitValueName(int mapid, uint group, uint parameter, uint bitValueName) => "";
        public void GetParameterEnumValues(int mapid, uint group, uint parameter, ref List<uint> list) { }
        public string GetParameterGroupName(int iChannel, int iDrive, uint group) => "";
        public string GetParameterGroupName(int mapid, uint group) => "";
        public string GetParameterHidingLevelName(int iChannel, int iDrive, uint LevelID_0, uint LevelID_1) => "";
        public string GetParameterHidingLevelName(int mapid, uint LevelID_0, uint LevelID_1) => "";
        public string GetParameterInfoHeader(int iChannel, int iDrive, uint ParInfoID_0, uint ParInfoID_1) => "";
        public string GetParameterInfoHeader(int mapid, uint ParInfoID_0, uint ParInfoID_1) => "";
        public string GetParameterLogicalGrpName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetParameterLogicalGrpName(int mapid, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetParameterName(int iChannel, int iDrive, uint group, uint parameter) => "";
        public string GetParameterName(int mapid, uint group, uint parameter) => "";
        public string GetParameterValueName(int iChannel, int iDrive, uint group, uint parameter, uint value) => "";
        public string GetParameterValueName(int mapid, uint group, uint parameter, uint value) => "";
        public int GetRadiusServerCommTimeout(int driveChannel, int driveNode, ref ushort timeoutMs) => default;
        public int GetRadiusServerCommTryCount(int driveChannel, int driveNode, ref ushort commTryCount) => default;
        public int GetRadiusServerIPv4(int driveChannel, int driveNode, ref uint ipv4) => default;
        public int GetRadiusServerPort(int driveChannel, int driveNode, ref ushort port) => default;
        public string GetRestoreActivityDetailName(int iChannel, int iDrive, uint ID_0, uint ID_1) => "";
        public string GetRestoreActivityDetailName(int mapid, uint ID_0, uint ID_1) => "";
        public string GetRestoreActivityOutcomeName(int iChannel, int iDrive, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetRestoreActivityOutcomeName(int mapid, uint ID_0, uint ID_1, uint ID_2) => "";
        public string GetShortFaultName(int iChannel, int iDrive, uint FaultID_0, uint FaultID_1) => "";
        public string GetShortFaultName(int mapid, uint FaultID_0, uint FaultID_1) => "";
        public int GetSlotCount(int iChannel, int iDrive, out ushort slotCount) { slotCount = default; return default; }
        public int GetSlotInfo(int iChannel, int iDrive, ushort slot, out uint natSize_smallestErasable, out uint natSize_quickWritabe, out uint natSize_safelyErasable, out uint natSize_totalSize, out uint natSize_OTP, out uint otpStartAddr, out uint natAddr_PartitionTableAddr, out uint natAddr_PartitionTableSize, out string deviceName) { natSize_smallestErasable = default; natSize_quickWritabe = default; natSize_safelyErasable = default; natSize_totalSize = default; natSize_OTP = default; otpStartAddr = default; natAddr_PartitionTableAddr = default; natAddr_PartitionTableSize = default; deviceName = ""; return default; }
        public uint GetSupportedLanguage(int iChannel, int iDrive, int i) => default;
        public string GetTextFile(int iChannel, int iDrive, uint File_ID) => "";
        public string GetTextFile(int mapid, uint File_ID) => "";
        public string GetTextItem(int iChannel, int iDrive, ulong id) => "";
        public string GetTextItem(int mapid, ulong id) => "";
        public string GetTextItem32(int iChannel, int iDrive, uint id) => "";
        public string GetTextItem32(int mapid, uint id) => "";
        public string GetTextItem64(int iChannel, int iDrive, ulong id) => "";
        public string GetTextItem64(int mapid, ulong id) => "";
        public int GetTime(int iChannel, int iDrive, DRIVE_TIME_STRUCT driveTime) => default;
        public int GetTimeout(int iChannel, int iDrive) => default;
        public string GetUnitName(int iChannel, int iDrive, uint unit) => "";
        public string GetUnitName(int mapid, uint unit) => "";
        public int GetUserAuthenticationFeatureEnabled(int driveChannel, int driveNode, ref ushort featureEnabled) => default;
        public int GetUserAuthenticationFeatureVersion(int driveChannel, int driveNode, ref ushort featureVersion) => default;
        public int GetUserAuthenticationLogOnDataEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod) => default;
        public int GetUserAuthenticationOperationErrorCode(int driveChannel, int driveNode, ref ushort operationErrorCode) => default;
        public int GetUserAuthenticationSharedSecretEncryptionMethod(int driveChannel, int driveNode, ref ushort encryptionMethod) => default;
        public int GetUserAuthenticationState(int driveChannel, int driveNode, ref ushort userAuthenticationState) => default;
        public int GetUserAuthenticationUserAccessLevel(int driveChannel, int driveNode, ref ushort userAccessLevel) => default;
        public int Group_BrowseParameters(int iChannel, int iDrive, int iGroup) => default;
        public int Group_DestroyParamList(int iChannel, int iDrive, int iGroup) => default;
        public int Group_Exists(int iChannel, int iDrive, int iGroupIndex) => default;
        public int Group_GetIndex(int iChannel, int iDrive, int iGroup) => default;
        public string Group_GetName(int iChannel, int iDrive, int iGroup) => "";
        public int Group_GetNumberOfParams(int iChannel, int iDrive, int iGroup) => default;
        public ushort Group_GetStatusWord(int iChannel, int iDrive, int iGroup) => default;
        public int Group_ReadParameterInterfaces(int iChannel, int iDrive, int iGroup, byte interfaceMask) => default;
        public int InitCommunication(int iChannel) => default;
        public int LogIn(int iChannel, int iDrive, string userName, string password) => default;
        public int LogOut(int iChannel, int iDrive) => default;
        public int Param_Exists(int iChannel, int iDrive, int iGroupIndex, int iParamIndex) => default;
        public string Param_GetBitPointerValueName(int iChannel, int iDrive, int iGroup, int iParam, uint bitPointerValue) => "";
        public uint Param_GetDataType(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public ushort Param_GetDatainfo(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint Param_GetDefaultValue(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint Param_GetDiscreteListItem(int iChannel, int iDrive, int iGroup, int iParam, int i) => default;
        public byte Param_GetDisplayFormat(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_GetEDSDataType(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_GetIndex(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_GetLengthOfDiscreteList(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint Param_GetMaximum(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint Param_GetMinimum(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public string Param_GetName(int iChannel, int iDrive, int iGroup, int iParam) => "";
        public int Param_GetNumberOfValueNames(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint Param_GetReadingStatus(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public ushort Param_GetStatusWord(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public byte Param_GetUnitID(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public string Param_GetUnitName(int iChannel, int iDrive, int iGroup, int iParam) => "";
        public uint Param_GetValue(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public string Param_GetValueName(int iChannel, int iDrive, int iGroup, int iParam, uint itemValue) => "";
        public void Param_GetValueNames(int iChannel, int iDrive, int iGroup, int iParam, int size, uint[] pValue, string[] pValueName) { }
        public uint Param_GetWritingStatus(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public bool Param_InterfaceReadingFailed(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_ReadDiscreteList(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_ReadInterfaces(int iChannel, int iDrive, int iGroup, int iParam, byte mask) => default;
        public int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_ReadValue(int iChannel, int iDrive, int iGroup, int iParam, ushort u16Datatype) => default;
        public int Param_RestoreParamDefault(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public bool Param_ValueReadingFailed(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public bool Param_ValueWritingFailed(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public int Param_WriteValue(int iChannel, int iDrive, int iGroup, int iParam, uint value) => default;
        public int ParseOfflineLanguageFiles(List<byte[]> byteArrays, List<ConditionalParameter> parameterList) => default;
        public int PartitionDelete(int iChannel, int iDrive, byte partitionType, string partitionName) => default;
        public int ReadActiveReference(int iChannel, int iDrive, ref uint reference, ref uint min, ref uint max, ref ushort scale, ref ushort unit) => default;
        public int ReadAndClearNotificationMessage(int iChannel, int iDrive, ref uint notification) => default;
        public int ReadAndParseOfflineLanguageFiles(List<string> fileNames, List<ConditionalParameter> parameterList) => default;
        public uint ReadAuxStatusWord(int iChannel, int iDrive, uint type) => default;
        public int ReadCommand(int iChannel, int iDrive, int numberOfCommands) => default;
        public int ReadDataLoggerActiveFunctionInfo(int iChannel, int iDrive, ushort activeFunctionID, ref uint status, ref ushort[] allowedFunctions, ref uint[] timeLevel) => default;
        public int ReadDataLoggerActiveFunctionStatus(int iChannel, int iDrive, ushort activeFunctionID, ref uint status) => default;
        public int ReadDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ref ushort mode, ref uint interval, ref ushort multiplier, ref uint postTriggerCount, ref DLOG_SIGNAL[] signalTable, ref uint numberOfSampleSets) => default;
        public int ReadDataLoggerProperties(int iChannel, int iDrive, ushort loggerID, ref uint bufferSize, ref ushort numberOfSignals, ref uint[] timeLevel) => default;
        public int ReadDataLoggerSamples(int iChannel, int iDrive, ushort loggerID, bool bHighPiriority, ushort type, uint samplesToRead, ref uint sizeOfSampleset, ref uint sequenceNumber, ref byte[] samplesetData, uint maxSamples) => default;
        public int ReadDataLoggerStatus(int iChannel, int iDrive, ushort loggerID, ref uint status) => default;
        public int ReadDataLoggerSysInfo(int iChannel, int iDrive, ref ushort[] loggerTypeTable, ref ushort[] triggerAssociationTable) => default;
        public int ReadDataLoggerTimeStamps(int iChannel, int iDrive, ushort loggerID, ref uint newestSequenceNumber, DLOG_TIME samplesetTime, DLOG_TIME startTime, DLOG_TIME triggerTime, DLOG_TIME stopTime) => default;
        public int ReadDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, ref uint timeLevel, ref ushort multiplier, ref uint mode, ref DLOG_TRIGGER_SIGNAL[] signal, ref ushort[] loggerId, ref ushort[] activeFunctionId) => default;
        public int ReadDataLoggerTriggerInfo(int iChannel, int iDrive, ushort triggerID, ref uint triggerModes, ref ushort numberOfLoggers, ref ushort numberOfFunctions, ref ushort numberOfSignals, ref uint[] timeLevel) => default;
        public int ReadDeviceInfo(int iChannel, int iDrive, int numberOfIds, ushort[] pInfoEnumNumber) => default;
        public int ReadDeviceStatus(int iChannel, int iDrive, DeviceStatus deviceStatus) => default;
        public int ReadFaultsAndWarnings(int iChannel, int iDrive, int type) => default;
        public int ReadFile(int iChannel, int iDrive, string sDrive, string sFileName, ref byte[] dataBuffer) => default;
        public int ReadFile(int iChannel, int iDrive, string sDrive, string sSourceFileName, string sDestFileName) => default;
        public int ReadNotificationMessage(int iChannel, int iDrive, ref uint notification) => default;
        public int ReadParamValues(int iChannel, int iDrive, int size, ushort[] pGroupIndex, uint[] pValue) => default;
        public int ReadPointingParameters(int iChannel, int iDrive, ushort groupIndexTarget, ushort bitTarget, ushort groupIndexSeed, uint size, ref ushort[] pGroupIndex) => default;
        public int ReadStatusAndReference(int iChannel, int iDrive) => default;
        public int ReadSupportedLanguages(int iChannel, int iDrive) => default;
        public int ReadTimeSource(int iChannel, int iDrive, ref ushort source) => default;
        public int ReadUserAuthenticationLogOnDataEncryptionSalt(int driveChannel, int driveNode, ref byte[] buffer) => default;
        public int ReadUserAuthenticationSharedSecretEncryptionSalt(int driveChannel, int driveNode, ref byte[] buffer) => default;
        public int Reboot(int iChannel, int iDrive, ushort command) => default;
        public int Refresh() => default;
        public int ReleaseStartInhibit(int iChannel, int iDrive) => default;
        public int RequestConnection(int iChannel, int iDrive, uint connectionIdentifier, uint versionNumber) => default;
        public int RequestStartInhibit(int iChannel, int iDrive) => default;
        public int SafetyConfigurationCheck(int iChannel, int iDrive, ValueType valid) => default;
        public int SafetyManagement_ChangePassword(int iChannel, int iDrive, byte[] oldPassword, byte[] newPassword) => default;
        public int SafetyManagement_InvalidateConfiguration(int iChannel, int iDrive) => default;
        public int SafetyManagement_LogIn(int iChannel, int iDrive, byte[] password) => default;
        public int SafetyManagement_ResetModule(int iChannel, int iDrive) => default;
        public int SendAuthenticationDataProcessCommand(int driveChannel, int driveNode, ushort processCmd) => default;
        public int SendUserAuthenticationLogOnData(int iChannel, int iDrive, byte[] data, ref ushort processState) => default;
        public int SendUserAuthenticationSharedSecretData(int iChannel, int iDrive, byte[] sharedSecret, ref ushort operationErrorCode) => default;
        public int SetLanguageParsingInfo(int iChannel, int iDrive, ref byte[] buffer) => default;
        public int SetTime(int iChannel, int iDrive, DRIVE_TIME_STRUCT driveTime) => default;
        public int SetTimeout(int iChannel, int iDrive, uint timeout) => default;
        public int StartPartitionCreation(int iChannel, int iDrive, byte slot, string partitionName, uint partitionStart, uint partitionSize, ushort partitionProperties) => default;
        public int UploadAndParseLanguageFiles(int iChannel, int iDrive, uint langCode) => default;
        public int VersionHandshake(int iChannel, int iDrive, int id, int askedVersion, out int suggestedVersion) { suggestedVersion = default; return default; }
        public uint WriteCommand(int iChannel, int iDrive, uint iCommand) => default;
        public int WriteCommandReference(int iChannel, int iDrive, uint command, uint reference) => default;
        public int WriteDataLoggerCommand(int iChannel, int iDrive, ushort loggerID, uint command) => default;
        public int WriteDataLoggerConfiguration(int iChannel, int iDrive, ushort loggerID, ushort mode, uint interval, ushort multiplier, uint postTriggerCount, DLOG_SIGNAL[] signalTable) => default;
        public int WriteDataLoggerTriggerConfiguration(int iChannel, int iDrive, ushort triggerID, uint timeLevel, ushort multiplier, uint mode, DLOG_TRIGGER_SIGNAL[] signal, ushort[] loggerId, ushort[] activeFunctionId) => default;
        public int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, byte[] data) => default;
        public int WriteDeviceInfo(int iChannel, int iDrive, ushort infoEnumNumber, string sData) => default;
        public int WriteFile(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError) => default;
        public int WriteFile(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError) => default;
        public int WriteFile2(int iChannel, int iDrive, int fileType, string sDrive, string sDestFileName, byte[] buffer, bool doNotRetryOnError) => default;
        public int WriteFile2(int iChannel, int iDrive, string sSourceFileName, int fileType, string sDrive, string sDestFileName, bool doNotRetryOnError) => default;
        public int WriteReference(int iChannel, int iDrive, uint @ref) => default;

        // Calls of the Garrotro server's other pieces (no drive attached: status 0, values 0,
        // texts empty).
        public int AcknowledgeNotificationMessage(int iChannel, int iDrive, uint message) => default;
        public int CloseServerHandle(int serverHandle) => default;
        public uint CommDriveReset(int iChannel, int iDrive, bool reset, uint option) => default;
        public int Disconnect() => default;
        public int DriveFaultReset(int iChannel, int iDrive) => default;
        public int Drive_SelectCommandChannel(int iChannel, int iDrive, bool select, uint commandChannel) => default;
        public int ErrorForValueNameAndValueList(int iChannel, int iDrive, int iGroup, int iParam) => default;
        public uint GetActiveParameterCount(int iChannel, int iDrive) => default;
        public ushort GetActiveReferenceDecimals(int iChannel, int iDrive) => default;
        public uint GetActiveReferenceMax(int iChannel, int iDrive) => default;
        public uint GetActiveReferenceMin(int iChannel, int iDrive) => default;
        public ushort GetActiveReferenceScale(int iChannel, int iDrive) => default;
        public uint GetBaudRate(int iChannel) => default;
        public uint GetCommandReferenceMaxValue(int iChannel, int iDrive) => default;
        public uint GetCommandReferenceMinValue(int iChannel, int iDrive) => default;
        public int GetCommandReferenceScaling(int iChannel, int iDrive) => default;
        public uint GetCommandReferenceUnitId(int iChannel, int iDrive) => default;
        public uint GetCommandReferenceValue(int iChannel, int iDrive) => default;
        public int GetController(ref DRIVE_TIME_STRUCT time) => default;
        public string GetParameterList(int iChannel, int iDrive) => "";
        public uint GetReference(int iChannel, int iDrive) => default;
        public string GetReferenceString(int iChannel, int iDrive, ushort decimals) => "";
        public int GetServerHandle() => -1;
        public int HandleOfValueNameAndValueList(int iChannel, int iDrive, int iGroup) => -1;
        public int OpenCommandChannel(int iChannel, int iDrive) => default;
        public int ReBrowseGroups(int iChannel, int iDrive) => default;
        public int ReadCommandReference(int iChannel, int iDrive) => default;
        public uint ReadDeValue(int iChannel, int iDrive) => default;
        public int ReadElementParameters(int iChannel, int iDrive, int elementIndex) => default;
        public uint ReadExponent(int iChannel, int iDrive) => default;
        public string ReadFromAddress(int serverHandle, int address, uint errorCode) => "";
        public string ReadFromAddressBySymbol(int serverHandle, int address, uint index) => "";
        public uint ReadMvValue(int iChannel, int iDrive) => default;
        public int ReadReference(int iChannel, int iDrive) => default;
        public int ReadValueNameAndValueList(int iChannel, int iDrive, int serverHandle, int numberOfValues) => default;
        public int RefreshDeviceValues(int iChannel, int iDrive) => default;
        public int RemoveAddressForServerHandle(int iChannel, int iDrive, int serverHandle) => default;
        public int Stop() => default;
        public int WriteMessageSendLocal(int iChannel, int iDrive, int messageId, byte[] data) => default;
    }

    /// <summary>The native side's heap (new[] and delete) that DeviceInfo borrows a buffer from.</summary>
    internal static unsafe class Module1
    {
        /// <summary>
        /// In this stub the block comes from Marshal.AllocHGlobal, not from the native new[] named
        /// above. It is not zeroed, and only uo, which calls Marshal.FreeHGlobal, can give it back.
        /// If the allocation fails, AllocHGlobal throws OutOfMemoryException instead of returning a
        /// null pointer.
        /// </summary>
        internal static void* vc(uint size) => (void*)Marshal.AllocHGlobal((int)size);

        internal static void uo(void* ptr) => Marshal.FreeHGlobal((IntPtr)ptr);
    }
}
