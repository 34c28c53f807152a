/*
 * Recovers a memory stick by uploading a recovery firmware package over a serial port, on top of
 * the base firmware upload handler. DoWork checks the affected port, reports progress, and asks
 * the support package provider for the package that matches the device's control board type. It
 * then stores the port number in the application settings and hands the package path and info to
 * the base upload. Drives count as part of this job when their serial port equals the affected
 * port.
 */
using Core.Common;
using Core.Lib.SerialPorts;
using Core.Properties;
using System;
using System.Collections.Concurrent;
using Core;
using Core.Lib;
using Core.Lib.Interface;
using FirmwareManager.Common.Providers;
using FirmwareManager.Common.Containers;
using FirmwareManager.FirmwareUpload;
using FirmwareManager.Common.Lib;
using FirmwareManager.Common.Models;
using Core.Lib.Utility;
using FirmwareManager.Common.Events;

namespace FirmwareManager.Common.WorkHandlers
{
    public class MemoryStickRecoverWorkHandler : BaseFirmwareUploadWorkHandler
    {
        private readonly SerialPortDevice _device;
        private IFb14SupportPackageProvider _provider;

        protected override int NumberOfStepsExceptUploading => 5;

        public WorkHandlerResult DoWork()
        {
            string msg;

            // Without a usable port there is nothing to upload to, so the job ends at once with a
            // connection timeout error message as its value.
            if (ComPort.IsNullOrInvalid(AffectedPort))
            {
                return new WorkHandlerResult(CommonProgressState.Error, LocalizationProvider.GetTranslation(nameof(Constants.ErrorConnectionTimeOut)));
            }

            msg = LocalizationProvider.GetTranslation(nameof(Constants.MemoryStickRecoverProcess));

            UpdateProgressWithStepOffset(msg, true);

            var package = _provider.GetMemoryStickPackage(_device.ControlBoardType);
            // Empty marks that no package exists for this board type; that case skips the upload
            // and ends with the no-package error.
            if (package != FirmwareInfoAndPath.Empty)
            {
                // The port is saved to settings before the upload begins.
                SetComPortSetting(AffectedPort);

                return UploadFirmware(package.Path, package.PackageInfo);
            }

            return new WorkHandlerResult(CommonProgressState.Error, LocalizationProvider.GetTranslation("ErrorNoMemoryStickPackage"));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The provider reference is dropped only on explicit disposal; the base class then
                // does its own cleanup.
                _provider = null;
            }
            base.Dispose(disposing);
        }

        protected override bool IsAffectedDrive(IDrive drive)
        {
            // A null drive never matches.
            if (drive == null) return false;

            var gDrivePort = SerialPortProvider.GetSerialPort(drive);

            return AffectedPort.Equals((gDrivePort));
        }

        /// <summary>
        /// Writes the port number to settings only when this program is FirmwareManager and the
        /// stored value differs, compared case-insensitively. Each branch of the loop returns or
        /// breaks on its first pass, so settings are saved at most once per call.
        /// </summary>
        private void SetComPortSetting(ComPort port)
        {
            while (true)
            {
                if (GlobalInfo.Program != ProgramType.FirmwareManager)
                {
                    return;
                }

                if (!string.Equals(Settings.Default.SerialComPort, port.Number.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    Settings.Default.SerialComPort = port.Number.ToString();
                    Settings.Default.Save();
                    break;
                }

                return;
            }

        }
    }
}
