namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// The step designer core's texts, looked up by key through the start-up translator.
    /// </summary>
    internal static class Resx
    {
        public static string UnregisteredMenuCommandService => Translator.Translate(nameof(UnregisteredMenuCommandService));
    }
}
