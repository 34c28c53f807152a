using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;

namespace Core.Modules.OpcServer.Wrapper
{
// ReSharper disable SwitchStatementMissingSomeEnumCasesNoDefault
    public class FakeOpcServer : NoRadiusServerBase, IOpcServer
// ReSharper restore SwitchStatementMissingSomeEnumCasesNoDefault
    {
        /// <summary>
        /// The drives given at construction; GetDrives and GetCachedDrives return copies of them.
        /// </summary>
        private readonly IEnumerable<IDeviceDrive> _drives;

        public FakeOpcServer(Unity.IUnityContainer unityContainer, ICustomLogger logger, IEnumerable<IDeviceDrive> drives)
            : base(unityContainer, logger)
        {
            _drives = drives;
        }

        /// <summary>
        /// The value is only stored and returned. It does not limit the drive list returned here.
        /// </summary>
        private bool _limitedNumberOfDrives;

        #region Implementation of IOpcServer

        /// <summary>
        /// Null means there is no common group provider, so callers must not dereference it.
        /// </summary>
        public IOpcAccessInterfacesProvider CommonGroupProvider => null;

        public bool LimitedNumberOfDrives
        {
            get { return _limitedNumberOfDrives; }
            set { _limitedNumberOfDrives = value; }
        }

        public bool AddItemsToMonitoring(string[] opcAddresses)
        {
            return false;
        }

        public bool ClearItemsFromMonitoring()
        {
            return false;
        }

        /// <summary>
        /// A nonzero code is returned with no folder items. Callers must check for a null array.
        /// </summary>
        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            folderItems = null;
            return 1;
        }

        public void Disconnect()
        {
        }

        /// <summary>
        ///     Connecting to a drive.
        /// </summary>
        /// <param name="channel">Channel.</param>
        /// <param name="drivenode">Node.</param>
        /// <returns>True if drive connection can be established.</returns>
        public bool DriveConnected(int channel, int drivenode)
        {
            // The address is built from the drive's own address string, and its parsed channel and
            // node are checked. GetDrive must find a drive for the given channel and node, or this
            // line fails before IsConnected is reached.
            var da = new OpcAddress(GetDrive(channel, drivenode).GetDriveAddress());
            return IsConnected(da.Channel, da.Node);
        }

        public List<string> GetBitNames(int channel, int drivenode, int group, int parameter)
        {
            return new List<string>();
        }

        /// <summary>
        ///     Get simulation drives from the last browse.
        /// </summary>
        /// <returns>Drive objects in a list.</returns>
        public IList<IDeviceDrive> GetCachedDrives()
        {
            // A new list is built on every call, so callers can change their copy without
            // affecting the drives held here.
            return _drives.ToList();
        }

        /// <summary>
        ///     Gets group children.
        /// </summary>
        /// <param name="opcGroup">Parent group.</param>
        /// <returns>Children groups.</returns>
        public IList<IOpcGroup> GetChildren(IOpcGroup opcGroup)
        {
            // The cast requires the concrete OpcGroup type. Any other IOpcGroup implementation
            // throws InvalidCastException, and a null group throws when its member is read.
            return ((OpcGroup)opcGroup).GroupsForSerialization.Cast<IOpcGroup>().ToList();
        }

        /// <exception cref="NotImplementedException"></exception>
        public IDataItem GetDataItem(string opcAddress, bool single = false)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Zero items are reported, and the values array is left unchanged.
        /// </summary>
        public int GetDataItems(int channel, int drive, int size, ushort[] groupIndexes, uint[] values)
        {
            return 0;
        }

        public string GetDefaultText(int channel, int node, uint key)
        {
            return string.Empty;
        }

