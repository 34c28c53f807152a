using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Services;
using Core.UserControls.Dialogs;
using OpcRcw.Da;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Core.Bluetooth;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcServer : ServerBase, IOpcServer
    {
        public const string ConnStatusItemName = "ConnStatus";
        private static readonly object DriveListInitLock = new object();
        private readonly IBluetoothConnection _bluetoothConnection;
        private readonly ICommonGroupContainer _commonGroupContainer;
        private readonly object _connectionLock;
        private readonly IGroupManager _groupManager;
        private readonly object _itemReaderLock;
        private readonly IItemAttributeReader _itemReader;
        private readonly IOpcAccessor _opcAccessor;
        private readonly IOPCBrowseServerAddressSpaceNavigator _opcBrowser;
        private readonly IOpcComInteropProxy _opcComInteropProxy;
        private readonly IOpcDriveFactory _opcDriveFactory;
        private readonly IOpcItemsRegisterFactory _opcItemsRegisterFactory;
        private readonly object _opcItemsRegisterLock;
        private readonly ISharedCommunicationProvider _sharedCommunicationProvider;
        private readonly object _syncRoot;
        private bool _allDrivesAcquired;
        private IList<IOpcDrive> _drives;
        private OpcMonitoringCallBack _opcMonitoringCallback;
        private object _opcServerLock;
        private bool _limitedNumberOfDrives;
        private bool _sharedConnection;

        public IOpcAccessInterfacesProvider CommonGroupProvider => _commonGroupContainer;
        
        public bool LimitedNumberOfDrives
        {
            get => _limitedNumberOfDrives;
            set => _limitedNumberOfDrives = value;
        }

        protected bool IsSharedConnection
        {
            get => _sharedConnection;
            set => _sharedConnection = value;
        }

        public bool AddItemsToMonitoring(string[] opcAddresses)
        {
            OpcRcw.Da.OPCITEMDEF[] opcItemsDefs = null;
            IOpcItemsRegister register = null;
            if (_opcMonitoringCallback == null)
            {
                Logger?.Warn(Language.FromValueKey(175644u));
                return false;
            }

            // Rejects the whole batch when any address is null or empty, so nothing is registered
            // for a partly invalid request.
            if (opcAddresses == null || opcAddresses.Length == 0 || opcAddresses.Any(address => string.IsNullOrEmpty(address)))
            {
                Logger?.Error(Language.FromValueKey(175808u));
                return false;
            }

            register = (IOpcItemsRegister)_opcItemsRegisterFactory.CreateRegister(_opcMonitoringCallback.OPC_subscribeGroup);
            if (register == null)
            {
                Logger?.Warn(Language.FromValueKey(175986u));
                return false;
            }

            // Every address is defined as an active VT_R8 item with 1000 passed as the last
            // argument.
            opcItemsDefs = register.CreateOpcItemDefs(opcAddresses, true, OPC_COM_VARENUM.VT_R8, 1000);
            if (opcItemsDefs == null || opcItemsDefs.Length < opcAddresses.Length)
            {
                Logger?.Error($"Create OpcItemsDef error: {opcItemsDefs?.Length} < {opcAddresses.Length}");
                return false;
            }

            // Client handles are mapped to their array index before the items are added; a
            // duplicate handle aborts the call, and mappings already added by this loop stay in
            // place.
            for (var index = 0; index < opcItemsDefs.Length; ++index)
            {
                if (!_opcMonitoringCallback.AddHandleIndex(opcItemsDefs[index].hClient, index))
                {
                    Logger?.Error(Language.FromValueKey(176274u) + opcAddresses[index] + ": Already exists!");
                    return false;
                }
            }

            // The new register replaces any earlier one on the callback before AddItems runs, even
            // if AddItems then fails.
            _opcMonitoringCallback.Register = register;

            if (!_opcMonitoringCallback.Register.AddItems(opcItemsDefs))
            {
                Logger?.Error(Language.FromValueKey(175986u));
                return false;
            }

            var serverHandles = _opcMonitoringCallback.Register.ServerHandles;
            if (serverHandles == null || serverHandles.Length < opcItemsDefs.Length)
            {
                Logger?.Error($"create opc items def error: {serverHandles?.Length} < {opcItemsDefs.Length}");
                return false;
            }

            // The callback's handle array has a fixed capacity; more returned handles than it
            // holds fails instead of overflowing it. Example: 12 handles into a 10-slot array is
            // refused.
            if (serverHandles.Length > _opcMonitoringCallback.serverHandles.Length)
            {
                Logger?.Warn(string.Format(Language.FromValueKey(176546u), serverHandles.Length, _opcMonitoringCallback.serverHandles.Length));
                return false;
            }

            // Copies from slot 0, so a later call overwrites the handles of an earlier one rather
            // than appending to them.
            for (var index = 0; index < serverHandles.Length; ++index)
                _opcMonitoringCallback.serverHandles[index] = serverHandles[index];

            return true;
        }

        public bool ClearItemsFromMonitoring()
        {
            if (_opcMonitoringCallback == null) return false;
            // An empty handle array counts as nothing to remove and is reported as success.
            if (_opcMonitoringCallback.serverHandles.Length == 0) return true;
            try
            {
                return _opcMonitoringCallback?.Register?.RemoveAllItems() ?? false;
            }
            finally
            {
                // Handle mappings are cleared even when RemoveAllItems throws or returns false.
                _opcMonitoringCallback?.ClearHandleIndexes();
            }
        }

        public IServer Connect(bool createOPC = true)
        {
            // With createOPC false, no OPC objects are created and the current instance is
            // returned as it is.
            if (createOPC)
            {
                CreateOpc();
                _commonGroupContainer.Initialize();
            }

            return this;
        }

        public void Disconnect()
        {
            ConStatus(ConnectionEnum.Offline);
            if (OpcConnection != null)
                OpcConnection.Close(true);
            // Waits a fixed second after closing the OPC connection so in-flight callbacks can
            // settle before the drives are torn down under the locks.
            Thread.Sleep(1000);
            Logger?.Info(Language.FromValueKey(152264u));
            // Lock order is _opcItemsRegisterLock then _syncRoot; any other path that takes both
            // must use the same order, or the two can deadlock.
            lock (_opcItemsRegisterLock)
            {
                lock (_syncRoot)
                {
                    if (_drives != null)
                    {
                        foreach (var device in _drives)
                        {
                            ((OpcDrive)device).Close();
                            ((OpcDrive)device).Disconnect();
                        }

                        Thread.Sleep(1000);
                        ItemValueUpdater.Stop(true);
                    }
                }
            }

            // Polls at most ten times, one second apart, so this step adds up to 10 s to
            // Disconnect before the groups are released.
            for (var index = 0; index < 10 && !ItemValueUpdater.IsRunning(); ++index)
                Thread.Sleep(1000);
            Thread.Sleep(1000);
            // Teardown order: monitoring group, then groups, then drives, then the OPC objects
            // last, so no group or drive outlives the server objects it uses.
            RemoveMonitoringGroup();
            ReleaseGroups();
            ReleaseDrives();
            Thread.Sleep(3000);
            ClearOpc();
            // The updater is stopped again with false after ClearOpc; the earlier Stop(true) only
            // runs when drives were cached.
            ItemValueUpdater.Stop(false);
            Logger?.Info(Language.FromValueKey(152300u));
        }

        public bool DriveConnected(int channel, int drivenode)
        {
            try
            {
                // Channel and node are taken again from the drive's ConnectionParams, so the
                // result follows the stored connection rather than the arguments. Any failure,
                // including a missing drive, yields false.
                var opcAddress1 = new OpcAddress(GetDrive(channel, drivenode).ConnectionParams);
                return IsConnected(opcAddress1.Channel, opcAddress1.Node);
            }
            catch (Exception ex)
            {
                Logger?.Warn("DriveConnected: " + ex.Format());
                return false;
            }
        }

        public void FillValue(IDataItem item)
        {
            object value = null;

            if (item == null)
            {
                return;
            }

            switch (item.Type)
            {
                // Register items show the raw value both before and after ReadItem, so the raw
                // value is what stays on display.
                case ItemType.REGISTER:
                    value = ReadRegisterValue((string)item.ReadFromParameterAddress);
                    item.DisplayRaw(value);
                    item.SetDefaultText(Language.NotFoundText);
                    _itemReader.ReadItem(item);
                    item.DisplayRaw(value);
                    return;

                case ItemType.STANDARD:
                case ItemType.InfoCode:
                default:
                    item.DisplayRaw(ReadValue((string)item.ReadFromParameterAddress));
                    item.SetDefaultText(Language.NotFoundText);
                    _itemReader.ReadItem(item);
                    return;
            }
        }

        public IList<IDeviceDrive> GetCachedDrives() => _drives.OfType<IDeviceDrive>().ToList();

        public IList<IOpcGroup> GetChildren(IOpcGroup opcGroup) => EnumChildren((OpcGroup)opcGroup).Cast<IOpcGroup>().ToList();

        public IDataItem GetDataItem(string opcAddress, bool single = false)
        {
            if (string.IsNullOrEmpty(opcAddress))
            {
                throw new Exception("Error: no OPC address");
            }

            var addr = new OpcParameterAddress(opcAddress);
            
            try
            {
                IOpcDrive drive1 = GetDrive(opcAddress);
                if (drive1 == null)
                {
                    throw new ParameterNotFoundException(opcAddress: opcAddress);
                }

                OpcGroup group1 = null;
                try
                {
                    group1 = (OpcGroup)((OpcDrive)drive1).TopGroup;
                }
                catch (Exception e)
                {
                    Logger.Error($"Error on {nameof(GetDataItem)} (top group): " + e.Format());
                    throw;
                }

                // In the non-single path the lookup only checks that the item exists; First throws
                // InvalidOperationException when it is absent, and that is mapped to
                // ParameterNotFoundException.
                if (single == false)
                {
                    ((IOpcGroup)group1.FindGroup(Language.FromValueKey(86490u))).Children
                        .First(g => g.Items.Any(i => Equals(i.ReadFromParameterAddress, addr.OpcAddress))).Items
                        .First(i => Equals(i.ReadFromParameterAddress, addr.OpcAddress));
                }
                else
                {
                    var item = (IDataItem)group1.Find(opcAddress);

                    if (item != null)
                    {
                        var dataItem2 = new DataItem();
                        dataItem2.Name = item.Name;
                        dataItem2.ReadFromParameterAddress = opcAddress;
                        dataItem2.Tag = this;
                        FillValue(dataItem2);
                        return dataItem2;
                    }

                    // Thrown so the shared catch below turns a missing item into
                    // ParameterNotFoundException.
                    throw new InvalidOperationException();
                }
            }
            catch (InvalidOperationException)
            {
                throw new ParameterNotFoundException(opcAddress: opcAddress);
            }

            // Reached only in the non-single path; a fresh item is built and filled, not the one
            // that was found.
            var dataItem = new DataItem() { Name = Language.FromValueKey(176942u), ReadFromParameterAddress = opcAddress, Tag = this };
            
            FillValue(dataItem);

            return dataItem;
        }

        public string GetDefaultText(int channel, int node, uint key)
        {
            // Builds an address such as C_1_N_2_P_300 for channel 1, node 2, key 300; the result
            // is null when the value read is not a string.
            var addr = $"C_{channel}_N_{node}_P_{key}";

            var value = ReadValue(addr);

            return value as string;
        }

        public void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat)
        {
            var addr = $"C_{channel}_N_{node}_I_{(int)code}";

            value = ReadValue(addr);

            // The display format is read from the same address with "_P_DEC" added, for example
            // C_1_N_2_I_5_P_DEC.
            var display = ReadValue(addr + "_P_DEC");

            displayFormat = display.ToInt32();
        }
    }
}
