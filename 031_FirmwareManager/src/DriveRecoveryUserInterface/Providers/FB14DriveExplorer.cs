using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.Modules.DriveNavigation;
using Core.Utils.Interfaces;
using FirmwareManager.Common.Providers;
using Unity;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    /// <summary>
    /// Represents a FB14DriveExplorer.
    /// </summary>
    internal class FB14DriveExplorer : IFB14DriveExplorer, IDisposable
    {
        /// <summary>
        /// The action with progress provider.
        /// </summary>
        private IActionWithProgressProvider actionWithProgressProvider;

        /// <summary>
        /// The connection management timeouts.
        /// </summary>
        private IConnectionManagementTimeouts connectionManagementTimeouts;

        /// <summary>
        /// The container.
        /// </summary>
        private readonly IUnityContainer container;

        /// <summary>
        /// The Driver disconnected event.
        /// </summary>
        private AutoResetEvent driverDisconnectedEvent;

        /// <summary>
        /// The disposed value.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The driver navigation manager.
        /// </summary>
        private IDriveNavigationManager driveNavigationManager;

        /// <summary>
        /// The localization provider.
        /// </summary>
        private LocalizationProvider localizationProvider;

        /// <summary>
        /// The custom logger.
        /// </summary>
        private ICustomLogger logger;

        /// <summary>
        /// The serial port provider.
        /// </summary>
        private ISerialPortProvider serialPortProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="FB14DriveExplorer"/> class.
        /// </summary>
        /// <param name="connectionManagementTimeouts">The <see cref="IConnectionManagementTimeouts"/>.</param>
        /// <param name="driveNavigationManager">The <see cref="IDriveNavigationManager"/>.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="localizationProvider">The <see cref="LocalizationProvider"/>.</param>
        /// <param name="serialPortProvider">The <see cref="ISerialPortProvider"/>.</param>
        /// <param name="container">The container.</param>
        /// <param name="actionWithProgressProvider">The <see cref="IActionWithProgressProvider"/>.</param>
        public FB14DriveExplorer(
            IConnectionManagementTimeouts connectionManagementTimeouts, 
            IDriveNavigationManager driveNavigationManager, 
            ICustomLogger logger, 
            LocalizationProvider localizationProvider, 
            ISerialPortProvider serialPortProvider, 
            IUnityContainer container, 
            IActionWithProgressProvider actionWithProgressProvider)
        {
            this.connectionManagementTimeouts = connectionManagementTimeouts;
            this.driveNavigationManager = driveNavigationManager;
            if (null != this.driveNavigationManager)
            {
                // The handler is subscribed only when a manager was supplied. Disconnect still
                // calls the manager, so with a null manager that call throws and Disconnect
                // returns false.
                this.driveNavigationManager.Disconnected += this.DriveNavigationManager_Disconnected;
            }
            this.logger = logger;
            this.localizationProvider = localizationProvider;
            this.serialPortProvider = serialPortProvider;
            this.container = container;
            this.actionWithProgressProvider = actionWithProgressProvider;
            // This starts unsignalled, so Disconnect waits for a real Disconnected event. Because
            // it is auto-reset, one Set releases exactly one wait. A Set that arrives while nobody
            // is waiting stays pending and would satisfy the next wait immediately.
            this.driverDisconnectedEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Discovers the drive with FB14 active asynchronously.
        /// </summary>
        /// <returns>The <see cref="SerialPortDevice"/>.</returns>
        public async Task<SerialPortDevice> DiscoverDriveWithFB14ActiveAsync()
        {
            try
            {
                // The disconnect step takes no cancellation token. A false result, whether from a
                // timeout or an error, ends discovery with an empty result.
                var continueProcess = await this.actionWithProgressProvider.ShowProgress(token => this.Disconnect(), this.localizationProvider.GetTranslation("strDisconnecting"), this.localizationProvider.GetTranslation("strDisconnecting"), false);
                if (!continueProcess)
                {
                    return SerialPortDevice.Empty;
                }
                // A cancelled scan surfaces as TaskCanceledException and is mapped to an empty
                // result without logging. Any other failure is logged and also yields an empty
                // result.
                var serialPortDevice = await this.actionWithProgressProvider.ProgressWithCancellation(this.Scan, this.localizationProvider.GetTranslation("strFb14FindingController"), this.localizationProvider.GetTranslation("strWaitingForController"));
                return serialPortDevice;
            }
            catch (TaskCanceledException)
            {
                return SerialPortDevice.Empty;
            }
            catch (Exception ex)
            {
                this.logger.Error(ex.ToString());
                return SerialPortDevice.Empty;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        /// <returns>The <see cref="bool"/>.</returns>
        protected internal bool Disconnect()
        {
            try
            {
                this.driveNavigationManager.Disconnect();

                // The event is raised only by the Disconnected handler. If it is not set within
                // DisconnectionTimeout, the method returns false and the caller stops before
                // scanning.
                if (!this.driverDisconnectedEvent.WaitOne(this.connectionManagementTimeouts.DisconnectionTimeout))
                {
                    return false;
                }

                return true;
            }
            catch (Exception exception)
            {
                this.logger.Error(exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Scans for serial port devices.
        /// </summary>
        /// <param name="token">The token to support cancellation.</param>
        /// <returns>The <see cref="SerialPortDevice"/></returns>
        protected internal SerialPortDevice Scan(CancellationToken token)
        {
            // The list is materialized once, so the probe loop and the scanner see the same set of
            // ports.
            var comPorts = this.serialPortProvider.GetAvailableSerialPorts().ToList();
            // With no serial ports there is nothing to probe or scan, so an empty result is
            // returned directly.
            if (comPorts.Count == 0)
            {
                return SerialPortDevice.Empty;
            }

            foreach (var comPort in comPorts)
            {
                // Cancellation is checked only between ports. A port that is being retried is not
                // interrupted, so one port can block for up to ten probes.
                token.ThrowIfCancellationRequested();

                var attempts = 0;
                // Probes each port at most 10 times and stops at the first success. The result is
                // never used, so a port that stays inaccessible is still handed to the scanner
                // below.
                while (attempts < 10)
                {
                    if (this.serialPortProvider.IsPortAccessible(comPort, 1000, 1000))
                    {
                        break;
                    }

                    attempts++;
                }
            }

            // The scanner is resolved per scan and disposed when the scan ends, so nothing from
            // one scan carries over to the next.
            using (var serialPortDeviceScanner = this.container.Resolve<ISerialPortDeviceScanner>())
            {
                // Only the first non-empty device is returned. If the scanner yields nothing,
                // FirstOrDefault gives null and the null is replaced with the empty result, so
                // callers never receive null.
                return serialPortDeviceScanner.ScanForFb14(comPorts, token).Result.FirstOrDefault(x => x != SerialPortDevice.Empty) ?? SerialPortDevice.Empty;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.driverDisconnectedEvent?.Dispose();
                    if (null != this.driveNavigationManager)
                    {
                        // The handler is unsubscribed before the reference is dropped, so the
                        // manager no longer holds this instance and cannot raise Set on an event
                        // that has been disposed.
                        this.driveNavigationManager.Disconnected -= this.DriveNavigationManager_Disconnected;
                        this.driveNavigationManager = null;
                    }

                    this.driverDisconnectedEvent = null;
                    this.logger = null;
                    this.serialPortProvider = null;
                    this.connectionManagementTimeouts = null;
                    this.localizationProvider = null;
                    this.actionWithProgressProvider = null;

                    // The flag is set only in the disposing path, so the guard makes repeated
                    // Dispose calls do nothing.
                    this.disposedValue = true;
                }
            }
        }

        /// <summary>
        /// Handles the Disconnected event of the driveNavigationManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DriveNavigationManager_Disconnected(object sender, EventArgs e)
        {
            this.driverDisconnectedEvent.Set();
        }
    }
}
