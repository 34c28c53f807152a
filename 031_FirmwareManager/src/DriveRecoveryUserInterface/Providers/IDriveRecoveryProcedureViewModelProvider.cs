/*
 * Creates the progress view model for recovering the drive reached through a given
 * SerialPortDevice.
 */
using Core.Lib.SerialPorts;

namespace FirmwareManager.DriveRecoveryUserInterface.Providers
{
    public interface IDriveRecoveryProcedureViewModelProvider
    {
        Common.IDeterminateProgressViewModel GetDriveRecoveryProgressViewModel(SerialPortDevice affectedDevice);
    }
}
