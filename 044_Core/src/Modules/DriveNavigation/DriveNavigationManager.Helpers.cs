using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Core.Lib.BaseClass;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Utils;

namespace Core.Modules.DriveNavigation
{
    /// <summary>
    /// Members the pieces of the manager call and no piece holds, written from their callers.
    /// </summary>
    public partial class DriveNavigationManager
    {
        private const string FUNCTION_SHORT_NAME_IO_DRIVE_NAVIGATION = nameof(DriveNavigationManager);

        /// <summary>Round-robin index of the drive whose status is requested next.</summary>
        private int roundRobinDriveIndex;

        /// <summary>The re-browse callback registered by RegisterReBrowseNetwork.</summary>
        private Action vHpZOfRvRS;

        /// <summary>Set while re-browse requests are to be ignored.</summary>
        private bool lq6ZZ9Paes;

        private void InitializeEvent()
        {
            // The drive service tells when its disconnect is done; the manager passes it on.
            this.driveService.DisconnectFinished += (sender, e) => this.InvokeDispatcher();
        }

        /// <summary>Raises Disconnected to the manager's subscribers.</summary>
        private void InvokeDispatcher()
        {
            this.mDisconnectedHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>A Bluetooth drive announced by the drive service becomes the attached drive.</summary>
        private void OnBluetoothDeviceAdded(DriveNotificationEventArgs e)
        {
            if (e == null || !e.IsBluetoothDrive)
            {
                return;
            }

            var deviceDrive = this.driveService.GetOpcDrive(e.Channel, e.Node);
            if (deviceDrive == null)
            {
                return;
            }

            this.AttachedBluetoothDrive = this.ConvertBluetoothDriveToDriveNavigationDrive(deviceDrive);
        }

        /// <summary>
        /// Rebuilds the drive list from the drives a refresh found, puts the registered actions on
        /// them and tells the subscribers.
        /// </summary>
        private void OnDrivesDiscovered(List<IUiDrive> foundDrives)
        {
            this.LoadAndCreateAllDrives(foundDrives);
            this.IsDrivesLoaded = foundDrives != null && foundDrives.Count > 0;
            this.MakeNavigationItemsUseConnections();
            this.mConnectedDrivesRefreshedHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The drive status thread started by LoadDrivesFromOpcServer: requests the status of one
        /// drive after the other until the application closes.
        /// </summary>
        private void _DequeuingThreadEntryFunction(object state)
        {
            while (!InstanceContainer.IsClosing)
            {
                try
                {
                    this.UpdatedNextDriveStatus();
                }
                catch (Exception ex)
                {
                    this.logger.Error(typeof(DriveNavigationManager), ex.Message);
                }

                System.Threading.Thread.Sleep(this.initialDriveConnectionInterval > 0 ? this.initialDriveConnectionInterval : 1000);
            }
        }
    }
}
