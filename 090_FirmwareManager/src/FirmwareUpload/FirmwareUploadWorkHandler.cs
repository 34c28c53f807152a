/*
 * Flashes one drive chosen by channel and node. It looks the drive up through the drive service,
 * takes its serial port as AffectedPort, closes the connection and hands over to the base upload
 * sequence. DoWork is the IWorkHandler entry point and expects BackgroundWorker to be set, because
 * each stage reports progress.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;
using Core.Modules.DriveNavigation;

using FirmwareManager.Common.Providers;
using FirmwareManager.Common.WorkHandlers;

namespace FirmwareManager.FirmwareUpload
{
    public class FirmwareUploadWorkHandler : BaseFirmwareUploadWorkHandler, IWorkHandler
    {
        #region Fields
        private readonly string packagePath;
        private IDriveService driveService;
        private readonly int channel = -1;
        private readonly LpPackageInfo packageInfo = LpPackageInfo.Empty;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Node is set here, before DoWork, because GetConnectionPort and IsAffectedDrive read it.
        /// </summary>
        public FirmwareUploadWorkHandler(IFirmwareUploader firmwareUploader, ICustomLogger logger, IDriveService driveService, LocalizationProvider localizationProvider, IDriveNavigationManager driveNavigationManager, IConnectionManagementTimeouts firmwareUploaderTimeouts, IGlobalInfo globalInfo, ISerialPortProvider serialPortProvider, string packagePath, LpPackageInfo packageInfo, int channel, int node, bool breakWhenUploadFailed, string inProgressMessageXPath) 
            : base(firmwareUploader, logger, localizationProvider, driveNavigationManager, firmwareUploaderTimeouts, globalInfo, serialPortProvider, breakWhenUploadFailed)
        {
            this.channel = channel;
            this.Node = node;
            this.packageInfo = packageInfo;
            this.packagePath = packagePath;
            this.driveService = driveService;
            this.DownloadingMessageXPath = inProgressMessageXPath;
        }

        #endregion Constructors

        #region Protected Properties

        /// <summary>
        /// Matches the steps on this path that call UpdateProgressWithStepOffset: discovery,
        /// disconnecting, initializing and waiting for the port before the upload, and two after
        /// it, so the upload gets 88 of 100 points.
        /// </summary>
        protected override int NumberOfStepsExceptUploading { get => 6; }

        #endregion Protected Properties

        #region Public Methods

        public WorkHandlerResult DoWork()
        {
            Logger.Debug("Firmware uploading started.");
            string translatedMessage = this.LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DiscoveringDrives");
            this.UpdateProgressWithStepOffset(translatedMessage, true);


            this.AffectedPort = this.GetConnectionPort();
            // An invalid port stops the work before any disconnect is attempted.
            if (!AffectedPort.IsValid)
            {
                Logger.Debug("Connection port "+AffectedPort?.Name+" is invalid.");
                return (WorkHandlerResult)ProgressState.Failed;
            }

            var result = this.CloseConnection();
            if (result.Status != ProgressState.Succeeded)
            {
                Logger.Debug("Can't close connection.");
                return result;
            }

            return this.UploadFirmware(this.packagePath, this.packageInfo);
        }

        /// <summary>
        /// Clears the drive service reference, then lets the base release the uploader, event
        /// subscriptions and wait handles.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                driveService = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the drive's serial port only for a defined, connected drive that is not running.
        /// Each rejection is logged with a translated message and returns ComPort.Empty instead of
        /// throwing, and DoWork stops when the port's IsValid is false.
        /// </summary>
        private ComPort GetConnectionPort()
        {
            IUiDrive drive = this.driveService.GetDrive(this.channel, this.Node);
            if ((drive == null) || (drive.DriveProperties == null))
            {
                Logger.Debug(LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DriveNotDefined"));
                return ComPort.Empty;
            }

            if (!drive.IsConnected)
            {
                Logger.Debug(LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DriveIsNotConnected"));
                return ComPort.Empty;
            }

            if (drive.IsRunning)
            {
                Logger.Debug(LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/DriveIsRunning"));
                return ComPort.Empty;
            }

            return this.SerialPortProvider.GetSerialPort(drive);
        }

        #endregion Public Methods
    }//FirmwareUploadWorkHandler
}
