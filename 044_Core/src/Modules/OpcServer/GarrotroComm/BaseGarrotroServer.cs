using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading;
using System.Threading.Tasks;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Garrotro;
using Core.Modules.OpcServer.Wrapper;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using GarrotroCommWrapper;
using OpcAddress = Core.Modules.OpcServer.Wrapper.OpcAddresses.OpcAddress;

namespace Core.Modules.OpcServer.GarrotroComm
{
    /// <summary>
    ///     Implements IGarrotroServer for the GarrotroComm
    /// </summary>
    public abstract partial class BaseGarrotroServer : ServerBase, IGarrotroServer
    {
        /// <summary>
        ///     The cached garrotro reference values
        /// </summary>
        internal CachedActiveReference cachedGarrotroReferenceValues;
        /// <summary>
        ///     List of connected drives
        /// </summary>
        private readonly List<GarrotroDrive> connectedDrives;
        /// <summary>
        ///     The drive languages
        /// </summary>
        private readonly IDriveLanguages driveLanguages;
        /// <summary>
        ///     The locker
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        ///     The manual reset event
        /// </summary>
        private ManualResetEventSlim manualResetEvent;
        /// <summary>
        ///     The notification enable
        /// </summary>
        private bool notificationEnable;
        private IGarrotroWrapperProxy garrotroWrapper;
        /// <summary>
        ///     The logger
        /// </summary>
        private ICustomLogger logger;
        /// <summary>
        ///     The communication library's wrapper itself, for the calls its proxy does not forward
        /// </summary>
        private GarrotroWrapper providedGarrotroWrapper;

        /// <summary>
        ///     The wrapper, its proxy and the channel originator come from the container; the
        ///     originator works through the proxy.
        /// </summary>
        protected BaseGarrotroServer(Unity.IUnityContainer unityContainer, ICustomLogger logger, IGarrotroWrapperProvider garrotroWrapperProvider,
            IGarrotroWrapperProxy garrotroWrapperProxy, IGarrotroChannelOriginator garrotroChannelOriginator, IDriveLanguages driveLanguages)
            : base(unityContainer, logger)
        {
            this.logger = logger;
            providedGarrotroWrapper = garrotroWrapperProvider.GarrotroWrapper;
            garrotroWrapper = garrotroWrapperProxy;
            GarrotroChannelOriginator = garrotroChannelOriginator;
            InitializeChannel(garrotroChannelOriginator, garrotroWrapperProxy);
            this.driveLanguages = driveLanguages;
            connectedDrives = new List<GarrotroDrive>();
            manualResetEvent = new ManualResetEventSlim(false);
            ItemValueUpdater = new ItemValueUpdater(this, logger);
        }

        /// <summary>
        ///     Occurs when [notification].
        /// </summary>
        public event EventHandler<DriveNotificationEventArgs> Notification;
        /// <summary>
        ///     If channel is already in use, open new one
        /// </summary>
        /// <value>
        ///     <c>true</c> if [limited number of drives]; otherwise, <c>false</c>.
        /// </value>
        public bool LimitedNumberOfDrives { get; set; }
        /// <summary>
        ///     If drive number is limited to one
        /// </summary>
        /// <value>
        /// <c>true</c> if [drives number limitation active]; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool DrivesNumberLimitationActive { get; }

        /// <summary>
        ///     Notify UI directly without collect notifications
        /// </summary>
        /// <value>
        /// <c>true</c> if [notify UI directly]; otherwise, <c>false</c>.
        /// </value>
        protected virtual bool NotifyUIDirectly { get; }

        /// <summary>
        ///     The GarrotroChannelOriginator object
        /// </summary>
        protected IGarrotroChannelOriginator GarrotroChannelOriginator { get; private set; }

        /// <summary>
        ///     Creates new channel and returns channel number
        /// </summary>
        /// <returns>created channel number</returns>
        protected abstract int CreateNewChannel();
        /// <summary>
        ///     Adaption for compatibility with PU implementation.
        /// </summary>
        /// <param name="iChannel">The i channel.</param>
        /// <param name="iDrive">The i drive.</param>
        /// <param name="type">The type.</param>
        /// <param name="blockID">The block identifier.</param>
        /// <param name="datasize">The datasize.</param>
        /// <param name="data">The data.</param>
        /// <param name="RespInputCount">The resp input count.</param>
        /// <param name="RespInputs">The resp inputs.</param>
        /// <param name="RespOutputCount">The resp output count.</param>
        /// <param name="RespOutputs">The resp outputs.</param>
        /// <returns>
        ///     parameter value
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AdaptiveProgBlockConnections(int iChannel, int iDrive, ushort type, uint blockID,
            ushort datasize, ushort[] data, ref ushort RespInputCount, ref ushort[] RespInputs, ref ushort RespOutputCount,
            ref ushort[] RespOutputs)
        {
            try
            {
                // Any exception from the wrapper, including a null wrapper, is reported as -10.
                // This keeps the error code the PU implementation returns when communication is
                // unavailable.
                return garrotroWrapper.AdaptiveProgBlockConnections(iChannel, iDrive, type,
                    blockID, datasize, data, ref RespInputCount, ref RespInputs, ref RespOutputCount, ref RespOutputs);
            }
            catch
            {
                return -10;
            }
        }

