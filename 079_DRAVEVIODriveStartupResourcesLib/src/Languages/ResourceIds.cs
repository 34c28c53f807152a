namespace DRAVEVIO.DriveStartup.ResourcesLib.Languages
{
    /// <summary>
    /// Keys of texts that are looked up with <see cref="Translator"/>.
    /// </summary>
    public static class ResourceIds
    {
        public const string InternalError = "InternalError";
        public const string SupportFilesCreatedMessageHeader = "SupportFilesCreatedMessageHeader";
    }
}
