/*
 * Answers queries against an OPC DA server: it finds drives, builds data items for browsed or
 * addressed leaves, reads item properties, text tables and connection flags, sets up monitoring
 * callbacks and writes an FSO login. Item reads and browsing run under _opcItemsRegisterLock, so
 * they do not overlap with each other. The drive list is built lazily under DriveListInitLock and
 * cached in _drives. InitMonitoringBuffers creates _opcMonitoringCallback under _connectionLock.
 * GetMonitoringSamples returns false until that has happened, and MonitoringSamplesAvailable reads
 * the callback directly, so InitMonitoringBuffers must be called first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Core.Utils;
using Core.UserControls.Dialogs;
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using OpcRcw.Comn;
using OpcRcw.Da;

namespace Core.Modules.OpcServer.Wrapper
{
    public partial class OpcServer : ServerBase, IOpcServer, IServer, IRadiusAuthenticatedServer, IAuthenticatedServer, IDisposable
    {
        /// <summary>
        /// Parses an address of the form "{channel}{node}...": the channel is the text between
        /// index 1 and the first '}', and the node runs from two characters after it up to the last
        /// '}'. For "{3}{12}", end is 2, the channel is "3", and the node is the substring from
        /// index 4 of length 6-4, giving "12". An address without a '}' gives a negative length and
        /// throws, and non-numeric text makes int.Parse throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IOpcDrive GetDrive(string address)
        {
            var end = address.IndexOf('}');

            var channel = int.Parse(address.Substring(1, end - 1));
            var node = int.Parse(address.Substring(end + 2, address.LastIndexOf('}') - (end + 2)));

            return GetDrive(channel, node) as IOpcDrive;
        }
        #region IOpcServer Members

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<IDeviceDrive> GetDrives()
        {
            // In offline mode no list is built; monitor data reading is paused and null is
            // returned.
            if (InstanceContainer.ConnectionOptions == ConnectionEnum.Offline)
            {
                if (InstanceContainer.MonitorModuleInstance != null)
                    InstanceContainer.MonitorModuleInstance.PauseDataReading(true);

                return null;
            }

            lock (DriveListInitLock)
            {
                // The list is discovered only once; later calls reuse _drives without touching the
                // server.
                if (_drives == null)
                {
                    // With no server object there is nothing to browse, so null is returned and
                    // _drives stays null, which lets a later call retry.
                    if (_opcServerLock == null)
                        return null;

                    var isDriveStarted = false;

                    var stamp = new Stopwatch();

                    stamp.Start();

                    _drives = new List<IOpcDrive>();

                    // Passing null asks for the top-level groups, each of which is a drive
                    // candidate.
                    var opcGroups = GetSubGroups(null);

                    Logger.Debug("DriveDiscovery: " + stamp.ElapsedMilliseconds);

                    for (var i = 0; i < opcGroups.Count; i++)
                    {
                        var opcGroup = opcGroups.ElementAt(i);
                        // The factory returns null for groups that are not drives, and those
                        // groups are skipped.
                        var drive = _opcDriveFactory.Create(opcGroup);

                        if (drive != null)
                        {
                            BindOpcDrive(drive);
                            drive.SetLanguage(InstanceContainer.DriveLanguages.DefaultLanguage);
                            isDriveStarted = true;
                        }
                    }

                    stamp.Stop();

                    Logger.Debug("DrivesFactory: " + stamp.ElapsedMilliseconds);

                    // The value updater is started only when at least one drive was created.
                    if (isDriveStarted)
                        ItemValueUpdater.Start(500);
                }

                // A new list is built on each call, so callers never hold the cached _drives list
                // itself.
                return _drives.OfType<IDeviceDrive>().ToList();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object[] GetItemProperties(string opcAddress)
        {
            object[] res = null;
            // Waits at most 200 ms for the item lock; if it is not obtained, null is returned
            // without querying the server.
            if (System.Threading.Monitor.TryEnter(_opcItemsRegisterLock, 200))
            {
                try
                {
                    var itemProperties = (IOPCItemProperties)_opcServerLock;

                    itemProperties.QueryAvailableProperties(
                        opcAddress,
                        out var count,
                        out var pPropertyIDs,
                        out var pDescriptions,
                        out var ptType);

                    var propertyIDs = _opcComInteropProxy.GetInt32s(ref pPropertyIDs, count, true);
                    _opcComInteropProxy.GetInt16s(ref ptType, count, true);
                    _opcComInteropProxy.GetUnicodeStrings(ref pDescriptions, count, true);

                    // Requests all available property IDs in one call, so res lines up
                    // index-for-index with the order the server reported them in.
                    itemProperties.GetItemProperties(
                        opcAddress,
                        propertyIDs.Length,
                        propertyIDs,
                        out var pData,
                        out var pErrors);

                    res = _opcComInteropProxy.GetVARIANTs(ref pData, propertyIDs.Length, true);

                    _opcComInteropProxy.GetInt32s(ref pErrors, propertyIDs.Length, true);
                }
                catch (Exception ex)
                {
                    // On any failure res stays null, and the finally block still releases the
                    // lock.
                    Logger.Error(ex.Message + "GetItemProperty() failed - ");
                }
                finally
                {
                    System.Threading.Monitor.Exit(_opcItemsRegisterLock);
                }

                return res;
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDataItem GetLeaf(
            string opcAddress)
        {
            // The whole lookup runs under the item lock so it does not overlap with GetLeafs or
            // the other item reads.
            lock (_opcItemsRegisterLock)
            {
                // Returns null when the address names no drive or the drive is disconnected, so no
                // item is created for it.
                var driver = GetDrive(opcAddress);
                if (driver == null || !driver.IsConnected)
                    return null;

                var item = new DataItem { OpcAddress = opcAddress, Server = this };
                _itemReader.FillAttributes(item);

                string[] itemNames = { opcAddress };
                ItemType[] itemTypes = { item.ItemType };

                // The value is read with the item's type; values?[0] lets the data type be derived
                // from null when the read fails.
                var values = ReadValues(itemNames, itemTypes);
                item.DataType = GetParameterNativeDataType(values?[0]);

                // The value is updated only when one was read and it differs from the current one.
                if (values != null && values[0] != null && item.Value != values[0])
                    item.UpdateValue(values[0]);

                // Items without the parameter token get no attributes and are returned with just
                // their value.
                if (!opcAddress.Contains(Tokens.Parameter))
                    return item;

                // Group and index are set only when the address parses; otherwise they keep their
                // defaults.
                if (OpcParameterAddressParser.TryParse(opcAddress, out var group, out var index))
                {
                    item.Group = group;
                    item.Index = index;
                }

                // The first six addresses are in DecorateParameter's argument order, and the
                // description address comes last at index 6.
                string[] attributeAddresses =
                {
                    item.OpcAddress + Tokens.DisplayFormat,
                    item.OpcAddress + Tokens.Unit,
                    item.OpcAddress + Tokens.Default,
                    item.OpcAddress + Tokens.DataType,
                    item.OpcAddress + Tokens.Info,
                    item.OpcAddress + Tokens.EdsType,
                    item.OpcAddress + Tokens.Description
                };

                var attributes = _opcAccessor.ReadValues(attributeAddresses);

                // A null or short attribute array leaves the item with its value only and logs a
                // warning.
                if (attributes == null || attributes.Length < 6)
                {
                    Logger.Warn("Reading parameter attributes failed for " + opcAddress);
                    return item;
                }

                // A description already filled by the item reader is kept; the server text is used
                // only when it is empty.
                if (string.IsNullOrEmpty(item.Description))
                    item.Description = attributes[6]?.ToString();

                DecorateParameter(
                    item,
                    attributes[0],
                    attributes[1],
                    attributes[2],
                    attributes[3],
                    attributes[4],
                    attributes[5]);

                return item;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<IDataItem> GetLeafs(IOpcGroup parent)
        {
            lock (_opcItemsRegisterLock)
            {
                try
                {
                    // Value updating is suspended while browsing and reading, and the finally
                    // block resumes it even when an exception is thrown.
                    ItemValueUpdater.Suspend(true);

                    // The browser is moved to the parent to list its leaves and then back to the
                    // root, so later browses start from the root.
                    _opcBrowser.NavigateTo(parent);

                    var items =
                        _opcBrowser
                            .GetLeavesNames()
                            .Select(CreateDataItem)
                            .Cast<IDataItem>()
                            .ToList();

                    _opcBrowser.GoToRootFrom(parent);

                    // A parent without leaves returns the empty list before any server read.
                    if (items.Count <= 0)
                        return items;

                    _itemReader.FillAttributes(items);

                    var opcAddresses = new List<string>();
                    var itemTypes = new List<ItemType>();

                    items.ForEach(
                        delegate(IDataItem item)
                        {
                            opcAddresses.Add(item.OpcAddress);
                            itemTypes.Add(item.ItemType);
                        });

                    // All leaf values are read in one batch, and values[i] belongs to items[i].
                    var values = ReadValues(opcAddresses.ToArray(), itemTypes.ToArray());

                    // A failed batch read returns null for the whole call rather than items
                    // without values.
                    if (values == null)
                        return null;

                    for (var i = 0; i < items.Count; i++)
                    {
                        var item = items[i];
                        if (item != null)
                        {
                            var value = values[i];
                            item.DataType = GetParameterNativeDataType(value);

                            if (item.Value != value)
                                item.UpdateValue(value);
                        }
                    }

                    // Only parameter items get the attribute reads below; the others keep just
                    // their value.
                    var paramList =
                        items
                            .Where(
                                item =>
                                item.OpcAddress.Contains(Tokens.Parameter)).ToList();

                    if (paramList.Count <= 0)
                        return items;

                    var parameterAddreses = new List<string>();
                    var displayFormatAddreses = new List<string>();
                    var unitAddreses = new List<string>();
                    var defaultAddreses = new List<string>();
                    var dataTypeAddreses = new List<string>();
                    var infoAddreses = new List<string>();
                    var edsTypeAddreses = new List<string>();

                    // Each list gets one entry per parameter in paramList order, so index i in
                    // every attribute array refers to paramList[i].
                    paramList.ForEach(
                        delegate(IDataItem item)
                        {
                            displayFormatAddreses.Add(item.OpcAddress + Tokens.DisplayFormat);
                            unitAddreses.Add(item.OpcAddress + Tokens.Unit);
                            defaultAddreses.Add(item.OpcAddress + Tokens.Default);
                            dataTypeAddreses.Add(item.OpcAddress + Tokens.DataType);
                            infoAddreses.Add(item.OpcAddress + Tokens.Info);
                            edsTypeAddreses.Add(item.OpcAddress + Tokens.EdsType);
                        });

                    // A failed read is replaced by an array of paramList.Count nulls, so
                    // DecorateParameter leaves that attribute unchanged instead of the method
                    // failing.
                    var displayFormats =
                        _opcAccessor.ReadValues(displayFormatAddreses.ToArray()) ??
                        new object[paramList.Count];

                    var units =
                        _opcAccessor.ReadValues(unitAddreses.ToArray()) ??
                        new object[paramList.Count];

                    // Defaults go through the typed ReadValues with the item type list, while the
                    // other attributes are read through _opcAccessor.
                    var defaults =
                        ReadValues(
                            defaultAddreses.ToArray(),
                            itemTypes.ToArray()) ??
                        new object[paramList.Count];

                    var dataTypes =
                        _opcAccessor.ReadValues(dataTypeAddreses.ToArray()) ??
                        new object[paramList.Count];

                    var infos =
                        _opcAccessor.ReadValues(infoAddreses.ToArray()) ??
                        new object[paramList.Count];

                    var edsTypes =
                        _opcAccessor.ReadValues(edsTypeAddreses.ToArray()) ??
                        new object[paramList.Count];

                    // Index i of each attribute array is applied to the parameter at the same
                    // position.
                    for (var i = 0; i < paramList.Count; i++)
                    {
                        DecorateParameter(
                            paramList[i],
                            displayFormats[i],
                            units[i],
                            defaults[i],
                            dataTypes[i],
                            infos[i],
                            edsTypes[i]);
                    }

                    return items.Cast<IDataItem>().ToList();
                }
                finally
                {
                    ItemValueUpdater.Suspend(false);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetMonitoringSamples(ref MonitorSampleList samplesSets)
        {
            if (_opcMonitoringCallback == null)
                return false;

            return _opcMonitoringCallback.GetMonitoringSamples(ref samplesSets);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress)
        {
            PolledItemPropertyValues values = null;
            // Null from GetItemProperties (lock timeout or read failure) makes this method return
            // null.
            var prop = GetItemProperties(opcAddress);

            if (prop != null)
            {
                // Positions in the property array are used, not property IDs: entry 1 becomes the
                // value and entries 7 and 8 become max and min.
                values = new PolledItemPropertyValues
                {
                    Value =
                        prop[1]
                };

                // Max and min are set only when at least nine properties came back; otherwise they
                // keep their defaults.
                if (prop.Length >= 9)
                {
                    values.Max = prop[7];
                    values.Min = prop[8];
                }
            }

            return values;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetText(
            int channel,
            int node,
            uint value)
        {
            // Looks up the text for value in the TextTable of pv[2.3]; a result that is not a
            // string yields null.
            var addr = $"ch[{channel}].nd[{node}].pv[2.3].v.TextTable[{value}]";
            return ReadValue(addr) as string;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetText(
            int channel,
            int node,
            ulong value)
        {
            // Reverses the byte order of the 64-bit value before it is used as the table index, so
            // 0x0102030405060708 becomes 0x0807060504030201.
            var swapped = (value & 0x00000000000000FFul) << 56 |
                          (value & 0x000000000000FF00ul) << 40 |
                          (value & 0x0000000000FF0000ul) << 24 |
                          (value & 0x00000000FF000000ul) << 8 |
                          (value & 0x000000FF00000000ul) >> 8 |
                          (value & 0x0000FF0000000000ul) >> 24 |
                          (value & 0x00FF000000000000ul) >> 40 |
                          (value & 0xFF00000000000000ul) >> 56;

            // This overload reads the TextTable of pv[2.7] rather than pv[2.3].
            var addr = $"ch[{channel}].nd[{node}].pv[2.7].v.TextTable[{swapped}]";
            return ReadValue(addr) as string;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool InitMonitoringBuffers(uint signals)
        {
            // The connection lock keeps two callers from creating the callback and its group at
            // the same time.
            lock (_connectionLock)
            {
                if (_opcMonitoringCallback == null)
                {
                    _opcMonitoringCallback =
                        new OpcMonitoringCallBack();

                    // Sizes the sample container for the requested number of signals before the
                    // group starts delivering data.
                    _opcMonitoringCallback.InitContainer(signals);

                    var groupName =
                        "MonitorUtilityExtGroup_";

                    // Creates the server group whose data changes feed the callback, and stores
                    // its ID in the callback object.
                    _opcMonitoringCallback.OPC_subscribeGroup =
                        _groupManager.CreateGroup(
                            groupName,
                            false,
                            1,
                            out _opcMonitoringCallback.OPC_subscribeGroupID);

                    if (_opcMonitoringCallback.OPC_subscribeGroup == null)
                    {
                        Logger.Error(
                            "ERROR: Failed to subscribe to '" +
                            groupName + "'.");

                        return false;
                    }

                    try
                    {
                        var connectionPointContainer =
                            (IConnectionPointContainer)
                            _opcMonitoringCallback.OPC_subscribeGroup;

                        // Finds the group's connection point for IOPCDataCallback by that
                        // interface's IID and advises it with the callback object. The returned
                        // cookie is kept in the callback.
                        Guid guid = typeof(IOPCDataCallback).GUID;
                        connectionPointContainer.FindConnectionPoint(ref guid, out _opcMonitoringCallback.callBackConnection);
                        _opcMonitoringCallback.callBackConnection.Advise(_opcMonitoringCallback, out _opcMonitoringCallback.pwdCookie);
                    }
                    catch (Exception ex)
                    {
                        Logger.Error("Error：Adding callback function failed. " + ex.ToString());
                        return false;
                    }
                }
                else
                {
                    // On later calls the group is reused, and the container is reinitialised only
                    // when the signal count changed.
                    if (_opcMonitoringCallback.Signals != signals)
                        _opcMonitoringCallback.InitContainer(signals);
                }

                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsConnected(int channel, int node)
        {
            try
            {
                // Reads the drive's IsConnected item.
                var isConnectedItemPath =
                    $"ch[{channel}].nd[{node}].pv[2.0].v.IsConnected";

                var address = isConnectedItemPath;

                var value = ReadValue(address);

                // Only a bool false reports disconnected; null or a non-bool value counts as
                // connected. For example, null gives true and false gives false.
                return (!(value is bool) || (bool)value);
            }
            catch
            {
                // A failed read also reports connected.
                return true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadParameterItemValues(IDataItem item)
        {
            // A null item is ignored without taking the lock.
            if (item == null)
                return;

            lock (_opcItemsRegisterLock)
            {
                FillValue(item);

                // Display format and info are read separately. Each is applied only when its read
                // returned a non-null first element, so a failed read keeps the old value.
                var aValue =
                    _opcAccessor.ReadValues(
                        new[] { item.OpcAddress + Tokens.DisplayFormat });

                if (aValue != null &&
                    aValue[0] != null)
                {
                    item.DisplayFormat = Convert.ToInt32(aValue[0]);
                }

                aValue =
                    _opcAccessor.ReadValues(
                        new[] { item.OpcAddress + Tokens.Info });

                if (aValue != null &&
                    aValue[0] != null)
                {
                    // The info attribute is stored as the status word, as in DecorateParameter.
                    item.StatusWord = Convert.ToUInt16(aValue[0]);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoginToFSOModule(
            int channel,
            int driveNode,
            string password)
        {
            // Targets the login item under pv[2.8] in the FSO.Toolbox address space of the given
            // channel and node.
            var itemName =
                $"FSO.Toolbox://.ch[{channel}].nd[{driveNode}].pv[2.8].ParameterMenu.Login";

            // Writes the password through a temporary item that carries only the address. Only a
            // Success result returns true, and the write's out value is discarded.
            return
                WriteValue(
                    new DataItem {OpcAddress = itemName},
                    password, out _) ==
                ParameterWriteResult.Success;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MonitoringSamplesAvailable()
        {
            // Reads the flag of the callback created by InitMonitoringBuffers, so that method has
            // to have run first.
            return _opcMonitoringCallback.monitoringSamplesAvailable;
        }

        /// <summary>
        /// Sets the parameter attributes read beside the item; an attribute that could not be read
        /// (null) leaves its property as it was.
        /// </summary>
        private static void DecorateParameter(IDataItem item, object displayFormat, object unit, object defaultValue, object dataType, object info, object edsType)
        {
            if (displayFormat != null) item.DisplayFormat = Convert.ToInt32(displayFormat);
            if (unit != null) item.Unit = unit.ToString();
            if (defaultValue != null) item.DefaultValue = defaultValue;
            // The integer is cast to the enum even when it matches no named member.
            if (dataType != null) item.DataType = (ParameterNativeDataType)Convert.ToInt32(dataType);
            if (info != null) item.StatusWord = Convert.ToUInt16(info);
            if (edsType != null) item.EDSDataType = Convert.ToInt32(edsType);
        }

        #endregion
    }
}
