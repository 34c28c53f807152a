/*
 * Records fault-fixing failures per channel, node and serial number. Failed marks one,
 * AlreadyFailed queries it, and Clear removes it.
 */
namespace FirmwareManager.FaultFixingUserInterface.Providers
{
    public interface IFaultFixingFailureRegister
    {
        bool AlreadyFailed(
            int channel,
            int node,
            string serialNumber);

        void Failed(
            int channel,
            int node,
            string serialNumber);

        void Clear(
            int channel,
            int node,
            string serialNumber);
    }
}