        /// <summary>
        ///     Adaption for compatibility with PU implementation.
        /// </summary>
        /// <param name="iChannel">The i channel.</param>
        /// <param name="iDrive">The i drive.</param>
        /// <param name="command">The command.</param>
        /// <param name="datasize">The datasize.</param>
        /// <param name="data">The data.</param>
        /// <param name="respCommand">The resp command.</param>
        /// <param name="RespData">The resp data.</param>
        /// <returns>
        ///     -10 when communication is not available (OpcConnectionState.Disconnected)
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AdaptiveProgManagement(int iChannel, int iDrive, ushort command, ushort datasize,
            ushort[] data, ref ushort respCommand, ref ushort[] RespData)
        {
            try
            {
                // As above, any exception from the wrapper maps to -10 instead of propagating.
                return garrotroWrapper.AdaptiveProgManagement(iChannel, iDrive, command, datasize, data,
                    ref respCommand, ref RespData);
            }
            catch
            {
                return -10;
            }
        }

        /// <summary>
        ///     Adds the items to monitoring.
        /// </summary>
        /// <param name="opcAddresses">The opc addresses.</param>
        /// <returns>Always false, because this method is not used in GarrotroServer/PlcServer implementation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AddItemsToMonitoring(string[] opcAddresses)
        {
            // This returns false without registering anything, so the caller cannot tell it apart
            // from a failed request.
            return false;
        }

        /// <summary>
        ///     Removes all drives <see cref="GarrotroDrive" /> from  <see cref="connectedDrives" />
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearConnectedDrives()
        {
            if (connectedDrives != null)
            {
                // Detaching the handler before clearing lets the removed drives no longer raise
                // authentication events into this server.
                foreach (var item in connectedDrives)
                {
                    item.UserAuthenticationStateChanged -= DriveUserAuthenticationStateChangedHandler;
                }
                connectedDrives?.Clear();
            }
        }

        /// <summary>
        ///     Clears the items from monitoring.
        /// </summary>
        /// <returns>Always false, because this method is not used in GarrotroServer/PlcServer implementation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ClearItemsFromMonitoring()
        {
            // As with adding, this always returns false and changes nothing.
            return false;
        }

        /// <summary>
        ///     Dirs the list.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drivenode.</param>
        /// <param name="filepath">The filepath.</param>
        /// <param name="folderItems">The folder items.</param>
        /// <returns>Always 1, because this method is not used in GarrotroServer/PlcServer implementation.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            // The output is set to null along with the fixed return of 1, so callers must not
            // enumerate folderItems.
            folderItems = null;
            return 1;
        }

        /// <summary>
        ///     Executes the disconnect steps and clear cached values
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Disconnect()
        {
            Logger.Info("InformationMegSystemShutdown");

            // Cached values are cleared before polling stops. A poll still in flight may briefly
            // see the empty cache.
            cachedGarrotroReferenceValues = null;

            ItemValueUpdater.Stop();

            Logger.Info("InformationMegSystemDisconnect");
        }

        /// <summary>
        ///     Detects if drive is connected by channel and drive number
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drivenode.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DriveConnected(int channel, int drivenode)
        {
            // The address is rebuilt from the drive's string form, so the lookup uses the channel
            // and node that the drive reports, not the raw arguments.
            var address = new OpcAddress(GetDrive(channel, drivenode).GetDriveAddress());
            return IsConnected(address.Channel, address.Node);
        }

