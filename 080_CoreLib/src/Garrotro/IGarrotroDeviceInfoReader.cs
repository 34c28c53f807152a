/*
 * Reads one device-info entry from the wrapper library, returning it untyped as object.
 */
using GarrotroCommWrapper;

namespace Core.Lib.Garrotro
{
    public interface IGarrotroDeviceInfoReader
    {
        object ReadValue(DeviceInfo info);
    }
}
