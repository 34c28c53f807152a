/*
 * Switches the active drive in the drive service, rotates status polling across the known drives
 * and rebuilds each drive's navigation menu items from registered actions. Drive lists are read
 * through GetDriveList, which copies the shared drives collection under driveLock, so callers
 * iterate a snapshot while the shared list can change. UpdatedNextDriveStatus keeps
 * roundRobinDriveIndex between calls: each call handles one slot and stops the drive in the slot
 * before it unless that drive is active. Menu items come from RegisteredDriveActions or
 * RegisteredFileDriveActions depending on the drive's fault code. A drive that shares the
 * Bluetooth drive's serial number has its items cross-linked with the Bluetooth drive's items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Threading;
using Core.Events;
using Core.Lib;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Utils;
using Core.UserControls.Dialogs;
using Core.Lib.BaseClass;

namespace Core.Modules.DriveNavigation
{
    public partial class DriveNavigationManager : NotifyPropertyBase, IDriveNavigationRegisterCallback, IDriveNavigationManager
    {
        #region Methods
        #region Public Methods

        /// <summary>
        /// Register a callback with the drive service.
        /// </summary>
        public void RegisterReBrowseNetwork(Action callback)
        {
            // OnReconnectNetworkRequested later invokes this stored callback on the UI thread; a
            // second registration replaces the first.
            vHpZOfRvRS = callback;
        }

        /// <summary>
        /// Change drive
        /// </summary>
        public bool RequestDriveChange(IDriveNavigationDrive drive)
        {
            // The result tells the caller whether the requested drive is or has become the active
            // one, except that a remote active drive that already matches the request gives false.
            var activeDrive = driveService.GetActiveDrive();
            // With no active drive, the requested drive is activated directly and its
            // active-reference polling is turned on; the checks below then compare against this
            // new active drive.
            if (activeDrive == null)
            {
                driveService.ChangeActiveDrive(drive.Channel, drive.DriveNode);
                activeDrive = driveService.GetActiveDrive();
                if (activeDrive != null)
                {
                    activeDrive.PollActiveReference(true);
                }
            }

            // False when the service still reports no active drive after the attempt.
            if (activeDrive == null)
            {
                return false;
            }

            // A drive that is not local can always be switched away from: requesting the same
            // channel and node returns false, and any other drive is activated and returns true.
            if (!activeDrive.IsLocal)
            {
                if (activeDrive.Channel == drive.Channel && activeDrive.DriveNode == drive.DriveNode)
                {
                    return false;
                }

                driveService.ChangeActiveDrive(drive.Channel, drive.DriveNode);
                return true;
            }

            // A local drive that is connected and has no fault code can also be switched away
            // from; requesting the same drive returns true without calling the service.
            if (activeDrive.IsConnected && string.IsNullOrEmpty(activeDrive.FaultCode))
            {
                if (activeDrive.Channel == drive.Channel && activeDrive.DriveNode == drive.DriveNode)
                {
                    return true;
                }

                driveService.ChangeActiveDrive(drive.Channel, drive.DriveNode);
                return true;
            }

            // A local drive that is disconnected or faulted stays active, and the result only
            // reports whether the request named it; for example, active 1/3 and requested 1/4
            // gives false with no switch.
            if (activeDrive.Channel != drive.Channel)
            {
                return false;
            }

            return activeDrive.DriveNode == drive.DriveNode;
        }

        /// <summary>
        /// When a Bluetooth drive is connected and activated, this method can be used to disconnect all other drives currently connected. 
        /// </summary>
        public void SetRemoteModeOnBluetoothDrive()
        {
            // No dialog is shown unless an attached Bluetooth drive exists, is connected and is
            // local.
            if (driveService.AttachedBluetoothDrive == null)
                return;

            if (!driveService.AttachedBluetoothDrive.IsConnected || !driveService.AttachedBluetoothDrive.IsLocal)
                return;

            // The dialog is seeded with the Bluetooth drive as its only local drive.
            var dialog = new DisconnectAllLocalDrivesDialog
            {
                LocalDrives = new List<IUiDrive>
                {
                    driveService.AttachedBluetoothDrive
                }
            };

            List<IUiDrive> drives;
            // The using block disposes the dialog whether or not the user confirms; a false
            // ShowDialog leaves every drive untouched.
            using (dialog)
            {
                if (dialog.ShowDialog())
                {
                    drives = dialog.GetDisconnectableDrives();
                    if (drives.Count > 0)
                    {
                        // Each selected drive is looked up as an OPC drive by channel and node and
                        // set to non-local control; a lookup that yields null is skipped by the
                        // null-conditional call.
                        drives.ForEach(uiDrive => driveService.GetOpcDrive(uiDrive.Channel, uiDrive.DriveNode)?.SetLocalControl(false));
                    }
                }
            }
        }

        public void SubscribeToBluetoothEvents(Action<object, EventArgs> authenticationFailureEvent,
            Action<object, Lib.Interface.BluetoothDeviceAuthenticationStartsEventArgs> authenticationStartedEvent,
            Action<object, Lib.Interface.BluetoothDeviceAuthenticationEndsEventArgs> authenticationEndedEvent)
        {
            // Passes null for the service's two remaining handler parameters.
            driveService.SubscribeToBluetoothEvents(authenticationFailureEvent, authenticationStartedEvent,
                authenticationEndedEvent, null, null);
        }


        public void UpdateActiveDrive(int channel, int drivenode)
        {
            // Unlike RequestDriveChange, this calls the service without checking the current
            // active drive's state.
            driveService.ChangeActiveDrive(channel, drivenode);
        }

        /// <summary>
        /// Update the next drive status
        /// </summary>
        public void UpdatedNextDriveStatus()
        {
            // Each call handles the snapshot slot at roundRobinDriveIndex and then advances the
            // index, wrapping to zero at the count; a null or empty list returns with the index
            // unchanged.
            var driveListSafe = GetDriveList();
            if (driveListSafe == null || driveListSafe.Count <= 0) return;

            IDeviceDrive currentDeviceDrive = null;
            IDeviceDrive previousDeviceDrive = null;
            int channel;
            int driveNode;

            try
            {
                // roundRobinDriveIndex is a round-robin index into a snapshot of the list. The list can
                // shrink between calls, so the index may be past the end here.
                channel = driveListSafe.ElementAt(roundRobinDriveIndex).Channel;
                driveNode = driveListSafe.ElementAt(roundRobinDriveIndex).DriveNode;
            }
            catch (System.Exception ex)
            {
                // An index past the end makes ElementAt throw ArgumentOutOfRangeException; the
                // index is reset to zero so the next call starts at the first drive, and this call
                // does nothing else. Other exception types also end the call, with the index left
                // unchanged.
                if (ex.GetType().Equals(typeof(System.ArgumentOutOfRangeException)))
                {
                    logger.Error("The drive status index is past the end of the drive list.");
                    if (roundRobinDriveIndex >= driveListSafe.Count)
                    {
                        roundRobinDriveIndex = 0;
                    }
                }
                else if (ex.GetType().Equals(typeof(System.ArgumentNullException)))
                {
                    if (roundRobinDriveIndex >= driveListSafe.Count)
                    {
                        roundRobinDriveIndex = 0;
                    }
                }
                return;
            }

            var activeDrive = driveService.GetActiveDrive();
            // Without an active drive the index is not advanced, so the same slot is tried again
            // on the next call.
            if (activeDrive == null) return;

            // When the slot holds the active drive, its polling is switched on and the index
            // advances; this method does not stop the active drive in this branch.
            if (activeDrive.Channel == channel && activeDrive.DriveNode == driveNode)
            {
                activeDrive.PollActiveReference(true);
                roundRobinDriveIndex++;
                if (roundRobinDriveIndex >= driveListSafe.Count)
                {
                    roundRobinDriveIndex = 0;
                }
                return;
            }

            currentDeviceDrive = driveService.GetOpcDrive(channel, driveNode);
            // No OPC drive for this slot means a return without advancing, so later calls stay on
            // this slot.
            if (currentDeviceDrive == null) return;

            // A non-active drive alternates each time its slot comes round: one visit stops it and
            // turns its polling off, the next starts it updating.
            if (currentDeviceDrive.IsUpdating)
            {
                currentDeviceDrive.PollActiveReference(false);
                currentDeviceDrive.StopUpdating();
            }
            else
            {
                currentDeviceDrive.StartUpdating();
            }

            // The previous slot wraps backwards: index 0 with 3 drives gives slot 2. With an
            // unchanged list, this is the drive handled on the previous call.
            var previousIndex = roundRobinDriveIndex != 0 ? roundRobinDriveIndex - 1 : driveListSafe.Count - 1;
            channel = driveListSafe.ElementAt(previousIndex).Channel;
            driveNode = driveListSafe.ElementAt(previousIndex).DriveNode;
            previousDeviceDrive = driveService.GetOpcDrive(channel, driveNode);

            // The active drive is read again after the slot's update calls, before the previous
            // drive is compared with it.
            activeDrive = driveService.GetActiveDrive();
            // The previous drive is stopped and its polling turned off only when it is not the
            // active drive.
            if ((activeDrive.Channel != channel || activeDrive.DriveNode != driveNode) && previousDeviceDrive != null)
            {
                previousDeviceDrive.StopUpdating();
                previousDeviceDrive.PollActiveReference(false);
            }

            // With 3 drives, index 2 wraps to 0.
            roundRobinDriveIndex++;
            if (roundRobinDriveIndex >= driveListSafe.Count)
            {
                roundRobinDriveIndex = 0;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Whenever the Navigation Bar menus are changed
        /// This would fire and regenerate the menu.
        /// </summary>
        private void MakeNavigationItemsUseConnections()
        {
            // The snapshot holds the same drive objects as the shared list, so clearing and
            // refilling Items changes the live drives.
            var driveListSafe = GetDriveList();
            if (driveListSafe != null && driveListSafe.Count > 0)
            {
                using (var drivelistSafe = driveListSafe.GetEnumerator())
                {
                    while (drivelistSafe.MoveNext())
                    {
                        var drive = drivelistSafe.Current;
                        drive.Items.Clear();

                        //Prepare to merge the items;
                        List<IDriveNavigationDriveItem> itemsToMerged = new List<IDriveNavigationDriveItem>();

                        // A null Drive gives a null fault code, which counts as fault-free here;
                        // fault-free drives take RegisteredDriveActions and faulted ones
                        // RegisteredFileDriveActions, both sorted by ascending Position.
                        if (string.IsNullOrEmpty(drive.Drive?.FaultCode))
                        {
                            itemsToMerged = GetDriveActionsToUpdate(drive, RegisteredDriveActions).OrderBy(x => x.Position).ToList();
                        }
                        else
                        {
                            itemsToMerged = GetDriveActionsToUpdate(drive, RegisteredFileDriveActions).OrderBy(x => x.Position).ToList();
                        }

                        // The serials are compared to find the drive that is also the attached
                        // Bluetooth drive.
                        var serialNumber = drive.Drive.GetDeviceInfo(DevInfoCode.SERIAL)?.ValueString;
                        var bluetoothSerialNumber = AttachedBluetoothDrive?.Drive?.GetDeviceInfo(DevInfoCode.SERIAL)?.ValueString;

                        if (serialNumber == bluetoothSerialNumber)
                        {
                            IDriveNavigationDriveItem btBluetoothCallbackitem;
                            foreach (var child in itemsToMerged)
                            {
                                // Only items whose Position also exists among the Bluetooth
                                // drive's items are added. Callbacks go both ways: the item takes
                                // the Bluetooth item's BluetoothCallback and the Bluetooth item
                                // takes this item's Callback.
                                btBluetoothCallbackitem = AttachedBluetoothDrive.Items.FirstOrDefault(item => item.Position == child.Position);
                                if (btBluetoothCallbackitem == null)
                                {
                                    continue;
                                }
                                child.BluetoothCallback = btBluetoothCallbackitem.BluetoothCallback;
                                drive.Items.Add(child);
                                btBluetoothCallbackitem.Callback = child.Callback;
                            }
                            // The matched drive skips the plain add below, so its unmatched items
                            // are dropped.
                            continue;
                        }

                        itemsToMerged.ForEach(child => drive.Items.Add(child));
                    }
                }
            }
        }

        private void OnBackupOrRestoreInProgress(BackupOrRestoreInProgressEventArgs e)
        {
            // Refresh may start only while no backup or restore is running.
            canDriveRefreshStart = e.IsInProgress ? false : true;
        }

        private ObservableCollection<IDriveNavigationDrive> GetDriveList()
        {
            // The copy is made under driveLock so callers can enumerate without holding the lock;
            // null is returned when drives itself is null, and callers check for it.
            lock (driveLock)
            {
                return drives != null
                ? new ObservableCollection<IDriveNavigationDrive>(drives)
                : null;
            }
        }

        private IDriveNavigationDrive GetExistingDrive(int channel, int drivenode)
        {
            var driveListSafe = GetDriveList();
            if (driveListSafe == null)
            {
                return null;
            }

            // SingleOrDefault returns null when no drive matches and throws
            // InvalidOperationException if two drives share a channel and node.
            return driveListSafe.Where(driveList => driveList.Channel == channel
                                                                && driveList.DriveNode == drivenode).SingleOrDefault();
        }

        /// <summary>
        /// Get the drive by type of drives.
        /// </summary>
        private List<IDriveNavigationDrive> GetDrivesByType(string driveType)
        {
            var driveListSafe = GetDriveList();
            if (driveListSafe == null) return new List<IDriveNavigationDrive>();

            // Types are matched ordinally and case-sensitively; a null snapshot gives an empty
            // list rather than null.
            return driveListSafe.Where(drive => drive.Type.Equals(driveType, StringComparison.Ordinal)).ToList();
        }

        private IDriveNavigationDriveItem GetExistingDriveNavigationDriveItem(IDriveNavigationDrive drive, string itemName)
        {
            // Throws if two items on the drive share the name; null when none matches.
            return drive.Items.Where(item => item.Name == itemName).SingleOrDefault();
        }

        private List<IDriveNavigationDriveItem> GetDriveActionsToUpdate(IDriveNavigationDrive drive, List<RegisteredDriveAction> recordsToMerge)
        {
            // New items are built without touching drive.Items; the caller decides where they go.
            var itemsToMerged = new List<IDriveNavigationDriveItem>();

            if (recordsToMerge == null)
            {
                return itemsToMerged;
            }

            recordsToMerge.ForEach(registeredDriveAction =>
            {
                // Actions registered to all drives are added once per name, only for
                // DriveNavigationDrive instances whose module the icon service reports visible,
                // and use GeneralCallback.
                if (registeredDriveAction.IsRegisteredToAllDrives)
                {
                    if (itemsToMerged.FirstOrDefault(item => item.Name == registeredDriveAction.DriveItemName) == null)
                    {
                        if (drive is DriveNavigationDrive)
                        {
                            if (iconService.IsModuleVisible(((DriveNavigationDrive)drive).Drive, registeredDriveAction.DriveItemId) == true)
                            {
                                itemsToMerged.Add(new DriveNavigationDriveItem
                                {
                                    Name = registeredDriveAction.DriveItemName,
                                    Callback = registeredDriveAction.GeneralCallback,
                                    Parent = drive,
                                    Icon = iconService.GetDriveItemIconByName(registeredDriveAction.DriveItemId),
                                    ConnectionTypeIcon = iconService.GetDriveItemIconByName(registeredDriveAction.DriveItemId),
                                    Position = iconService.GetModulePosition(registeredDriveAction.DriveItemId)
                                });
                            }
                        }

                        // Returning from the lambda only moves ForEach on to the next registered
                        // action.
                        return;
                    }
                }
                else
                {
                    // Other actions use the first per-type entry whose DriveName equals the
                    // drive's Type. No duplicate-name check is made here, so a name added by an
                    // all-drives action can appear twice.
                    var driveToMerge = registeredDriveAction.DrivesToRegister.FirstOrDefault(driveRegistredList => driveRegistredList.DriveName == drive.Type);
                    if (driveToMerge != null)
                    {
                        itemsToMerged.Add(new DriveNavigationDriveItem
                        {
                            Name = registeredDriveAction.DriveItemName,
                            Callback = driveToMerge.Callback,
                            Parent = drive,
                            Icon = iconService.GetDriveItemIconByName(registeredDriveAction.DriveItemId),
                            ConnectionTypeIcon = iconService.GetDriveItemIconByName(registeredDriveAction.DriveItemId),
                            Position = iconService.GetModulePosition(registeredDriveAction.DriveItemId)
                        });
                    }
                }
            });
            return itemsToMerged;
        }
        #endregion
        #endregion

        #region Event handlers
        private void OnReconnectNetworkRequested(object sender, ReconnectNetworkEventArgs e)
        {
            // Requests are ignored when lq6ZZ9Paes is true or the arguments are null; otherwise
            // the callback stored by RegisterReBrowseNetwork runs through
            // ThreadUtil.ExecuteInUiThreadSynchronous at Normal priority.
            if (lq6ZZ9Paes || e == null)
            {
                return;
            }

            ThreadUtil.ExecuteInUiThreadSynchronous(() => vHpZOfRvRS(), DispatcherPriority.Normal);
        }
        #endregion
    }
}
