/*
 * Supplies the fixed module name used as the logging source tag.
 */
namespace Dravevio.DriveUser.GraphHost.Core
{
    public static class ModuleInformation
    {
        public static string ModuleName { get { return "GraphHostModule"; } }
    }
}
