/*
 * A contract that builds a DriveProperties object from a connected IDeviceDrive.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.Wrapper
{
    public interface IDrivePropertiesCreatorACSX80
    {
        DriveProperties Create(IDeviceDrive drive);
    }
}