        /// <summary>
        ///     Gets GarrotroReferenceValues for the drive - acces ACTIVE_REFERENCE parameter value
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns>GarrotroReferenceValues</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroReferenceValues GetActiveReferenceValues(int channel, int driveNode)
        {
            uint reference = 0;
            uint min = 0;
            uint max = 0;
            ushort scale = 0;
            ushort engineLevel = 0;
            garrotroWrapper.ReadActiveReference(channel, driveNode, ref reference, ref min, ref max, ref scale,
                ref engineLevel);

            // The unsigned values are cast to int without a range check. A value above
            // int.MaxValue becomes negative, and engineLevel is read but dropped.
            return new GarrotroReferenceValues((int) reference, (int) min, (int) max, scale, string.Empty);
        }
        /// <summary>
        ///     Gets the actual reference values, First it read refference from Application
        ///     and then read reference min, max refference and scale from ActiveReference structure no access to ROM
        /// </summary>
        /// <param name="channel"></param>
        /// <param name="driveNode"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroReferenceValues GetActualReferenceValues(int channel, int driveNode)
        {
            // A nonzero result on the first read is taken as the command channel being closed. The
            // read is retried once, and only if opening the channel succeeds; either way the
            // getters below still run and return whatever the wrapper holds.
            if (providedGarrotroWrapper.ReadReference(channel, driveNode) != 0 && OpenCommandChannel(channel, driveNode))
            {
                providedGarrotroWrapper.ReadReference(channel, driveNode);
            }
            // The reference, limits, decimals and scale are read from the wrapper's state after
            // ReadReference. They are returned even when both read attempts failed.
            uint reference2 = providedGarrotroWrapper.GetReference(channel, driveNode);
            var max = (int) providedGarrotroWrapper.GetActiveReferenceMax(channel, driveNode);
            var min = (int) providedGarrotroWrapper.GetActiveReferenceMin(channel, driveNode);
            var decimals = providedGarrotroWrapper.GetActiveReferenceDecimals(channel, driveNode);
            var scale = providedGarrotroWrapper.GetActiveReferenceScale(channel, driveNode);
            var activeReferenceFormatString = (string) providedGarrotroWrapper.GetReferenceString(channel, driveNode, decimals);
            return new GarrotroReferenceValues((int) reference2, min, max, scale, activeReferenceFormatString);
        }

        /// <summary>
        /// Gets the adaptive program engine interface version.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAdaptiveProgramEngineInterfaceVersion(int channel, int driveNode)
        {
            return garrotroWrapper.GetAdaptiveProgramEngineInterfaceVersion(channel, driveNode);
        }

        /// <summary>
        ///     Gets the current alarm code(s) for the drive.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> GetAlarmCode(int channel, int driveNode)
        {
            var faultCount = 0;
            var alarmCodes = new List<int>();
            var localReadFaultsAndWarnings = 0;
            // The parameter fault series is tried first. Only when it fails is the plain fault
            // series read as a fallback.
            localReadFaultsAndWarnings = garrotroWrapper.ReadFaultsAndWarnings(channel, driveNode,
                FaultDataType.FaultAuxDataIncludedList);
            if (localReadFaultsAndWarnings != 0)
            {
                localReadFaultsAndWarnings =
                    garrotroWrapper.ReadFaultsAndWarnings(channel, driveNode, FaultDataType.FaultBasicDataList);
            }

            // The basic fault items are enumerated only when one of the two reads succeeded.
            // Otherwise the returned list is empty, not null, so an empty list can mean either no
            // alarms or a failed read.
            if (localReadFaultsAndWarnings == 0)
            {
                faultCount = garrotroWrapper.GetNumberOfBasicFaultItems(channel, driveNode);
                for (var i = 0; i < faultCount; i++)
                {
                    alarmCodes.Add((int) garrotroWrapper.GetBasicFaultCode(channel, driveNode, i));
                }
            }

            return alarmCodes;
        }

        /// <summary>
        ///     Returns alarm translated text
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <param name="baseCode">The alarm code.</param>
        /// <returns>Text of the alarm</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAlarmText(int channel, int driveNode, int baseCode)
        {
            // This text code selects the alarm text itself, while GetAlarmTextInstruction passes a
            // different code for the instruction text of the same alarm.
            var transCode = 37U;

            return garrotroWrapper.GetAlarmText(channel, driveNode, (uint)baseCode, transCode);
        }

        /// <summary>
        ///     Returns alarm instruction written in translated text
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <param name="baseCode">The base code.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAlarmTextInstruction(int channel, int driveNode, int baseCode)
        {
            var transCode = 33U;
            return garrotroWrapper.GetAlarmText(channel, driveNode, (uint)baseCode, transCode);
        }

