/*
 * Keeps the manager's list of connected drives and their navigation items in step with scan
 * results and registered drive actions. Scan results enter through UpdateConnectedDrives, which on
 * the UI thread merges found drives, drops disconnected ones, and either makes the first drive
 * active or switches to offline mode, then raises ConnectedDrivesRefreshed. Navigation items are
 * rebuilt from entries in _registeredDriveActions, and GetStaticDriveActions and
 * RemoveConnectedDriveItems remove entries from that list. Lookups by type, channel and drive node
 * take the first matching drive.
 */
using Core.Events;
using Core.Lib.Interface;
using Core.Lib.Properties;
using Core.Properties;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Lib.BaseClass;

namespace Core.Modules.DriveNavigation
{
    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        public void RemoveConnectedDrive(string type, int channel, int drivenode, Action<string, int, int> removeCallback)
        {
            Action<string, int, int> removeDrive = (s, c, n) =>
            {
                try
                {
                    // The callback runs before the drive leaves the list. If it throws
                    // AbortRemovingDriveNavigationItemException, the removal is cancelled quietly
                    // and the drive stays. Any other exception reaches the caller.
                    removeCallback?.Invoke(s, c, n);

                    RemoveConnectedDriveFromList(s, c, n);
                }
                catch (AbortRemovingDriveNavigationItemException)
                {
                }
            };

            removeDrive(type, channel, drivenode);
        }

        /// <summary>
        /// Returns true only when something was added. It returns false when no drive matches
        /// driveName, when the named item already exists, or when no registered action carries that
        /// item id.
        /// </summary>
        public bool AddConnectedDrive(string driveName, string driveItemName)
        {
            IDriveNavigationDrive connectedDrive = null;

            // A drive is matched through its ActionParameter1 cast to a string, not through its
            // Name. Every entry in ConnectedDrives must therefore implement
            // IDriveNavigationDriveItem, or the cast throws.
            connectedDrive = (from d in ConnectedDrives
                              where (string)((IDriveNavigationDriveItem)d).ActionParameter1 == driveName
                              select d).FirstOrDefault<IDriveNavigationDrive>();

            if (connectedDrive != null)
            {
                // With an item name, one navigation item is added to the existing drive. Without
                // one, the drive itself is added again from its own name and device.
                if (driveItemName != null)
                {
                    if ((from d in connectedDrive.Items
                         where d.Name == driveItemName
                         select d).FirstOrDefault() == null)
                    {
                        // The item can only be rebuilt from a registered action whose DriveItemId
                        // equals the requested item name. The first such action is used.
                        RegisteredDriveAction registeredDriveAction = (from x in _registeredDriveActions
                                                                       where x.DriveItemId == driveItemName
                                                                       select x).FirstOrDefault();

                        if (registeredDriveAction != null)
                        {
                            IDriveNavigationDriveItem tooltipItem = (IDriveNavigationDriveItem)connectedDrive.Items.FirstOrDefault(
                                                                        new Func<IDriveNavigationDriveItem, bool>(
                                                                            x => x.Name == registeredDriveAction.DriveItemId));

                            object tooltip = tooltipItem?.Tooltip;
                            AddDriveNavigationDriveItem(registeredDriveAction.DriveName, registeredDriveAction.DriveActionName, 8, registeredDriveAction.ButtonTooltip, registeredDriveAction.Action, connectedDrive, registeredDriveAction.IsEnabled, tooltip);

                            return true;
                        }
                    }
                }
                else
                {
                    AddDriveNavigationDrive(connectedDrive.Name, 0, 0, 8, null, connectedDrive.Device);
                    return true;
                }

            }
            return false;
        }

