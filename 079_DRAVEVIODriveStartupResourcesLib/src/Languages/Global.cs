using System.Resources;

namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// The language table of the drive start-up texts, one resource set per culture.
    /// </summary>
    internal static class Global
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new ResourceManager("DRAVEVIO.DriveStartup.ResourcesLib.Languages.Global", typeof(Global).Assembly));
    }
}
