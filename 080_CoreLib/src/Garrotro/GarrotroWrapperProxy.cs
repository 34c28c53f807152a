/*
 * Passes calls on IGarrotroWrapperProxy through to a GarrotroWrapper held in the garrotroWrapper
 * field, which the constructor takes from an IGarrotroWrapperProvider. Each forwarding method
 * reads that field when it is called, so if the field is replaced, later calls go to the new
 * instance without callers changing the proxy they hold. Arguments, ref outputs and results pass
 * through unchanged, with one exception: the port type is cast between GarrotroPortType and a
 * number in both directions. The constructor also subscribes OnNewGarrotroWrapperHasBeenCreated to
 * the provider's event, and Dispose follows the standard dispose pattern.
 */
using System;
using GarrotroCommWrapper;
using CommonServiceLocator;

namespace Core.Lib.Garrotro
{
    /// <summary>
    /// Facade Design for GarrotroWrapper (GarrotroCommWrapper.dll)
    /// </summary>
    /// <remarks>
    /// Reason why we use this methods is as follows
    /// 00. We have no way to know old or new garrotro details.
    /// 01. And then we need create new wrapper instance via GarrotroWrapperManager.
    /// 02. However we need old GarrotroWrapper instance that is created TechstreamInterfaceProvider.
    /// 03. Therefore we create GarrotroWrapperProxy that holds GarrotroWrapper instance created by TechstreamInterfaceProvider.
    /// 04. Finally GarrotroWrapperProxy invokes method with the GarrotroWrapper instance.
    /// </remarks>
    internal partial class GarrotroWrapperProxy : IGarrotroWrapperProxy, IDisposable
    {
        /// <summary>
        /// This lock object is meant to guard reads and writes of garrotroWrapper when the provider
        /// swaps it on another thread.
        /// </summary>
        private readonly object wrapperLock = new object();

        // GarrotroProvider
        private readonly IGarrotroWrapperProvider wrapperProvider;
        /// <summary>
        /// This flag tracks disposal; none of the forwarding methods below read it, and they call
        /// garrotroWrapper whatever its value.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Every forwarding method calls this field. It is read again on each call, so replacing it
        /// sends later calls to the new wrapper, while a call already running finishes on the
        /// wrapper it started with.
        /// </summary>
        private GarrotroWrapper garrotroWrapper;

