/*
 * Builds the progress view model for recovering the drive found on a given serial port device.
 */
using Core.Lib.SerialPorts;
using FirmwareManager.Common;

namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    public interface IDriveRecoveryProcedureViewModelProvider
    {
        IDeterminateProgressViewModel GetDriveRecoveryProgressViewModel(SerialPortDevice affectedDevice);
    }
}
