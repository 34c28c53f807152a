/*
 * Keeps the drive navigation lists: it builds entries for imported files, adds module items to
 * offline and virtual drives, renames items, and routes activation requests to the callbacks
 * stored on drive items. It also moves the connection state. Disconnecting, loading and refreshing
 * set InstanceContainer.ConnectionOptions and IsDrivesLoaded, clear Drives and the FB14 service,
 * and hand discovered drives to the UI thread. Loading from the server starts a background thread
 * kept in currentLoadDrivesThread, which Dispose aborts. File drives are keyed by their
 * ActionParameter1 path, and both AddItemToFileDrive and FireActivationRequest find them by it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Utils;
using Microsoft.Practices.Prism.PubSubEvents;
using NotifyPropertyBase = Core.Lib.BaseClass.NotifyPropertyBase;

namespace Core.Modules.DriveNavigation
{
    using _Core_Localization_ = Core.Utils.InstanceContainer;
    
    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        #region Methods

        /// <summary>
        ///   Adds the item to the FileList drives.
        /// </summary>
        /// <param name="sourceFile"> The source file. </param>
        /// <param name="filePath"> The file path. </param>
        /// <param name="activateCallback"> The activation callback. </param>
        /// <param name="removeCallback"> The remove callback. </param>
        /// <param name="moduleName"> Name of the module. </param>
        /// <param name="serializedState"> The serialized module state. </param>
        public void AddItemToFileDrive(string sourceFile, string filePath, Action<string, int, int> activateCallback, Action<string, int, int> removeCallback, string moduleName, string serializedState)
        {
            // A null or empty path adds nothing, since the path is the key that
            // FireActivationRequest later uses to find the drive.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }
            // A second import of the same path is ignored. The match is an exact ordinal string
            // comparison, so the same file written with different case or separators adds another
            // drive.
            if (FileDrives.FirstOrDefault(d => d.ActionParameter1 == filePath) == null)
            {
                // Both close strings are translated once here and shared by whichever branch below
                // builds the drive.
                var closeMsg = _Core_Localization_.Localization.GetTranslation("LocalizationStrings:Main:ImportedFile:Item:Close");
                var closeMsgTooltip = _Core_Localization_.Localization.GetTranslation("LocalizationStrings:Main:ImportedFile:Item:Close:Tooltip");
                // Only the trend, spectrum and support package modules produce an entry; any other
                // module name adds nothing.
                if (moduleName == "TrendSignalsModule")
                {
                    // A trend file must exist on disk when it is added; a missing file produces no
                    // drive. The drive is named after the bare file name, and the full path is its
                    // tooltip.
                    var fileInfo = new System.IO.FileInfo(filePath);
                    if (fileInfo.Exists)
                    {
                        // The drive's index is the current FileDrives.Count, for example 0 for the
                        // first file drive and 2 when two already exist. The serialized state and
                        // the module name are stored on the drive.
                        var newDrive = new DriveNavigationDrive(FileDrives.Count, default(DataSourceType))
                        {
                            Name = fileInfo.Name,
                            Tooltip = filePath,
                            ActionParameter1 = filePath,
                            ExportModuleData = serializedState,
                            ExportModuleName = moduleName,
                            IsConnected = true,
                            IsUserAuthenticated = true
                        };
                        // The untranslated key is kept in a variable because it doubles as the
                        // lookup name for the icon and the position. Only the displayed name is
                        // translated.
                        var openItem = "LocalizationStrings:Main:ImportedFile:Item:Open";
                        newDrive.Items.Add(
                            new DriveNavigationDriveItem
                            {
                                Callback = activateCallback,
                                Name = _Core_Localization_.Localization.GetTranslation(openItem),
                                Tooltip = filePath,
                                Parent = newDrive,
                                ActionParameter1 = filePath,
                                Icon = iconService.GetDriveItemIconByName(openItem),
                                Position = iconService.GetModulePosition(openItem)
                            });
                        // In this branch the close item calls RemoveFileDrive. The removeCallback
                        // argument is not used here.
                        newDrive.Items.Add(
                            new DriveNavigationDriveItem
                            {
                                Callback = RemoveFileDrive,
                                Name = closeMsg,
                                Tooltip = closeMsgTooltip,
                                Parent = newDrive,
                                ActionParameter1 = filePath
                            });
                        // The drive is added only after both items are attached, so it appears in
                        // the list complete.
                        FileDrives.Add(newDrive);
                    }
                }
                else if ((moduleName == "SpectrumAnalyzerModule" || moduleName == "SupportPackageModule") && !string.IsNullOrWhiteSpace(sourceFile))
                {
                    // The translation key is the fallback display name and is shown untranslated.
                    // For example, "C:\data\run.csv" yields "run.csv". "\run.csv" has its
                    // backslash at index 0, which is not above 0, so the key is kept.
                    var fileName = "LocalizationStrings:Main:SharedStrings:Imported";
                    var idxFileNameStart = sourceFile.LastIndexOf(@"\", StringComparison.OrdinalIgnoreCase);
                    if (idxFileNameStart > 0)
                    {
                        fileName = sourceFile.Substring(idxFileNameStart + 1);
                    }
                    // Unlike the trend branch, the name and tooltip come from sourceFile while
                    // ActionParameter1 stays filePath, so lookup by path still works. No check is
                    // made that either file exists.
                    var newDrive = new DriveNavigationDrive(FileDrives.Count, default(DataSourceType))
                    {
                        Name = fileName,
                        Tooltip = sourceFile,
                        ActionParameter1 = filePath,
                        ExportModuleData = serializedState,
                        ExportModuleName = moduleName,
                        IsConnected = true,
                        IsUserAuthenticated = true
                    };
                    // The open item looks up its icon and position by the untranslated key. The
                    // compare and detailed items pass their translated text to the icon service
                    // instead.
                    var current = "LocalizationStrings:Main:ImportedFile:Item:Open";
                    var comparer = _Core_Localization_.Localization.GetTranslation("LocalizationStrings:Main:ImportedFile:Item:CompareWith");
                    var detailed = _Core_Localization_.Localization.GetTranslation("LocalizationStrings:Main:ImportedFile:Item:DetailedView");
                    // The three open items share activateCallback and differ only by
                    // ActionParameter2 and by CallbackType 1, 2 or 3. FireActivationRequest passes
                    // CallbackType as the callback's second argument, so the handler can tell
                    // which view was chosen.
                    newDrive.Items.Add(
                        new DriveNavigationDriveItem
                        {
                            Callback = activateCallback,
                            Name = _Core_Localization_.Localization.GetTranslation(current),
                            Tooltip = sourceFile,
                            Parent = newDrive,
                            ActionParameter1 = filePath,
                            ActionParameter2 = "Current",
                            CallbackType = 1,
                            Icon = iconService.GetDriveItemIconByName(current),
                            Position = iconService.GetModulePosition(current)
                        });
                    newDrive.Items.Add(
                        new DriveNavigationDriveItem
                        {
                            Callback = activateCallback,
                            Name = comparer,
                            Tooltip = sourceFile,
                            Parent = newDrive,
                            ActionParameter1 = filePath,
                            ActionParameter2 = "Compare",
                            CallbackType = 2,
                            Icon = iconService.GetDriveItemIconByName(comparer),
                            Position = iconService.GetModulePosition(comparer)
                        });
                    newDrive.Items.Add(
                        new DriveNavigationDriveItem
                        {
                            Callback = activateCallback,
                            Name = detailed,
                            Tooltip = sourceFile,
                            Parent = newDrive,
                            ActionParameter1 = filePath,
                            ActionParameter2 = "DetailedView",
                            CallbackType = 3,
                            Icon = iconService.GetDriveItemIconByName(detailed),
                            Position = iconService.GetModulePosition(detailed)
                        });
                    // Here closing goes through the caller's removeCallback rather than
                    // RemoveFileDrive.
                    newDrive.Items.Add(
                        new DriveNavigationDriveItem
                        {
                            Callback = removeCallback,
                            Name = closeMsg,
                            Tooltip = closeMsgTooltip,
                            Parent = newDrive,
                            ActionParameter1 = filePath
                        });
                    // The order of the items set their order in the list: open, compare, detailed
                    // view, then close.
                    FileDrives.Add(newDrive);
                }
            }
        }

        /// <summary>
        /// Adds the item to offline virtual drive.
        /// </summary>
        /// <param name="driveItemId">The drive item identifier.</param>
        /// <param name="driveItemName">Name of the drive item.</param>
        /// <param name="callback">The callback.</param>
        public void AddItemToOfflineVirtualDrive(string driveItemId, string driveItemName, Action<string, int, int> callback)
        {
            // The item is registered first, whether or not any drive receives it. With no offline
            // or virtual drive present, the item is registered but nothing appears in the list.
            RegisterToDriveItemCallback(driveItemId, driveItemName, callback);
            var offlineDrives = GetDriveList();
            if (offlineDrives != null && offlineDrives.Count > 0)
            {
                // Only offline and virtual drives receive the item; with none present the item is
                // only registered and nothing appears in the list.
                var offlineModulesDrive = offlineDrives.Where(d => d.SourceType == DataSourceType.OfflineDrive || d.SourceType == DataSourceType.VirtualDrive);
                if (offlineModulesDrive.Any())
                {
                    foreach (var driveItemDrive in offlineModulesDrive)
                    {
                        if (driveItemDrive.Items == null)
                        {
                            // A drive with no item collection gets an empty one, so the add below
                            // has somewhere to go.
                            driveItemDrive.Items = new ObservableCollection<IDriveNavigationDriveItem>();
                        }

                        // Each matching drive gets its own item instance. Its Parent and
                        // ActionParameter1 name that drive, so the callback can tell which drive
                        // the item was picked from. The item name is also the key for the icon,
                        // the connection icon and the position.
                        driveItemDrive.Items.Add(
                             new DriveNavigationDriveItem
                             {
                                 Name = driveItemName,
                                 Parent = driveItemDrive,
                                 Icon = iconService.GetDriveItemIconByName(driveItemName),
                                 ConnectionTypeIcon = iconService.GetDriveItemIconByName(driveItemName),
                                 ActionParameter2 = driveItemName,
                                 ActionParameter1 = driveItemDrive.Name,
                                 Position = iconService.GetModulePosition(driveItemName),
                                 Callback = callback
                             });
                    }
                }
            }
        }

        /// <summary>
        ///   Changes the language of a certain DriveItem
        /// </summary>
        /// <param name="driveItem"> The drive item. </param>
        /// <param name="name"> The name. </param>
        public void ChangeLanguage(string driveItem, string name)
        {
            // Items are matched by their current displayed name. Every item on every drive with
            // that name is renamed, and an item that was already renamed can be found afterwards
            // only by its new name.
            ObservableCollection<IDriveNavigationDrive> drives = GetDriveList();

            if (drives == null)
            {
                return;
            }

            // The attached Bluetooth drive is appended to the list returned by GetDriveList, so
            // its items are renamed in the same pass.
            if (AttachedBluetoothDrive != null)
            {
                drives.Add(AttachedBluetoothDrive);
            }

            foreach (IDriveNavigationDrive drive in drives)
            {
                foreach (IDriveNavigationDriveItem item in drive.Items)
                {

                    if (item.Name != driveItem)
                    {
                        continue;
                    }
                    item.Name = name;

                }
            }
        }

        /// <summary>
        ///   Closes the current connected drive.
        /// </summary>
        public void CloseConnectedDrive()
        {
            this.driveService.StopActiveDrive();
        }

        public IDriveNavigationDrive ConvertBluetoothDriveToDriveNavigationDrive(IDeviceDrive bluetoothDrive)
        {
            // A service result that is not an IUiDrive makes the cast throw InvalidCastException.
            // The wrapper gets index 0 and shares this manager's icon service and dispatcher
            // proxy.
            var uiDrive = (IUiDrive)driveService.GetUiBluetoothDrive(bluetoothDrive);
            return new DriveNavigationDrive(0, uiDrive, this.iconService, this.dispatcherProxy);
        }

        /// <summary>
        ///   Disconnects the loaded drives.
        /// </summary>
        public void Disconnect()
        {
            // The mode is set to Offline first. From then on LoadDrivesFromOpcServer returns at
            // once, and the Bluetooth load and refresh do nothing, until a refresh sets Connect
            // again.
            InstanceContainer.ConnectionOptions = Core.UserControls.Dialogs.ConnectionEnum.Offline;
            this.IsDrivesLoaded = false;
            this.Drives.Clear();

            this.driveService.Disconnect();

            // The FB14 service is cleared after the drive service disconnects, so no FB14 state
            // outlives the connection.
            this.fb14DriveService.Clear();

            // InvokeDispatcher is queued on the UI thread at Normal priority, after the lists have
            // been cleared on the calling thread.
            Core.Utils.ThreadUtil.ExecuteInUiThread(() => InvokeDispatcher(), DispatcherPriority.Normal);
        }

        /// <summary>
        ///   Dispose of all managed and unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // The field is read into a local, so the null check and Abort act on the same thread
            // object. Nothing happens if no load thread was ever started.
            var opcBrowserThread = this.currentLoadDrivesThread;
            if (opcBrowserThread == null)
            {
                return;
            }

            opcBrowserThread.Abort();
        }

        /// <summary>
        ///   fires activation request
        /// </summary>
        /// <param name="channel"> The channel. </param>
        /// <param name="drivenode"> The drivenode. </param>
        /// <param name="driveName"></param>
        /// <param name="driveItemName"> Name of the drive item. </param>
        public void FireActivationRequest(int channel, int drivenode, string driveName, string driveItemName)
        {
            // Two separate lookups run for one request: first an FB14 drive by channel and node,
            // then a file drive whose path equals driveName. Both can fire callbacks.
            var fb14Drive = GetExistingDrive(channel, drivenode);
            if (fb14Drive != null)
            {
                IDriveNavigationDriveItem drivenavigationitem;
                // When the Bluetooth setting is on and a drive is attached, the item is looked up
                // on the Bluetooth drive instead of the FB14 drive.
                if (Core.Properties.Settings.Default.BluetoothConnection && this.AttachedBluetoothDrive != null)
                {
                    drivenavigationitem = this.GetExistingDriveNavigationDriveItem(this.AttachedBluetoothDrive, driveItemName);
                }
                else
                {
                    drivenavigationitem = this.GetExistingDriveNavigationDriveItem(fb14Drive, driveItemName);
                }

                if (drivenavigationitem == null)
                {
                    logger.Warn($"OFFLINE -> could not get drive item {driveItemName} from drive {driveName}", typeof(DriveNavigationManager), nameof(DriveNavigationManager));
                }
                else if (drivenavigationitem.BluetoothCallback != null)
                {
                    // BluetoothCallback takes priority over Callback. It receives the attached
                    // drive's channel and node and true, not the FB14 drive's values.
                    drivenavigationitem.BluetoothCallback(driveName, AttachedBluetoothDrive.Channel, AttachedBluetoothDrive.DriveNode, true);
                }
                else if (drivenavigationitem.Callback != null)
                {
                    drivenavigationitem.Callback(driveName, fb14Drive.Channel, fb14Drive.DriveNode);
                }
                else
                {
                    logger.Debug(
                        $"ONLINE/OFFLINE -> Callback and bluetooth callback null for drive item {driveItemName} and file {driveName}", typeof(DriveNavigationManager), nameof(DriveNavigationManager));
                }
            }

            // For file drives, driveName carries the file path, because those drives are keyed on
            // ActionParameter1.
            var fileDrive = FileDrives.FirstOrDefault(d => d.ActionParameter1 == driveName);
            if (fileDrive == null)
            {
                return;
            }

            // The item is matched by its displayed, translated name, so the caller must pass the
            // same text that AddItemToFileDrive stored.
            var fileDriveItem = fileDrive.Items.FirstOrDefault(i => i.Name == driveItemName);
            if (fileDriveItem == null)
            {
                return;
            }

            var fileCallback = fileDriveItem.Callback;
            if (fileCallback == null)
            {
                return;
            }

            // The callback receives the path, the item's CallbackType and -1 as its third
            // argument, where FB14 callbacks receive a drive node.
            fileCallback(fileDrive.ActionParameter1, fileDriveItem.CallbackType, -1);
        }

        public void FireActivationRequestOnBluetoothDrive(int channel, int drivenode, string driveName, string driveItemName)
        {
            // This Bluetooth-only variant ignores the channel and drivenode arguments and uses the
            // attached drive's values.
            if (AttachedBluetoothDrive == null)
            {
                return;
            }

            IDriveNavigationDriveItem drivenavigationitem = GetExistingDriveNavigationDriveItem(AttachedBluetoothDrive, driveItemName);
            if (drivenavigationitem == null)
            {
                logger.Warn($"OFFLINE -> could not get drive item {driveItemName} from drive {driveName}", typeof(DriveNavigationManager), nameof(DriveNavigationManager));
                return;
            }

            // Only BluetoothCallback is used here. An item that has just a Callback is logged and
            // skipped.
            if (drivenavigationitem.BluetoothCallback == null)
            {
                logger.Debug(
                    $"ONLINE/OFFLINE -> Callback and bluetooth callback null for drive item {driveItemName} and file {driveName}", typeof(DriveNavigationManager), nameof(DriveNavigationManager));
                return;
            }

            drivenavigationitem.BluetoothCallback(driveName, AttachedBluetoothDrive.Channel, AttachedBluetoothDrive.DriveNode, true);
        }

        /// <summary>
        /// Forces the bluetooth drives refresh.
        /// </summary>
        public void ForceBluetoothDrivesRefresh()
        {
            // The Bluetooth cache is refreshed only in Connect mode; Offline and other modes leave
            // it as it is.
            if (InstanceContainer.ConnectionOptions == Core.UserControls.Dialogs.ConnectionEnum.Connect)
            {
                //  Clean memory cache
                driveService.ForceBluetoothDrivesRefresh();
            }
        }

        /// <summary>
        ///   Loads the bluetooth drives.
        /// </summary>
        /// <param name="refreshDrives"> Callback to be executed after all drives have been enumerated. </param>
        /// <param name="runInit">only scan for preconfigured windows devices</param>
        public void LoadBluetoothDrives(Action<ObservableCollection<Bluetooth.IBluetoothDrive>> refreshDrives, bool runInit)
        {
            if (InstanceContainer.ConnectionOptions == Core.UserControls.Dialogs.ConnectionEnum.Connect)
            {
                // In Connect mode only, runInit and the completion callback are passed to the
                // drive service unchanged.
                driveService.GetBluetoothDrives(refreshDrives, runInit);
            }
        }

        /// <summary>
        ///   Browse all connected drives starting at the beginning.
        /// </summary>
        public void LoadDrivesFromOpcServer()
        {
            if (InstanceContainer.ConnectionOptions == Core.UserControls.Dialogs.ConnectionEnum.Offline)
            {
                return;
            }

            // Repeated calls are ignored until Disconnect or RefreshConnectedDrives resets
            // IsDrivesLoaded.
            if (this.IsDrivesLoaded)
            {
                return;
            }

            // Drives are created on the calling thread before the flag is set and before the
            // dequeuing thread starts, so that thread begins with the full drive set.
            LoadAndCreateAllDrives(this.driveService.GetAllConnectedDrives());
            this.IsDrivesLoaded = true;

            // Reset counter.
            this.roundRobinDriveIndex = 0;

            // Start is called without an argument, so the entry function receives null. As a
            // background thread it does not keep the process alive. It is stored so Dispose can
            // abort it.
            this.currentLoadDrivesThread = new Thread(new ParameterizedThreadStart(_DequeuingThreadEntryFunction));
            this.currentLoadDrivesThread.IsBackground = true;
            this.currentLoadDrivesThread.Name = nameof(DriveNavigationManager);
            this.currentLoadDrivesThread.Start();
        }

        /// <summary>
        ///   Reconnects a message connection with the drive given.
        /// </summary>
        /// <param name="channel"> The channel. </param>
        /// <param name="drivenode"> The drivenode. </param>
        public void ReBrowseDrive(int channel, int drivenode)
        {
            driveService.ReBrowseDrive(channel, drivenode);
        }

        public void ReBrowseNetwork()
        {
            // The delegate is copied to a local, so the null check and the call use the same
            // handler. With no handler attached, nothing happens.
            var rebrowseEventHandler = this.vHpZOfRvRS;
            if (rebrowseEventHandler == null)
            {

                return;
            }

            rebrowseEventHandler();
        }

        public void ReconnecNetwork(ReconnectNetworkEventArgs e)
        {
            // The request is forwarded only while offline; in any other mode it is dropped.
            if (InstanceContainer.ConnectionOptions != UserControls.Dialogs.ConnectionEnum.Offline)
            {
                return;
            }
            OnReconnectNetworkRequested(this, e);
        }

        /// <summary>
        ///   Refresh the whole list of drives.
        /// </summary>
        /// <param name="userFired"> if set to <c>true</c> [user fired]. </param>
        /// <param name="skipFb14Scanning"> if set to <c>true</c> [skip FB14 scanning]. </param>
        public void RefreshConnectedDrives(bool userFired, bool skipFb14Scanning)
        {
            // While canDriveRefreshStart is false, the whole refresh is skipped, before the
            // refreshing event is published.
            if (!this.canDriveRefreshStart)
            {
                logger.Debug("Skipping RaiseDiscoveryCompletedEvent");
                return;
            }

            ((PubSubEvent<EventArgs>)this.eventAggregator.GetEvent<RefreshingConnectedDrivesEvent>()).Publish(EventArgs.Empty);

            logger.Debug($"User fired {userFired}, skipFb14Scanning {skipFb14Scanning}");

            var wasOfflineBefore = false;
            // A refresh started while Offline switches the mode to Connect first, so a refresh
            // brings the application online. wasOfflineBefore is only logged here.
            if (InstanceContainer.ConnectionOptions == Core.UserControls.Dialogs.ConnectionEnum.Offline)
            {
                InstanceContainer.ConnectionOptions = Core.UserControls.Dialogs.ConnectionEnum.Connect;
                wasOfflineBefore = true;
                logger.Debug($"Refresh from Offline to Online {wasOfflineBefore}");
            }

            this.IsDrivesLoaded = false;
            this.Drives.Clear();

            // The refresh runs on the calling thread. A null result is logged as -1 and is still
            // passed on to OnDrivesDiscovered.
            List<IUiDrive> foundDrives = this.driveService.RefreshAllDrives(userFired);

            //  Force another FB14 refresh
            this.fb14DriveService.Clear();

            logger.Debug($"Drive Found {foundDrives?.Count ?? -1}");

            // The discovered drives are handed to OnDrivesDiscovered on the UI thread at Normal
            // priority.
            Core.Utils.ThreadUtil.ExecuteInUiThread(() => this.OnDrivesDiscovered(foundDrives), DispatcherPriority.Normal);
        }


        /// <summary>
        ///   Discover drives, connections and modules available.
        /// </summary>
        /// <param name="userFired"> if set to <c>true</c> [user fired]. </param>
        ///
        public void RefreshConnectedDrives(bool userFired = false)
        {
            // This overload does nothing while a Bluetooth drive is attached. Otherwise it passes
            // skipFb14Scanning as false, a flag that the full overload only logs.
            if (AttachedBluetoothDrive != null)
            {
                return;
            }
            RefreshConnectedDrives(userFired, skipFb14Scanning: false);
        }

        /// <summary>
        /// Refresh the whole list of drives.
        /// </summary>
        public void RefreshConnectedDrivesAfterReBrowse()
        {
            // Unlike RefreshConnectedDrives, this reads the currently connected drives again
            // without clearing Drives, resetting IsDrivesLoaded or changing the connection mode.
            Core.Utils.ThreadUtil.ExecuteInUiThread(() => this.OnDrivesDiscovered(this.driveService.GetAllConnectedDrives()), DispatcherPriority.Normal);
        }

        #endregion Methods
    }
}
