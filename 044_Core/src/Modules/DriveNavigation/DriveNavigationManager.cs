/*
 * Keeps the drive navigation tree, which holds the connected drives and the separate file drives,
 * and adds named navigation items with their action callbacks to each drive. The constructor
 * creates both collections and links each to its own lock so WPF bindings can read them from other
 * threads. Callers add items to every drive, to drives of one type, to one drive found by channel
 * and node, or to the attached Bluetooth drive. Items are built with an icon and a position looked
 * up by item name, with the drive name and item name stored as the two action parameters. Refresh
 * and disconnect listeners are kept in lock-free event fields.
 */
namespace Core.Modules.DriveNavigation
{
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Services;
using Microsoft.Practices.Prism.PubSubEvents;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Data;
using Core.Lib.BaseClass;

    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        /// <summary>
        /// Set once in the constructor and never reassigned.
        /// </summary>
        readonly IDispatcherProxy dispatcherProxy;

        private readonly IDriveService driveService;

        /// <summary>
        /// Guards the Drives reference and is also the lock WPF takes while it reads the Drives
        /// collection.
        /// </summary>
        private readonly object driveLock = new object();

        private readonly IEventAggregator eventAggregator;

        private readonly IFb14DriveService fb14DriveService;

        /// <summary>
        /// Does the same job as driveLock for FileDrives, kept separate so the two collections
        /// never wait on each other.
        /// </summary>
        private readonly object fileDriveLock = new object();

        private readonly IIconService iconService;

        private readonly ICustomLogger logger;
        /// <summary>
        /// Starts true in the constructor and is read through CanDriveRefreshStart.
        /// </summary>
        private bool canDriveRefreshStart;

        private Thread currentLoadDrivesThread;

        private ObservableCollection<IDriveNavigationDrive> drives;

        private ObservableCollection<IDriveNavigationDrive> fileDrives;

        private int initialDriveConnectionInterval;

        private Action initialLoadDrivesAction;

        private bool isDrivesLoaded;

        private EventHandler mConnectedDrivesRefreshedHandler;

        private EventHandler mDisconnectedHandler;

        /// <summary>
        /// Null until a caller sets it, and AddItemToBluetoothDrive does nothing while it is null.
        /// </summary>
        IDriveNavigationDrive attachedBluetoothDrive;

        /// <summary>
        /// Registered actions for connected drives; AddItemToBluetoothDrive reads it to rebuild the
        /// Bluetooth drive's items.
        /// </summary>
        private List<RegisteredDriveAction> registeredDriveActions;

        /// <summary>
        /// 已注册的文件盘Action
        /// </summary>
        private List<RegisteredDriveAction> registeredFileDriveActions;

