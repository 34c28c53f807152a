/*
 * Source of drive data: file, live drive, offline drive or virtual drive.
 */
namespace ExternalApi.Enums
{
    public enum DataSourceType
    {
        File = 0,
        Drive = 1,
        OfflineDrive = 2,
        VirtualDrive = 3
    }
}
