using System;
using System.ComponentModel;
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
    /// <summary>
    /// Base class for firmware upload work handlers which makes attention to refresh drive collection and to work with background worker
    /// </summary>
    public abstract class BaseFirmwareUploadWorkHandler : IDisposable
    {
        private readonly bool _breakWhenUploadFailed;
        private int _fullUploadingProgress;

        private AutoResetEvent _disconnectionResetEvent;
        private int _relativeUploadProgressOffset;

        private IDriveNavigationManager _driveNavigationManager;
        private IFirmwareUploader _firmwareUploader;

        private IConnectionManagementTimeouts _firmwareUploaderTimeouts;

        private AutoResetEvent _reconnectionResetEvent;
        private BackgroundWorker _backgroundWorker;

        private string _downloadingMessageXPath;

        private ComPort _memorizedPort;

        private IGlobalInfo _globalInfo;
        private ILocalizationProvider _localizationProvider;
        private ICustomLogger _logger;
        private ISerialPortProvider _serialPortProvider;

        private bool disposed;

        private int m_node;

        /// <summary>
        ///     Return count of steps before and after uploading (cleaning, reconnection and so)
        /// </summary>
        protected abstract int NumberOfStepsExceptUploading { get; }

        /// <summary>
        ///     Basic constructor for firmware work handler
        /// </summary>
        /// <param name="firmwareUploader">Firmware work object</param>
        /// <param name="logger">Provides interface for logging</param>
        /// <param name="localizationProvider">Provide interface for user interface localization</param>
        /// <param name="driveNavigationManager">Provides interface for driver watcher</param>
        /// <param name="firmwareUploaderTimeouts">Provides timeouts</param>
        /// <param name="globalInfo">Object contains info about source application</param>
        /// <param name="serialPortProvider">Provider gives a full access to connected and virtual ports in the system</param>
        /// <param name="breakWhenUploadFailed">Force stop process if something goes wrong</param>
        protected BaseFirmwareUploadWorkHandler(
            IFirmwareUploader firmwareUploader, ICustomLogger logger, ILocalizationProvider localizationProvider,
            IDriveNavigationManager driveNavigationManager, IConnectionManagementTimeouts firmwareUploaderTimeouts,
            IGlobalInfo globalInfo, ISerialPortProvider serialPortProvider, bool breakWhenUploadFailed)
        {
            _disconnectionResetEvent = new AutoResetEvent(false);
            _reconnectionResetEvent = new AutoResetEvent(false);

            _breakWhenUploadFailed = breakWhenUploadFailed;

            LocalizationProvider = localizationProvider;
            Logger = logger;
            SerialPortProvider = serialPortProvider;
            GlobalInfo = globalInfo;

            _driveNavigationManager = driveNavigationManager;
            _firmwareUploader = firmwareUploader;
            _firmwareUploaderTimeouts = firmwareUploaderTimeouts;

            // With a null manager, no events are attached, and Reconnect and Disconnect fail with
            // an exception that is caught and returned as Failed.
            if (driveNavigationManager != null)
            {
                driveNavigationManager.Disconnected += Disconnected;
                driveNavigationManager.ConnectedDrivesRefreshed += ConnectedDrivesRefreshed;
            }
        }

        /// <summary>
        ///     Rererence to BackgroundWorker that is used for execution
        /// </summary>
        public BackgroundWorker BackgroundWorker
        {
            get => _backgroundWorker;
            set => _backgroundWorker = value;
        }

        /// <summary>
        ///     XPath to message from device programmer that is sent during downloading
        /// </summary>
        public string DownloadingMessageXPath
        {
            get => _downloadingMessageXPath;
            protected set => _downloadingMessageXPath = value;
        }

        /// <summary>
        ///     Reference to Core ComPort that is used by programmer
        /// </summary>
        protected internal ComPort AffectedPort
        {
            get => _memorizedPort;
            set => _memorizedPort = value;
        }

        /// <summary>
        ///     Number of node that affected by progress
        /// </summary>
        protected internal int Node
        {
            get => m_node;
            set => m_node = value;
        }

        /// <summary>
        ///     Object that stores global information about application
        /// </summary>
        protected IGlobalInfo GlobalInfo
        {
            get => _globalInfo;
            private set => _globalInfo = value;
        }

        /// <summary>
        ///     Interface to provide translation for localization
        /// </summary>
        protected ILocalizationProvider LocalizationProvider
        {
            get => _localizationProvider;
            private set => _localizationProvider = value;
        }

        /// <summary>
        ///     Interface to log messages
        /// </summary>
        protected ICustomLogger Logger
        {
            get => _logger;
            private set => _logger = value;
        }

        /// <summary>
        ///     Serial port provider that is used to obtain serial port instances
        /// </summary>
        protected ISerialPortProvider SerialPortProvider
        {
            get => _serialPortProvider;
            private set => _serialPortProvider = value;
        }

        #region IDisposable member

        /// <summary>
        ///     Free resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        ///     Utility to calculate relative uploading progress based on total steps (relative)
        /// </summary>
        /// <param name="uploadProgress">Full progress value</param>
        /// <returns>Scaled value</returns>
        protected internal int CalculateRelativeUploadingProgress(int uploadProgress)
        {
            // Each step outside the upload takes 2 percent, counted once before and once after the
            // upload, so the upload gets the rest of the 100 percent. With 3 such steps the scale
            // is (100 - 6) / 100 = 0.94, so an upload progress of 50 becomes 47. A
            // NumberOfStepsExceptUploading above 50 gives a negative scale.
            double scale = (100d - NumberOfStepsExceptUploading * 2) / 100d;
            // The cast truncates toward zero, so 99 * 0.94 = 93.06 is reported as 93.
            return (int) (uploadProgress * scale);
        }

        /// <summary>
        ///     Method to reconnect after downloading of firmware if needed
        /// </summary>
        /// <returns><see cref="WorkHandlerResult" /> object that specifies progress state</returns>
        protected internal WorkHandlerResult Reconnect()
        {
            WorkHandlerResult output;
            try
            {
                // The event is cleared before the refresh is requested, so a signal left over from
                // an earlier refresh cannot end this wait at once. The handler signals on any
                // ConnectedDrivesRefreshed event, whichever caller started the refresh.
                _reconnectionResetEvent.Reset();

                Logger.Debug("Reconnection requested. " +
                             $"Waiting for drives refresh, timeout: {_firmwareUploaderTimeouts.ReconnectionTimeout} [ms]");

                _driveNavigationManager.RefreshConnectedDrives(GlobalInfo.Program == ProgramType.UADBGUI, true);

                // A timeout gives Failed without an exception. Exceptions from the refresh call
                // are logged and also turned into Failed.
                if (_reconnectionResetEvent.WaitOne(_firmwareUploaderTimeouts.ReconnectionTimeout))
                {
                    Logger.Debug("Reconnection done. " +
                                 $"Connected drives after reconnection: {_driveNavigationManager.Drives?.Count}");
                    output = new WorkHandlerResult(ProgressState.Done);
                }
                else
                {
                    Logger.Debug(LocalizationProvider.GetTranslation(@"Reconnection.Timeout"));
                    output = new WorkHandlerResult(ProgressState.Failed);
                }
            }
            catch (Exception exc)
            {
                Logger.Error(exc.ToString());
                Logger.Debug(LocalizationProvider.GetTranslation(@"Reconnection.Failed"));
                output = new WorkHandlerResult(ProgressState.Failed);
            }

            return output;
        }

        /// <summary>
        ///     Method to reconnect after downloading of firmware if needed
        /// </summary>
        /// <param name="trials">Number of trials to reconnect</param>
        /// <returns><see cref="WorkHandlerResult" /> object that specifies progress state</returns>
        protected internal WorkHandlerResult Reconnect(int trials)
        {
            // With zero or negative trials the loop never runs and the result is Failed at once.
            // After a failed trial it sleeps ReconnectionTrialTimeout, including after the last
            // one.
            while (trials > 0)
            {
                Logger.Debug($"Reconnecting ({trials} trial(s) left).");

                if (Reconnect().Status == ProgressState.Done)
                {
                    var drives = _driveNavigationManager.Drives;

                    // A finished refresh only counts when the drive on Node and AffectedPort is
                    // back in the list. Otherwise the trial is used up and the loop waits and
                    // tries again.
                    if (drives != null && drives.Any(IsAffectedNavigationDrive))
                    {
                        Logger.Debug($"Connected drives after reconnection: {_driveNavigationManager.Drives.Count}");
                        return new WorkHandlerResult(ProgressState.Done);
                    }
                }

                WaitBeforeNextReconnectionTrial(trials);
                trials--;
            }

            Logger.Debug(LocalizationProvider.GetTranslation(@"Reconnection.FailedToReconnect"));
            return new WorkHandlerResult(ProgressState.Failed);
        }

        /// <summary>
        ///     Method that ensure base availability of port for access (is not locked)
        /// </summary>
        /// <param name="port"><see cref="Core.Lib.SerialPorts.ComPort" /> object that connects with programmer</param>
        /// <returns><see cref="WorkHandlerResult" /> object that specifies progress state</returns>
        protected internal WorkHandlerResult WaitForPortAccess(ComPort port)
        {
            // This makes up to 10 checks, each with 1000 ms values passed to the provider, with no
            // pause between them. Done is returned on the first check that succeeds.
            for (var trial = 0; trial < 10; trial++)
            {
                if (SerialPortProvider.IsPortAccessible(port, 1000, 1000))
                    return new WorkHandlerResult(ProgressState.Done);
            }

            Logger.Debug($"Failed to connect to port {port?.Name} for point to point communication");

            return new WorkHandlerResult(ProgressState.Failed);
        }

        /// <summary>
        ///     Method that freeing serial port
        /// </summary>
        /// <returns></returns>
        protected WorkHandlerResult CloseConnection()
        {
            // Closing the port counts as a before-upload step, so it moves the offset that later
            // upload progress is added to.
            var message = (string) LocalizationProvider.GetTranslation("Port.Closing");
            UpdateProgressWithStepOffset(message, true);
            return Disconnect();
        }

        /// <summary>
        ///     Method to disconnect program
        /// </summary>
        /// <returns><see cref="WorkHandlerResult" /> object that specifies progress state</returns>
        protected WorkHandlerResult Disconnect()
        {
            try
            {
                Logger.Debug("Disconnect requested.");

                // The disconnection event is not reset before this call, so a Disconnected event
                // raised earlier, with nobody waiting, can let this wait pass straight away.
                _driveNavigationManager.Disconnect();

                if (_disconnectionResetEvent.WaitOne(_firmwareUploaderTimeouts.DisconnectionTimeout))
                {
                    Logger.Debug("Connection break...");
                    return new WorkHandlerResult(ProgressState.Done);
                }

                Logger.Debug(LocalizationProvider.GetTranslation("Disconnection.Failed"));
                return new WorkHandlerResult(ProgressState.Failed);
            }
            catch (Exception exception)
            {
                Logger.Debug("Disconnect failed.");
                Logger.Error(exception.ToString());
                return new WorkHandlerResult(ProgressState.Failed);
            }
        }

        /// <summary>
        ///     Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing. Fields are only released when disposing is true.
            if (disposed)
                return;

            if (disposing)
            {
                if (_driveNavigationManager != null)
                {
                    // The handlers are detached before the events are disposed, so a drive manager
                    // event arriving later cannot reach a disposed or null wait handle through
                    // this object.
                    _driveNavigationManager.Disconnected -= Disconnected;
                    _driveNavigationManager.ConnectedDrivesRefreshed -= ConnectedDrivesRefreshed;
                    _driveNavigationManager = null;
                }

                _reconnectionResetEvent?.Dispose();
                _reconnectionResetEvent = null;

                _disconnectionResetEvent?.Dispose();
                _disconnectionResetEvent = null;

                _firmwareUploader?.Dispose();
                _firmwareUploader = null;

                SerialPortProvider = null;
                GlobalInfo = null;
                Logger = null;
                LocalizationProvider = null;

                _firmwareUploaderTimeouts = null;
            }

            disposed = true;
        }

        /// <summary>
        ///     Query to identify if drive is affected by operation
        /// </summary>
        /// <param name="drive">Drive that should be checked</param>
        /// <returns>True if drive is affected</returns>
        protected virtual bool IsAffectedDrive(IDrive drive)
        {
            if (drive != null)
            {
                // Only drives on this handler's Node are compared by port. A null drive is never
                // affected.
                if (drive.DriveNode != Node)
                    return false;
            }
            else
            {
                return false;
            }

            var port = SerialPortProvider.GetSerialPort(drive);

            // AffectedPort must be set by the time drives are checked after reconnection, or this
            // call throws.
            return AffectedPort.Equals(port);
        }

        /// <summary>
        ///     Helper function to update visualize workflow progress
        /// </summary>
        /// <param name="message">Message that should be sent with progress value</param>
        /// <param name="beforeUpload">Determines wereas stage is before or after uploading</param>
        protected void UpdateProgressWithStepOffset(string message, bool beforeUpload)
        {
            // Only before-upload steps move the offset, so the scaled upload progress starts right
            // after them. After-upload steps add to the running total that the upload callback has
            // already set.
            if (beforeUpload)
                _relativeUploadProgressOffset += 2;

            _fullUploadingProgress += 2;

            // ReportProgress throws if BackgroundWorker is null or its WorkerReportsProgress is
            // false, so BackgroundWorker must be set before any step runs.
            BackgroundWorker.ReportProgress(_fullUploadingProgress, message);
        }

        #region Utilities

        /// <summary>
        ///     Upload firmware on particular points (using non-async upload into flash memory of LP)
        /// </summary>
        /// <param name="packagePath">Path to firmware package</param>
        /// <param name="packageInfo">Information about firmware package</param>
        /// <returns><see cref="WorkHandlerResult" /> object that specifies progress state</returns>
        protected WorkHandlerResult UploadFirmware(string packagePath, LpPackageInfo packageInfo)
        {
            Logger.Debug($@"{nameof(UploadFirmware)} for port = {AffectedPort?.Name} with {packagePath} ({
                    packageInfo?.FirmwareName
                })");

            var message = LocalizationProvider.GetTranslation("Port.Closed");
            UpdateProgressWithStepOffset(message, true);

            // Progress from the uploader is routed through ReportUploadingProgress, so it is
            // scaled and shifted by the before-upload steps counted so far. The "Port.Closed" step
            // above must therefore be reported before Initialize.
            var firmwareUploadResult = _firmwareUploader.Initialize(Node, AffectedPort, ReportUploadingProgress);
            if (!firmwareUploadResult.Success)
            {
                Logger.Debug("Initialization of firmware uploader failed.");
                Logger.Error(firmwareUploadResult.Message);
                return new WorkHandlerResult(ProgressState.Failed, firmwareUploadResult.Message);
            }

            return UploadFirmwareFlow(packagePath, packageInfo);
        }

        private WorkHandlerResult UploadFirmwareFlow(string packagePath, LpPackageInfo packageInfo)
        {
            string message = string.Format(LocalizationProvider.GetTranslation(@"Port.Polling"),
                _firmwareUploader.ConnectionPort.Name);
            UpdateProgressWithStepOffset(message, true);

            Logger.Debug(@"Poll before uploading");
            WorkHandlerResult portAccessResult = WaitForPortAccess(_firmwareUploader.ConnectionPort);

            if (portAccessResult.Status != ProgressState.Done)
            {
                Logger.Debug(@"Port accessing failed: exiting from upload firmware process");
                return portAccessResult;
            }

            Logger.Debug(@"Activating device programmer before uploading.");
            _firmwareUploader.DownloadingMessageXPath = DownloadingMessageXPath;

            Logger.Debug(@"Launching firmware uploading");

            Task<FirmwareUploadResult> firmwareUploadAsyncTask =
                _firmwareUploader.UploadAsync(packagePath, packageInfo);
            // The upload task is waited on synchronously, so this thread, normally the worker's,
            // stays blocked for the whole upload. A failure inside the task comes out as an
            // AggregateException.
            firmwareUploadAsyncTask.Wait();

            FirmwareUploadResult firmwareUploadResult = firmwareUploadAsyncTask.Result;

            if (!firmwareUploadResult.Success)
            {
                Logger.Debug(@"Firmware uploading failed");
                Logger.Error(firmwareUploadResult.Message);

                // Without _breakWhenUploadFailed, a failed upload still goes on to the port check
                // and the reconnection, so the drives are brought back. The result stays Failed
                // through firmwareUploadResult.Success.
                if (_breakWhenUploadFailed)
                    return new WorkHandlerResult(ProgressState.Failed, firmwareUploadResult);
            }

            Logger.Debug(@"Poll after uploading");
            // This reuses the polling message from before the upload. Being an after-upload step,
            // it adds 2 to the total but not to the offset.
            UpdateProgressWithStepOffset(message, false);

            portAccessResult = WaitForPortAccess(_firmwareUploader.ConnectionPort);

            if (portAccessResult.Status != ProgressState.Done)
            {
                Logger.Debug(@"Port accessing after uploading failed");
                return new WorkHandlerResult(portAccessResult.Status, firmwareUploadResult);
            }

            message = LocalizationProvider.GetTranslation(@"Reconnection.Starting");
            UpdateProgressWithStepOffset(message, false);

            // Five reconnection trials are made. Each one can wait up to ReconnectionTimeout plus
            // ReconnectionTrialTimeout.
            portAccessResult = Reconnect(5);

            if (portAccessResult.Status != ProgressState.Done)
            {
                Logger.Debug(
                    $@"Reconnection failed for port {_firmwareUploader?.ConnectionPort?.Name} ({GlobalInfo?.Program})");
                return new WorkHandlerResult(portAccessResult.Status, firmwareUploadResult);
            }

            // Done is returned only when the upload itself succeeded and the port check and
            // reconnection after it succeeded as well.
            return new WorkHandlerResult(
                firmwareUploadResult.Success ? ProgressState.Done : ProgressState.Failed, firmwareUploadResult);
        }

        private void WaitBeforeNextReconnectionTrial(int trial)
        {
            Logger.Debug($@"Reconnection trial with trial count {trial}");
            Thread.Sleep(_firmwareUploaderTimeouts.ReconnectionTrialTimeout);
        }

        private void Disconnected(object sender, EventArgs e)
        {
            // Unlike the refresh handler, this one has no null check, so a Disconnected event that
            // arrives mid-Dispose throws.
            _disconnectionResetEvent.Set();
        }

        private void ConnectedDrivesRefreshed(object sender, EventArgs args)
        {
            var drivesArgs = args as ConnectedDrivesRefreshedEventArgs;

            var count = drivesArgs?.DrivesCount ?? 0;
            // Null-conditional calls let this handler run during or after Dispose without
            // throwing. The count is 0 when the event args are of another type.
            Logger?.Debug($"First connection drives refreshed: {count}");

            _reconnectionResetEvent?.Set();
        }

        private void ReportUploadingProgress(int progress, string message)
        {
            // The offset holds 2 for each before-upload step reported so far. With an offset of 6
            // and a scale of 0.94, a reported upload progress of 100 gives 6 + 94 = 100.
            _fullUploadingProgress = _relativeUploadProgressOffset
                                     + CalculateRelativeUploadingProgress(progress);
            BackgroundWorker.ReportProgress(_fullUploadingProgress, message);
        }

        private bool IsAffectedNavigationDrive(IDriveNavigationDrive navigationDrive)
        {
            return IsAffectedDrive(navigationDrive?.Drive);
        }

        #endregion
    }
}
