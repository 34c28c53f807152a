using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Modules.DriveNavigation;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;

namespace FirmwareManager.Common.Providers
{
    /// <summary>
    /// Provider for finding USB connections.
    /// </summary>
    internal class FB14DriveExplorer : SerialDrivesExplorer, IFB14DriveExplorer, IDisposable
    {
        /// <summary>
        /// Set once disposal has run, so a second Dispose call returns early and does not detach or
        /// dispose anything twice.
        /// </summary>
        private bool disposed = false;
        private IConnectionManagementTimeouts connectionManagementTimeouts;
        /// <summary>
        /// Signalled only by the Disconnected event handler; being auto-reset, each successful wait
        /// consumes the signal, so every Disconnect call needs a fresh event.
        /// </summary>
        private AutoResetEvent manualResetEvent;

        /// <summary>
        /// Property for the drive navigation manager.
        /// </summary>
        private IDriveNavigationManager driveNavigationManager;

        /// <summary>
        /// Find FB14 drives using already connected drive.
        /// </summary>
        public async Task<SerialPortDevice> DiscoverDriveWithFB14ActiveAsync()
        {
            // Every failure path returns SerialPortDevice.Empty instead of throwing, so callers
            // check for Empty rather than catching.
            try
            {
                // Show progress and disconnect from drive
                var result = await ActionWithProgressProvider.ShowProgress(
                                   w => Disconnect(),
                                   LocalizationProvider.GetTranslation("LPSW0023"),
                                   LocalizationProvider.GetTranslation("LPSW0023"),
                                   false,
                                   false,
                                   false,
                                   false
                               );

                // Return empty port if disconnection has failed
                if (!result)
                {
                    // Scanning is skipped when the drive did not report disconnection within the
                    // timeout, because the port may still be held.
                    return SerialPortDevice.Empty;
                }

                // Start scanning devices with outside progress bar
                return await this.ActionWithProgressProvider.ProgressWithCancellation(
                             ScanFirstDevice,
                             this.LocalizationProvider.GetTranslation("LPSW0024"),
                             this.LocalizationProvider.GetTranslation("LPSW0025"),
                             false,
                             false,
                             false
                         );
            }
            catch (TaskCanceledException)
            {
                // A cancelled scan is treated as no drive found and is not logged as an error.
                return SerialPortDevice.Empty;
            }
            catch (Exception ex)
            {
                Logger.Error(ex.ToString());
                return SerialPortDevice.Empty;
            }
        }

        /// <summary>
        /// Perform scanning of FB14 USB drives.
        /// </summary>
        /// <param name="scanner">FB14 drives scanner.</param>
        /// <param name="ports">Ports available for scanning.</param>
        /// <param name="token">Input cancellation token.</param>
        /// <returns>Found FB14 drives.</returns>
        protected override async Task<List<SerialPortDevice>> ScanDevices(ISerialPortDeviceScanner scanner, List<ComPort> ports, CancellationToken token)
        {
            // A missing scanner or port list yields an empty result instead of an exception.
            return (scanner == null || ports == null) ? new List<SerialPortDevice>() : await scanner.ScanForFb14(ports, token);
        }

        #region Dispose

        /// <summary>
        /// Dispose connection manager.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Disconnect from currently connected drive.
        /// </summary>
        protected internal bool Disconnect()
        {
            try
            {
                // The disconnect request is issued first; completion is only known once the
                // Disconnected event sets the wait handle below.
                this.driveNavigationManager.Disconnect();
                // Blocks the calling thread for up to DisconnectionTimeout; returns false on
                // timeout even if the event arrives later, which would leave the handle set for
                // the next call.
                if (manualResetEvent.WaitOne(connectionManagementTimeouts.DisconnectionTimeout))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the navigation manager or a disposed wait handle are logged and
                // reported as a failed disconnect.
                this.Logger.Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Dispose connection manager.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                if (this.driveNavigationManager != null)
                {
                    // Unsubscribing before clearing the reference stops a late Disconnected event
                    // from calling Set on a disposed handle.
                    this.driveNavigationManager.Disconnected -= this.DriveNavigationManager_Disconnected;
                    this.driveNavigationManager = null;
                }
                if (this.manualResetEvent != null)
                {
                    this.manualResetEvent.Dispose();
                    this.manualResetEvent = null;
                }
                // The flag is only set when disposing is true, so a call with false leaves the
                // object eligible for a later full dispose.
                disposed = true;
                this.connectionManagementTimeouts = null;
            }
        }

        /// <summary>
        /// Drive manager disconnected.
        /// </summary>
        /// <param name="sender">Sender of the disconnect event.</param>
        /// <param name="e">Event arguments.</param>
        private void DriveNavigationManager_Disconnected(object sender, EventArgs e)
        {
            this.manualResetEvent.Set();
        }
        #endregion
    }
}
