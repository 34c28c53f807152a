/*
 * Simulates an OPC server from a folder of test files, with no device connection. The constructor
 * deserializes one drive per XML file and registers its group tree in nested lookups. It loads one
 * shared parameter set and starts the inherited polling updater once at least one drive exists.
 * Browsing, data-item and text lookups are then answered from those in-memory tables. Reads return
 * values queued by SimulateOnlineDataChange or the data items' own values, and writes only echo
 * their input. Most monitoring, file and device calls are stubs that return fixed results.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.Repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;

namespace Core.Modules.OpcServer.Wrapper
{
    public class FakeOpcServerFromFile : NoRadiusServerBase, IOpcServer
    {
        public IOpcAccessInterfacesProvider CommonGroupProvider => null;

        private bool limitedNumberOfDrives = false;

        readonly List<IDeviceDrive> drives = new List<IDeviceDrive>();

        /// <summary>
        /// Two-level lookup: the outer key is the root group of one drive's tree, and the inner key
        /// is a group name within that tree. Groups with the same name in one tree overwrite each
        /// other, so the last one registered wins.
        /// </summary>
        readonly IDictionary<IOpcGroup, IDictionary<string, IOpcGroup>> groups;

        /// <summary>
        /// Data items from every drive file, keyed by their address after "ServerName" has been
        /// replaced by the file name. An address that occurs in two files keeps the item from the
        /// file read later.
        /// </summary>
        readonly Dictionary<string, DataItem> dataItems = new Dictionary<string, DataItem>();
        /// <summary>
        /// Stays null when the folder holds no file with a parameter extension. Every drive shares
        /// this one source.
        /// </summary>
        readonly IDriveParameterSource rootParameter;
        /// <summary>
        /// Pending one-shot read values: ReadValues returns an entry once and then removes it.
        /// </summary>
        readonly Dictionary<string, object> valuesToWorkWith = new Dictionary<string, object>();
        readonly Dictionary< ulong, string> enumText = new Dictionary< ulong, string>();

        public bool LimitedNumberOfDrives { get => limitedNumberOfDrives; set => limitedNumberOfDrives = value; }

        /// <summary>
        /// Reads the test data in <paramref name="filePath"/>: each *.xml file is a drive written by
        /// the XML serializer (a <see cref="FakeOpcDrive"/> with its group tree; "ServerName" in its
        /// item addresses becomes the file's name), and the first parameter file the repository
        /// reads is the parameter set of every drive. No folder: a server without drives.
        /// </summary>
        public FakeOpcServerFromFile(Unity.IUnityContainer unityContainer, ICustomLogger logger, string filePath)
            : base(unityContainer, logger)
        {
            // The group table and the updater are created before the folder check, so polling,
            // ShutDown and the lookups also work on a server built without a folder.
            groups = new Dictionary<IOpcGroup, IDictionary<string, IOpcGroup>>();
            ItemValueUpdater = new ItemValueUpdater(this, logger);
            setup_enumText();
            if (!Directory.Exists(filePath))
            {
                return;
            }

            // One serializer is reused for every file. A file that does not deserialize to a
            // FakeOpcDrive throws out of the constructor.
            var serializer = new XmlSerializer(typeof(FakeOpcDrive));
            foreach (var file in Directory.GetFiles(filePath, "*.xml"))
            {
                FakeOpcDrive drive;
                using (var stream = File.OpenRead(file))
                {
                    drive = (FakeOpcDrive)serializer.Deserialize(stream);
                }

                drive.SetServer(this);
                drive.StartUsingXmlValues();
                // The drive's root group gets its own empty inner table here, because fillChildren
                // indexes groups by Path.Last() and needs that key to exist already.
                groups[drive.OpcGroups] = new Dictionary<string, IOpcGroup>();
                // The file name without extension becomes the server part of the addresses: for
                // "Drive1.xml", "ServerName:X" becomes "Drive1:X".
                fillChildren(drive.OpcGroups, Path.GetFileNameWithoutExtension(file));
                drives.Add(drive);
            }

            // Only the first match in the order Directory.GetFiles returns is used. The extension
            // is lower-cased first, so "Set.ZIP" matches ".zip".
            var parameterFile = Directory.GetFiles(filePath).FirstOrDefault(f => new[] { ".archive", ".zip", ".drv", ".uff" }.Contains(Path.GetExtension(f).ToLowerInvariant()));
            if (parameterFile != null)
            {
                rootParameter = new RepositoryViewModel(this).Load(new FileInfo(parameterFile));
            }

            // As the OPC server does once it has drives, the items of the read drives are polled.
            if (drives.Count > 0)
            {
                ItemValueUpdater.Start(500);
            }
        }

        public bool AddItemsToMonitoring(string[] opcAddresses)
        {
            return false;
        }

        public bool ClearItemsFromMonitoring()
        {
            return false;
        }

        public int DirList(int channel, int drivenode, string filepath, out string[] folderItems)
        {
            folderItems = null;
            return 1;
        }

        public void Disconnect()
        {
        }

        public bool DriveConnected(int channel, int drivenode)
        {
            // GetDrive comes from the base class. Because IsConnected always returns true here,
            // the result is true exactly when a drive is found.
            var drive = GetDrive(channel, drivenode);
            if (drive == null)
            {
                return false;
            }

            var opcAddress = new OpcAddress((string)drive.GetDriveAddress());
            return IsConnected(opcAddress.Channel, opcAddress.Node);
        }

        public List<string> GetBitNames(int channel, int drivenode, int group, int parameter)
        {
            return new List<string>();
        }

        public IList<IDeviceDrive> GetCachedDrives()
        {
            // this is the list of drives discovered on the server- or in this case fake server from file
            return drives.ToList();
        }

        /// <summary>
        /// Uses the same root-then-name lookup as GetLeafs but checks nothing, so an unregistered
        /// group makes the dictionary indexer throw KeyNotFoundException instead of returning null.
        /// </summary>
        public IList<IOpcGroup> GetChildren(IOpcGroup opcGroup)
        {
            return groups[(OpcGroup)opcGroup.Path.Last()][opcGroup.Name].Children;
        }

        /// <summary>
        /// Resolves in a fixed order: parameter addresses first, then registered data items, then
        /// substring fallbacks. Anything else yields null.
        /// </summary>
        public IDataItem GetDataItem(string opcAddress, bool single = false)
        {
            IDataItem result = null;
            if (string.IsNullOrEmpty(opcAddress))
            {
                return null;
            }

            if (OpcParameterAddress.IsParameterAddress(opcAddress))
            {
                // A new DataItem is built on every call and not stored in dataItems, so two calls
                // for the same parameter address return different objects.
                var oa = new OpcParameterAddress(opcAddress);
                // to set correctly individual parameter label (would be null and early break in app libary)
                var p = (Lib.BaseClass.ParameterViewModel)GetParameterViewModel(oa.DriveAddress, oa.GroupIndex, oa.ParameterIndex);
                var dataItem = new DataItem() { OpcAddress = opcAddress, Server = this };
                if (p != null)
                {
                    // If reading the type or default value throws, the exception is swallowed and
                    // the item is returned with those properties left unset.
                    try
                    {
                        dataItem.DataType = p.Parameter.NativeDataType;
                        dataItem.DefaultValue = p.Parameter.DefaultValue;
                    }
                    catch { }
                }
                return dataItem;
            }

            if (dataItems.ContainsKey(opcAddress))
            {
                return dataItems[opcAddress];
            }

            // The first matching substring wins. An address containing both "Star" and "_Cur" gets
            // 0, not 2.
            if (opcAddress.Contains("ChannelNode"))
            {
                //case when we are browsing, we do not have any dataitems yet.
                result = new DataItem() { DirectValue = (ushort)0 };
            }
            else if (opcAddress.Contains("Driver:ERR:Description:Text"))
            {
                result = new DataItem() { DirectValue = (ushort)0 };
            }
            else if (opcAddress.Contains("Star"))
            {
                // to set correctly star font size (would be null and early break in app libary)
                result = new DataItem() { DirectValue = (ushort)0 };
            }
            else if (opcAddress.Contains("_Cur"))
            {
                result = new DataItem() { DirectValue = (ushort)2 };
            }
            else if (opcAddress.Contains("Tpr"))
            {
                // to set translations from text (enums would fail)
                result = new DataItem() { DirectValue = (ushort)2 };
            }
            
            return result;
        }

        public int GetDataItems(int channel, int drive, int size, ushort[] groupIndexes, uint[] values)
        {
            return 0;
        }

        public string GetDefaultText(int channel, int node, uint key)
        {
            // No separate default text table exists, so this returns the same text as GetText.
            return GetText(channel, node, key);
        }

        public void GetDeviceInfoData(int channel, int node, DevInfoCode code, out object value, out int displayFormat)
        {
            value = null;
            displayFormat = -1;
        }

        public override IList<IDeviceDrive> GetDrives()
        {
            return drives.ToList();
        }

        public IDataItem GetLeaf(string opcAddress)
        {
            return null;
        }

        public IList<IDataItem> GetLeafs(IOpcGroup opcGroup)
        {
            // Unlike GetChildren, every missing piece along the lookup returns null instead of
            // throwing.
            if (groups == null) return null;
            if (opcGroup==null || opcGroup.Name == null || opcGroup?.Path == null) return null;
            // Path.LastOrDefault() is the root key that fillChildren registered this group under.
            var realOpcGroup = (OpcGroup)opcGroup.Path.LastOrDefault();
            if (realOpcGroup == null) return null;
            if (!groups.ContainsKey(realOpcGroup)) return null;
            var children = groups[realOpcGroup];
            if (children == null) return null;
            if (!children.ContainsKey(opcGroup.Name)) return null;
            return children[opcGroup.Name]?.Items;
        }

        public bool GetMonitoringSamples(ref MonitorSampleList samplesSets)
        {
            return false;
        }

        public override IDriveParameterSource GetParameterSource(string driveName)
        {
            // Both overloads ignore the drive identity and return the single shared set, or null
            // if no parameter file was found.
            return rootParameter;
        }

        public override IDriveParameterSource GetParameterSource(int channel, int driveNode)
        {
            return rootParameter;
        }

        public override ParameterViewModel GetParameterViewModel(string driveAddress, int group, int index)
        {
            // Assumes rootParameter was loaded. Only group and index are used, and the drive
            // address is ignored.
            return (ParameterViewModel)rootParameter.GetParameterViewModel(group, index);
        }


        public override ParameterViewModel GetParameterViewModelSingle(string driveAddress, int group, int index)
        {
            return (ParameterViewModel)rootParameter.GetParameterViewModel( group, index);
        }


        public PolledItemPropertyValues GetPolledItemPropertyValues(string opcAddress)
        {
            return null;
        }

        public string GetText(int channel, int node, uint value)
        {
            // Widens to ulong so both overloads share the enumText lookup.
            return GetText(channel, node, (ulong)value);
        }

        public string GetText(int channel, int node, ulong key)
        {
            // Known keys map to their text, and any other key falls back to its decimal digits:
            // key 7 becomes "7".
            if (enumText.ContainsKey(key)) return enumText[key];
            return key.ToString();
        }

        public bool InitMonitoringBuffers(uint signals)
        {
            return false;
        }

        public bool IsBrowsed(string opcAddress)
        {
            return true;
        }

        public bool IsConnected(int channel, int node)
        {
            return true;
        }

        public void LoadParameterItemValues(IDataItem item)
        {
        }

        public bool MonitoringSamplesAvailable()
        {
            return false;
        }

        public int ReadFile(int channel, int drivenode, string drive, string filepath, out byte[] buffer)
        {
            buffer = null;
            return 0;
        }

        public int ReadFile(int channel, int drivenode, string drive, string filepath, string targetfilepath)
        {
            return 0;
        }


        public int ReadFile(int channel, int drivenode, string drive, int filetype, string filepath, out byte[] buffer)
        {
            buffer = null;
            return 0;
        }


        public override object ReadValue(string opcAddress, OPC_COM_VARENUM format)
        {
            return null;
        }

        public object ReadValue(string opcAddress, ItemType itemType)
        {
            // Goes through ReadValues, so a value queued by SimulateOnlineDataChange is consumed
            // by this call too.
            var r = ReadValues(new[] { opcAddress }, false);
            if (r != null && r.Length > 0)
            {
                return r[0];
            }
            return null;
        }

        public override object[] ReadValues(string[] opcAddresses, bool cache)
        {
            var result = new object[opcAddresses.Length];
            for (var i = 0; i < opcAddresses.Length; i++)
            {
                var opcAddress = opcAddresses[i];
                object value;
                // Example: after SimulateOnlineDataChange("A", 5), the first read of "A" returns 5
                // and removes it. The next read returns the data item's Value, or null if "A"
                // resolves to no item.
                if (valuesToWorkWith.ContainsKey(opcAddress))
                {
                    value = valuesToWorkWith[opcAddress];
                    valuesToWorkWith.Remove(opcAddress);
                }
                else
                {
                    IDataItem item = GetDataItem(opcAddress);
                    // Values come from GetDataItem, so substring fallbacks give their fixed ushort
                    // and unknown addresses give null.
                    value = item != null ? item.Value : null;
                }
                result[i] = value;
            }

            return result;
        }


        public object[] ReadValues(string[] opcAddresses, ItemType[] itemTypes)
        {
            return ReadValues(opcAddresses, false);
        }

        public override bool ReBrowseDrive(IDeviceDrive drive)
        {
            return true;
        }

        public void ReconnectDrives(bool userFired = false)
        {
        }

        public void RefreshDataItem(IDataItem dataItem)
        {
        }

        public void ResumePollingItems()
        {
            // Clearing the flag lets the updater started in the constructor poll again.
            // StopPollingItems sets it.
            ItemValueUpdater.PausePolling = false;
        }

        public bool SetParameterToDefault(string opcAddress)
        {
            return false;
        }

        public void SetToDefault(IDataItem dataItem)
        {
        }

        public void ShutDown()
        {
            ItemValueUpdater.Stop();
        }

        public void SimulateOnlineDataChange(string opcAddress, object value)
        {
            // A newer queued value replaces a pending one, so only the last simulated value per
            // address is ever read.
            if (valuesToWorkWith.ContainsKey(opcAddress))
            {
                valuesToWorkWith[opcAddress] = value;
            }
            else
            {
                valuesToWorkWith.Add(opcAddress, value);
            }
        }

        public bool StartMonitoring(string[] ChannelNodes, uint pollingInterval, ref string error)
        {
            return false;
        }

        public void StartUpdatingItem(IDataItem dataItem)
        {
            // The updater collects the items it polls. StopUpdatingItem removes them again.
            ItemValueUpdater.Add(dataItem);
        }

        public bool StopMonitoring(string[] ChannelNodes)
        {
            return false;
        }

        public void StopPollingItems()
        {
            ItemValueUpdater.PausePolling = true;
        }

        public void StopUpdatingItem(IDataItem dataItem)
        {
            ItemValueUpdater.Remove(dataItem);
        }

        public ParameterDTO TestParameter(int channel, int drive, int group, int index)
        {
            return null;
        }

        public void UpdateServerLanguageList()
        {
        }

        public int WriteFile(int channel, int drivenode, int filetype, string drive, string filepath, byte[] buffer)
        {
            return 0;
        }

        public int WriteValue(string opcAddress, object value)
        {
            // The address and value arrays are never null here, so this returns the result
            // WriteValues gives for non-null input, which is 0.
            return WriteValues(new[] { opcAddress }, new[] { value }, out object[] result);
        }

        public int WriteValue(IDataItem dataItem, object value)
        {
            return 0;
        }

        public int WriteValueOnly(string opcAddress, object value)
        {
            return 0;
        }

        public override int WriteValues(string[] opcAddresses, object[] values, out object[] valuesRead)
        {
            // Either array null returns -1 with an empty result array, and nothing else happens.
            if (opcAddresses == null || values == null)
            {
                valuesRead = new object[0];
                return -1;
            }

            // The result has one slot per address and copies the values in order. Slots with no
            // matching value stay null. Nothing is stored, so later reads do not see written
            // values.
            valuesRead = new object[opcAddresses.Length];
            for (var i = 0; i < values.Length; i++)
            {
                valuesRead[i] = values[i];
            }

            return 0;
        }


        /// <summary>
        /// Recursive walk that registers the group under its root, then registers each child's
        /// items and descends. Items of the group passed in at the top of the walk are not visited,
        /// because only the items of children are processed.
        /// </summary>
        private void fillChildren(OpcGroup opcGroup, string server)
        {
            groups[(OpcGroup)opcGroup.Path.Last()][opcGroup.Name] = opcGroup;

            foreach (var child in opcGroup.Children)
            {
                // Parent is assigned before the recursive call registers the child under its
                // Path.Last() root.
                child.Parent = opcGroup;
                foreach (var item in child.Items)
                {
                    // Rewrites the address in place on the deserialized item before it is used as
                    // the dictionary key.
                    item.OpcAddress = item.OpcAddress.Replace("ServerName", server);
                    ((DataItem)item).Server = this;
                    dataItems[item.OpcAddress] = (DataItem)item;
                }

                fillChildren((OpcGroup)child, server);
            }
        }

        private void setup_enumText()
        {
            // Dictionary.Add throws on a repeated key, so every key here must be unique. The same
            // text may appear under several keys, as Text22 does for 1 and 0x100000000.
            enumText.Add(0x12000001ul, "Text01");
            enumText.Add(0x12000002ul, "Text02");
            enumText.Add(0x12000003ul, "Text03");
            enumText.Add(0x12000101ul, "Text04");
            enumText.Add(0x12000102ul, "Text05");
            enumText.Add(0x12000103ul, "Text06");
            enumText.Add(0x12000104ul, "Text07");
            enumText.Add(0x12000105ul, "Text08");
            enumText.Add(0x12000106ul, "Text09");
            enumText.Add(0x12000107ul, "Text10");
            enumText.Add(0x12000201ul, "Text11");
            enumText.Add(0x12000202ul, "Text12");
            enumText.Add(0x12000203ul, "Text13");
            enumText.Add(0x12000204ul, "Text14");
            enumText.Add(0x12000301ul, "Text15");
            enumText.Add(0x12000302ul, "Text16");
            enumText.Add(0x12000303ul, "Text17");
            enumText.Add(0x12000304ul, "Text18");
            enumText.Add(0x12000401ul, "Text19");
            enumText.Add(0x12000402ul, "Text20");
            enumText.Add(0x12000403ul, "Text21");
            enumText.Add(1ul, "Text22");
            enumText.Add(2ul, "Text23");
            enumText.Add(3ul, "Text24");
            enumText.Add(4ul, "Text25");
            enumText.Add(5ul, "Text26");
            enumText.Add(0x100000000ul, "Text22");
            enumText.Add(0x100000001ul, "Text27");
            enumText.Add(300ul, "Text28");
            enumText.Add(101ul, "Text29");
            enumText.Add(102ul, "Text30");
            enumText.Add(201ul, "Text31");
            enumText.Add(202ul, "Text32");
            enumText.Add(210ul, "Text33");
            enumText.Add(211ul, "Text34");
            enumText.Add(212ul, "Text35");
            enumText.Add(213ul, "Text36");
            enumText.Add(214ul, "Text37");
            enumText.Add(215ul, "Text38");
            enumText.Add(313ul, "Text39");
            enumText.Add(314ul, "Text40");
            enumText.Add(315ul, "Text41");
            enumText.Add(316ul, "Text30");
            enumText.Add(0x50000302ul, "Text15");
            enumText.Add(0x50000413ul, "Text16");
        }
    }
}