        /// <summary>
        /// -1 as the display format marks that no value was provided. Callers must handle the null
        /// value.
        /// </summary>
        public void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat)
        {
            value = null;
            displayFormat = -1;
        }

        /// <summary>
        ///     Called by objects watching server connection to get current drive information from the simulated
        ///     server.
        /// </summary>
        /// <returns>Drives.</returns>
        public override IList<IDeviceDrive> GetDrives()
        {
            // This matches GetCachedDrives, because this server has no separate browse step and no
            // separate cache.
            return _drives.ToList();
        }

        /// <summary>
        ///     Called to get a leaf (An item that has a value) connected to an OPC address.
        /// </summary>
        /// <param name="opcAddress">The leaf's (item) OPC address.</param>
        /// <returns>A leaf or null if none exists at adress.</returns>
        public IDataItem GetLeaf(string opcAddress)
        {
            return null;
        }

        /// <summary>Gets children (OpcDataItem items) of an opc group.</summary>
        /// <param name="opcGroup">Parent group.</param>
        /// <returns>List of children.</returns>
        public IList<IDataItem> GetLeafs(IOpcGroup opcGroup)
        {
            // The same concrete-type requirement applies as in GetChildren. The list is a new
            // copy, so changing it does not touch the group's items.
            return ((OpcGroup)opcGroup)._ItemsForSerialization.Cast<IDataItem>().ToList();
        }

        /// <summary>
        ///     Retrieves DLOPC messages from the buffers.
        /// </summary>
        /// <param name="samplesSets">List of samples from DLOPC.</param>
        /// <returns>True on success.</returns>
        public bool GetMonitoringSamples(ref MonitorSampleList samplesSets)
        {
            // samplesSets is left untouched. The false result tells callers that nothing was
            // retrieved.
            return false;
        }

        public PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress)
        {
            return null;
        }

        /// <summary>
        /// The uint key is widened to ulong with no loss, so both overloads share one lookup.
        /// </summary>
        public string GetText(int channel, int node, uint value)
        {
            return GetText(channel, node, (ulong)value);
        }

        public string GetText(int channel, int node, ulong key)
        {
            return string.Empty;
        }

        public bool InitMonitoringBuffers(uint signals)
        {
            return false;
        }

        /// <summary>
        /// Every channel and node counts as connected, so DriveConnected is true for any drive that
        /// GetDrive resolves.
        /// </summary>
        public bool IsConnected(int channel, int node)
        {
            // The result does not depend on the channel or node passed in.
            return true; //Always connected. :)
        }

        public void LoadParameterItemValues(IDataItem item)
        {
        }

        /// <summary>
        ///     Check if it is possible to retrieve DLOPC messages from the buffers.
        /// </summary>
        /// <returns>True if samples are available.</returns>
        public bool MonitoringSamplesAvailable()
        {
            return false;
        }

        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            throw new NotImplementedException();
        }

        public int ReadFile(int channel, int drivenode, string drive, int filetype, string filepath,
            out byte[] buffer)
        {
            throw new NotImplementedException();
        }

        public int ReadFile(int channel, int drivenode, string drive, string filepath, string targetfilepath)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Called to read a single value from the connected simulated opc server.
        /// </summary>
        /// <param name="opcAddress">OPC address to item that should be read.</param>
        /// <param name="format">Format (data type).</param>
        /// <returns>The value or null.</returns>
        public override object ReadValue(string opcAddress, OPC_COM_VARENUM format)
        {
            return null;
        }

        /// <summary>
        /// itemType is not used. Because ReadValues returns null here, this path always yields
        /// null.
        /// </summary>
        public object ReadValue(string opcAddress, ItemType itemType)
        {
            var v = ReadValues(new[] { opcAddress }, false);
            return v != null && v.Length > 0 ? v[0] : null;
        }

        /// <summary>
        ///     Called to read values from the connected (simulated) opc server.
        /// </summary>
        /// <param name="opcAddress">Opc addresses.</param>
        /// <param name="cache">Ignored in simulation mode!</param>
        /// <returns>The values read, or null.</returns>
        public override object[] ReadValues(string[] opcAddress, bool cache)
        {
            return null;
        }

        /// <summary>
        /// itemTypes is not used, and the call goes to the cache-less overload, which returns null.
        /// </summary>
        public object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes)
        {
            return ReadValues(opcAddresses, false);
        }

        /// <summary>
        /// Rebrowsing always reports success because there is no hardware state to refresh.
        /// </summary>
        public override bool ReBrowseDrive(IDeviceDrive drive)
        {
            return true;
        }

        public void ReconnectDrives(bool userFired = false)
        {
        }

        /// <summary>
        /// Re-reads a single value from the connected simulated opc server.
        /// </summary>
        /// <param name="dataItem">The data item that shoud be re-freshed.</param>
        public void RefreshDataItem(IDataItem dataItem)
        {
        }

        /// <summary>
        /// ItemValueUpdater is dereferenced without a null check, unlike in ShutDown, so it must
        /// exist before polling is paused or resumed.
        /// </summary>
        public void ResumePollingItems()
        {
            ItemValueUpdater.PausePolling = false;
        }

        public bool SetParameterToDefault(string opcAddress)
        {
            return false;
        }

        public void SetToDefault(IDataItem dataItem)
        {
        }

        /// <summary>
        /// The null check lets shutdown run even when polling was never set up.
        /// </summary>
        public void ShutDown()
        {
            if (ItemValueUpdater != null)
            {
                ItemValueUpdater.Stop();
            }
        }

        /// <summary>
        ///     Starts/updates monitoring in DLOPC.
        /// </summary>
        /// <param name="ChannelNodes">Which channels/nodes to start monitor.</param>
        /// <param name="pollingInterval">How often to poll the data.</param>
        /// <param name="error">Error message on failure.</param>
        /// <returns>True on success.</returns>
        public bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error)
        {
            return false;
        }

        /// <summary>
        /// Starts to poll the opcServer for updates on the dataItem.
        /// </summary>
        /// <param name="dataItem">The item that should be polled for new values.</param>
        public void StartUpdatingItem(IDataItem dataItem)
        {
            // Polling registration goes through the base class updater even though ReadValue
            // returns nothing here. The same non-null requirement applies to Add and Remove.
            ItemValueUpdater.Add(dataItem);
        }

        /// <summary>
        ///     Stops monitoring in DLOPC.
        /// </summary>
        /// <param name="ChannelNodes">Which channels/nodes to stop monitor.</param>
        /// <returns>True on success.</returns>
        public bool StopMonitoring(string[] ChannelNodes)
        {
            return false;
        }

        public void StopPollingItems()
        {
            ItemValueUpdater.PausePolling = true;
        }

        /// <summary>
        /// Stops to poll the opcServer for updates on the dataItem.
        /// </summary>
        /// <param name="dataItem">The item that should not be polled for new values.</param>
        public void StopUpdatingItem(IDataItem dataItem)
        {
            ItemValueUpdater.Remove(dataItem);
        }

        public ParameterDTO TestParameter(int channel, int drive, int group, int index)
        {
            throw new NotImplementedException();
        }

        public void UpdateServerLanguageList()
        {
        }

        public int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The values read back are dropped. For a non-null address this returns 1, the count of
        /// the single wrapped value.
        /// </summary>
        public int WriteValue(string opcAddress, object value)
        {
            object[] valueRead;
            return WriteValues(new[] { opcAddress }, new[] { value }, out valueRead);
        }

        public int WriteValue(IDataItem dataItem, object value)
        {
            return 0;
        }

        public int WriteValueOnly(string opcAddress, object value)
        {
            return 0;
        }

        /// <summary>
        /// Null addresses or values give -1 and an empty valuesRead. Otherwise valuesRead has one
        /// null slot per address and the result is the value count, even when the two arrays differ
        /// in length. With 3 addresses and 2 values, valuesRead has 3 nulls and 2 is returned.
        /// </summary>
        public override int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead)
        {
            if (opcAddresses == null || values == null)
            {
                valuesRead = new object[0];
                return -1;
            }
            valuesRead = new object[opcAddresses.Length];
            return values.Count();
        }
        #endregion Implementation of IOpcServer
    }
}
