/*
 * Creates or looks up channels, identified by int channel numbers, either from a serial port or
 * from a port type, name and address, and takes a wrapper proxy through Initialize.
 */
using Core.Lib.SerialPorts;

namespace Core.Lib.Garrotro
{
    public interface IGarrotroChannelOriginator
    {
        int CreateGarrotroChannel(ComPort port);
        int CreateGarrotroChannel(GarrotroPortType portType, string portTypeName, string portAddress);
        int GetChannel(GarrotroPortType portType, string portTypeName, string portAddress);
        void Initialize(IGarrotroWrapperProxy proxy);
    }
}