        /// <summary>
        ///     Gets bit names for the given drive (by channel and drive node) by parameter group and parameter
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drivenode">The drivenode.</param>
        /// <param name="group">The group.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>Translated bit names</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<string> GetBitNames(int channel, int drivenode, int group, int parameter)
        {
            var bitNames = new List<string>();
            // Group and parameter are converted as UnsignedSmall before being passed to the
            // wrapper. Inputs outside that range depend on how ConvertToUInt handles them.
            var longGroup = group.ConvertToUInt(ParameterNativeDataType.UInt16);
            var longParameter = parameter.ConvertToUInt(ParameterNativeDataType.UInt16);
            // One name is requested for each of the 32 bits, so the list always has 32 entries in
            // bit order, index 0 first.
            for (uint conversionName = 0; conversionName < 32; conversionName += 1U)
            {
                bitNames.Add(garrotroWrapper.GetParameterBitName(channel, drivenode, longGroup, longParameter,
                    conversionName));
            }

            return bitNames;
        }

        /// <summary>
        ///     Gets the drive connected over bluetooth on the given channel and registers it as connected drive
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <param name="fullName">The full name.</param>
        /// <exception cref="ArgumentException"></exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDeviceDrive GetBluetoothDrive(int channel, int driveNode, string fullName)
        {
            var command = 0;
            var baudRate = providedGarrotroWrapper.GetBaudRate(channel);
            Logger.Info("Starting connection on channel " + baudRate);
            UploadAndParseLanguageFiles(channel, driveNode);

            // A null result means the channel is already busy connecting, so no state is changed
            // and the caller gets an ArgumentException.
            var drive2 = CreateDrive(channel, driveNode);
            if (drive2 == null)
            {
                throw new ArgumentException("ExceptionMegAlreadyConnecting");
            }

            drive2.BluetoothFullName = fullName;
            drive2.IsBluetoothDrive = true;
            if (DrivesNumberLimitationActive)
            {
                LimitedNumberOfDrives = true;
            }

            // Only one drive is kept registered. Earlier entries are dropped without detaching
            // their authentication handler, unlike in ClearConnectedDrives.
            if (connectedDrives.Count > 0)
            {
                connectedDrives.Clear();
            }

            // The drive is registered before Connect runs. A failing Connect only logs a warning
            // and does not undo the registration or stop initialization.
            RegisterDrive(drive2);
            OpenCommandChannel(channel, driveNode);
            command = providedGarrotroWrapper.RequestConnection(channel, driveNode, ConnectingRequestorTypeId.PcTool.Value(), 0U);
            if (command != 0)
            {
                Logger.Warn("Garrotro.Connect returned [state] " + command);
            }

            drive2.StartUpdating();
            // The command channel is opened a second time here, and this result is checked only
            // for logging, after Connect and Initialize.
            if (providedGarrotroWrapper.OpenCommandChannel(channel, driveNode) != 0)
            {
                Logger.Error("Opening of command channel was not successful.");
            }

            drive2.UpdateStatus();
            // With no updater present, polling is not restarted at all. The drive is still
            // returned as online.
            if (ItemValueUpdater != null)
            {
                // An updater whose polling thread was aborted cannot be reused, so a new one is
                // created. The polling task is started on every call, without waiting for it.
                var pollingState = ItemValueUpdater.ReturnCurentPollingState();
                if (pollingState == ThreadState.Aborted)
                {
                    ItemValueUpdater = new ItemValueUpdater(this, logger);
                }

                ItemValueUpdater.Suspend(false);
                ItemValueUpdater.Start(10);
            }

            return drive2;
        }
        /// <summary>
        ///     Gets the cached drives.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<IDeviceDrive> GetCachedDrives()
        {
            // Callers receive null, not an empty list.
            return null;
        }

        /// <summary>
        ///     Gets the cached get active reference values.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GarrotroReferenceValues GetCachedGetActiveReferenceValues()
        {
            var empty = default(GarrotroReferenceValues);
            if (cachedGarrotroReferenceValues != null)
            {
                // This takes the same lock as other readers of the cache, so that Reference, Min,
                // Max and Scale come from one consistent snapshot. When the cache is null, the
                // default GarrotroReferenceValues is returned.
                object lockObject = locker;
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(lockObject, ref lockTaken);
                    empty = new GarrotroReferenceValues((int) cachedGarrotroReferenceValues.Reference, (int) cachedGarrotroReferenceValues.Min,
                        (int) cachedGarrotroReferenceValues.Max, (int) cachedGarrotroReferenceValues.Scale, string.Empty);
                }
                finally
                {
                    if (lockTaken)
                        System.Threading.Monitor.Exit(lockObject);
                }
            }