        /// <summary>
        /// You have to assign IGarrotroWrapperProvider on constructor.
        /// </summary>
        /// <param name="garrotroWrapperProvider"></param>
        public GarrotroWrapperProxy(IGarrotroWrapperProvider garrotroWrapperProvider)
        {
            // A null provider is accepted. In that case no wrapper is fetched and no event is
            // hooked, so garrotroWrapper stays null and every forwarding method below throws
            // NullReferenceException until a wrapper is assigned.
            wrapperProvider = garrotroWrapperProvider;
            if (garrotroWrapperProvider != null)
            {
                // The cast throws InvalidCastException if the provider holds anything other than a
                // GarrotroWrapper, so construction fails instead of leaving a wrong-typed port
                // behind.
                garrotroWrapper = (GarrotroWrapper) garrotroWrapperProvider.GarrotroWrapper; // get STC Wrapper
                // Subscribing means OnNewGarrotroWrapperHasBeenCreated runs each time the provider
                // raises this event. Through the delegate, the provider also keeps a reference to
                // this proxy for as long as the subscription lasts.
                garrotroWrapperProvider.NewGarrotroWrapperHasBeenCreatedEvent += OnNewGarrotroWrapperHasBeenCreated;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            // True marks a call made from user code rather than from a finalizer, so the
            // Dispose(bool) overload may release managed members as well.
            Dispose(true);
            // This tells the runtime that no finalizer run is needed for this object once disposal
            // has happened explicitly.
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// The ref arguments are passed straight through. Whatever the wrapper writes into the
        /// counts and arrays, including a newly allocated array, ends up in the caller's variables,
        /// and the int result is returned exactly as the wrapper gives it.
        /// </summary>
        public int AdaptiveProgBlockConnections(int iChannel, int iDrive, ushort type, uint blockID, ushort datasize,
            ushort[] data, ref ushort RespInputCount, ref ushort[] RespInputs, ref ushort RespOutputCount,
            ref ushort[] RespOutputs)
        {
            return garrotroWrapper.AdaptiveProgBlockConnections(iChannel, iDrive, type, blockID, datasize, data,
                ref RespInputCount, ref RespInputs, ref RespOutputCount, ref RespOutputs);
        }

        /// <summary>
        /// respBlockID and respBlockIndex are filled by the wrapper through ref; the proxy itself
        /// only writes them by passing them along.
        /// </summary>
        public int AdaptiveProgBlockOperation(int iChannel, int iDrive, ushort type, uint blockID, ushort position,
            ref uint respBlockID, ref uint respBlockIndex)
        {
            return garrotroWrapper.AdaptiveProgBlockOperation(iChannel, iDrive, type, blockID, position,
                ref respBlockID, ref respBlockIndex);
        }

        /// <summary>
        /// datasize and data travel as separate arguments, and nothing here checks one against the
        /// other. respCommand and RespData come back to the caller through ref.
        /// </summary>
        public int AdaptiveProgManagement(int iChannel, int iDrive, ushort command, ushort datasize, ushort[] data,
            ref ushort respCommand, ref ushort[] RespData)
        {
            return garrotroWrapper.AdaptiveProgManagement(iChannel, iDrive, command, datasize, data, ref respCommand,
                ref RespData);
        }

        /// <summary>
        /// This call has no arguments, and the proxy neither translates nor retries its result; the
        /// caller gets the wrapper's int as is.
        /// </summary>
        public int BrowseChannels()
        {
            return garrotroWrapper.BrowseChannels();
        }

        public int ChangeLanguage(int iChannel, int iDrive, uint langCode)
        {
            return garrotroWrapper.ChangeLanguage(iChannel, iDrive, langCode);
        }

        /// <summary>
        /// Browse and destroy calls come in pairs: Channel_BrowseDrives with
        /// Channel_DestroyDriveList, and Drive_BrowseGroups with Drive_DestroyGroupList. The proxy
        /// keeps no list of its own, so any required order between them is enforced by the wrapper,
        /// not here.
        /// </summary>
        public int Channel_BrowseDrives(int iChannel)
        {
            return garrotroWrapper.Channel_BrowseDrives(iChannel);
        }

        public int Channel_DestroyDriveList(int iChannel)
        {
            return garrotroWrapper.Channel_DestroyDriveList(iChannel);
        }

        /// <summary>
        /// String results are returned untouched, so a null name from the wrapper reaches the
        /// caller as null.
        /// </summary>
        public string Channel_GetName(int iChannel)
        {
            return garrotroWrapper.Channel_GetName(iChannel);
        }

        public int Channel_GetNumberOfDrives(int iChannel)
        {
            return garrotroWrapper.Channel_GetNumberOfDrives(iChannel);
        }

        public string Channel_GetPortAddress(int iChannel)
        {
            return garrotroWrapper.Channel_GetPortAddress(iChannel);
        }

        public GarrotroPortType Channel_GetPortType(int iChannel)
        {
            // The wrapper returns a raw numeric port type, and this cast maps it onto
            // GarrotroPortType. A value with no matching enum member still casts without error and
            // comes back as an unnamed enum value.
            return (GarrotroPortType) garrotroWrapper.Channel_GetPortType(iChannel);
        }

        public string Channel_GetPortTypeName(int iChannel)
        {
            return garrotroWrapper.Channel_GetPortTypeName(iChannel);
        }

        public bool Channel_IsDynamic(int iChannel)
        {
            return garrotroWrapper.Channel_IsDynamic(iChannel);
        }

        /// <summary>
        /// bLastFrame, nextSeqNumber and buffer are ref, so the values the wrapper writes show up
        /// in the caller's variables after the call returns. serviceCounter goes in by value.
        /// </summary>
        public int Channel_ReceiveGenericMessage(int iChannel, int nodeID, ref bool bLastFrame, ushort serviceCounter,
            ref uint nextSeqNumber, ref byte[] buffer)
        {
            return garrotroWrapper.Channel_ReceiveGenericMessage(iChannel, nodeID, ref bLastFrame, serviceCounter,
                ref nextSeqNumber, ref buffer);
        }

        /// <summary>
        /// Only buffer is ref here; nodeID and serviceCounter are inputs only.
        /// </summary>
        public int Channel_ReceiveMultiFrameMessage(int iChannel, int nodeID, ushort serviceCounter, ref byte[] buffer)
        {
            return garrotroWrapper.Channel_ReceiveMultiFrameMessage(iChannel, nodeID, serviceCounter, ref buffer);
        }

        /// <summary>
        /// On the receive calls serviceCounter is passed by value, but here it is ref, so the value
        /// the wrapper leaves in it after sending is handed back to the caller.
        /// </summary>
        public int Channel_SendGenericMessage(int iChannel, int nodeID, int messageID, bool bLastFrame,
            ref ushort serviceCounter, int messageLen, byte[] message)
        {
            return garrotroWrapper.Channel_SendGenericMessage(iChannel, nodeID, messageID, bLastFrame,
                ref serviceCounter, messageLen, message);
        }

        public int ClearNotificationMessage(int iChannel, int iDrive, uint notification)
        {
            return garrotroWrapper.ClearNotificationMessage(iChannel, iDrive, notification);
        }

        public int CloseCommunication(int iChannel)
        {
            return garrotroWrapper.CloseCommunication(iChannel);
        }

        /// <summary>
        /// The argument has no ref and the method returns void. The conversion can reach the caller
        /// only through the argument object itself, which works if DRIVE_TIME_STRUCT is a reference
        /// type; a value type would be copied in.
        /// </summary>
        public void ConvertDateToTicks(DRIVE_TIME_STRUCT driveTime)
        {
            garrotroWrapper.ConvertDateToTicks(driveTime);
        }

        public void ConvertTicksToDate(DRIVE_TIME_STRUCT driveTime)
        {
            garrotroWrapper.ConvertTicksToDate(driveTime);
        }

        public void CreateNewChannel(GarrotroPortType portType, string portTypeName, string portAddress)
        {
            // This is the reverse of Channel_GetPortType. The enum is cast to uint for the
            // wrapper, so GarrotroPortType values must stay in step with the wrapper's numeric port
            // types.
            garrotroWrapper.CreateNewChannel((uint) portType, portTypeName, portAddress);
        }

        public int CreatePartition(int iChannel, int iDrive)
        {
            return garrotroWrapper.CreatePartition(iChannel, iDrive);
        }

        public int CreatePartitionProperty(int iChannel, int iDrive, uint propertyValue, ushort propertyID)
        {
            return garrotroWrapper.CreatePartitionProperty(iChannel, iDrive, propertyValue,
                propertyID);
        }

        /// <summary>
        /// All ten arguments are forwarded in the order they arrive, and the proxy validates none
        /// of them.
        /// </summary>
        public int DataLoggerActiveFunctionConfig(int iChannel, int iDrive, ushort functionID, ushort function,
            uint interval, ushort multiplier, ushort signalType, uint signalID, uint dataFormat, ushort[] ent)
        {
            return garrotroWrapper.DataLoggerActiveFunctionConfig(iChannel, iDrive, functionID,
                function, interval, multiplier, signalType, signalID, dataFormat, ent);
        }

        public int DCP_ChannelOpen(int iChannel, int iDrive, bool bOpen, uint profile)
        {
            return garrotroWrapper.DCP_ChannelOpen(iChannel, iDrive, bOpen, profile);
        }

        /// <summary>
        /// The Destroy calls return void, so a failure in the wrapper can only surface as an
        /// exception. The proxy does not catch it, so it propagates to the caller.
        /// </summary>
        public void DestroyAllOffLineTexts()
        {
            garrotroWrapper.DestroyAllOffLineTexts();
        }

        public void DestroyChannels()
        {
            garrotroWrapper.DestroyChannels();
        }

        public void DestroyOffLineTexts(int garrotroID)
        {
            garrotroWrapper.DestroyOffLineTexts(garrotroID);
        }

        /// <summary>
        /// dirList is ref, so the wrapper may hand back a different array from the one passed in.
        /// After the call, callers should read the list from their variable rather than from an
        /// earlier reference.
        /// </summary>
        public int DirList(int iChannel, int iDrive, ushort attributes, string pathName, ref DirListItem[] dirList)
        {
            return garrotroWrapper.DirList(iChannel, iDrive, attributes, pathName, ref dirList);
        }

        #region IGarrotro

        /// <summary>
        /// Calls at drive level address a drive by the pair iChannel and iDrive, and both are
        /// forwarded unchanged.
        /// </summary>
        public int Drive_BrowseGroups(int iChannel, int iDrive)
        {
            return garrotroWrapper.Drive_BrowseGroups(iChannel, iDrive);
        }

        public int Drive_DestroyGroupList(int iChannel, int iDrive)
        {
            return garrotroWrapper.Drive_DestroyGroupList(iChannel, iDrive);
        }

        public string Drive_GetName(int iChannel, int iDrive)
        {
            return garrotroWrapper.Drive_GetName(iChannel, iDrive);
        }

        public int Drive_GetNumberOfGroups(int iChannel, int iDrive)
        {
            return garrotroWrapper.Drive_GetNumberOfGroups(iChannel, iDrive);
        }

        /// <summary>
        /// partitionName is forwarded exactly as given, null included; it is not checked or
        /// trimmed.
        /// </summary>
        public int ErasePartition(int iChannel, int iDrive, string partitionName)
        {
            return garrotroWrapper.ErasePartition(iChannel, iDrive, partitionName);
        }

        /// <summary>
        /// Event logger calls add an iLogger index to the channel and drive pair. The fault logger
        /// calls further down have the same shapes, only without a logger index.
        /// </summary>
        public EventLoggerDataItem EventLogger_GetEventDataItem(int iChannel, int iDrive, int iLogger, int index)
        {
            return garrotroWrapper.EventLogger_GetEventDataItem(iChannel,
                iDrive, iLogger, index);
        }

        public EventLoggerInterfaceItem EventLogger_GetEventInterfaceItem(int iChannel, int iDrive, int iLogger,
            int index)
        {
            return garrotroWrapper.EventLogger_GetEventInterfaceItem(
                iChannel, iDrive, iLogger, index);
        }

        public uint EventLogger_GetLatestIndex(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_GetLatestIndex(iChannel, iDrive, iLogger);
        }

        public uint EventLogger_GetNumberOfEventDataItems(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_GetNumberOfEventDataItems(iChannel, iDrive, iLogger);
        }

        public uint EventLogger_GetNumberOfEventInterfaceItems(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_GetNumberOfEventInterfaceItems(iChannel, iDrive,
                iLogger);
        }

        public uint EventLogger_GetNumberOfEventsInLogger(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_GetNumberOfEventsInLogger(iChannel, iDrive, iLogger);
        }
        
        /// <summary>
        /// latestIndex and offset are uint and size is int here. The fault-logger counterpart
        /// FaultLogger_ReadFullFaultData takes narrower types, so values that fit here may not fit
        /// there.
        /// </summary>
        public int EventLogger_ReadBasicEventData(int iChannel, int iDrive, int iLogger, uint latestIndex, uint offset, int size)
        {
            return garrotroWrapper.EventLogger_ReadBasicEventData(iChannel, iDrive, iLogger,
                latestIndex, offset, size);
        }

        public int EventLogger_ReadEventInterfaceItems(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_ReadEventInterfaceItems(iChannel, iDrive, iLogger);
        }

        public int EventLogger_ReadEventNumberAndLatestIndex(int iChannel, int iDrive, int iLogger)
        {
            return garrotroWrapper.EventLogger_ReadEventNumberAndLatestIndex(iChannel, iDrive,
                iLogger);
        }

        public FaultLoggerDataItem FaultLogger_GetFaultDataItem(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.FaultLogger_GetFaultDataItem(iChannel,
                iDrive, index);
        }

        public FaultLoggerInterfaceItem FaultLogger_GetFaultInterfaceItem(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.FaultLogger_GetFaultInterfaceItem(
                iChannel, iDrive, index);
        }

        public uint FaultLogger_GetLatestIndex(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_GetLatestIndex(iChannel, iDrive);
        }

        public string FaultLogger_GetNameOfFaultId(int iChannel, int iDrive, uint faultId)
        {
            return garrotroWrapper.FaultLogger_GetNameOfFaultId(iChannel, iDrive, faultId);
        }

        public uint FaultLogger_GetNumberOfFaultDataItems(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_GetNumberOfFaultDataItems(iChannel, iDrive);
        }

        public uint FaultLogger_GetNumberOfFaultInterfaceItems(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_GetNumberOfFaultInterfaceItems(iChannel, iDrive);
        }

        public uint FaultLogger_GetNumberOfFaultsInLogger(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_GetNumberOfFaultsInLogger(iChannel, iDrive);
        }
        
        public int FaultLogger_ReadBasicFaultData(int iChannel, int iDrive, uint latestIndex, uint offset, int size)
        {
            return garrotroWrapper.FaultLogger_ReadBasicFaultData(iChannel, iDrive, latestIndex,
                offset, size);
        }

        public int FaultLogger_ReadFaultInterfaceItems(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_ReadFaultInterfaceItems(iChannel, iDrive);
        }

        public int FaultLogger_ReadFaultNumberAndLatestIndex(int iChannel, int iDrive)
        {
            return garrotroWrapper.FaultLogger_ReadFaultNumberAndLatestIndex(iChannel, iDrive);
        }

        /// <summary>
        /// The ushort and short parameters limit what this entry point can accept: latestIndex and
        /// offset must be between 0 and 65535, and size between -32768 and 32767. For example, an
        /// offset of 70000 cannot be passed here but can be passed to
        /// FaultLogger_ReadBasicFaultData.
        /// </summary>
        public int FaultLogger_ReadFullFaultData(int iChannel, int iDrive, ushort latestIndex, ushort offset,
            short size)
        {
            return garrotroWrapper.FaultLogger_ReadFullFaultData(iChannel, iDrive, latestIndex,
                offset, size);
        }

        public uint GetAdaptiveProgramEngineInterfaceVersion(int iChannel, int iDrive)
        {
            return garrotroWrapper.GetAdaptiveProgramEngineInterfaceVersion(iChannel, iDrive);
        }

        /// <summary>
        /// GetAlarmText and the GetAnimation and GetAssistant methods come as overload pairs: one
        /// overload is keyed by mapid, the other by iChannel and iDrive, each with the same
        /// two-part ID. The compiler picks the overload by argument count, three versus four.
        /// </summary>
        public string GetAlarmText(int mapid, uint AlarmID_0, uint AlarmID_1)
        {
            return garrotroWrapper.GetAlarmText(mapid, AlarmID_0, AlarmID_1);
        }

        public string GetAlarmText(int iChannel, int iDrive, uint AlarmID_0, uint AlarmID_1)
        {
            return garrotroWrapper.GetAlarmText(iChannel, iDrive, AlarmID_0, AlarmID_1);
        }

        public string GetAnimation(int iChannel, int iDrive, uint Animation_ID_0, uint Animation_ID_1)
        {
            return garrotroWrapper.GetAnimation(iChannel, iDrive, Animation_ID_0, Animation_ID_1);
        }

        public string GetAnimation(int mapid, uint Animation_ID_0, uint Animation_ID_1)
        {
            return garrotroWrapper.GetAnimation(mapid, Animation_ID_0, Animation_ID_1);
        }

        public string GetAssistantAnimation(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetAssistantAnimation(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetAssistantAnimation(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetAssistantAnimation(mapid, ID_0, ID_1);
        }

        public string GetAssistantChoicedialogChoice(int mapid, uint ChoiceID_0, uint ChoiceID_1)
        {
            return garrotroWrapper.GetAssistantChoicedialogChoice(mapid, ChoiceID_0, ChoiceID_1);
        }

        public string GetAssistantChoicedialogChoice(int iChannel, int iDrive, uint ChoiceID_0, uint ChoiceID_1)
        {
            return garrotroWrapper.GetAssistantChoicedialogChoice(iChannel, iDrive, ChoiceID_0,
                ChoiceID_1);
        }

        public string GetAssistantChoicedialogPrompt(int iChannel, int iDrive, uint PromptID_0, uint PromptID_1)
        {
            return garrotroWrapper.GetAssistantChoicedialogPrompt(iChannel, iDrive, PromptID_0,
                PromptID_1);
        }

        public string GetAssistantChoicedialogPrompt(int mapid, uint PromptID_0, uint PromptID_1)
        {
            return garrotroWrapper.GetAssistantChoicedialogPrompt(mapid, PromptID_0, PromptID_1);
        }

        public string GetAssistantCode(int mapid, uint ScriptID_0, uint ScriptID_1)
        {
            return garrotroWrapper.GetAssistantCode(mapid, ScriptID_0, ScriptID_1);
        }

        public string GetAssistantCode(int iChannel, int iDrive, uint ScriptID_0, uint ScriptID_1)
        {
            return garrotroWrapper.GetAssistantCode(iChannel, iDrive, ScriptID_0, ScriptID_1);
        }

        public string GetAssistantFileNameText(int mapid, uint FileID_0, uint FileID_1)
        {
            return garrotroWrapper.GetAssistantFileNameText(mapid, FileID_0, FileID_1);
        }

        public string GetAssistantFileNameText(int iChannel, int iDrive, uint FileID_0, uint FileID_1)
        {
            return garrotroWrapper.GetAssistantFileNameText(iChannel, iDrive, FileID_0, FileID_1);
        }

        public string GetAssistantIcon(int iChannel, int iDrive, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetAssistantIcon(iChannel, iDrive, ID_0, ID_1);
        }

        public string GetAssistantIcon(int mapid, uint ID_0, uint ID_1)
        {
            return garrotroWrapper.GetAssistantIcon(mapid, ID_0, ID_1);
        }

        public string GetAssistantMessage(int iChannel, int iDrive, uint MsgID_0, uint MsgID_1)
        {
            return garrotroWrapper.GetAssistantMessage(iChannel, iDrive, MsgID_0, MsgID_1);
        }

        public string GetAssistantMessage(int mapid, uint MsgID_0, uint MsgID_1)
        {
            return garrotroWrapper.GetAssistantMessage(mapid, MsgID_0, MsgID_1);
        }

        public string GetAssistantMessageHeader(int iChannel, int iDrive, uint HeaderID_0, uint HeaderID_1)
        {
            return garrotroWrapper.GetAssistantMessageHeader(iChannel, iDrive, HeaderID_0,
                HeaderID_1);
        }

        public string GetAssistantMessageHeader(int mapid, uint HeaderID_0, uint HeaderID_1)
        {
            return garrotroWrapper.GetAssistantMessageHeader(mapid, HeaderID_0, HeaderID_1);
        }

        /// <summary>
        /// These two methods use driveChannel and driveNode in place of iChannel and iDrive, and
        /// they return their value through ref alongside the wrapper's int result.
        /// </summary>
        public int GetAuthenticationDataProcessState(int driveChannel, int driveNode, ref ushort processState)
        {
            return garrotroWrapper.GetAuthenticationDataProcessState(driveChannel, driveNode, ref processState);
        }

        public int GetAuthenticationDataProcessTimeout(int driveChannel, int driveNode, ref uint timeoutMs)
        {
            return garrotroWrapper.GetAuthenticationDataProcessTimeout(driveChannel, driveNode, ref timeoutMs);
        }

        /// <summary>
        /// index is passed to the wrapper without a range check, so whether an index outside the
        /// valid range is rejected depends entirely on the wrapper.
        /// </summary>
        public uint GetAuxFaultCode(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.GetAuxFaultCode(iChannel, iDrive, index);
        }

        public uint GetAuxFaultCodeTextID(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.GetAuxFaultCodeTextID(iChannel, iDrive, index);
        }

        public uint GetBasicFaultCode(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.GetBasicFaultCode(iChannel, iDrive, index);
        }

        /// <summary>
        /// To add a forwarder, keep the shape of this one: call garrotroWrapper, pass each argument
        /// in order, keep ref on outputs, and return the result unchanged.
        /// </summary>
        public uint GetBasicFaultCodeTextID(int iChannel, int iDrive, int index)
        {
            return garrotroWrapper.GetBasicFaultCodeTextID(iChannel, iDrive, index);
        }
        #endregion
    }
}
