/*
 * Holds a serial COM port name that any holder can read and replace.
 */
namespace Core.Lib.SerialPorts
{
    public interface ISerialComPortAddressProvider
    {
        string SerialComPort { get; set; }
    }
}
