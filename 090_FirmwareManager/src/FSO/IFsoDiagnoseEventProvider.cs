/*
 * Fetches a drive's last FSO diagnose fault-log message and tests its FPGA and Sw bits.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoDiagnoseEventProvider
    {
        FaultLogMessage GetLastFsoDiagnoseEvent(IUiDrive drive);

        bool IsFpgaBitSet(FaultLogMessage message);

        bool IsSwBitSet(FaultLogMessage message);
    }
}