        public DriveNavigationManager(IDriveService driveService, IIconService iconService, ICustomLogger logger, IFb14DriveService fb14DriveService, IEventAggregator eventAggregator, IDispatcherProxy dispatcherProxy)
        {
            this.driveService = driveService;
            this.iconService = iconService;
            this.logger = logger;
            this.fb14DriveService = fb14DriveService;
            this.eventAggregator = eventAggregator;
            this.dispatcherProxy = dispatcherProxy;
            this.canDriveRefreshStart = true;
            // Each collection must be assigned before EnableCollectionSynchronization below,
            // because that call is handed the collection instance itself.
            this.FileDrives = new ObservableCollection<IDriveNavigationDrive>();
            this.RegisteredFileDriveActions = new List<RegisteredDriveAction>();

            this.Drives = new ObservableCollection<IDriveNavigationDrive>();
            this.RegisteredDriveActions = new List<RegisteredDriveAction>();

            BindingOperations.EnableCollectionSynchronization(this.Drives, this.driveLock);
            BindingOperations.EnableCollectionSynchronization(this.FileDrives, this.fileDriveLock);

            // Runs after both collections and lists exist, so anything it sets up can use them.
            this.InitializeEvent();

            // With no event aggregator the manager still works, but it never hears about Bluetooth
            // devices or backup and restore.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<BluetoothDeviceAddedEvent>().Subscribe(this.OnBluetoothDeviceAdded);
                eventAggregator.GetEvent<BackupOrRestoreInProgressEvent>().Subscribe(this.OnBackupOrRestoreInProgress);
            }
        }

        /// <summary>
        /// 连接成功后，刷新所有已连接的驱动器
        /// </summary>
        public event EventHandler ConnectedDrivesRefreshed
        {
            // Lock-free add: read the current delegate, build the combined one, and publish it
            // only if the field still holds what was read. If another thread changed the field in
            // between, CompareExchange returns that newer value, it differs from the comparand,
            // and the loop tries again from it, so no subscriber is lost.
            add
            {
                var currentEventHandler = this.mConnectedDrivesRefreshedHandler;
                EventHandler sum;
                EventHandler comparandHandler;
                do
                {
                    comparandHandler = currentEventHandler;
                    sum = (EventHandler)Delegate.Combine(comparandHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref this.mConnectedDrivesRefreshedHandler, sum, comparandHandler);
                }
                while (currentEventHandler != comparandHandler);
            }

            // Same compare-and-retry loop as add, using Delegate.Remove, which leaves the list as
            // it was when value is not subscribed.
            remove
            {
                var currentEventHandler = this.mConnectedDrivesRefreshedHandler;
                EventHandler sum;
                EventHandler comparandHandler;
                do
                {
                    comparandHandler = currentEventHandler;
                    sum = (EventHandler)Delegate.Remove(comparandHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref this.mConnectedDrivesRefreshedHandler, sum, comparandHandler);
                }
                while (currentEventHandler != comparandHandler);
            }
        }

        public event EventHandler Disconnected
        {
            // Same compare-and-retry pattern as ConnectedDrivesRefreshed, applied to the
            // disconnect handler.
            add
            {
                EventHandler initialHandler = this.mDisconnectedHandler;
                EventHandler comparand;
                EventHandler sum;
                do
                {
                    comparand = initialHandler;
                    sum = (EventHandler)Delegate.Combine(comparand, value);
                    initialHandler = Interlocked.CompareExchange(ref this.mDisconnectedHandler, sum, comparand);
                }
                while (initialHandler != comparand);
            }

            remove
            {
                var currentEventHandler = this.mDisconnectedHandler;
                EventHandler sum;
                EventHandler comparandHandler;
                do
                {
                    comparandHandler = currentEventHandler;
                    sum = (EventHandler)Delegate.Remove(comparandHandler, value);
                    currentEventHandler = Interlocked.CompareExchange(ref this.mDisconnectedHandler, sum, comparandHandler);
                }
                while (currentEventHandler != comparandHandler);
            }
        }

        public IDriveNavigationDrive AttachedBluetoothDrive
        {
            get => this.attachedBluetoothDrive;
            set { this.attachedBluetoothDrive = value; }
        }

        /// <summary>
        /// 当前是否可以开始进行驱动器刷新操作
        /// </summary>
        public bool CanDriveRefreshStart => this.canDriveRefreshStart;

        public ObservableCollection<IDriveNavigationDrive> Drives
        {
            // The lock only guards reading and swapping the reference; changes to the collection's
            // contents are covered by the synchronization set up in the constructor.
            get
            {
                lock (this.driveLock)
                {
                    return this.drives;
                }
            }

            set
            {
                lock (this.driveLock)
                {
                    this.drives = value;
                }
            }
        }

        public ObservableCollection<IDriveNavigationDrive> FileDrives
        {
            get
            {
                lock (this.fileDriveLock)
                {
                    return this.fileDrives;
                }
            }

            set
            {
                lock (this.fileDriveLock)
                {
                    this.fileDrives = value;
                }
            }
        }

        public bool IsDrivesLoaded
        {
            get => this.isDrivesLoaded;
            private set { this.isDrivesLoaded = value; }
        }

        private List<RegisteredDriveAction> RegisteredDriveActions
        {
            get => this.registeredDriveActions;
            set { this.registeredDriveActions = value; }
        }

        private List<RegisteredDriveAction> RegisteredFileDriveActions
        {
            get => this.registeredFileDriveActions;
            set { this.registeredFileDriveActions = value; }
        }

        public void AddItemAndRegisterActionByDriveType(string driveType, string driveItemName, Action<string, int, int> callback)
        {
            // Loads drives first so the registration below has drives to work on; the all-drives
            // variant below does not do this step.
            if (!this.IsDrivesLoaded)
            {
                this.LoadDrivesFromOpcServer();
            }

            this.RegisterToDriveButtonCallback(driveType, driveItemName, callback);
            // Runs after registration so the new callback is applied to the drive items.
            this.MakeNavigationItemsUseConnections();
        }

        /// <summary>
        /// Uses the item name as its id as well.
        /// </summary>
        public void AddItemAndRegisterActionToAllDrives(string driveItemName, Action<string, int, int> callback)
        {
            this.AddItemAndRegisterActionToAllDrives(driveItemName, driveItemName, callback);
        }

        public void AddItemAndRegisterActionToAllDrives(string driveItemId, string driveItemName, Action<string, int, int> callback)
        {
            this.RegisterToDriveCallback(driveItemId, driveItemName, callback);
            this.MakeNavigationItemsUseConnections();
        }

        public void AddItemToAllDrives(string driveItemName)
        {
            // A null drive list means there is nothing to add to, so the call returns quietly.
            var drives = this.GetDriveList();
            if (drives == null)
            {
                return;
            }

            foreach (var driveNavigationDrive in drives)
            {
                // Exact, case-sensitive name match: a drive that already has this item is logged
                // and skipped, so calling this twice does not create duplicates.
                var driveCollection = driveNavigationDrive.Items.FirstOrDefault(x => x.Name == driveItemName);
                if (driveCollection != null)
                {
                    this.logger.Debug($"AddItemToDrive({driveItemName}):{driveNavigationDrive.Name}");
                    continue;
                }

                this.AddItemToDrive(driveItemName, driveNavigationDrive.Channel, driveNavigationDrive.DriveNode);
            }
        }

        public void AddItemToBluetoothDrive(string driveItemId, string driveItemName, Action<string, int, int, bool> callback)
        {
            if (this.AttachedBluetoothDrive != null)
            {
                // Creates the item list on first use so the Add below cannot hit a null list.
                if (this.AttachedBluetoothDrive.Items == null)
                {
                    AttachedBluetoothDrive.Items = new ObservableCollection<IDriveNavigationDriveItem>();
                }
             
                // Taken before the new item is added and ordered by Position, so the rebuilt list
                // below follows module position and not insertion order.
                var batteryCollection = this.GetDriveActionsToUpdate(this.AttachedBluetoothDrive, this.RegisteredDriveActions).OrderBy(x => x.Position).ToList();

                
                // The new item carries the Bluetooth callback; the loops below copy that callback
                // onto matching registered items.
                AttachedBluetoothDrive.Items.Add(new DriveNavigationDriveItem
                {
                    Name = driveItemName,
                    Parent = this.AttachedBluetoothDrive,
                    Icon = this.iconService.GetDriveItemIconByName(driveItemName),
                    ConnectionTypeIcon = this.iconService.GetDriveItemIconByName(driveItemName),
                    ActionParameter2 = driveItemName,
                    ActionParameter1 = this.AttachedBluetoothDrive.Name,
                    Position = this.iconService.GetModulePosition(driveItemName),
                    BluetoothCallback = callback
                });

                // Matches by name, ignoring case. For example, if Items holds "Battery" with a
                // callback and a registered item is named "battery", that registered item gets the
                // Bluetooth drive as parent, its name and the item's name as parameters, and the
                // item's callback.
                foreach (var navigationDriveItem in batteryCollection)
                {
                    foreach (var driveCollection in AttachedBluetoothDrive.Items)
                    {
                        if (navigationDriveItem.Name.Equals(driveCollection.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            navigationDriveItem.Parent = this.AttachedBluetoothDrive;
                            navigationDriveItem.ActionParameter1 = this.AttachedBluetoothDrive.Name;
                            navigationDriveItem.ActionParameter2 = driveCollection.Name;
                            navigationDriveItem.BluetoothCallback = driveCollection.BluetoothCallback;
                        }
                    }
                }
                // Items is rebuilt from the registered list, so only registered items that got a
                // callback remain, in Position order; an added item with no registered match is
                // not kept.
                this.AttachedBluetoothDrive.Items.Clear();

                foreach (var navigationDriveItem in batteryCollection)
                {
                    if (navigationDriveItem.BluetoothCallback != null)
                    {
                        this.AttachedBluetoothDrive.Items.Add(navigationDriveItem);
                    }
                }
            }
        }

        public void AddItemToDrive(string driveItemName, int channel, int drivenode)
        {
            IDriveNavigationDrive driveItem;
            var name = string.Empty;
            // A lookup that throws is handled the same way as a drive that is not found.
            try
            {
                driveItem = this.GetExistingDrive(channel, drivenode);
            }
            catch
            {
                driveItem = null;
            }

            if (driveItem != null)
            {
                name = driveItem.Name;
            }

            // ActionParameter1 is the drive name and ActionParameter2 the item name; the name
            // stays empty when no drive was found.
            var driveNavigationDriveItem = new DriveNavigationDriveItem
            {
                Name = driveItemName,
                Parent = driveItem,
                Icon = this.iconService.GetDriveItemIconByName(driveItemName),
                ConnectionTypeIcon = this.iconService.GetDriveItemIconByName(driveItemName),
                ActionParameter2 = driveItemName,
                ActionParameter1 = name,
                Position = this.iconService.GetModulePosition(driveItemName)
            };

            // No drive for this channel and node: a warning is logged and nothing is added.
            if (driveItem == null)
            {
                this.logger.Warn(typeof(DriveNavigationManager), $"[{channel}-{drivenode}] Drive Not Exits");

                return;
            }

            driveItem.Items.Add(driveNavigationDriveItem);
        }

        public void AddItemToDriveType(string driveItemName, string driveType)
        {
            var drives = this.GetDrivesByType(driveType);
            // A null or empty list of drives for the type ends the call without adding anything.
            if (drives == null)
            {
                return;
            }

            if (drives.Count <= 0)
            {
                return;
            }

            foreach (var driveNavigationDrive in drives)
            {
                // Each drive is looked up again by its channel and node, so a drive that cannot be
                // found at that point is logged and skipped.
                this.AddItemToDrive(driveItemName, driveNavigationDrive.Channel, driveNavigationDrive.DriveNode);
            }
        }
    }
}
