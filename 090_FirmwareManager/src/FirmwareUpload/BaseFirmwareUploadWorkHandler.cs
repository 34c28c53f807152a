/*
 * Runs the shared sequence for flashing firmware to one drive over a serial port and reports
 * progress through a BackgroundWorker. A derived handler sets Node and AffectedPort, calls
 * CloseConnection and then UploadFirmware. UploadFirmware initializes the uploader, waits for the
 * port, runs the upload, waits for the port again, and reconnects until the drive on that node and
 * port reappears. Disconnect and Reconnect block on AutoResetEvents, which the navigation
 * manager's Disconnected and ConnectedDrivesRefreshed events set through handlers subscribed in
 * the constructor. Each stage adds a fixed step to progress, and upload progress is scaled into
 * the share that NumberOfStepsExceptUploading leaves free.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Core.Common;
using Core.Events;
using Core.Lib.Interface;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;
using Core.Modules.DriveNavigation;

using FirmwareManager.Common.Providers;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager.FirmwareUpload
{
    public abstract class BaseFirmwareUploadWorkHandler : IDisposable
    {
        #region Private Fields

        /// <summary>
        /// Number of accessibility checks WaitForPortAccess makes before it reports the port as
        /// inaccessible.
        /// </summary>
        private const int portAccessibilityCheckingCount = 10;

        /// <summary>
        /// Number of reconnect attempts DoWork allows after the upload before it gives up.
        /// </summary>
        private const int reconnectTrialsCount = 5;

        /// <summary>
        /// Percentage points each non-upload step adds to progress; with six such steps they take
        /// 12 of the 100 points.
        /// </summary>
        private const int stepOffset = 2;

        /// <summary>
        /// When true, a failed upload returns at once; when false, DoWork still releases the port
        /// and reconnects, but the final status is still Failed.
        /// </summary>
        private readonly bool breakWhenUploadFailed;

        /// <summary>
        /// Last value sent to ReportProgress; both step updates and upload callbacks write it.
        /// </summary>
        private int currentProgress;

        private bool disposedValue;

        private IDriveNavigationManager driveNavigationManager;

        private IFirmwareUploader firmwareUploader;

        private IConnectionManagementTimeouts firmwareUploaderTimeouts;

        /// <summary>
        /// Points gathered by steps flagged as before the upload; upload progress is added on top
        /// of this base.
        /// </summary>
        private int progressBeforeUpload;

        #endregion Private Fields

        #region Protected Constructors

        /// <summary>
        /// The event subscriptions made here let the wait handles in Disconnect and Reconnect be
        /// signalled; Dispose removes them.
        /// </summary>
        protected BaseFirmwareUploadWorkHandler(IFirmwareUploader firmwareUploader, ICustomLogger logger, ILocalizationProvider localizationProvider, IDriveNavigationManager driveNavigationManager, IConnectionManagementTimeouts firmwareUploaderTimeouts, IGlobalInfo globalInfo, ISerialPortProvider serialPortProvider, bool breakWhenUploadFailed)
        {
            this.breakWhenUploadFailed = breakWhenUploadFailed;
            this.LocalizationProvider = localizationProvider;
            this.Logger = logger;
            this.SerialPortProvider = serialPortProvider;
            this.GlobalInfo = globalInfo;

            this.driveNavigationManager = driveNavigationManager;
            this.firmwareUploader = firmwareUploader;
            this.firmwareUploaderTimeouts = firmwareUploaderTimeouts;
            if (driveNavigationManager != null)
            {
                driveNavigationManager.Disconnected += this.OnAfterDisconnect;
                driveNavigationManager.ConnectedDrivesRefreshed += OnAfterRefreshConnectedDrives;
            }
        }

        #endregion Protected Constructors

        #region Public Properties

        /// <summary>
        /// Must be assigned before any step runs, because every progress update calls
        /// ReportProgress on it.
        /// </summary>
        public System.ComponentModel.BackgroundWorker BackgroundWorker { get; set; }

        public string DownloadingMessageXPath { get; protected set; }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Port of the drive being flashed; the derived handler sets it, and IsAffectedDrive
        /// compares against it to recognise the drive after reconnection.
        /// </summary>
        protected internal ComPort AffectedPort { get; set; }

        protected internal int Node { get; set; }

        protected IGlobalInfo GlobalInfo { get; private set; }

        protected ILocalizationProvider LocalizationProvider { get; private set; }

        protected ICustomLogger Logger { get; private set; }

        protected ISerialPortProvider SerialPortProvider { get; private set; }

        #endregion Protected Properties

        #region Private Properties

        /// <summary>
        /// OnAfterDisconnect signals it and Disconnect waits on it; as an AutoResetEvent, one
        /// signal releases one wait.
        /// </summary>
        private AutoResetEvent disconnectionFinishedEvent = new AutoResetEvent(false);

        /// <summary>
        /// OnAfterRefreshConnectedDrives signals it; Reconnect resets it before each refresh.
        /// </summary>
        private AutoResetEvent reconnectionFinishedEvent = new AutoResetEvent(false);

        #endregion Private Properties

        #region Public Methods

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Scales the uploader's 0–100 progress into the points left after the step offsets. With
        /// six steps, part = (100 - 12) / 100 = 0.88, so 50 becomes 44 and 100 becomes 88; the cast
        /// truncates.
        /// </summary>
        protected internal int CalculateRelativeUploadingProgress(int uploadProgress)
        {
            double part = (100 - this.NumberOfStepsExceptUploading * stepOffset) / 100.0;
            return (int)(uploadProgress * part);
        }

        /// <summary>
        /// Asks the manager to refresh the connected drives and blocks until
        /// ConnectedDrivesRefreshed fires or ReconnectionTimeout elapses. Success only means the
        /// refresh finished, not that the flashed drive is back, which Reconnect(int) checks.
        /// Exceptions are logged and returned as Failed.
        /// </summary>
        protected internal WorkHandlerResult Reconnect()
        {
            try
            {
                var state = ProgressState.Succeeded;
                // Clears a signal left from an earlier refresh, so the wait below ends only for
                // this refresh.
                this.reconnectionFinishedEvent.Reset();

                Logger.Debug($"BaseFirmwareUploadWorkHandler.Reconnect - Starting. " + $"Timeout: {firmwareUploaderTimeouts.ReconnectionTimeout} ms." );

                // The first argument is true only when the program type is Solution; the second is
                // always true here.
                this.driveNavigationManager.RefreshConnectedDrives(this.GlobalInfo.Program == ProgramType.Solution, true);

                if (!reconnectionFinishedEvent.WaitOne(firmwareUploaderTimeouts.ReconnectionTimeout))
                {
                    Logger.Debug(LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/ReconnectTimeout"));
                    return (WorkHandlerResult)ProgressState.Failed;
                }

                Logger.Debug($"BaseFirmwareUploadWorkHandler.Reconnect - Finished. " +
                                  $"Drives count {driveNavigationManager.Drives?.Count}");
                return (WorkHandlerResult)state;
            }
            catch (Exception e)
            {
                Logger.Error(e.ToString());
                Logger.Debug(LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/CannotReconnect"));
                return (WorkHandlerResult)ProgressState.Failed;
            }
        }

        /// <summary>
        /// Repeats Reconnect until a refreshed drive list contains the affected drive, sleeping
        /// ReconnectionTrialTimeout after each failed attempt, the last one included. With trials =
        /// 5 there are at most five refreshes; zero or negative trials fail at once without
        /// refreshing.
        /// </summary>
        protected internal WorkHandlerResult Reconnect(int trials)
        {
            for (; trials > 0; trials--)
            {
                Logger.Debug($"Reconnecting start. Trials left {trials}.");

                var result = this.Reconnect();
                if (result.Status != ProgressState.Succeeded)
                {
                    LogReconnectionFailureAndSleep(trials);
                    continue;
                }

                // A null Drives list makes this comparison null rather than true, so the attempt
                // counts as failed.
                if (this.driveNavigationManager.Drives?.Any(x => this.IsAffectedDrive(x?.Drive)) == true)
                {
                    Logger.Debug($"Reconnecting finished. Number of connected drives {driveNavigationManager.Drives.Count}.");
                    return (WorkHandlerResult)ProgressState.Succeeded;
                }

                LogReconnectionFailureAndSleep(trials);
            }

            Logger.Debug(this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/NoDriveFound"));
            return (WorkHandlerResult)ProgressState.Failed;
        }

        /// <summary>
        /// Waits for port access.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns></returns>
        protected internal WorkHandlerResult WaitForPortAccess(ComPort port)
        {
            // Each check passes 1000 and 1000 to IsPortAccessible; the first accessible result
            // returns Succeeded, otherwise all ten checks run.
            for (int i = 0; i < portAccessibilityCheckingCount; i++)
            {
                if (this.SerialPortProvider.IsPortAccessible(port, 1000, 1000))
                {
                    return (WorkHandlerResult)ProgressState.Succeeded;
                }
            }

            Logger.Debug("Serial port " + port?.Name + " is inaccessible.");
            return (WorkHandlerResult)ProgressState.Failed;
        }

        /// <summary>
        /// Counts as a pre-upload progress step, then disconnects through the manager.
        /// </summary>
        protected WorkHandlerResult CloseConnection()
        {
            string translatedMessage = this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/Disconnecting");

            this.UpdateProgressWithStepOffset(translatedMessage, true);

            return this.Disconnect();
        }

        /// <summary>
        /// Calls Disconnect on the manager and waits up to DisconnectionTimeout for
        /// OnAfterDisconnect to signal; a timeout or an exception gives Failed.
        /// </summary>
        protected WorkHandlerResult Disconnect()
        {
            try
            {
                Logger.Debug("BaseFirmwareUploadWorkHandler: Disconnecting started.");
                driveNavigationManager.Disconnect();

                if (!disconnectionFinishedEvent.WaitOne(firmwareUploaderTimeouts.DisconnectionTimeout))
                {
                    Logger.Debug(this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DisconnectionTimeOut"));
                    return (WorkHandlerResult)ProgressState.Failed;
                }
                Logger.Debug("BaseFirmwareUploadWorkHandler: Disconnecting finished.");
                return (WorkHandlerResult)ProgressState.Succeeded;
            }
            catch (Exception e)
            {
                Logger.Debug("BaseFirmwareUploadWorkHandler: Disconnecting failed.");
                Logger.Error(e.ToString());
                return (WorkHandlerResult)ProgressState.Failed;
            }
        }

        /// <summary>
        /// disposedValue turns repeated calls into no-ops. It unsubscribes from the manager,
        /// disposes both wait handles and the uploader, and clears the other references, so the
        /// handler cannot be used after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (this.driveNavigationManager != null)
                    {
                        this.driveNavigationManager.Disconnected -= this.OnAfterDisconnect;
                        this.driveNavigationManager.ConnectedDrivesRefreshed -= OnAfterRefreshConnectedDrives;
                        this.driveNavigationManager = null;
                    }

                    if (this.reconnectionFinishedEvent != null)
                    {
                        this.reconnectionFinishedEvent.Dispose();
                        this.reconnectionFinishedEvent = null;
                    }

                    if (this.disconnectionFinishedEvent != null)
                    {
                        this.disconnectionFinishedEvent.Dispose();
                        this.disconnectionFinishedEvent = null;
                    }

                    if (firmwareUploader != null)
                    {
                        firmwareUploader.Dispose();
                        firmwareUploader = null;
                    }

                    this.SerialPortProvider = null;
                    this.GlobalInfo = null;
                    this.Logger = null;
                    this.LocalizationProvider = null;
                    this.firmwareUploaderTimeouts = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Count of progress steps other than the upload, used to size the upload's share; each
        /// step is worth stepOffset points.
        /// </summary>
        protected abstract int NumberOfStepsExceptUploading { get; }

        /// <summary>
        /// A drive matches when it is non-null, has this handler's Node, and maps to a serial port
        /// equal to AffectedPort; AffectedPort must be set before this runs.
        /// </summary>
        protected virtual bool IsAffectedDrive(IUiDrive drive)
        {
            if (drive == null)
            {
                return false;
            }

            if (drive.DriveNode != this.Node)
            {
                return false;
            }

            ComPort comPort = this.SerialPortProvider.GetSerialPort(drive);
            return this.AffectedPort.Equals(comPort);
        }

        /// <summary>
        /// Adds stepOffset to current progress and reports it; steps flagged beforeUpload also
        /// raise the base that UpdateUploadProgress adds upload progress to.
        /// </summary>
        protected void UpdateProgressWithStepOffset(string message, bool beforeUpload)
        {
            if (beforeUpload)
            {
                this.progressBeforeUpload += stepOffset;
            }

            this.currentProgress += stepOffset;
            this.BackgroundWorker.ReportProgress(this.currentProgress, message);
        }

        /// <summary>
        /// Initializes the uploader with node, port and UpdateUploadProgress as the progress
        /// callback; if initialization fails, it returns Failed with the uploader's message and
        /// skips DoWork.
        /// </summary>
        protected WorkHandlerResult UploadFirmware(string packagePath, LpPackageInfo packageInfo)
        {
            Logger.Debug("Upload firmware initializing with ComPort = "+ AffectedPort?.Name+", PackagePath = "+packagePath+ " and PackageInfo = "+packageInfo?.FirmwareName+".");
            string translatedMessage = this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/Initializing");
            this.UpdateProgressWithStepOffset(translatedMessage, true);

            var initializationResult = this.firmwareUploader.Initialize(this.Node, this.AffectedPort, this.UpdateUploadProgress);
            if (!initializationResult.Success)
            {
                Logger.Debug("Upload firmware initializing failed.");
                Logger.Error(initializationResult.Message);
                return new WorkHandlerResult(ProgressState.Failed, initializationResult.Message);
            }

            return this.DoWork(packagePath, packageInfo);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Runs the upload itself: wait for the port, upload, wait for the port to be released,
        /// reconnect. Every result returned after the upload carries the FirmwareUploadResult.
        /// </summary>
        private WorkHandlerResult DoWork(string packagePath, LpPackageInfo packageInfo)
        {
            string translatedMessage = string.Format(
                LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/WaitingForComPort"),
                firmwareUploader.ConnectionPort.Name);

            // Last step counted before the upload; in FirmwareUploadWorkHandler this brings
            // progressBeforeUpload to 8, four steps of 2.
            this.UpdateProgressWithStepOffset(translatedMessage, true);


            Logger.Debug("Checking access to COM ports.");
            var result = this.WaitForPortAccess(firmwareUploader.ConnectionPort);
            if (result.Status != ProgressState.Succeeded)
            {
                Logger.Debug("No access to COM ports.");
                return result;
            }

            Logger.Debug("Starting firmware upload.");
            this.firmwareUploader.DownloadingMessageXPath = this.DownloadingMessageXPath;
            // Blocks the worker thread until the upload task finishes; a faulted task makes Wait
            // throw an AggregateException, which this method does not catch.
            Task<FirmwareUploadResult> uploadTask = this.firmwareUploader.UploadAsync(packagePath, packageInfo);
            uploadTask.Wait();
            FirmwareUploadResult uploadResult = uploadTask.Result;
            if (!uploadResult.Success)
            {
                Logger.Debug("Firmware upload failed.");
                Logger.Error(uploadResult.Message);
                if (this.breakWhenUploadFailed)
                {
                    return new WorkHandlerResult(ProgressState.Failed, uploadResult);
                }
            }

            Logger.Debug("Firmware upload finished.");
            // Counts as a post-upload step and reuses the waiting-for-port message; it and the
            // Reconnecting step take the last 4 points, e.g. 8 + 88 + 2 + 2 = 100.
            this.UpdateProgressWithStepOffset(translatedMessage, false);
            result = this.WaitForPortAccess(firmwareUploader.ConnectionPort);
            if (result.Status != ProgressState.Succeeded)
            {
                Logger.Debug("Cannot release port after firmware download.");
                return new WorkHandlerResult(result.Status, uploadResult);
            }

            translatedMessage = this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/Reconnecting");
            this.UpdateProgressWithStepOffset(translatedMessage, false);
            result = this.Reconnect(reconnectTrialsCount);
            if (result.Status != ProgressState.Succeeded)
            {
                Logger.Debug($"Cannot reconnect after firmware download. Port {firmwareUploader?.ConnectionPort?.Name}. App: {GlobalInfo?.Program}."); 
                return new WorkHandlerResult(result.Status, uploadResult);
            }

            // Reached even after a failed upload when breakWhenUploadFailed is false; the status
            // still follows the upload's Success.
            return new WorkHandlerResult(uploadResult.Success ? ProgressState.Succeeded : ProgressState.Failed, uploadResult);
        }

        private void LogReconnectionFailureAndSleep(int numberOfTrialsLeft)
        {
            Logger.Debug($"Reconnecting failed. Trials left {numberOfTrialsLeft}.");

            Thread.Sleep(firmwareUploaderTimeouts.ReconnectionTrialTimeout);
        }

        private void OnAfterDisconnect(object sender, EventArgs e)
        {
            disconnectionFinishedEvent.Set();
        }

        /// <summary>
        /// The null-conditional accesses let this run after Dispose has cleared Logger or the wait
        /// handle; args of another type log a count of 0.
        /// </summary>
        private void OnAfterRefreshConnectedDrives(object sender, EventArgs e)
        {
            int drivesCount = (e as ConnectedDrivesRefreshedEventArgs)?.DrivesCount ?? 0;
            Logger?.Debug($"BaseFirmwareUploadWorkHandler.OnAfterRefreshConnectedDrives - " +
                          $"ConnectedDrivesRefreshed received. Drives count {drivesCount}");
            reconnectionFinishedEvent?.Set();
        }

        /// <summary>
        /// Callback passed to Initialize; it replaces currentProgress with the base plus scaled
        /// upload progress instead of adding to it. Example: base 8 and upload 50 give 8 + 44 = 52.
        /// </summary>
        private void UpdateUploadProgress(int uploadProgress, string message)
        {
            this.currentProgress = this.progressBeforeUpload + this.CalculateRelativeUploadingProgress(uploadProgress);
            this.BackgroundWorker.ReportProgress(this.currentProgress, message);
        }

        #endregion Private Methods
    }//BaseFirmwareUploadWorkHandler
}
