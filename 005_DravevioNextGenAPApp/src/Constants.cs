namespace Dravevio.NextGenAP.App
{
    /// <summary>The localization keys of the editor's window texts.</summary>
    public static class Constants
    {
        public const string MODULE_NAME = nameof(MODULE_NAME);

        public const string ZIP_FILE_PREFIX = nameof(ZIP_FILE_PREFIX);

        public const string ZIP_FILE_FILTER = nameof(ZIP_FILE_FILTER);
    }
}
