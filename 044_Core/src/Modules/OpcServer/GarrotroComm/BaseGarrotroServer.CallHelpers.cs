/*
 * Gathers small static call helpers on the server class, each of which takes its arguments as
 * Object, casts them to the expected concrete type and forwards to one member of a wrapper proxy,
 * drive, data item, logger, address, string or framework API, returning that member's result, if
 * any, unchanged. Together they cover drive discovery and connection, parameter metadata reads
 * that fill an IDataItem, device info reads, safety management, logging, and dispatcher and lock
 * handling. Every helper is marked NoInlining, so the JIT keeps each as its own call rather than
 * merging its body into the caller. No helper holds state, and an argument of the wrong runtime
 * type makes the cast throw InvalidCastException before any forwarded call runs.
 */
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;
using GarrotroCommWrapper;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Threading;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        /// Hands the wrapper proxy to the channel. The channel must implement
        /// IGarrotroChannelOriginator and the proxy must implement IGarrotroWrapperProxy, or one of
        /// the two casts throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InitializeChannel(Object channel, Object wrapperProxy)
        {
            ((IGarrotroChannelOriginator)channel).Initialize((IGarrotroWrapperProxy)wrapperProxy);
        }

        /// <summary>
        /// Returns a constant. Because the method is not inlined, callers get the value through a
        /// real call, and the JIT cannot fold it into a literal at the call site.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean TrueValue()
        {
            return true;
        }

        /// <summary>
        /// Counterpart of TrueValue, and likewise kept as a real call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean FalseValue()
        {
            return false;
        }

        /// <summary>
        /// Empties the drive list in place, so every holder of the same List instance sees zero
        /// drives afterwards. Its body is identical to ClearDrives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearDriveList(Object drives)
        {
            ((List<GarrotroDrive>)drives).Clear();
        }

        /// <summary>
        /// Writes at debug level. Casting a null message to String succeeds, so a null reaches the
        /// logger as null instead of failing the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogDebug(Object logger, Object message)
        {
            ((ICustomLogger)logger).Debug((String)message);
        }

        /// <summary>
        /// Passes the flag straight to ItemValueUpdater.Suspend. Both true and false go through the
        /// same call, and this helper keeps no state of its own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SuspendUpdater(Object updater, Boolean suspend)
        {
            ((ItemValueUpdater)updater).Suspend(suspend);
        }

        /// <summary>
        /// Returns the drive address typed as Object. GetAddressChannel and GetAddressNode accept
        /// such a value only if it is an OpcAddress at run time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetAddressOfDrive(Object drive)
        {
            return ((IDeviceDrive)drive).GetDriveAddress();
        }

        /// <summary>
        /// Reads the channel number of an OpcAddress. Any other object type fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetAddressChannel(Object address)
        {
            return ((OpcAddress)address).Channel;
        }

        /// <summary>
        /// Reads the node number of an OpcAddress. Like GetAddressChannel, it does no range check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetAddressNode(Object address)
        {
            return ((OpcAddress)address).Node;
        }

        /// <summary>
        /// Each Proxy helper casts its first argument to IGarrotroWrapperProxy and passes the
        /// remaining arguments through in the same order. No helper checks driveAddress or timeout,
        /// and the Int32 result comes back as the proxy produced it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyReadStatusAndReference(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).ReadStatusAndReference(driveAddress, timeout);
        }

        /// <summary>
        /// Value, maximum and minimum of the actual reference come back as UInt32. The unit and
        /// scale getters below return UInt16.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyGetCmdRefActualReference(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetCmdRefActualReference(driveAddress, timeout);
        }

        /// <summary>
        /// Takes the same driveAddress and timeout pair as the other reference getters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyGetCmdRefActualReferenceMax(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetCmdRefActualReferenceMax(driveAddress, timeout);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyGetCmdRefActualReferenceMin(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetCmdRefActualReferenceMin(driveAddress, timeout);
        }

        /// <summary>
        /// A UInt16 result here widens implicitly when passed as the UInt32 unit argument of
        /// ProxyGetUnitName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt16 ProxyGetCmdRefActualReferenceUnit(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetCmdRefActualReferenceUnit(driveAddress, timeout);
        }

        /// <summary>
        /// Scale comes back as UInt16, the same width as the unit.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt16 ProxyGetCmdRefActualReferenceScale(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetCmdRefActualReferenceScale(driveAddress, timeout);
        }

        /// <summary>
        /// Takes the unit as UInt32, wider than the UInt16 that ProxyGetCmdRefActualReferenceUnit
        /// returns. The returned name is typed as Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ProxyGetUnitName(Object wrapperProxy, Int32 driveAddress, Int32 timeout, UInt32 unit)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetUnitName(driveAddress, timeout, unit);
        }

        /// <summary>
        /// Returns a UInt32 version value exactly as the proxy reports it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyGetAdaptiveProgramEngineInterfaceVersion(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetAdaptiveProgramEngineInterfaceVersion(driveAddress, timeout);
        }

        /// <summary>
        /// Browsing drives on a channel takes only the channel address, with no drive address and
        /// no timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyChannelBrowseDrives(Object wrapperProxy, Int32 channelAddress)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Channel_BrowseDrives(channelAddress);
        }

        /// <summary>
        /// String.Concat treats a null argument as empty. ConcatStrings(null, "x") therefore yields
        /// "x" instead of throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ConcatStrings(Object first, Object second)
        {
            return String.Concat((String)first, (String)second);
        }

        /// <summary>
        /// Writes to standard output directly and does not go through ICustomLogger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteToConsole(Object message)
        {
            Console.WriteLine((String)message);
        }

        /// <summary>
        /// Requires a GarrotroDrive. SetIsUserAuthenticated only needs a DriveBase.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsBluetoothDrive(Object drive, Boolean value)
        {
            ((GarrotroDrive)drive).IsBluetoothDrive = value;
        }

        /// <summary>
        /// A null name passes the String cast and is stored as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBluetoothFullName(Object drive, Object bluetoothFullName)
        {
            ((GarrotroDrive)drive).BluetoothFullName = (String)bluetoothFullName;
        }

        /// <summary>
        /// Casts to DriveBase, so it accepts any DriveBase, not only GarrotroDrive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsUserAuthenticated(Object drive, Boolean value)
        {
            ((DriveBase)drive).IsUserAuthenticated = value;
        }

        /// <summary>
        /// The caller must pass a BaseGarrotroServer or a derived server; any other ServerBase fails
        /// the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean GetDrivesNumberLimitationActive(Object server)
        {
            return ((BaseGarrotroServer)server).DrivesNumberLimitationActive;
        }

        /// <summary>
        /// Reads the current Count of the list, which is 0 right after ClearDrives or
        /// ClearDriveList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetDriveCount(Object drives)
        {
            return ((List<GarrotroDrive>)drives).Count;
        }

        /// <summary>
        /// Same body as ClearDriveList. Both clear the shared list instance in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ClearDrives(Object drives)
        {
            ((List<GarrotroDrive>)drives).Clear();
        }

        /// <summary>
        /// Returns UInt32, while ProxyRequestConnection takes requestorType as Int32. The caller
        /// must convert, and a value above Int32.MaxValue overflows in a checked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 GetRequestorTypeValue(ConnectingRequestorTypeId typeId)
        {
            return ConnectingRequestorTypeIdExtensionMethods.Value(typeId);
        }

        /// <summary>
        /// Passes the process and host ids as UInt32 together with the channel address. No timeout
        /// is taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyRequestConnection(Object wrapperProxy, Int32 channelAddress, Int32 requestorType, UInt32 processId, UInt32 hostId)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).RequestConnection(channelAddress, requestorType, processId, hostId);
        }

        /// <summary>
        /// LogDebug, LogWarn and LogError differ only in the level method they call on
        /// ICustomLogger.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogWarn(Object logger, Object message)
        {
            ((ICustomLogger)logger).Warn((String)message);
        }

        /// <summary>
        /// Starts updating on the GarrotroDrive. Any other drive type fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void StartDriveUpdating(Object drive)
        {
            ((GarrotroDrive)drive).StartUpdating();
        }

        /// <summary>
        /// Passes groupIndex through unchanged. The drive address selects which drive's groups are
        /// browsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyDriveBrowseGroups(Object wrapperProxy, Int32 driveAddress, Int32 groupIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Drive_BrowseGroups(driveAddress, groupIndex);
        }

        /// <summary>
        /// Error-level counterpart of LogWarn, with the same String cast of the message.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void LogError(Object logger, Object message)
        {
            ((ICustomLogger)logger).Error((String)message);
        }

        /// <summary>
        /// Asks the drive to refresh its parameter lock status. The helper itself reads nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateDriveParameterSysLockedStatus(Object drive)
        {
            ((GarrotroDrive)drive).UpdateParameterSysLockedStatus();
        }

        /// <summary>
        /// Sets the flag on the updater. SetIsBluetoothDrive sets the same-named flag on the drive,
        /// these helpers do not link the two, and each must be set separately.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUpdaterIsBluetoothDrive(Object updater, Boolean value)
        {
            ((ItemValueUpdater)updater).IsBluetoothDrive = value;
        }

        /// <summary>
        /// Dispatcher.CurrentDispatcher returns the dispatcher bound to the calling thread and
        /// creates one if that thread has none, so the result depends on which thread calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetCurrentDispatcher()
        {
            return Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Dispatcher.Invoke runs the action synchronously on the dispatcher's thread and blocks
        /// the caller until it returns. If the caller holds a lock that the action needs, the call
        /// can deadlock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeOnDispatcher(Object dispatcher, Object action)
        {
            ((Dispatcher)dispatcher).Invoke((Action)action);
        }

        /// <summary>
        /// Monitor.Exit must run on the thread that entered the monitor for the same object, once
        /// per Enter. Otherwise it throws SynchronizationLockException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ExitMonitor(Object lockObject)
        {
            System.Threading.Monitor.Exit(lockObject);
        }

        /// <summary>
        /// Builds an item name from a single UInt16 that carries both group and parameter index.
        /// The result is typed as Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object CreateParameterItemName(UInt16 groupAndParameterIndex)
        {
            return OpcParameterAddress.CreateItemName(groupAndParameterIndex);
        }

        /// <summary>
        /// Placeholders {0} to {2} map to arg0 through arg2. A {3} in the format throws
        /// FormatException, and a null format throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object FormatString(Object format, Object arg0, Object arg1, Object arg2)
        {
            return String.Format((String)format, arg0, arg1, arg2);
        }

        /// <summary>
        /// Gives the count that is paired with the index array in ProxyReadParamValues.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetIndexCount(Object indices)
        {
            return ((List<UInt16>)indices).Count;
        }

        /// <summary>
        /// ToArray copies the list, so later changes to the list do not reach the array. The result
        /// is a UInt16[], which matches the cast in ProxyReadParamValues.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetIndexArray(Object indices)
        {
            return ((List<UInt16>)indices).ToArray();
        }

        /// <summary>
        /// Count is passed separately from the two arrays and is not checked against their lengths.
        /// The caller keeps them in step, for example a count of 3 with three indices and room for
        /// three values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyReadParamValues(Object wrapperProxy, Int32 driveAddress, Int32 timeout, Int32 count, Object indices, Object values)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).ReadParamValues(driveAddress, timeout, count, (UInt16[])indices, (UInt32[])values);
        }

        /// <summary>
        /// Takes data as UInt32, whereas ProxyGetTextItem takes UInt64.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ProxyGetDefaultTextItem(Object wrapperProxy, Int32 driveAddress, Int32 infoEnumNumber, UInt32 data)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetDefaultTextItem(driveAddress, infoEnumNumber, data);
        }

        /// <summary>
        /// Reads into a caller-supplied UInt16[] buffer. Any other array type fails the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyReadDeviceInfo(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 timeout, Object deviceInfos)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).ReadDeviceInfo(driveAddress, index, timeout, (UInt16[])deviceInfos);
        }

        /// <summary>
        /// Passes a DeviceInfo object to the proxy along with the drive address, index and timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyGetDeviceInfo(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 timeout, Object deviceInfo)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetDeviceInfo(driveAddress, index, timeout, (DeviceInfo)deviceInfo);
        }

        /// <summary>
        /// Reads InformationAvailable from a DeviceInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean IsInformationAvailable(Object deviceInfo)
        {
            return ((DeviceInfo)deviceInfo).InformationAvailable;
        }

        /// <summary>
        /// Returns the info type as a Byte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Byte GetDeviceInfoType(Object deviceInfo)
        {
            return ((DeviceInfo)deviceInfo).Type;
        }

        /// <summary>
        /// Delegates value decoding of a DeviceInfo to GarrotroDeviceInfoReader.ReadValue and
        /// returns the result as Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ReadDeviceInfoValue(Object reader, Object deviceInfo)
        {
            return ((GarrotroDeviceInfoReader)reader).ReadValue((DeviceInfo)deviceInfo);
        }

        /// <summary>
        /// Returns UInt16, which widens implicitly to the Int32 infoEnumNumber of the text item
        /// helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt16 GetInfoEnumNumber(Object deviceInfo)
        {
            return ((DeviceInfo)deviceInfo).InfoEnumNumber;
        }

        /// <summary>
        /// The only text item lookup here that takes 64-bit data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ProxyGetTextItem(Object wrapperProxy, Int32 driveAddress, Int32 infoEnumNumber, UInt64 data)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetTextItem(driveAddress, infoEnumNumber, data);
        }

        /// <summary>
        /// Returns true for null and for "". It returns false for " ", which IsNullOrWhiteSpace
        /// treats as blank.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean IsNullOrEmpty(Object text)
        {
            return String.IsNullOrEmpty((String)text);
        }

        /// <summary>
        /// Passes a DRIVE_TIME_STRUCT to the proxy along with the drive address and timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyGetTime(Object wrapperProxy, Int32 driveAddress, Int32 timeout, Object timeStruct)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetTime(driveAddress, timeout, (DRIVE_TIME_STRUCT)timeStruct);
        }

        /// <summary>
        /// The caller picks the comparison rule. A null text throws NullReferenceException, and a
        /// null value throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean StartsWith(Object text, Object value, StringComparison comparison)
        {
            return ((String)text).StartsWith((String)value, comparison);
        }

        /// <summary>
        /// Instance Equals is ordinal and throws NullReferenceException when first is null.
        /// AreStringsEqual uses == and returns true for two nulls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean StringEquals(Object first, Object second)
        {
            return ((String)first).Equals((String)second);
        }

        /// <summary>
        /// Casts to ServerBase, so any ServerBase works here, unlike
        /// GetDrivesNumberLimitationActive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetParameterViewModelOf(Object server, Object name, Int32 group, Int32 index)
        {
            return ((ServerBase)server).GetParameterViewModel((String)name, group, index);
        }

        /// <summary>
        /// Checks a String item name with OpcParameterAddress.IsParameterAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean IsParameterAddress(Object address)
        {
            return OpcParameterAddress.IsParameterAddress((String)address);
        }

        /// <summary>
        /// Also returns true for whitespace-only text such as "  ", unlike IsNullOrEmpty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean IsNullOrWhiteSpace(Object text)
        {
            return String.IsNullOrWhiteSpace((String)text);
        }

        /// <summary>
        /// Encoding.UTF8 is a shared static instance, so repeated calls return the same object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetUtf8Encoding()
        {
            return Encoding.UTF8;
        }

        /// <summary>
        /// Returns a Byte[], and under UTF-8 a character such as "é" yields two bytes. A null text
        /// throws ArgumentNullException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetBytes(Object encoding, Object text)
        {
            return ((Encoding)encoding).GetBytes((String)text);
        }

        /// <summary>
        /// Takes the password as Byte[], the type GetBytes returns. Unlike most proxy calls it
        /// takes a channel and no timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxySafetyManagementLogIn(Object wrapperProxy, Int32 channel, Int32 driveAddress, Object password)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).SafetyManagement_LogIn(channel, driveAddress, (Byte[])password);
        }

        /// <summary>
        /// Returns the structure count as UInt32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyGetNumberOfDeviceInfoStructures(Object wrapperProxy, Int32 driveAddress, Int32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).GetNumberOfDeviceInfoStructures(driveAddress, timeout);
        }

        /// <summary>
        /// Reads the DeviceInfo data as UInt32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 GetDataAsUInt32(Object deviceInfo)
        {
            return ((DeviceInfo)deviceInfo).GetDataAsUInt32();
        }

        /// <summary>
        /// The timeout here is UInt32, while other proxy helpers take Int32 timeouts. A negative
        /// Int32 must not be passed through an unchecked conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyDcpChannelOpen(Object wrapperProxy, Int32 channel, Int32 node, Boolean isGarrotroUSB, UInt32 timeout)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).DCP_ChannelOpen(channel, node, isGarrotroUSB, timeout);
        }

        /// <summary>
        /// The index is the start position in the destination. Copying a 4-element source at index
        /// 2 needs a destination of at least 6 elements, otherwise Array.CopyTo throws
        /// ArgumentException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyArray(Object source, Object destination, Int32 index)
        {
            ((Array)source).CopyTo((Array)destination, index);
        }

        /// <summary>
        /// One-argument overload, where only {0} is valid in the format.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object FormatString(Object format, Object arg0)
        {
            return String.Format((String)format, arg0);
        }

        /// <summary>
        /// Returns the parser's result typed as Object. Callers that read ItemName from it need it
        /// to be an OpcAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object TryParseAddress(Object text)
        {
            return OpcAddressParser.TryParse((String)text);
        }

        /// <summary>
        /// Reads ItemName from an OpcAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetItemName(Object address)
        {
            return ((OpcAddress)address).ItemName;
        }

        /// <summary>
        /// The == operator compares strings ordinally and accepts nulls on either side without
        /// throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Boolean AreStringsEqual(Object first, Object second)
        {
            return (String)first == (String)second;
        }

        /// <summary>
        /// Returns the data item's OpcAddress typed as Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object GetDataItemAddress(Object dataItem)
        {
            return ((IDataItem)dataItem).OpcAddress;
        }

        /// <summary>
        /// This and the following address getters cast to OpcParameterAddress, not OpcAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetParameterAddressChannel(Object address)
        {
            return ((OpcParameterAddress)address).Channel;
        }

        /// <summary>
        /// Returns the node part of an OpcParameterAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetParameterAddressNode(Object address)
        {
            return ((OpcParameterAddress)address).Node;
        }

        /// <summary>
        /// The group index here feeds the groupIndex argument of the Group and Param proxy helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetParameterAddressGroupIndex(Object address)
        {
            return ((OpcParameterAddress)address).GroupIndex;
        }

        /// <summary>
        /// Takes an index argument alongside groupIndex and passes both unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyGroupExists(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Group_Exists(driveAddress, index, groupIndex);
        }

        /// <summary>
        /// Returns the parameter index part of an OpcParameterAddress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetParameterAddressParameterIndex(Object address)
        {
            return ((OpcParameterAddress)address).ParameterIndex;
        }

        /// <summary>
        /// Uses the same four-part address as ProxyGroupExists plus parameterIndex.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyParamExists(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_Exists(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// Returns an Int32, while ProxyParamGetValue returns the UInt32 value itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyParamReadValue(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_ReadValue(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// Passes the interfaces Byte through unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxyParamReadInterfaces(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex, Byte interfaces)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_ReadInterfaces(driveAddress, index, groupIndex, parameterIndex, interfaces);
        }

        /// <summary>
        /// Returns the raw UInt32 value, which ConvertParameterValue can turn into a typed Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyParamGetValue(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetValue(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// Returns a Byte, which widens implicitly to the Int32 that SetDisplayFormat takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Byte ProxyParamGetDisplayFormat(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetDisplayFormat(driveAddress, index, groupIndex, parameterIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDisplayFormat(Object dataItem, Int32 displayFormat)
        {
            ((IDataItem)dataItem).DisplayFormat = displayFormat;
        }

        /// <summary>
        /// Reads back the Int32 display format of the data item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 GetDisplayFormat(Object dataItem)
        {
            return ((IDataItem)dataItem).DisplayFormat;
        }

        /// <summary>
        /// Converts a raw UInt32 according to the native data type, such as one read through
        /// GetDataType. The Object result suits the value setters that follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ConvertParameterValue(UInt32 value, ParameterNativeDataType dataType)
        {
            return Core.Lib.Extensions.ExtensionMethods.ConvertValue(value, dataType);
        }

        /// <summary>
        /// Stores the value as Object with no type check against DataType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDirectValue(Object dataItem, Object value)
        {
            ((IDataItem)dataItem).DirectValue = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ParameterNativeDataType GetDataType(Object dataItem)
        {
            return ((IDataItem)dataItem).DataType;
        }

        /// <summary>
        /// Returns the minimum raw as UInt32, with no conversion applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyParamGetMinimum(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetMinimum(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// Stores the minimum as Object, unchecked against the data type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValueMin(Object dataItem, Object value)
        {
            ((IDataItem)dataItem).ValueMin = value;
        }

        /// <summary>
        /// Returns the maximum raw as UInt32, with no conversion applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyParamGetMaximum(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetMaximum(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// Stores the maximum as Object, unchecked against the data type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetValueMax(Object dataItem, Object value)
        {
            ((IDataItem)dataItem).ValueMax = value;
        }

        /// <summary>
        /// Returns the unit name typed as Object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Object ProxyParamGetUnitName(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetUnitName(driveAddress, index, groupIndex, parameterIndex);
        }

        /// <summary>
        /// The String cast lets a null unit through.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUnit(Object dataItem, Object unit)
        {
            ((IDataItem)dataItem).Unit = (String)unit;
        }

        /// <summary>
        /// Returns a Byte, which widens to the Int32 that SetUnitID takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Byte ProxyParamGetUnitID(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetUnitID(driveAddress, index, groupIndex, parameterIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUnitID(Object dataItem, Int32 unitId)
        {
            ((IDataItem)dataItem).UnitID = unitId;
        }

        /// <summary>
        /// Returns the default value raw as UInt32.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt32 ProxyParamGetDefaultValue(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetDefaultValue(driveAddress, index, groupIndex, parameterIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDefaultValue(Object dataItem, Object value)
        {
            ((IDataItem)dataItem).DefaultValue = value;
        }

        /// <summary>
        /// Returns the status word as UInt16. Deriving IsAtDefaultValue from it is left to the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static UInt16 ProxyParamGetStatusWord(Object wrapperProxy, Int32 driveAddress, Int32 index, Int32 groupIndex, Int32 parameterIndex)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).Param_GetStatusWord(driveAddress, index, groupIndex, parameterIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetIsAtDefaultValue(Object dataItem, Boolean value)
        {
            ((IDataItem)dataItem).IsAtDefaultValue = value;
        }

        /// <summary>
        /// None of the setter helpers here call DataItemUpdated. The caller invokes this after
        /// setting the fields it changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void NotifyDataItemUpdated(Object dataItem)
        {
            ((IDataItem)dataItem).DataItemUpdated();
        }

        /// <summary>
        /// Like the log-in helper, it takes a channel and a drive address but no timeout.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Int32 ProxySafetyManagementResetModule(Object wrapperProxy, Int32 channel, Int32 driveAddress)
        {
            return ((IGarrotroWrapperProxy)wrapperProxy).SafetyManagement_ResetModule(channel, driveAddress);
        }
    }
}