            return empty;
        }

        /// <summary>
        ///     Gets the state of the command reference.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint? GetCmdRefStatus(int channel, int driveNode)
        {
            // The command read is retried once after reopening the command channel. Status and
            // reference are read only if that read succeeds, and null is returned on any failure.
            var result = garrotroWrapper.ReadCommand(channel, driveNode, 1);
            if (result != 0)
            {
                OpenCommandChannel(channel, driveNode);
                result = garrotroWrapper.ReadCommand(channel, driveNode, 1);
            }

            if (result == 0)
            {
                var result2 = garrotroWrapper.ReadStatusAndReference(channel, driveNode);
                if (result2 == 0)
                {
                    // The two bit-field objects are built but never returned. The returned value
                    // is a fresh GetCmdRefStatus read for the same index 0.
                    var commandBitField = new CommandBitField
                    {
                        Word = garrotroWrapper.GetCommand(channel, driveNode, 0)
                    };
                    var statusBitField = new StatusBitField
                    {
                        Word = garrotroWrapper.GetCmdRefStatus(channel, driveNode, 0)
                    };
                    var cmdRefStatus = garrotroWrapper.GetCmdRefStatus(channel, driveNode, 0);
                    return cmdRefStatus;
                }
            }

            return null;
        }

        /// <summary>
        ///     Gets a data item.
        /// </summary>
        /// <param name="opcAddress">The opc address (channel:node.group.parameter).</param>
        /// <param name="single">Gets single data item without connections to resolvers and update service.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDataItem GetDataItem(string opcAddress, bool single = false)
        {
            // The single flag is ignored, so every call creates a new data item.
            return ReadDataItem(opcAddress);
        }

        /// <summary>
        ///     Gets the multiple data items.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="drive">The drive.</param>
        /// <param name="size">The size.</param>
        /// <param name="groupIndexes">The group indexes.</param>
        /// <param name="values">The values.</param>
        /// <returns>
        ///     Result of the parameter read, or -1 if group indexes or values are missing
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetDataItems(int channel, int drive, int size, ushort[] groupIndexes, uint[] values)
        {
            // Null inputs are rejected before any wrapper call, so values is left untouched and -1
            // is returned instead of the wrapper's result code.
            if (groupIndexes == null || values == null)
            {
                Logger.Error("Group indexes was null");
                return -1;
            }

            var parameterIndexesToRead = new List<ushort>();
            // Maps each requested position to its slot in the compacted read list, or to -1 when
            // the parameter may not be read. The loop uses size, not the array lengths, so
            // groupIndexes must hold at least size entries and values must be at least this long.
            var parameterIndexesToReadIndexes = new int[size];
            for (var index3 = 0; index3 < size; index3++)
            {
                var groupIndex = groupIndexes[index3];
                var nativeAddress = OpcParameterAddress.CreateString(channel, drive, groupIndex);
                if (IsAllowedToRead(nativeAddress))
                {
                    parameterIndexesToReadIndexes[index3] = parameterIndexesToRead.Count();
                    parameterIndexesToRead.Add(groupIndex);
                }
                else
                {
                    parameterIndexesToReadIndexes[index3] = -1;
                    Logger.Warn(string.Format(
                        "Not possible to read value [channel: {0}, drive {1}, nativeAddress: {2}], because of missing rights for driveRole -> continue with next one",
                        channel, drive, nativeAddress));
                }
            }

            var index = parameterIndexesToRead.Count;
            // The wrapper is called with only the permitted indexes, so readValues is shorter than
            // values whenever a read was refused. For example, with five requested indexes of
            // which the second and fourth are refused, three values are read and the map holds 0,
            // -1, 1, -1, 2.
            var readValues = new uint[index];
            var ret = providedGarrotroWrapper.ReadParamValues(channel, drive, index, parameterIndexesToRead.ToArray(), readValues);

            // Positions that were refused get 0 in values. A caller cannot tell a refused read
            // from a real zero except by the warning in the log.
            for (var index2 = 0; index2 < parameterIndexesToReadIndexes.Length; index2++)
            {
                var readIndex = parameterIndexesToReadIndexes[index2];
                values[index2] = readIndex >= 0 ? readValues[readIndex] : 0U;
            }

            return ret;
        }

        /// <summary>
        ///     Gets the default text for a defined text.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <param name="node">The node.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetDefaultText(int channel, int node, uint key)
        {
            var defaultText = (string) providedGarrotroWrapper.GetDefaultTextItem(channel, node, key);
            return defaultText;
        }
    }
}
