/*
 * Recovers a drive over a serial port by uploading a memory-stick support package that matches the
 * device's control board type. The constructor fixes the affected port and node 0 and hands the
 * uploader, logger, localization, navigation, timeouts, global info and serial port provider to
 * BaseFirmwareUploadWorkHandler. DoWork checks the port, reports a searching step and looks up the
 * package. For the firmware manager program it then stores the port in the user settings, and it
 * leaves the actual transfer to the base UploadFirmware. IsAffectedDrive matches a drive to this
 * handler by comparing that drive's serial port with the affected port.
 */
using Core;
using Core.Common;
using Core.Lib.Events.ServicePack;
using Core.Lib.Exceptions;
using Core.Lib.Interface;
using Core.Lib.Localization;
using Core.Lib.SerialPorts;
using Core.Lib.UnicosLoader.Models;
using Core.Lib.UserControls.MessageWindowServices;
using Core.Modules.DriveNavigation;
using FirmwareManager.Common.Models;
using FirmwareManager.Common.Providers;
using FirmwareManager.FirmwareLoader.Models;
using FirmwareManager.FirmwareUpload;
using System;

namespace FirmwareManager.Common.WorkHandlers
{
    public class MemoryStickRecoverWorkHandler : BaseFirmwareUploadWorkHandler, IWorkHandler
    {
        private readonly SerialPortDevice affectedDevice;

        private IFb14SupportPackageProvider fb14SupportPackageProvider;

        public MemoryStickRecoverWorkHandler
        (
            IFb14SupportPackageProvider fb14SupportPackageProvider,
            ISerialPortProvider serialPortProvider, IFirmwareUploader firmwareUploader,
            ICustomLogger logger, LocalizationProvider localizationProvider, IDriveNavigationManager driveNavigationManager,
            IConnectionManagementTimeouts firmwareUploaderTimeouts, IGlobalInfo globalInfo, SerialPortDevice affectedDevice, string inProgressMessageXPath
        ) : base
            (
                firmwareUploader, logger, localizationProvider, driveNavigationManager, firmwareUploaderTimeouts, globalInfo, serialPortProvider, false
            )
        {
            this.affectedDevice = affectedDevice;
            // A null device gives ComPort.Empty here instead of dereferencing null, and the port
            // check at the start of DoWork then decides whether the port is usable.
            AffectedPort = affectedDevice?.Port ?? ComPort.Empty;
            Node = 0;
            this.fb14SupportPackageProvider = fb14SupportPackageProvider;
            DownloadingMessageXPath = inProgressMessageXPath;
        }

        /// <summary>
        /// Reports five steps besides the upload itself to the base class.
        /// </summary>
        protected override int NumberOfStepsExceptUploading => 5;

        public WorkHandlerResult DoWork()
        {
            // An invalid port ends the work at once with a translated "no drive found" message as
            // the result value.
            if (ComPort.IsNullOrInvalid(AffectedPort))
            {
                return new WorkHandlerResult(ProgressState.Failed, LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/NoDriveFound"));
            }

            var searchingMemorySpMessage = LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/SearchingMemorySP");
            UpdateProgressWithStepOffset(searchingMemorySpMessage, beforeUpload: true);

            FirmwareInfoAndPath packageAndPath = fb14SupportPackageProvider.GetMemoryStickPackage(affectedDevice.ControlBoardType);
            // "Not found" is detected only when the provider returns the shared Empty instance,
            // because == compares references for this class.
            if (packageAndPath == FirmwareInfoAndPath.Empty)
            {
                return new WorkHandlerResult(ProgressState.Failed, LocalizationProvider.GetTranslation("/FirmwareManager/FirmwareUploader/MemorySPNotFound"));
            }

            // The port is persisted before uploading so that the saved serial COM port setting
            // matches the port being recovered.
            UpdateSerialComPort(AffectedPort);
            return UploadFirmware(packageAndPath.Path, packageAndPath.PackageInfo);
        }

        /// <summary>
        /// Drops the provider reference, then lets the base class release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                fb14SupportPackageProvider = null;
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// A null drive never matches; otherwise the provider looks up the drive's serial port,
        /// which must equal the affected port.
        /// </summary>
        protected override bool IsAffectedDrive(IUiDrive drive)
        {
            if (drive == null)
            {
                return false;
            }

            var newPort = SerialPortProvider.GetSerialPort(drive);
            return AffectedPort.Equals(newPort);
        }

        private void UpdateSerialComPort(ComPort port)
        {
            // Following logic for updating serial port applies only for FirmwareManager view on DCS, not FB14
            if (GlobalInfo.Program != ProgramType.FwManager) return;

            // Saves only when the stored setting differs, compared case-insensitively as text; for
            // example, a stored "3" and port number 3 return early without touching the settings.
            if (String.Equals(Core.Properties.Settings.Default.SerialComPort, port.Number.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Settings.Save persists the new value so later sessions see it.
            Core.Properties.Settings.Default.SerialComPort = port.Number.ToString();
            Core.Properties.Settings.Default.Save();
        }


    }
}
