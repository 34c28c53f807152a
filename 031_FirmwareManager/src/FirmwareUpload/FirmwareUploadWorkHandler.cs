/*
 * Uploads firmware to a drive's controller. DoWork reports a first progress step and resolves the
 * drive's serial port through GetComPort. It then closes the connection and hands the profile path
 * and package info to the inherited UploadFirmware. The port is kept in AffectedPort, and each
 * failed check stops the upload with a failed or close result.
 */
namespace FirmwareManager.FirmwareUpload
{
    using Common.WorkHandlers;

    using Core.Common;
    using Core.Lib.Interface;
    using Core.Lib.SerialPorts;
    using Core.Lib.UnicosLoader.Models;

    /// <summary>
    /// The work handler to upload firmware onto controller.
    /// </summary>
    public class FirmwareUploadWorkHandler : BaseFirmwareUploadWorkHandler, IWorkHandler
    {
        /// <summary>
        /// Combined with the inherited Node to look up the drive in GetComPort.
        /// </summary>
        private readonly int _driveAddress;

        private readonly LpPackageInfo _packageInfo;

        private readonly string _profilePath;

        /// <summary>
        /// Not readonly because Dispose sets it to null, so GetComPort can only use it before
        /// disposal.
        /// </summary>
        private IDriveService _driveService;

        /// <summary>
        /// The number of steps this work handler has without uploading.
        /// </summary>
        protected override int NumberOfStepsExceptUploading
        {
            // Fixed count of progress steps outside the upload itself, supplied to the base class.
            get { return 6; }
        }

        /// <summary>
        /// Does the work of uploading the firmware onto the controller.
        /// </summary>
        /// <returns>The result of the operation.</returns>
        public WorkHandlerResult DoWork()
        {
            this.Logger.Debug("Starting firmware upload.");
            var localized = this.LocalizationProvider.GetTranslation($"{nameof(FirmwareUploadWorkHandler)}_GetCalculationstatus");
            this.UpdateProgressWithStepOffset(localized, true);

            // GetComPort returns ComPort.Empty for a missing, disconnected or running drive, so
            // this IsValid test covers all three cases.
            this.AffectedPort = this.GetComPort();
            if (!this.AffectedPort.IsValid)
            {
                this.Logger.Debug($"Failed to connect on Drive {this.AffectedPort?.Name}.");
                return (WorkHandlerResult)ProgressState.Failed;
            }

            // A failed close result is returned as it is, so its status reaches the caller instead
            // of a generic failure.
            var closeResult = this.CloseConnection();
            if (closeResult.Status != ProgressState.Success)
            {
                this.Logger.Debug("Failed to close the connection.");
                return closeResult;
            }

            return this.UploadFirmware(this._profilePath, this._packageInfo);
        }

        /// <summary>
        /// Disposes of things.
        /// </summary>
        /// <param name="disposing">Whether managed resources are being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._driveService = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets the com port.
        /// </summary>
        /// <returns>The com port.</returns>
        private ComPort GetComPort()
        {
            IDrive drive = this._driveService.GetDrive(this._driveAddress, this.Node);
            // A drive without DriveProperties is treated the same as no drive at all.
            if (drive == null || drive.DriveProperties == null)
            {
                this.Logger.Debug(this.LocalizationProvider.GetTranslation("FirmwareUploadWorkHandler_GetComPort_Did_not_find_drive_on_specified_address_"));
                return ComPort.Empty;
            }

            if (!drive.IsConnected)
            {
                this.Logger.Debug(this.LocalizationProvider.GetTranslation("FirmwareUploadWorkHandler_GetComPort_Could_not_connect_to_serial_port_"));
                return ComPort.Empty;
            }

            // The check order means a disconnected drive is reported as a connection failure even
            // if it is also running.
            if (drive.IsRunning)
            {
                this.Logger.Debug(this.LocalizationProvider.GetTranslation("FirmwareUploadWorkHandler_GetComPort_Drive_is_running__Cannot_upgrade_running_drive_"));
                return ComPort.Empty;
            }

            return this.SerialPortProvider.GetSerialPort(drive);
        }
    }
}
