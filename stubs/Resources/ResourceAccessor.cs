// Stands in for the protector's string table that DRAVEVIO.DriveStartup.DriveConnectivity (067) reads
// its log texts from by number (DRAVEVIO.DriveStartup.Resources.ResourceAccessor). The encrypted
// table is not in the tree; nothing is decoded here: a lookup gives no text. Linked into 067.
namespace DRAVEVIO.DriveStartup.Resources
{
    internal static class ResourceAccessor
    {
        internal static string GetResourceStringById(int id) => string.Empty;
    }
}
