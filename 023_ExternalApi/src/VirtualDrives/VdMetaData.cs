/*
 * Carries a drive type name and a drive file path across the API boundary and converts them
 * explicitly into the core library's VdMetaData.
 */
namespace ExternalApi.VirtualDrives
{
    public class VdMetaData
    {
        public VdMetaData(string name,
                          string path)
        {
            DriveFilePath = path;
            DriveTypeName = name;

        }

        public string DriveFilePath { get; }
        public string DriveTypeName { get; }

        public static explicit operator Core.Lib.VirtualDrive.VdMetaData(VdMetaData data)
        {
            if (data == null)
            {
                // Unlike VdInstanceData, null converts to null rather than to an empty value.
                return null;
            }

            return new Core.Lib.VirtualDrive.VdMetaData(data.DriveTypeName,
                                                        data.DriveFilePath);
        }
    }
}