        public void ChangeActiveDrive(int channel, int drivenode)
        {
            try
            {
                // Channel and DriveNode are cast to int before comparing. The first drive matching
                // both is activated.
                IDriveNavigationDrive activeDrive = (from d in _connectedDrives where ((int)d.Channel == channel && (int)d.DriveNode == drivenode) select d).FirstOrDefault();

                if (activeDrive != null)
                {
                    ActivateDrive(activeDrive);
                }
                else
                {
                    Logger.Critical($"DriveNavigation - ChangeActiveDriveNM - Active Drive is null");
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so callers never see an exception from this
                // method.
                Logger.Error($"DriveNavigation - ChangeActiveDriveNM - exception - {e.Message}");
            }
        }

        /// <summary>
        /// Returns the IamClass of the first connected drive of the given type. If no drive has
        /// that type, it logs and returns null, so callers must handle null.
        /// </summary>
        public string GetIamClassForDriveType(string driveType)
        {
            IDriveNavigationDrive drive = (from d in _connectedDrives where d.Type.Equals(driveType) select d).FirstOrDefault();

            if (drive != null)
            {
                return drive.IamClass;
            }
            else
            {
                Logger.Critical($"DriveNavigation - GetIamClassForDriveType({driveType}) as NAME");
                return null;
            }
        }

        #region UpdateConnectedDrives - Helper Functions
        private void UpdateConnectedDrives(List<IUiDrive> foundDrives, bool wasOfflineBefore, bool skipFb14Scanning)
        {
            const string functionName = nameof(UpdateConnectedDrives);

            System.Windows.Application.Current.RunOnUiThread(
                () =>
                {
                    // Found drives are merged before disconnected ones are removed, and the count
                    // below is read only after both steps.
                    AddOrUpdateFoundDrives(foundDrives);
                    RemoveDisconnectedDrives();

                    ObservableCollection<IDriveNavigationDrive> drives = GetConnectedDrives();

                    if (drives != null && drives.Count > 0)
                    {
                        Logger.Debug($"{functionName} - found {drives.Count} connected drives, changing active drive");
                        // The first drive in the refreshed list becomes the active drive.
                        DriveService.ChangeActiveDrive(drives[0].Channel, drives[0].DriveNode);

                        if (wasOfflineBefore)
                        {
                            InstanceContainer.MonitorModuleInstance.SetOnlineMode();
                        }

                        IsDrivesLoaded = true;
                    }
                    else if (!Core.Properties.Settings.Default.BluetoothConnection)
                    {
                        // This branch runs only when Bluetooth is off. With Bluetooth on and no
                        // drives, IsDrivesLoaded and the connection mode are left unchanged.
                        Logger.Debug($"{functionName} - No connected drives found");

                        // The active drive is reset only when DriveService is the concrete
                        // Core.Services.DriveService.
                        Core.Services.DriveService driveService = DriveService as Core.Services.DriveService;
                        if (driveService != null)
                            driveService.ResetActiveDrive();

                        InstanceContainer.ConnectionOptions = ConnectionEnum.Offline;

                        if (!wasOfflineBefore)
                        {
                            InstanceContainer.MonitorModuleInstance.SetOfflineMode();
                        }

                        // Unless the caller asks to skip it, the service disconnects and the Fb14
                        // service is reinitialized. Wait() holds this UI-thread callback until
                        // initialization completes.
                        if (!skipFb14Scanning)
                        {
                            DriveService.Disconnect();
                            ((IFb14DriveService)BaseDriveService).Initialize().Wait();
                        }

                        IsDrivesLoaded = false;
                    }

                    // Reached in every branch, so the monitor is told about the reconnect and the
                    // event fires even when zero drives were found.
                    InstanceContainer.MonitorModuleInstance.DrivesReconnected();

                    Logger.Debug($"{functionName} - raising ConnectedDrivesRefreshed with {(drives != null ? drives.Count : 0)} drives");

                    // Copying the event to a local avoids a null call if the last handler
                    // unsubscribes between the check and the invoke.
                    EventHandler eventToRaise = ConnectedDrivesRefreshed;
                    if (eventToRaise != null)
                        eventToRaise(this, new ConnectedDrivesRefreshedEventArgs(drives != null ? drives.Count : 0));
                });
        }
        #endregion

        public List<IDriveAction> GetStaticDriveActions(IDriveNavigationDrive drive)
        {
            List<IDriveAction> driveActions = new List<IDriveAction>();

            if (drive != null)
            {
                // The query is lazy over _registeredDriveActions. ToList below materializes it
                // first, so the removal loop does not modify the list while it is still being
                // enumerated.
                var query = (from x in _registeredDriveActions
                             select x.DriveAction).Where(x => x.DriveName.Equals(drive.Type));

                if (query.Any())
                {
                    driveActions = query.ToList();

                    if (driveActions != null && driveActions.Count > 0)
                    {
                        foreach (IDriveAction driveAction in driveActions)
                        {
                            // Removal builds a new RegisteredDriveAction with null tooltip and
                            // action. Whether anything is removed depends on how
                            // RegisteredDriveAction defines equality. Matching actions are thus
                            // handed out once and drop out of the registry.
                            _registeredDriveActions.Remove(new RegisteredDriveAction(drive.Type, driveAction.DriveItemName, driveAction, null, null));
                        }
                    }
                }
            }

            // The actions found for the drive's type are returned; an empty list when none were found.
            return driveActions;
        }

        /// <summary>
        /// Removes the named items from the first drive of the given type, and removes their
        /// registered actions. The drive lookup runs on the calling thread; the removals run on the
        /// UI thread.
        /// </summary>
        public void RemoveConnectedDriveItems(string type, List<IDriveNavigationDriveItem> driveItemsToRemove, List<IDriveAction> driveActions, Action<IDriveNavigationDriveItem> removeCallback)
        {
            // When no drive has this type, drive is null and the lookups on drive.Items below
            // are skipped.
            IDriveNavigationDrive drive = (from d in ConnectedDrives where d.Type.Equals(type) select d).FirstOrDefault();

            System.Windows.Application.Current.RunOnUiThread(
                () =>
                {
                    foreach (IDriveNavigationDriveItem child in driveItemsToRemove)
                    {
                        if (child != null && drive != null)
                        {
                            IDriveNavigationDriveItem childInList =
                                (from y in drive.Items where y.Name == child.Name select y).FirstOrDefault();

                            if (childInList != null)
                            {
                                // The callback sees each item while it is still in drive.Items.
                                // Only items found by name in the drive are passed to it.
                                removeCallback?.Invoke(childInList);
                                drive.Items.Remove(childInList);
                            }
                        }

                        // The registered actions are matched against each child's name, so a null
                        // child matches none of them.
                        foreach (IDriveAction item in driveActions)
                        {
                            // An entry is removed only when both its item id and its action match.
                            // At most one entry is removed per child and action pair.
                            RegisteredDriveAction registeredDriveAction =
                                (from y in _registeredDriveActions where child != null && y.DriveItemId == child.Name && y.DriveAction.Equals(item) select y).FirstOrDefault();

                            if (registeredDriveAction != null)
                                _registeredDriveActions.Remove(registeredDriveAction);
                        }
                    }
                });
        }

        /// <summary>
        /// Same removal without a callback; the null callback is skipped through the
        /// null-conditional invoke.
        /// </summary>
        public void RemoveConnectedDriveItems(string type, List<IDriveNavigationDriveItem> driveItemsToRemove, List<IDriveAction> driveActions)
        {
            RemoveConnectedDriveItems(type, driveItemsToRemove, driveActions, null);
        }
    }
}
