/*
 * Records fault-fixing failures for a channel, node and serial number, which can be queried and
 * cleared.
 */
namespace FirmwareManager.FaultFixingUserInterface.Providers
{
    public interface IFaultFixingFailureRegister
    {
        bool AlreadyFailed(int channel, int node, string serialNumber);
        void Clear(int channel, int node, string serialNumber);
        void Failed(int channel, int node, string serialNumber);
    }
}
