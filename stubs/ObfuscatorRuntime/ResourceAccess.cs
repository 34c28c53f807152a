// Stands in for the protector's string table that the report generator (DRAVEVIO.DriveStartup.Reporting)
// reads by number. The encrypted table is not in the tree; nothing is decoded here: a lookup gives no text.
namespace ResourceAccess
{
    public static class StringTable
    {
        public static string ol99ukmDA(int id) => string.Empty;

        // The same table read by the start-up wizard's step-info command (012).
        public static object Get(int id) => string.Empty;
    }
}
