/*
 * Gets a drive's last FSO diagnose event as a FaultLogMessage and tests its FPGA and SW bits.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace FirmwareManager.FSO
{
    public interface IFsoDiagnoseEventProvider
    {
        bool IsFpgaBitSet(FaultLogMessage message);

        bool IsSwBitSet(FaultLogMessage message);

        FaultLogMessage GetLastFsoDiagnoseEvent(IDrive drive);
    }
}
