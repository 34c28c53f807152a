/*
 * Answers two questions about a drive through its properties. The first is whether the safety
 * module version item or the FSO type item is defined, which it checks through the drive adapter
 * container. The second is whether the safety module version is at least 2, which it judges by the
 * fourth byte of that value's bytes.
 */
using Core.Lib.Interface;
using Core.Lib.Utils;
using System.Diagnostics.CodeAnalysis;

namespace Core.Safety
{
    internal class FsoSupportVerifier: IFsoSupportVerifier
    {
        private readonly IDriveAdapterContainer driveAdapterContainer;

        public FsoSupportVerifier(IDriveAdapterContainer driveAdapterContainer)
        {
            this.driveAdapterContainer = driveAdapterContainer;
        }

        public bool IsFsoSupportDefined(IUiDrive drive)
        {
            if (drive == null)
                return false;

            var isvalueItemDefined = driveAdapterContainer.ItemExist(drive.DriveProperties, null, Resources.Safety.SafetyModuleVersionName);

            var fsoTypeItemDefined = driveAdapterContainer.ItemExist(drive.DriveProperties, null, Resources.Safety.FsoTypeName);

            // At least one of the two items existing is enough for true; a null drive has already
            // returned false.
            if (isvalueItemDefined == false && fsoTypeItemDefined == false)
            {
                return false;
            }

            return true;
        }

        public bool IsFsoSupported(IUiDrive drive)
        {
            byte[] value = ReadSafetyModuleVersionValue(drive);
            // An empty array from the reader (null or disconnected drive, version 0 or 0xFFFFFFFE)
            // makes this false.
            if (value.Length < 4)
            {
                return false;
            }

            // BitConverter uses machine byte order. On little-endian machines index 3 holds the
            // highest byte of a 4-byte value, so 0x02000000 gives {0,0,0,2} and passes, while
            // 0x01FFFFFF gives {FF,FF,FF,1} and fails.
            return (value[3] >= 2);
        }

        private byte[] ReadSafetyModuleVersionValue(IUiDrive drive)
        {
            // The values 0 and 0xFFFFFFFE count as no version, just like a missing or disconnected
            // drive.
            if (0x00 == drive?.DriveProperties?.SafetyModuleVersion ||
                drive == null ||
                drive.IsConnected == false ||
                0xFFFFFFFE == drive?.DriveProperties?.SafetyModuleVersion)
                return System.Array.Empty<byte>();

            return System.BitConverter.GetBytes(drive.DriveProperties.SafetyModuleVersion);
        }
    }
}
