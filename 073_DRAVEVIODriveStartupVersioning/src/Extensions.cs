/*
 * Lets any IVersioning produce a parsed Version by passing its version string to
 * Version.FromString.
 */
namespace DRAVEVIO.DriveStartup.Versioning
{
    public static class Extensions
    {
        public static Version ExtractVersion(this IVersioning source, string fileName)
        {
            return Version.FromString(source.GetVersion(fileName));
        }
    }
}
